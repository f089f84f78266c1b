// Stand-in for SlimDX's XAudio2 sound device: it plays nothing, but a submitted buffer's data is
// read as the device reads it; a voice keeps the Volume it is given.
using System;
using System.IO;
using NAudio.Wave;

namespace SlimDX.XAudio2
{
    public class XAudio2 : IDisposable
    {
        public void Dispose() { }
    }

    public abstract class Voice : IDisposable
    {
        public float Volume { get; set; }

        public void Dispose() { }
    }

    public class MasteringVoice : Voice
    {
        public MasteringVoice(XAudio2 device) { }
    }

    public class SourceVoice : Voice
    {
        public SourceVoice(XAudio2 device, WaveFormat format) { }

        public void SubmitSourceBuffer(AudioBuffer buffer)
        {
            buffer.AudioData.Read(new byte[buffer.AudioBytes], 0, buffer.AudioBytes);
        }

        public void Start() { }
    }

    public enum BufferFlags
    {
        EndOfStream
    }

    public class AudioBuffer
    {
        public Stream AudioData { get; set; }
        public int AudioBytes { get; set; }
        public BufferFlags Flags { get; set; }
        public int LoopCount { get; set; }
    }
}
