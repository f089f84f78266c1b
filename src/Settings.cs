namespace Snake
{
    static class Settings
    {
        // Set by SlimDX.Init when the music starts, and on each paint by whether a pad is connected.
        public static bool IsXAudio2Enabled { get; set; }
        public static bool IsXInputEnabled { get; set; }

        // From 0 to 1; SlimDX applies them to the voices on every paint.
        public static float MasterVolume { get; set; } = 1f;
        public static float MusicVolume { get; set; } = 1f;
    }
}
