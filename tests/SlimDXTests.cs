using System.Reflection;
using SlimDX.XAudio2;
using Xunit;

// The game's state is static (Settings, SlimDX, the stand-in's pads), so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snake.Tests
{
    public class SlimDXTests
    {
        /// <summary>
        /// A new form joined to SlimDX as Program joins it, shown so that it paints.
        /// </summary>
        internal static SnakeForm NewForm()
        {
            SnakeForm form = new SnakeForm();
            SlimDX.Init(form);
            form.Show();
            return form;
        }

        private static Voice VoiceField(string name) =>
            (Voice)typeof(SlimDX).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        [Fact]
        public void MusicStartsAndEachPaintAppliesTheVolumes()
        {
            Settings.IsXAudio2Enabled = false;
            using (SnakeForm form = NewForm())
            {
                Assert.True(Settings.IsXAudio2Enabled);
                Settings.MasterVolume = 0.3f;
                Settings.MusicVolume = 0.6f;
                form.Refresh();
                Assert.Equal(0.3f, VoiceField("Master").Volume);
                Assert.Equal(0.6f, VoiceField("Music").Volume);
            }
        }
    }
}
