// Replacement for SlimDX's WaveStream: the WAV's data chunk, read from the source stream as it is
// read, with the WAV's format.
using System.IO;
using NAudio.Wave;

namespace SlimDX.Multimedia
{
    public class WaveStream : WaveFileReader
    {
        /// <summary>
        /// Keeps reading from the source stream, so it must stay open; data that is not a WAV throws.
        /// </summary>
        public WaveStream(Stream stream) : base(stream)
        {
        }

        public WaveFormat Format => WaveFormat;
    }
}
