// Replacement for SlimDX's WaveStream: the WAV's data chunk, read whole, with the WAV's format.
using System.IO;
using NAudio.Wave;

namespace SlimDX.Multimedia
{
    public class WaveStream : MemoryStream
    {
        /// <summary>
        /// Reads all the data at once, so the source stream may be disposed right after; data that
        /// is not a WAV throws.
        /// </summary>
        public WaveStream(Stream stream)
        {
            using (WaveFileReader reader = new WaveFileReader(stream))
            {
                Format = reader.WaveFormat;
                reader.CopyTo(this);
            }
            Position = 0;
        }

        public WaveFormat Format { get; private set; }
    }
}
