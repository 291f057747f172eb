// Stand-in for the Xbox 360 controller, a device these machines lack. The game reads only
// GamePad.GetState, so this component attaches two SDL virtual game controllers to the SDL that
// MonoGame loaded; MonoGame then reports them connected, controller one as PlayerIndex.One and
// controller two as PlayerIndex.Two (MonoGame numbers pads in SDL's device order, and these
// are attached first and second on a machine with no other controller). The game's code stays
// as it is.
//
// The keyboard of the game's window drives them:
//   Controller one: arrow keys = left stick and D-pad together; I/J/K/L = right stick
//     up/left/down/right; Q = left trigger, E = right trigger (fully pressed);
//     1 = left shoulder, 3 = right shoulder; Z = A, X = B, C = X, V = Y; Enter = Start;
//     Backspace = Back; F = left stick click, H = right stick click.
//   Controller two: Tab = Start; W/A/S/D = left stick.
// Tests drive the same controllers with SetButton and SetAxis. The keyboard writes a button or
// axis only in a frame where the keys mapped to it change, so a value a test set stays until
// then. A value set is seen by GamePad.GetState at once.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BFT
{
    public class VirtualGamePad : GameComponent
    {
        // SDL game controller button numbers.
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6,
            LeftStick = 7, RightStick = 8, LeftShoulder = 9, RightShoulder = 10,
            DPadUp = 11, DPadDown = 12, DPadLeft = 13, DPadRight = 14;

        // SDL game controller axis numbers. Sticks run -32768..32767 with 0 at rest, Y down
        // positive (GamePad's ThumbSticks Y is up positive). Triggers also run -32768..32767:
        // -32768 is released (GamePad's Triggers 0), 32767 fully pressed (1), 0 half (0.5).
        public const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, LeftTrigger = 4, RightTrigger = 5;

        const string SdlLib = "libSDL2-2.0.so.0";

        [DllImport(SdlLib)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SdlLib)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SdlLib)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SdlLib)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SdlLib)] static extern void SDL_JoystickUpdate();
        [DllImport(SdlLib)] static extern IntPtr SDL_GetError();

        static IntPtr[] pads = new IntPtr[2];

        // Keyboard map: a button follows one key.
        static readonly (PlayerIndex pad, int button, Keys key)[] buttonMap = {
            (PlayerIndex.One, DPadUp, Keys.Up), (PlayerIndex.One, DPadDown, Keys.Down),
            (PlayerIndex.One, DPadLeft, Keys.Left), (PlayerIndex.One, DPadRight, Keys.Right),
            (PlayerIndex.One, LeftShoulder, Keys.D1), (PlayerIndex.One, RightShoulder, Keys.D3),
            (PlayerIndex.One, A, Keys.Z), (PlayerIndex.One, B, Keys.X),
            (PlayerIndex.One, X, Keys.C), (PlayerIndex.One, Y, Keys.V),
            (PlayerIndex.One, Start, Keys.Enter), (PlayerIndex.One, Back, Keys.Back),
            (PlayerIndex.One, LeftStick, Keys.F), (PlayerIndex.One, RightStick, Keys.H),
            (PlayerIndex.Two, Start, Keys.Tab) };

        // Keyboard map: an axis goes to its minimum with one key and to its maximum with the
        // other; with neither or both down it rests (a trigger rests at its minimum).
        static readonly (PlayerIndex pad, int axis, Keys min, Keys max)[] axisMap = {
            (PlayerIndex.One, LeftX, Keys.Left, Keys.Right), (PlayerIndex.One, LeftY, Keys.Up, Keys.Down),
            (PlayerIndex.One, RightX, Keys.J, Keys.L), (PlayerIndex.One, RightY, Keys.I, Keys.K),
            (PlayerIndex.One, LeftTrigger, Keys.None, Keys.Q), (PlayerIndex.One, RightTrigger, Keys.None, Keys.E),
            (PlayerIndex.Two, LeftX, Keys.A, Keys.D), (PlayerIndex.Two, LeftY, Keys.W, Keys.S) };

        // What the keyboard last asked of each mapped button and axis.
        bool[] lastButton = new bool[buttonMap.Length];
        short[] lastAxis = new short[axisMap.Length];

        static short Rest(int axis)
        {
            return (short)(axis == LeftTrigger || axis == RightTrigger ? -32768 : 0);
        }

        // Construct after the Game (SDL is initialised then); MonoGame takes in the new
        // controllers when it next polls SDL's events, before the game's Initialize.
        public VirtualGamePad(Game game)
            : base(game)
        {
            for (int i = 0; i < axisMap.Length; i++)
                lastAxis[i] = Rest(axisMap[i].axis);
            for (int i = 0; i < pads.Length; i++)
            {
                int index = SDL_JoystickAttachVirtual(1, 6, 15, 0);   // 1: SDL_JOYSTICK_TYPE_GAMECONTROLLER
                if (index < 0)
                    throw new InvalidOperationException("SDL_JoystickAttachVirtual: " + Marshal.PtrToStringUTF8(SDL_GetError()));
                pads[i] = SDL_JoystickOpen(index);
                if (pads[i] == IntPtr.Zero)
                    throw new InvalidOperationException("SDL_JoystickOpen: " + Marshal.PtrToStringUTF8(SDL_GetError()));
            }
        }

        public static void SetButton(PlayerIndex player, int button, bool down)
        {
            if (SDL_JoystickSetVirtualButton(Pad(player), button, (byte)(down ? 1 : 0)) < 0)
                throw new InvalidOperationException("SDL_JoystickSetVirtualButton: " + Marshal.PtrToStringUTF8(SDL_GetError()));
            SDL_JoystickUpdate();
        }

        public static void SetAxis(PlayerIndex player, int axis, short value)
        {
            if (SDL_JoystickSetVirtualAxis(Pad(player), axis, value) < 0)
                throw new InvalidOperationException("SDL_JoystickSetVirtualAxis: " + Marshal.PtrToStringUTF8(SDL_GetError()));
            SDL_JoystickUpdate();
        }

        static IntPtr Pad(PlayerIndex player)
        {
            if ((int)player >= pads.Length || pads[(int)player] == IntPtr.Zero)
                throw new InvalidOperationException("No virtual controller for " + player);
            return pads[(int)player];
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();

            for (int i = 0; i < buttonMap.Length; i++)
            {
                bool down = keys.IsKeyDown(buttonMap[i].key);
                if (down != lastButton[i])
                {
                    lastButton[i] = down;
                    SetButton(buttonMap[i].pad, buttonMap[i].button, down);
                }
            }

            for (int i = 0; i < axisMap.Length; i++)
            {
                bool min = axisMap[i].min != Keys.None && keys.IsKeyDown(axisMap[i].min);
                bool max = keys.IsKeyDown(axisMap[i].max);
                short value = min == max ? Rest(axisMap[i].axis) : (short)(min ? -32768 : 32767);
                if (value != lastAxis[i])
                {
                    lastAxis[i] = value;
                    SetAxis(axisMap[i].pad, axisMap[i].axis, value);
                }
            }

            base.Update(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            // The Game's platform quits SDL next, which detaches and frees the controllers.
            for (int i = 0; i < pads.Length; i++)
                pads[i] = IntPtr.Zero;
            base.Dispose(disposing);
        }
    }
}
