// Stand-in for the console's pads: the machines have none, so two SDL virtual game
// controllers are attached, which MonoGame reports as pads One and Two. Tests press them
// through these calls; a person presses them from the keyboard (pad two with Shift held):
//   A, B, X, Y -> the buttons A, B, X, Y     Enter -> Start     Backspace -> Back
//   I, K, J, L -> DPad up, down, left, right  Q, E -> left, right trigger
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace StandIns
{
    public static class StandInPads
    {
        const int AxisLeftX = 0, AxisLeftY = 1, AxisLeftTrigger = 4, AxisRightTrigger = 5;

        static readonly Buttons[] buttonOrder =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        static readonly Keys[] keyOrder =
        {
            Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Back, Keys.None, Keys.Enter,
            Keys.None, Keys.None, Keys.None, Keys.None,
            Keys.I, Keys.K, Keys.J, Keys.L
        };

        static IntPtr[] joysticks;
        static KeyboardState oldKeys;
        static readonly PlayerIndex[] keyPads = new PlayerIndex[keyOrder.Length];
        static PlayerIndex leftTriggerPad, rightTriggerPad;

        delegate int AttachVirtual(int type, int naxes, int nbuttons, int nhats);
        delegate IntPtr Open(int deviceIndex);
        delegate int SetButton(IntPtr joystick, int button, byte value);
        delegate int SetAxis(IntPtr joystick, int axis, short value);
        delegate void JoystickUpdate();

        static SetButton setButton;
        static SetAxis setAxis;
        static JoystickUpdate joystickUpdate;

        /// <summary>
        /// Attaches the two virtual controllers to the SDL that the game has just started (a
        /// game's end quits SDL, which drops them), through the library MonoGame loaded;
        /// MonoGame opens them at its first event poll.
        /// </summary>
        internal static void Attach()
        {
            IntPtr sdl = NativeLibrary.Load(LoadedSdlPath());
            AttachVirtual attach = Function<AttachVirtual>(sdl, "SDL_JoystickAttachVirtual");
            Open open = Function<Open>(sdl, "SDL_JoystickOpen");
            setButton = Function<SetButton>(sdl, "SDL_JoystickSetVirtualButton");
            setAxis = Function<SetAxis>(sdl, "SDL_JoystickSetVirtualAxis");
            joystickUpdate = Function<JoystickUpdate>(sdl, "SDL_JoystickUpdate");

            joysticks = new IntPtr[2];
            for (int i = 0; i < joysticks.Length; i++)
            {
                // Type 1 is a game controller: 6 axes, 15 buttons, no hats.
                joysticks[i] = open(attach(1, 6, 15, 0));
            }
            ReleaseAll();
        }

        static T Function<T>(IntPtr library, string name)
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
        }

        /// <summary>The SDL that this process already has loaded, else the system's.</summary>
        static string LoadedSdlPath()
        {
            string mapped = File.ReadLines("/proc/self/maps")
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault())
                .FirstOrDefault(path => path != null && Path.GetFileName(path).StartsWith("libSDL2"));
            return mapped ?? "libSDL2-2.0.so.0";
        }

        public static void SetButtonDown(PlayerIndex pad, Buttons button, bool down)
        {
            setButton(joysticks[(int)pad], Array.IndexOf(buttonOrder, button), (byte)(down ? 1 : 0));
            joystickUpdate();
        }

        /// <summary>Left stick, X right and Y up from -1 to 1.</summary>
        public static void SetLeftStick(PlayerIndex pad, Vector2 stick)
        {
            setAxis(joysticks[(int)pad], AxisLeftX, (short)(stick.X * short.MaxValue));
            setAxis(joysticks[(int)pad], AxisLeftY, (short)(-stick.Y * short.MaxValue));
            joystickUpdate();
        }

        /// <summary>Triggers from 0 (released) to 1 (fully pressed).</summary>
        public static void SetTriggers(PlayerIndex pad, float left, float right)
        {
            setAxis(joysticks[(int)pad], AxisLeftTrigger, (short)(left * short.MaxValue));
            setAxis(joysticks[(int)pad], AxisRightTrigger, (short)(right * short.MaxValue));
            joystickUpdate();
        }

        public static void ReleaseAll()
        {
            for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Two; pad++)
            {
                foreach (Buttons button in buttonOrder)
                    SetButtonDown(pad, button, false);
                SetLeftStick(pad, Vector2.Zero);
                SetTriggers(pad, 0, 0);
            }
        }

        /// <summary>
        /// Presses or releases a pad only when a mapped key changes, so the keyboard never undoes
        /// what a test pressed.
        /// </summary>
        internal static void UpdateFromKeyboard()
        {
            KeyboardState keys = Keyboard.GetState();
            PlayerIndex pad = keys.IsKeyDown(Keys.LeftShift) || keys.IsKeyDown(Keys.RightShift)
                ? PlayerIndex.Two : PlayerIndex.One;

            // A key is let go on the pad that it pressed, whatever Shift does in between.
            for (int i = 0; i < keyOrder.Length; i++)
            {
                if (keyOrder[i] != Keys.None && keys.IsKeyDown(keyOrder[i]) != oldKeys.IsKeyDown(keyOrder[i]))
                {
                    if (keys.IsKeyDown(keyOrder[i]))
                        keyPads[i] = pad;
                    SetButtonDown(keyPads[i], buttonOrder[i], keys.IsKeyDown(keyOrder[i]));
                }
            }
            bool left = keys.IsKeyDown(Keys.Q), right = keys.IsKeyDown(Keys.E);
            if (left != oldKeys.IsKeyDown(Keys.Q) || right != oldKeys.IsKeyDown(Keys.E))
            {
                if (left && !oldKeys.IsKeyDown(Keys.Q))
                    leftTriggerPad = pad;
                if (right && !oldKeys.IsKeyDown(Keys.E))
                    rightTriggerPad = pad;
                for (PlayerIndex each = PlayerIndex.One; each <= PlayerIndex.Two; each++)
                    SetTriggers(each, left && leftTriggerPad == each ? 1 : 0, right && rightTriggerPad == each ? 1 : 0);
            }
            oldKeys = keys;
        }
    }
}
