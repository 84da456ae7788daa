/*
 * Wraps a DataRow of sound-file columns as typed properties and turns its raw sample bytes into
 * WAV data for playback or saving. Play, PlaySync and PlayLoop each build a fresh 44-byte header
 * with CreateWaveFileHeader for mono 16-bit data. The rate is chosen by File_Flag: 0 gives 44100,
 * 1 gives 22050 and anything else gives 11025. The header is put in front of Sound_Data and handed
 * to one shared SoundPlayer, which Stop halts. Save writes SoundWavData instead, which patches
 * length and rate fields into header arrays held by the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Media;

using NorveTix;

namespace DorteLor._80XX
{

    public class SoundFileTools
    {
        private DataRow dr;

        private SoundProjectDataSet dataSet;

        /// <summary>
        /// Maps File_Flag to a label with the same three-way split used for sample rates, so any
        /// flag above 1 reads as the lowest rate.
        /// </summary>
        public string File_Quality
        {
            get
            {
                if (this.File_Flag == 0)
                {
                    return "44100 kHz";
                }
                else if (this.File_Flag == 1)
                {
                    return "22050 kHz";
                }
                else
                {
                    return "11025 kHz";
                }
            }
        }


        public UInt32 Start_Address
        {
            get
            {
                return Convert.ToUInt32(dr["Start_Address"]);
            }
            set
            {
                dr["Start_Address"] = value;
            }
        }

        public UInt16 File_ID
        {
            get
            {
                // Unlike the other getters, a column value that cannot be converted (DBNull, a
                // non-number or a value out of UInt16 range) yields 0 instead of throwing.
                try
                {
                    return Convert.ToUInt16(dr["File_ID"]);
                }
                catch
                {

                    return 0;
                }
            }
            set
            {
                dr["File_ID"] = value;
            }
        }

        public string File_Name
        {
            get
            {
                return Convert.ToString(dr["File_Name"]);
            }
            set
            {
                dr["File_Name"] = value;
            }
        }

        public byte File_Flag
        {
            get
            {
                return Convert.ToByte(dr["File_Flag"]);
            }
            set
            {
                dr["File_Flag"] = value;
            }
        }

        public UInt32 File_Length
        {
            get
            {
                return Convert.ToUInt32(dr["File_Length"]);
            }
            set
            {
                dr["File_Length"] = value;
            }
        }

        public byte[] Sound_Data
        {
            get
            {
                // Casts the column directly, so a DBNull or non-byte[] value throws
                // InvalidCastException.
                return (byte[])dr["File_Data"];
            }
            set
            {
                dr["File_Data"] = value;
            }
        }

        

        /// <summary>
        /// Builds a WAV image from the instance's template headers. The data size is File_Length
        /// and the RIFF size is File_Length + 36 (the 44-byte header minus the 8-byte RIFF prefix).
        /// Each read overwrites the template arrays in place, reversing the four bytes returned by
        /// Integer_To_Byte into positions 4 to 7.
        /// </summary>
        private byte[] SoundWavData
        {
            get
            {
                byte[] data_length_H32 = NorveTix.Utility.Integer_To_Byte(this.File_Length);

                DATA_HEADER[4] = data_length_H32[3];
                DATA_HEADER[5] = data_length_H32[2];
                DATA_HEADER[6] = data_length_H32[1];
                DATA_HEADER[7] = data_length_H32[0];

                data_length_H32 = NorveTix.Utility.Integer_To_Byte(this.File_Length + 36);

                RIFF_HEADER[4] = data_length_H32[3];
                RIFF_HEADER[5] = data_length_H32[2];
                RIFF_HEADER[6] = data_length_H32[1];
                RIFF_HEADER[7] = data_length_H32[0];

                // Byte rate is written as sample × 2, matching mono 16-bit; for example, flag 1
                // writes 22050 and 44100.
                int sample = this.File_Flag == 0 ? 44100 : (this.File_Flag == 1 ? 22050 : 11025);
                Array.Copy(BitConverter.GetBytes(sample), 0, FMT_HEADER, 8, 4);
                Array.Copy(BitConverter.GetBytes(sample * 2), 0, FMT_HEADER, 12, 4);

                MemoryStream stream = new MemoryStream();
                stream.Write(RIFF_HEADER, 0, RIFF_HEADER.Length);
                stream.Write(FMT_HEADER, 0, FMT_HEADER.Length);
                stream.Write(DATA_HEADER, 0, DATA_HEADER.Length);
                stream.Write(this.Sound_Data, 0, this.Sound_Data.Length);
                stream.Close();
                return stream.GetBuffer();
            }
        }

        /// <summary>
        /// One player per instance, shared by all play methods and Stop; assigning a new Stream
        /// replaces whatever was loaded before.
        /// </summary>
        SoundPlayer player = new SoundPlayer();

        /// <summary>
        /// Bytes 4 to 7 are rewritten by SoundWavData on each read; the other bytes are fixed.
        /// </summary>
        byte[] RIFF_HEADER = { 0x52, 0x49, 0x46, 0x46, 0x80, 0x35, 0x09, 0x00, 0x57, 0x41, 0x56, 0x45, 0x66, 0x6d, 0x74, 0x20 };

        //44.1KHz 單聲道 16bit
        byte[] FMT_HEADER = { 0x10, 0x00, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x44, 0xAC, 0x00, 0x00, 0x88, 0x58, 0x01, 0x00, 0x02, 0x00, 0x10, 0x00 };

        /// <summary>
        /// Bytes 4 to 7 receive File_Length on each read of SoundWavData.
        /// </summary>
        byte[] DATA_HEADER = { 0x64, 0x61, 0x74, 0x61, 0x5C, 0x35, 0x09, 0x00 };

        /// <summary>
        /// Keeps a reference to the row; every property reads and writes that row directly, so
        /// changes appear in its table.
        /// </summary>
        public SoundFileTools(DataRow dr, SoundProjectDataSet dataSet)
        {
            this.dr = dr;
            this.dataSet = dataSet;
        }

        /// <summary>
        /// Adds a new row to the named table, copying only the name, length and data; File_ID,
        /// Start_Address and File_Flag are not copied. The table must exist and have these columns.
        /// </summary>
        public void FillDataSet(string table_name, ref SoundProject ds)
        {
            DataRow dr_file = ds.Tables[table_name].NewRow();
            dr_file["File_Name"] = this.File_Name;
            dr_file["File_Length"] = this.File_Length;
            dr_file["File_Data"] = this.Sound_Data;
            ds.Tables[table_name].Rows.Add(dr_file);
        }


        public void Play()
        {
            int sample;
            if (this.File_Flag == 0)
            {
                sample = 44100;
            }
            else if (this.File_Flag == 1)
            {
                sample = 22050;
            }
            else
            {
                sample = 11025;
            }

            // The header is sized from the actual Sound_Data length, not from File_Length.
            byte[] FMT_HEADER_wav = CreateWaveFileHeader(this.Sound_Data.Length, 1, sample, 16);

            MemoryStream stream = new MemoryStream();
            stream.Write(FMT_HEADER_wav, 0, FMT_HEADER_wav.Length);
            stream.Write(this.Sound_Data, 0, this.Sound_Data.Length);
            stream.Close();

            // The player reads from a new stream over the whole buffer. Play starts playback
            // without waiting for it to end, and any exception from loading or playing is
            // swallowed.
            player.Stream = new MemoryStream(stream.GetBuffer());
            try
            {
                player.Play();
            }
            catch
            {

            }
        }

        public void PlaySync()
        {
            int sample;
            if (this.File_Flag == 0)
            {
                sample = 44100;
            }
            else if (this.File_Flag == 1)
            {
                sample = 22050;
            }
            else
            {
                sample = 11025;
            }

            // Same header and stream steps as Play, but PlaySync blocks the caller until the sound
            // ends.
            byte[] FMT_HEADER_wav = CreateWaveFileHeader(this.Sound_Data.Length, 1, sample, 16);

            MemoryStream stream = new MemoryStream();
            stream.Write(FMT_HEADER_wav, 0, FMT_HEADER_wav.Length);
            stream.Write(this.Sound_Data, 0, this.Sound_Data.Length);
            stream.Close();

            player.Stream = new MemoryStream(stream.GetBuffer());
            try
            {
                player.PlaySync();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns a 44-byte header: a 12-byte RIFF prefix with size data_Len + 36, a 24-byte fmt
        /// chunk and an 8-byte data prefix. For example, 1000 bytes of mono 16-bit data at 22050
        /// gives a RIFF size of 1036, a byte rate of 44100 and a block align of 2.
        /// </summary>
        private static byte[] CreateWaveFileHeader(int data_Len, int data_SoundCH, int data_Sample, int data_SamplingBits)
        {
            List<byte> buffer = new List<byte>();
            /* "RIFF" */
            buffer.AddRange(Encoding.ASCII.GetBytes("RIFF"));
            buffer.AddRange(BitConverter.GetBytes(data_Len + 44 - 8));

            /* "WAVE" or Compression Code */
            buffer.AddRange(Encoding.ASCII.GetBytes("WAVE"));

            /* "fmt " */
            buffer.AddRange(Encoding.ASCII.GetBytes("fmt "));
            // The fmt chunk size of 16 matches the six fields added below: 2 + 2 + 4 + 4 + 2 + 2
            // bytes.
            buffer.AddRange(BitConverter.GetBytes(16));

            var fmt = new
            {
                PCM_Code = (short)1,
                SoundChannel = (short)data_SoundCH,
                SampleRate = data_Sample,
                BytesPerSec = (data_SamplingBits * data_Sample * data_SoundCH / 8),
                BlockAlign = (short)(data_SamplingBits * data_SoundCH / 8),
                SamplingBits = (short)data_SamplingBits
            };

            buffer.AddRange(BitConverter.GetBytes(fmt.PCM_Code));
            buffer.AddRange(BitConverter.GetBytes(fmt.SoundChannel));
            buffer.AddRange(BitConverter.GetBytes(fmt.SampleRate));
            buffer.AddRange(BitConverter.GetBytes(fmt.BytesPerSec));
            buffer.AddRange(BitConverter.GetBytes(fmt.BlockAlign));
            buffer.AddRange(BitConverter.GetBytes(fmt.SamplingBits));

            /* "data" */
            buffer.AddRange(Encoding.ASCII.GetBytes("data"));
            buffer.AddRange(BitConverter.GetBytes(data_Len));

            return buffer.ToArray();
        }

        public void PlayLoop()
        {
            int sample;
            if (this.File_Flag == 0)
            {
                sample = 44100;
            }
            else if (this.File_Flag == 1)
            {
                sample = 22050;
            }
            else
            {
                sample = 11025;
            }

            // Same steps as Play, but PlayLooping repeats the sound until Stop is called.
            byte[] FMT_HEADER_wav = CreateWaveFileHeader(this.Sound_Data.Length, 1, sample, 16);

            MemoryStream stream = new MemoryStream();
            stream.Write(FMT_HEADER_wav, 0, FMT_HEADER_wav.Length);
            stream.Write(this.Sound_Data, 0, this.Sound_Data.Length);
            stream.Close();

            player.Stream = new MemoryStream(stream.GetBuffer());
            try
            {
                player.PlayLooping();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Halts whatever this instance's player is playing; exceptions from stopping are ignored.
        /// </summary>
        public void Stop()
        {
            if (player != null)
            {
                try
                {
                    player.Stop();
                }
                catch
                {

                }
            }
            else
            {
                Console.WriteLine("media is null");
            }
        }

        /// <summary>
        /// Marks the row deleted, or removes it if it was added and never accepted. The method
        /// returns false instead of throwing when deletion fails, for example on a row already
        /// deleted. Property reads on a deleted row throw.
        /// </summary>
        public bool Delete()
        {
            try
            {
                dr.Delete();
                return true;
            }
            catch
            {

                return false;
            }
        }

        /// <summary>
        /// Save writes from SoundWavData with File_Length and the same File_Flag rate used for
        /// playback.
        /// </summary>
        public void Save(string filename)
        {
            // Any existing file is removed first, then the whole WAV image is written in one call.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            BinaryWriter writer = new BinaryWriter(new FileStream(filename, FileMode.Create));
            writer.Write(SoundWavData);
            writer.Close();
        }
    }
}
