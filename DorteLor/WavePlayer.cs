/*
 * Plays raw sample bytes by wrapping them in an in-memory WAV file and passing it to a
 * System.Media SoundPlayer. A constructor gathers the samples and their length, either from a byte
 * array or from one or more Sound_File or SoundFileTools objects whose Sound_Data arrays are
 * concatenated. Each read of SoundWavData writes both size fields into the shared header arrays
 * and joins the 44 header bytes with the samples. Play and PlaySync give the player a fresh stream
 * of that data before playing, so either can be called repeatedly.
 */
using NorveTix;
using DorteLor._80XX;
using System;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Text;
using System.Windows;

namespace DorteLor
{
    public class WavePlayer
    {
        private SoundPlayer player = new SoundPlayer();

        private int WAVE_FORMAT_PCM = 1;

        private int WAVE_FORMAT_CHANNL = 1;

        private int WAVE_FORMAT_RATE = 15625;

        private int WAVE_FORMAT_BPS = 125000;

        private int WAVE_FORMAT_BIT = 8;

        /// <summary>
        /// Sixteen bytes: the RIFF tag, a four-byte size slot at offsets 4 to 7 that SoundWavData
        /// fills on each read, then the WAVE and fmt tags. Together with FMT_HEADER and DATA_HEADER
        /// it forms a 44-byte header.
        /// </summary>
        private byte[] RIFF_HEADER = new byte[16] { 0x52, 0x49, 0x46, 0x46, //RIFF
													0x0, 0x0, 0x0, 0x0, //Chunk1 Size
													0x57, 0x41, 0x56, 0x45, //WAVE
													0x66, 0x6D, 0x74, 0x20 }; //fmt
        //12~15          //fmt          
        //8~11           //WAVE

        private byte[] FMT_HEADER = new byte[20] { 
			                                    0x10, 0x00, 0x00, 0x00, 
			                                    0x01, 0x00,//format  
			                                    0x01, 0x00, //channel
			                                    0x09, 0x3D, 0x00, 0x00, //sample rate
			                                    0x09, 0x3D, 0x00, 0x00, //byte rate
			                                    0x01, 0x00, //block align
			                                    0x08, 0x00 }; //bits per sample

        /// <summary>
        /// The data chunk tag, followed by a size slot at offsets 4 to 7 that SoundWavData sets to
        /// sound_length.
        /// </summary>
        private byte[] DATA_HEADER = new byte[8] { 0x64, 0x61, 0x74, 0x61, 0x00, 0x00, 0x00, 0x00 };

        private byte[] sound_data;

        /// <summary>
        /// Byte count written into both size fields; each constructor sets it from data.Length or
        /// from the sum of File_Length values.
        /// </summary>
        private uint sound_length;
        public byte[] SoundWavData
        {
            get 
            {
                // The four bytes from Integer_To_Byte are copied into the size slot in reverse
                // order, so index 3 lands at offset 4. The RIFF size counts everything after the
                // first 8 bytes: 4 (WAVE) + 4 (fmt tag) + 20 (fmt chunk) + 8 (data header) = 36,
                // plus the samples. With 1000 samples the RIFF size is 1036 and the whole file is
                // 1044 bytes.
                byte[] data_temp = Utility.Integer_To_Byte(sound_length);
                DATA_HEADER[4] = data_temp[3];
                DATA_HEADER[5] = data_temp[2];
                DATA_HEADER[6] = data_temp[1];
                DATA_HEADER[7] = data_temp[0];
                data_temp = Utility.Integer_To_Byte(sound_length + 36);
                RIFF_HEADER[4] = data_temp[3];
                RIFF_HEADER[5] = data_temp[2];
                RIFF_HEADER[6] = data_temp[1];
                RIFF_HEADER[7] = data_temp[0];
                MemoryStream ms = new MemoryStream();
                ms.Write(RIFF_HEADER, 0, RIFF_HEADER.Length);
                ms.Write(FMT_HEADER, 0, FMT_HEADER.Length);
                ms.Write(DATA_HEADER, 0, DATA_HEADER.Length);
                ms.Write(sound_data, 0, sound_data.Length);
                ms.Close();
                // GetBuffer returns the stream's internal array, which can be longer than the
                // bytes written.
                return ms.GetBuffer(); 
            }
        }

        public WavePlayer(byte[] data)
        {
            player_event();
            // Keeps a reference to the caller's array rather than a copy; a null array throws at
            // data.Length.
            sound_length = (uint)data.Length;
            sound_data = data;
        }

