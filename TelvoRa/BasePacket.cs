/*
 * Holds a packet as a zero-filled byte array that subclasses fill in place; ToDataString renders
 * it as space-separated two-digit hex, so bytes 0x3F and 0x85 give "3F 85".
 */
namespace TelvoRa
{
    public class BasePacket
    {
        protected byte[] data;

        public BasePacket(int size)
        {
            data = new byte[size];

            for (int a = 0; a < size; a++)
                data[a] = 0x00; // Zero out all bytes in the array
        }

        public byte[] Data
        {
            get { return data; }
        }

        public int Length
        {
            get
            {
                // A subclass may reassign the protected array, so a null array reports zero
                // length.
                if (data == null) return (0);
                return (data.Length);
            }
        }

        public string ToDataString()
        {
            string results = "";

            for (int a = 0; a < data.Length; a++)
                results += (results != "" ? " " : "") + data[a].ToString("X2");

            return (results);
        }
    }
}
