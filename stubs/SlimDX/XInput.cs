// Stand-in for SlimDX's XInput gamepads: none is connected unless a caller puts a Gamepad into
// Controller.Gamepads.
using System;
using System.Collections.Generic;

namespace SlimDX.XInput
{
    public enum UserIndex
    {
        One,
        Two,
        Three,
        Four
    }

    [Flags]
    public enum GamepadButtonFlags
    {
        DPadUp = 0x1,
        DPadDown = 0x2,
        DPadLeft = 0x4,
        DPadRight = 0x8,
        Start = 0x10,
        A = 0x1000,
        B = 0x2000,
        X = 0x4000,
        Y = 0x8000
    }

    public enum GamepadDeadZone
    {
        LeftThumb = 7849,
        RightThumb = 8689
    }

    public struct Gamepad
    {
        public GamepadButtonFlags Buttons;
        public short LeftThumbX, LeftThumbY, RightThumbX, RightThumbY;
    }

    public struct State
    {
        public Gamepad Gamepad;
    }

    public class XInputException : Exception { }

    public class Controller
    {
        /// <summary>
        /// The connected pads by slot.
        /// </summary>
        public static readonly Dictionary<UserIndex, Gamepad> Gamepads = new Dictionary<UserIndex, Gamepad>();

        private readonly UserIndex UserIndex;

        public Controller(UserIndex userIndex)
        {
            UserIndex = userIndex;
        }

        /// <summary>
        /// Connection here means only that a Gamepad was put in the static Gamepads dictionary,
        /// unlike SlimDX, which asks XInput for the physical pad.
        /// </summary>
        public bool IsConnected => Gamepads.ContainsKey(UserIndex);

        public State GetState()
        {
            Gamepad gamepad;
            if (!Gamepads.TryGetValue(UserIndex, out gamepad))
                throw new XInputException();
            return new State { Gamepad = gamepad };
        }
    }
}
