/*
 * Wraps one sound-file DataRow and plays its samples through a SoundPlayer. Play wraps Sound_Data
 * in a WAV image built by SoundWavData from header templates. SoundWavData writes File_Length into
 * the data size and File_Length + 36 into the RIFF size, and leaves the format fields as they are
 * in the template. A missing or non-byte[] File_Data column reads as an empty array, so the image
 * then holds only the header.
 */
using System;
using System.Data;
using System.IO;
using System.Media;

using NorveTix;

namespace DorteLor._80XX
{
    public class Sound_File
    {
        private DataRow dataRow;
        private SoundProject dataSet;

        public uint Start_Address
        {
            get
            {
                return System.Convert.ToUInt32(dataRow["Start_Address"]);
            }
            set
            {
                dataRow["Start_Address"] = value;
            }
        }

        /// <summary>
        /// Converts to byte, so a stored ID above 255 throws OverflowException on read.
        /// </summary>
        public byte File_ID
        {
            get
            {
                return System.Convert.ToByte(dataRow["File_ID"]);
            }
            set
            {
                dataRow["File_ID"] = value;
            }
        }

        public string File_Name
        {
            get
            {
                return System.Convert.ToString(dataRow["File_Name"]);
            }
            set
            {
                dataRow["File_Name"] = value;
            }
        }

        public uint File_Length
        {
            get
            {
                return System.Convert.ToUInt32(dataRow["File_Length"]);
            }
            set
            {
                dataRow["File_Length"] = value;
            }
        }

        public byte[] Sound_Data
        {
            get
            {
                byte[] buffer = dataRow["File_Data"] as byte[];
                return buffer ?? new byte[0];
            }
            set
            {
                dataRow["File_Data"] = value;
            }
        }


        /// <summary>
        /// The header templates are fields patched in place on each read, and their sizes come from
        /// File_Length rather than from Sound_Data's length.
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

                MemoryStream stream = new MemoryStream();
                stream.Write(RIFF_HEADER, 0, RIFF_HEADER.Length);
                stream.Write(FMT_HEADER, 0, FMT_HEADER.Length);
                stream.Write(DATA_HEADER, 0, DATA_HEADER.Length);
                stream.Write(this.Sound_Data, 0, this.Sound_Data.Length);
                stream.Close();
                return stream.GetBuffer();
            }
        }

        byte[] RIFF_HEADER = { 0x52, 0x49, 0x46, 0x46, 0x00, 0x00, 0x00, 0x00, 0x57, 0x41, 0x56, 0x45, 0x66, 0x6d, 0x74, 0x20 };
        /// <summary>
        /// Only the size bytes of the RIFF and data templates are rewritten; this format chunk is
        /// used unchanged.
        /// </summary>
        byte[] FMT_HEADER = { 0x10, 0x00, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x09, 0x3D, 0x00, 0x00, 0x09, 0x3D, 0x00, 0x00, 0x01, 0x00, 0x08, 0x00 };
        byte[] DATA_HEADER = { 0x64, 0x61, 0x74, 0x61, 0x00, 0x00, 0x00, 0x00 };

        SoundPlayer player = new SoundPlayer();

        public Sound_File(DataRow dr, SoundProject ds)
        {
            dataRow = dr;
            dataSet = ds;
        }

        public void Play()
        {
            // The WAV image is rebuilt on each call; Play returns without waiting, and any
            // exception is swallowed.
            player.Stream = new MemoryStream(SoundWavData);
            try
            {
                player.Play();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Halts this instance's player and ignores any exception from stopping.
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
    }
}
