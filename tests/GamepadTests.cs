/*
 * Pad input is tested by putting a state in slot One and repainting, since the pads are read
 * during the paint. The tests then check the facing, the pause, the menu row or whether the menu
 * is open. Dispose clears the pads after each test, so no state reaches the next one.
 */
using System;
using SlimDX.XInput;
using Xunit;

namespace Snake.Tests
{
    public class GamepadTests : IDisposable
    {
        public void Dispose() => Controller.Gamepads.Clear();

        /// <summary>
        /// One frame with the pad in slot One in the given state.
        /// </summary>
        private static void Paint(SnakeForm form, Gamepad gamepad)
        {
            Controller.Gamepads[UserIndex.One] = gamepad;
            // Refresh paints at once, unlike Invalidate, so the pad has been read before the next
            // assert.
            form.Refresh();
        }

        [Fact]
        public void DPadFaceButtonsAndSticksSteer()
        {
            using (SnakeForm form = SnakeFormTests.Playing())
            {
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.DPadUp });
                Assert.Equal(Facing.Up, form.NextSnakeFacing);
                // Moving sets LastStep to Up, so the turn to Left is judged against that step.
                form.Step();
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.X });
                Assert.Equal(Facing.Left, form.NextSnakeFacing);
                form.Step();
                // Holding the way the snake goes keeps it, though Y, up, is held as well.
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.X | GamepadButtonFlags.Y });
                // A push down of this size leaves the facing at Left.
                Paint(form, new Gamepad { LeftThumbY = -7000 });
                Assert.Equal(Facing.Left, form.NextSnakeFacing);
                // Down dominates; were left read as well, it would keep the snake going left.
                Paint(form, new Gamepad { RightThumbX = -15000, RightThumbY = -20000 });
                Assert.Equal(Facing.Down, form.NextSnakeFacing);
            }
        }

        [Fact]
        public void StartTogglesPauseOncePerPress()
        {
            using (SnakeForm form = SnakeFormTests.Playing())
            {
                // A first frame with no button makes the next frame's Start a new press.
                Paint(form, new Gamepad());
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.Start });
                Assert.True(form.Paused);
                // Start is still held, so this is the same press and the pause stays.
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.Start });
                Assert.True(form.Paused);
            }
        }

        [Fact]
        public void APressMovesTheMenuOnceAndStartSelects()
        {
            using (SnakeForm form = SlimDXTests.NewForm())
            {
                Paint(form, new Gamepad());
                Assert.True(Settings.IsXInputEnabled);
                // A stick pushed fully down reads -32768, which a short cannot negate.
                Paint(form, new Gamepad { LeftThumbY = short.MinValue });
                // Down is held from the stick through the d-pad, so the row moves once, to 1.
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.DPadDown });
                Assert.Equal(1, form.MenuRow);
                Paint(form, new Gamepad());
                // Releasing first makes Up a new press back to Play, which Start then chooses.
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.DPadUp });
                Paint(form, new Gamepad { Buttons = GamepadButtonFlags.Start });
                Assert.False(form.MenuOpen);
                Assert.False(form.Paused);
                Controller.Gamepads.Clear();
                // With no pad connected, this paint turns XInput off.
                form.Refresh();
                Assert.False(Settings.IsXInputEnabled);
            }
        }
    }
}
