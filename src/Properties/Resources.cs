using System.IO;

namespace Snake.Properties
{
    internal static class Resources
    {
        // A new stream on every read, so the caller may dispose it.
        internal static UnmanagedMemoryStream SnakeStereo =>
            (UnmanagedMemoryStream)typeof(Resources).Assembly.GetManifestResourceStream("Snake.Properties.SnakeStereo.wav");
    }
}
