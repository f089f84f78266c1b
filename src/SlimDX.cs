/*
 * Plays looping background music through XAudio2 and turns up to four XInput gamepads into snake
 * steering and menu navigation on the game form. Init must run first: it stores the form, hooks
 * Form_Paint and starts the music, and Shutdown releases the audio objects at the end. Each paint
 * applies the volume settings, then polls every controller slot. ControlStateFromGamepad maps
 * buttons and thumbsticks to logical controls, and PreviousState, indexed in step with
 * UserIndicies, holds last paint's pad so presses can be detected once.
 */
using System;
using SlimDX.Multimedia;
using SlimDX.XAudio2;
using SlimDX.XInput;

namespace Snake
{
    static class SlimDX
    {
        /// <summary>
        /// Set by Init and used by Form_Paint to read game state and forward input, so Init must
        /// run before any paint is handled.
        /// </summary>
        private static SnakeForm Form;

        #region Audio
        private static XAudio2 XAudio2;
        private static MasteringVoice Master;
        private static WaveStream MusicStream;
        private static SourceVoice Music;

        public static void Init(SnakeForm form)
        {
            Form = form;
            form.Paint += new System.Windows.Forms.PaintEventHandler(Form_Paint);

            // Set up sound

            try
            {
                XAudio2 = new XAudio2();
                Master = new MasteringVoice(XAudio2);
                // The resource stream stays open with MusicStream, which reads from it while the
                // buffer plays.
                MusicStream = new WaveStream(Properties.Resources.SnakeStereo);
                // The voice takes its sample format from the resource's wave header, so the buffer
                // below plays without conversion.
                Music = new SourceVoice(XAudio2, MusicStream.Format);
                // EndOfStream marks this as the final buffer, and the large LoopCount keeps
                // replaying it instead of submitting new buffers.
                Music.SubmitSourceBuffer(
                    new AudioBuffer
                        {
                            AudioData = MusicStream,
                            AudioBytes = (int)MusicStream.Length,
                            Flags = BufferFlags.EndOfStream,
                            LoopCount = int.MaxValue
                        });
                Music.Start();
                // Only reached when every audio step above succeeded; on failure the flag is left
                // as it was.
                Settings.IsXAudio2Enabled = true;
            }
            catch (Exception)
            {
                try
                {
                    // Empty using blocks dispose whichever voices were created; a null in a using
                    // is skipped, so a partial setup is handled.
                    using (Music) {}
                    using (Master) {}
                }
                catch (Exception) { }
                // Master being null is what Form_Paint checks to skip volume updates when audio
                // failed.
                Music = null;
                Master = null;
            }
        }

        /// <summary>
        /// Disposes voices before the stream and mastering voice, and the engine last, so nothing
        /// outlives what it depends on.
        /// </summary>
        public static void Shutdown()
        {
            if (Music != null)
                Music.Dispose();
            if (MusicStream != null)
                MusicStream.Dispose();
            if (Master != null)
                Master.Dispose();
            if (XAudio2 != null)
                XAudio2.Dispose();
        }
        #endregion

        #region Input
        private static readonly UserIndex[] UserIndicies =
            {
                UserIndex.One,
                UserIndex.Two,
                UserIndex.Three,
                UserIndex.Four
            };

        /// <summary>
        /// Entries start as default pads with no buttons, so the first poll treats anything held as
        /// newly pressed.
        /// </summary>
        private static readonly Gamepad[] PreviousState = new Gamepad[UserIndicies.Length];

        private struct ControlState
        {
            public bool Left, Right, Up, Down, Select, Pause, MenuLeft, MenuRight, MenuUp, MenuDown;
        }

        /// <summary>
        /// Menu flags come from the D-pad only, and steering flags from the D-pad or a face button
        /// (A down, X left, B right, Y up). Select is any face button or Start. Each thumbstick
        /// then adds flags on whichever axis moves further.
        /// </summary>
        private static ControlState ControlStateFromGamepad(Gamepad gamepad)
        {
            ControlState ret = new ControlState();

            // Digital
            ret.MenuDown = (gamepad.Buttons & GamepadButtonFlags.DPadDown) != 0;
            ret.MenuLeft = (gamepad.Buttons & GamepadButtonFlags.DPadLeft) != 0;
            ret.MenuRight = (gamepad.Buttons & GamepadButtonFlags.DPadRight) != 0;
            ret.MenuUp = (gamepad.Buttons & GamepadButtonFlags.DPadUp) != 0;

            ret.Down = (gamepad.Buttons & (GamepadButtonFlags.DPadDown | GamepadButtonFlags.A)) != 0;
            ret.Left = (gamepad.Buttons & (GamepadButtonFlags.DPadLeft | GamepadButtonFlags.X)) != 0;
            ret.Right = (gamepad.Buttons & (GamepadButtonFlags.DPadRight | GamepadButtonFlags.B)) != 0;
            ret.Up = (gamepad.Buttons & (GamepadButtonFlags.DPadUp | GamepadButtonFlags.Y)) != 0;

            ret.Pause = (gamepad.Buttons & GamepadButtonFlags.Start) != 0;
            ret.Select = (gamepad.Buttons & (GamepadButtonFlags.A | GamepadButtonFlags.B | GamepadButtonFlags.X | GamepadButtonFlags.Y | GamepadButtonFlags.Start)) != 0;

            // Analog
            foreach (var pair in new[] {new {X = gamepad.LeftThumbX, Y = gamepad.LeftThumbY, Deadzone = (short)GamepadDeadZone.LeftThumb}, new {X = gamepad.RightThumbX, Y = gamepad.RightThumbY, Deadzone = (short)GamepadDeadZone.RightThumb}})
            {
                // The casts to int matter because Math.Abs on a short throws for -32768. If both
                // axes have the same magnitude, the horizontal branch wins.
                if (Math.Abs((int)pair.Y) > Math.Abs((int)pair.X))
                {
                    // Example: Y = 20000 and X = 5000 gives the vertical branch, and Up is set
                    // when 20000 is above the dead zone. Readings inside the dead zone set
                    // nothing.
                    if (pair.Y > pair.Deadzone)
                    {
                        ret.MenuUp = ret.Up = true;
                    }
                    if (pair.Y < -pair.Deadzone)
                    {
                        ret.MenuDown = ret.Down = true;
                    }
                }
                else
                {
                    if (pair.X > pair.Deadzone)
                    {
                        ret.MenuRight = ret.Right = true;
                    }
                    if (pair.X < -pair.Deadzone)
                    {
                        ret.MenuLeft = ret.Left = true;
                    }
                }
            }

            return ret;
        }
        #endregion

        