        public WavePlayer(DorteLor._80XX.Sound_File data)
        {
            player_event();
            sound_length = 0;
            MemoryStream ms = new MemoryStream();
            sound_length += data.File_Length;
            ms.Write(data.Sound_Data, 0, data.Sound_Data.Length);
            // sound_length comes from File_Length, while sound_data is the stream's whole buffer,
            // so the two need not match in size.
            sound_data = ms.GetBuffer();
        }

        public WavePlayer(DorteLor._80XX.SoundFileTools data)
        {
            player_event();
            sound_length = 0;
            MemoryStream ms = new MemoryStream();
            sound_length += data.File_Length;
            ms.Write(data.Sound_Data, 0, data.Sound_Data.Length);
            sound_data = ms.GetBuffer();
        }

        public WavePlayer(Sound_File[] data)
        {
            player_event();
            sound_length = 0;
            MemoryStream ms = new MemoryStream();
            // Files are appended in array order and their File_Length values are summed; an empty
            // array leaves sound_length at 0 with no samples.
            foreach(Sound_File df in data)
            {
                sound_length += df.File_Length;
                ms.Write(df.Sound_Data, 0, df.Sound_Data.Length);
            }
            sound_data = ms.GetBuffer();
        }

        public WavePlayer(SoundFileTools[] data)
        {
            player_event();
            sound_length = 0;
            MemoryStream ms = new MemoryStream();
            foreach (SoundFileTools df in data)
            {
                sound_length += df.File_Length;
                ms.Write(df.Sound_Data, 0, df.Sound_Data.Length);
            }
            sound_data = ms.GetBuffer();
        }

        /// <summary>
        /// Subscribes the handlers to this instance's player; each constructor calls it once. The
        /// handlers do nothing.
        /// </summary>
        private void player_event()
        {
            player.LoadCompleted += Player_LoadCompleted;
            player.SoundLocationChanged += Player_SoundLocationChanged;
            player.StreamChanged += Player_StreamChanged;
        }

        private void Player_StreamChanged(object sender, EventArgs e)
        {
        }

        private void Player_SoundLocationChanged(object sender, EventArgs e)
        {
        }

        private void Player_LoadCompleted(object sender, AsyncCompletedEventArgs e)
		{
		}

        private void Build_Header()
        {
            byte[] header = new byte[16];
            Array.Copy(Encoding.ASCII.GetBytes("RIFF"), header, 4);
            Array.Copy(Encoding.ASCII.GetBytes("WAVEfmt "), 0, header, 8, 8);
            byte[] Wav_Format = { 0x10, 0x00, 0x00, 0x00, (byte)(WAVE_FORMAT_PCM % 256), (byte)(WAVE_FORMAT_PCM / 256),                             
                                    (byte)(WAVE_FORMAT_CHANNL % 256), (byte)(WAVE_FORMAT_CHANNL / 256), (byte)(WAVE_FORMAT_RATE % 256),                  
                                  (byte)(WAVE_FORMAT_RATE / 256 % 256),                  
                                  (byte)(WAVE_FORMAT_RATE / 65536 % 256),                  
                                  (byte)(WAVE_FORMAT_RATE / 16777216 % 256),                  
                                  (byte)(WAVE_FORMAT_BPS % 256),                  
                                  (byte)(WAVE_FORMAT_BPS / 256 % 256),                  
                                  (byte)(WAVE_FORMAT_BPS / 65536 % 256),                  
                                  (byte)(WAVE_FORMAT_BPS / 16777216 % 256),                  
                                  (byte)(WAVE_FORMAT_BIT / 8 % 256),                  
                                  (byte)(WAVE_FORMAT_BIT / 8 / 256),   
                                  (byte)(WAVE_FORMAT_BIT % 256),
                                  (byte)(WAVE_FORMAT_BIT / 256) };            
            byte[] ptrldata = new byte[8];
            Array.Copy(Encoding.ASCII.GetBytes("data"), ptrldata, 4);
        }

        public void Play()
        {
            // Builds a new stream from SoundWavData on each call, so the headers reflect the
            // current sound_length. Play returns at once while the sound plays in the background.
            // Any exception is discarded, so the caller gets no sign that playback failed.
            player.Stream = new MemoryStream(SoundWavData);
            try
            {
                player.Play();
            }
            catch { }
        }

        public void PlaySync()
        {
            // Same as Play, but blocks until the sound has finished; exceptions are likewise
            // discarded.
            player.Stream = new MemoryStream(SoundWavData);
            try
            {
                player.PlaySync();
            }
            catch { }
        }

        public void Stop()
        {
            if (player != null)
            {
                // Stops playback on this instance's player and ignores any exception.
                try
                {
                    player.Stop();
                }
                catch { }
                return;
            }
            Console.WriteLine("media is null");
        }
    }
}
