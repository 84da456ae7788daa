/*
 * Encrypts and decrypts strings and byte arrays with TripleDES. Strings are encoded as UTF-8,
 * encrypted, and returned as Base64, and decryption reverses those steps with a chosen text
 * encoding. A key of any length is hashed with MD5 into the cipher key. Overloads without a key
 * use one built-in key string, and every overload ends in the two byte-array methods.
 */
using System;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
namespace NorveTix
{
    public class JhEncrypt
    {
        public JhEncrypt()
        {
        }
        /// <summary>
        /// 加密字符串，加密key采用系统默认的
        /// </summary>
        /// <param name="original">源字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(string original)
		{
			return Encrypt(original,"DEFAULT_KEY_PLACEHOLDER");
		}
		/// <summary>
		/// 解密字符串，解密key采用系统默认的
		/// </summary>
		/// <param name="original">源字符串</param>
		/// <returns>解密后的字符串</returns>
		public static string Decrypt(string original)
		{
			return Decrypt(original,"DEFAULT_KEY_PLACEHOLDER",Encoding.UTF8);
		}
		/// <summary>
		/// 解密字符串
		/// </summary>
		/// <param name="original">源字符串</param>
		/// <param name="key">密钥</param>
		/// <returns>解密后的字符串</returns>
		public static string Decrypt(string original,string key)
		{
			return Decrypt(original,key,Encoding.UTF8);
		}
		/// <summary>
		/// 解密字符串
		/// </summary>
		/// <param name="original">源字符串</param>
		/// <param name="encoding">字符编码方案</param>
		/// <returns>解密后的字符串</returns>
		public static string Decrypt(string original,Encoding encoding)
		{
			return Decrypt(original,"DEFAULT_KEY_PLACEHOLDER",encoding);
		}
		/// <summary>
		/// 加密字符串
		/// </summary>
		/// <param name="original">源字符串</param>
		/// <param name="key">密钥</param>
		/// <returns>加密后的字符串</returns>
		public static string Encrypt(string original,string key)
		{
			// The text is always encoded as UTF-8 here, so decrypting with UTF-8 (the default) is
			// what gives back the original string.
			byte[] buff   = System.Text.Encoding.UTF8   .GetBytes(original);
			byte[] kb   = System.Text.Encoding.UTF8.GetBytes(key);
			return Convert.ToBase64String(Encrypt(buff,kb));
		}
		/// <summary>
		/// 解密字符串
		/// </summary>
		/// <param name="encrypted">待解密的字符串</param>
		/// <param name="key">密钥,和加密端相同</param>
		/// <param name="encoding">字符编码方案</param>
		/// <returns>解密后的字符串</returns>
		public static string Decrypt(string encrypted,string key,Encoding encoding)
		{
			// Input that is not valid Base64 throws a FormatException before any decryption takes
			// place.
			byte[] buff=Convert.FromBase64String(encrypted);
			byte[] kb   = System.Text.Encoding.UTF8.GetBytes(key);
			byte[] decrypted=Decrypt(buff,kb);
			return encoding.GetString(decrypted);
		}

		//对字符串进行MD5哈希处理
		public static byte[] MakeMD5(byte[] original)
		{
			MD5CryptoServiceProvider hashmd5 =new MD5CryptoServiceProvider();
			byte[] keyhash = hashmd5.ComputeHash(original);
			return keyhash;
		}
		//加密字符串
		public static byte[] Encrypt(byte[] original,byte[] key)
		{
			TripleDESCryptoServiceProvider des=new TripleDESCryptoServiceProvider();
			// MD5 always yields 16 bytes, which is a valid TripleDES key size, so a key of any
			// length works; for example, a 3-byte key becomes a 16-byte key.
			des.Key =JhEncrypt.MakeMD5(key);
			// ECB mode uses no IV, so the same key alone decrypts the output. With the default
			// PKCS7 padding, 5 bytes become 8 and 8 bytes become 16.
			des.Mode=CipherMode.ECB;
            return des.CreateEncryptor().TransformFinalBlock(original,0,original.Length);
		}
		//解密字符串
		public static byte[] Decrypt(byte[] encrypted,byte[] key)
		{							   
			TripleDESCryptoServiceProvider des=new TripleDESCryptoServiceProvider();
			des.Key  =JhEncrypt.MakeMD5(key);
			des.Mode =CipherMode.ECB;
			// A wrong key or corrupted data usually fails the padding check and throws a
			// CryptographicException.
			return des.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
		}
		//用户获得默认的key
		public static byte[] Encrypt(byte[] original)
		{
			// This key must equal the one the string overloads pass, or their output cannot be
			// decrypted by these byte overloads.
			byte[] key=Encoding.UTF8.GetBytes("DEFAULT_KEY_PLACEHOLDER");
			return Encrypt(original,key);
		}
		//用户获得默认的key
		public static byte[] Decrypt(byte[] encrypted)
		{
			byte[] key=Encoding.UTF8.GetBytes("DEFAULT_KEY_PLACEHOLDER");
			return Decrypt(encrypted,key);
		}
        
    }
}
