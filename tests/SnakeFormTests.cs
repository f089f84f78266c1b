/*
 * Tests SnakeForm's game and menu by calling its members directly or by sending key messages, on
 * forms made by SlimDXTests.NewForm. Playing opens the menu's first row, so each game starts as
 * NewGame leaves it: three cells with the head at (10,10), facing right. Settings is shared static
 * state, so tests that check a volume set it first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Snake.Tests
{
    public class SnakeFormTests
    {
        /// <summary>
        /// A new form with a game started from the menu, the snake heading right.
        /// </summary>
        internal static SnakeForm Playing()
        {
            SnakeForm form = SlimDXTests.NewForm();
            // MenuRow starts at 0, which is Play with or without the volume rows, so this starts a
            // new game.
            form.Select();
            return form;
        }

        [Fact]
        public void TheSnakeStepsEatsAndEndsAtAWallOrItsBody()
        {
            using (SnakeForm form = Playing())
            {
                Point head = form.Body[0];
                // With the food two cells ahead, the first step only moves the snake and keeps
                // three cells, and the second step eats the food.
                form.Food = head + new Size(2, 0);
                form.Step();
                Assert.Equal(new[] { head + new Size(1, 0), head, head - new Size(1, 0) }, form.Body);
                form.Step();
                Assert.Equal(4, form.Body.Count);
                Assert.Equal(1, form.Score);
                Assert.DoesNotContain(form.Food, form.Body);
                // After eating, the head is at x 12 and reaches 19, the last column, in seven
                // steps. The step to 20 opens the menu without moving the head, and twenty tries
                // are enough.
                for (int i = 0; i < 20 && !form.MenuOpen; i++)
                    form.Step();
                Assert.True(form.MenuOpen);
                Assert.Equal(19, form.Body[0].X);
            }
            using (SnakeForm form = Playing())
            {
                form.Body.Clear();
                // The head at (5,5) turns down onto (5,6), the fourth cell. Only the tail is left
                // out of the check, so this counts as a hit.
                form.Body.AddRange(new[] { new Point(5, 5), new Point(6, 5), new Point(6, 6), new Point(5, 6), new Point(4, 6) });
                form.SelectDir(Facing.Down);
                form.Step();
                Assert.True(form.MenuOpen);
            }
        }

        [Fact]
        public void SteeringRefusesAReversalAndTheLastAllowedTurnWins()
        {
            using (SnakeForm form = Playing())
            {
                // Left would reverse Right, the last step taken, so it is refused.
                form.SelectDir(Facing.Left);
                Assert.Equal(Facing.Right, form.NextSnakeFacing);
                // LastStep changes only in Step. So Up and then Down both pass against Right, Left
                // is still refused, and Down stays.
                form.SelectDir(Facing.Up);
                form.SelectDir(Facing.Down);
                form.SelectDir(Facing.Left);
                Assert.Equal(Facing.Down, form.NextSnakeFacing);
                form.Step();
                // After the step, LastStep is Down, so Up is now the reversal.
                form.SelectDir(Facing.Up);
                Assert.Equal(Facing.Down, form.NextSnakeFacing);
            }
        }

        [Fact]
        public void APausedGameTakesNoSteps()
        {
            using (SnakeForm form = Playing())
            {
                Point head = form.Body[0];
                form.TogglePause();
                form.Step();
                Assert.Equal(head, form.Body[0]);
                form.TogglePause();
                form.Step();
                Assert.NotEqual(head, form.Body[0]);
            }
        }

        [Fact]
        public void TheMenuMovesSetsVolumesStartsAndExits()
        {
            Settings.MasterVolume = 0.9f;
            using (SnakeForm form = SlimDXTests.NewForm())
            {
                form.MenuUp();
                Assert.Equal(0, form.MenuRow);
                // NewForm's Init turns sound on, so row 1 is Master volume. From 0.9, one raise
                // reaches 1 and the second is clamped.
                form.MenuDown();
                form.MenuRight();
                form.MenuRight();
                Assert.Equal(1f, Settings.MasterVolume);
                // Ten whole-tenth steps take the volume from 1 to 0, and the eleventh is clamped
                // at 0.
                for (int i = 0; i < 11; i++)
                    form.MenuLeft();
                Assert.Equal(0f, Settings.MasterVolume);
                // Four moves down from row 1 stop at row 3, Exit, and three moves up return to
                // Play.
                for (int i = 0; i < 4; i++)
                    form.MenuDown();
                Assert.Equal(3, form.MenuRow);
                for (int i = 0; i < 3; i++)
                    form.MenuUp();
                form.Select();
                Assert.False(form.MenuOpen);
            }
            // Without sound the menu has no volume rows, so Exit is the second row.
            using (SnakeForm form = SlimDXTests.NewForm())
            {
                // This is turned off after NewForm because Init turns it on. MenuRows is rebuilt
                // on each read, so the change takes effect at once.
                Settings.IsXAudio2Enabled = false;
                form.MenuDown();
                form.Select();
                Assert.True(form.IsDisposed);
            }
        }

        private static void Press(SnakeForm form, Keys key)
        {
            // 0x100 is WM_KEYDOWN. PreProcessMessage hands it to ProcessCmdKey as a real key press
            // would.
            Message message = Message.Create(form.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            form.PreProcessMessage(ref message);
        }

        [Fact]
        public void KeysDriveTheMenuAndTheGame()
        {
            Settings.MasterVolume = 1f;
            using (SnakeForm form = SlimDXTests.NewForm())
            {
                // Down selects Master volume, and Left lowers it from 1 to 0.9.
                Press(form, Keys.Down);
                Press(form, Keys.Left);
                Assert.Equal(0.9f, Settings.MasterVolume);
                Press(form, Keys.Up);
                Press(form, Keys.Enter);
                Assert.False(form.MenuOpen);
                // Once a game has started, the same keys steer, and Up is allowed against Right.
                Press(form, Keys.Up);
                Assert.Equal(Facing.Up, form.NextSnakeFacing);
                Press(form, Keys.Enter);
                Assert.True(form.Paused);
            }
        }
    }
}