        /// <summary>
        /// Input is polled from the paint handler, so controllers are read once per repaint.
        /// </summary>
        private static void Form_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (Master != null)
            {
                // Applied every paint so changes to Settings take effect without restarting the
                // voices.
                Master.Volume = Settings.MasterVolume;
                Music.Volume = Settings.MusicVolume;
            }

            // Input
            Settings.IsXInputEnabled = false;
            for (int i = 0; i < UserIndicies.Length; i++)
            {
                UserIndex userIndex = UserIndicies[i];
                Controller controller = new Controller(userIndex);
                Gamepad previous = PreviousState[i];
                // Reset before reading, so a disconnected pad or a failed read leaves a neutral
                // previous state for the next paint.
                PreviousState[i] = new Gamepad();
                if (controller.IsConnected)
                {
                    try
                    {
                        State state = controller.GetState();
                        Gamepad gamepad = state.Gamepad;
                        PreviousState[i] = gamepad;
                        Settings.IsXInputEnabled = true;

                        ControlState thisState = ControlStateFromGamepad(gamepad);
                        ControlState previousState = ControlStateFromGamepad(previous);
                        // Starts as a copy of the held controls; each control also held last paint
                        // is cleared. Example: A held for two paints sets Select only on the
                        // first.
                        ControlState justPressed = thisState;

                        // Disable "not just pressed" buttons
                        {
                            if (previousState.Left)
                                justPressed.Left = false;
                            if (previousState.Right)
                                justPressed.Right = false;
                            if (previousState.Up)
                                justPressed.Up = false;
                            if (previousState.Down)
                                justPressed.Down = false;
                            if (previousState.MenuLeft)
                                justPressed.MenuLeft = false;
                            if (previousState.MenuRight)
                                justPressed.MenuRight = false;
                            if (previousState.MenuUp)
                                justPressed.MenuUp = false;
                            if (previousState.MenuDown)
                                justPressed.MenuDown = false;
                            if (previousState.Pause)
                                justPressed.Pause = false;
                            if (previousState.Select)
                                justPressed.Select = false;
                        }

                        if (!Form.MenuOpen)
                        {
                            // Compares raw button bits so Start toggles pause only on the paint it
                            // goes down, not while it is held.
                            if ((gamepad.Buttons & ~previous.Buttons & GamepadButtonFlags.Start) != 0)
                                Form.TogglePause();

                            switch (Form.NextSnakeFacing)
                            {
                                case Facing.Up: 
                                    // Holding the direction already queued ends this controller's
                                    // handling for the paint, so other directions held with it are
                                    // ignored.
                                    if (thisState.Up)
                                        continue; 
                                    break;
                                case Facing.Left:
                                    if (thisState.Left)
                                        continue;
                                    break;
                                case Facing.Right:
                                    if (thisState.Right)
                                        continue;
                                    break;
                                case Facing.Down:
                                    if (thisState.Down)
                                        continue;
                                    break;
                            }

                            // Steering uses held state, not justPressed, so a held direction is
                            // sent on every paint. When several are held they are sent in this
                            // order, left to down.
                            if (thisState.Left)
                                Form.SelectDir(Facing.Left);
                            if (thisState.Right)
                                Form.SelectDir(Facing.Right);
                            if (thisState.Up)
                                Form.SelectDir(Facing.Up);
                            if (thisState.Down)
                                Form.SelectDir(Facing.Down);
                        }
                        else
                        {
                            // Menu actions use justPressed, so a held button or tilted stick moves
                            // the menu one step per press.
                            if (justPressed.MenuLeft)
                                Form.MenuLeft();
                            if (justPressed.MenuRight)
                                Form.MenuRight();
                            if (justPressed.MenuUp)
                                Form.MenuUp();
                            if (justPressed.MenuDown)
                                Form.MenuDown();
                            if (justPressed.Select)
                                Form.Select();
                        }
                    }
                    catch (XInputException) { }
                }
            }
        }
    }
}
