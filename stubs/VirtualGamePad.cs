// Stand-in for an Xbox 360 controller on a machine that has none. It attaches one SDL virtual game
// controller to the process and, every frame, presses its buttons from the keyboard (Enter or
// Space = A, Escape or Backspace = B, the arrow keys = the D-pad) and from what a test holds.
// MonoGame's GamePad.GetState then reads it as any other controller.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZombiePokerDefense
{
    public class VirtualGamePad : GameComponent
    {
        const string SDL = "libSDL2-2.0.so.0";

        [DllImport(SDL)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(SDL)]
        static extern System.IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SDL)]
        static extern int SDL_JoystickSetVirtualButton(System.IntPtr joystick, int button, byte value);

        /// <summary>
        /// SDL's own game controller layout numbers the buttons a, b, x, y, back, guide, start,
        /// leftstick, rightstick, leftshoulder, rightshoulder, dpup, dpdown, dpleft, dpright.
        /// </summary>
        static readonly Dictionary<Buttons, int> m_nButtonIndex = new Dictionary<Buttons, int>
        {
            { Buttons.A, 0 }, { Buttons.B, 1 },
            { Buttons.DPadUp, 11 }, { Buttons.DPadDown, 12 }, { Buttons.DPadLeft, 13 }, { Buttons.DPadRight, 14 }
        };

        static readonly Dictionary<Buttons, Keys[]> m_objKeys = new Dictionary<Buttons, Keys[]>
        {
            { Buttons.A, new[] { Keys.Enter, Keys.Space } }, { Buttons.B, new[] { Keys.Escape, Keys.Back } },
            { Buttons.DPadUp, new[] { Keys.Up } }, { Buttons.DPadDown, new[] { Keys.Down } },
            { Buttons.DPadLeft, new[] { Keys.Left } }, { Buttons.DPadRight, new[] { Keys.Right } }
        };

        static System.IntPtr m_objJoystick;
        static readonly HashSet<Buttons> m_objHeld = new HashSet<Buttons>();

        public VirtualGamePad(Game game)
            : base(game)
        {
            // SDL is started by the Game's constructor; the controller is attached once per process.
            if (m_objJoystick == System.IntPtr.Zero)
            {
                m_objJoystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            }
        }

        public static void Hold(Buttons button)
        {
            lock (m_objHeld)
            {
                m_objHeld.Add(button);
            }
        }

        public static void Release(Buttons button)
        {
            lock (m_objHeld)
            {
                m_objHeld.Remove(button);
            }
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            foreach (KeyValuePair<Buttons, int> button in m_nButtonIndex)
            {
                bool bDown;
                lock (m_objHeld)
                {
                    bDown = m_objHeld.Contains(button.Key);
                }
                foreach (Keys key in m_objKeys[button.Key])
                {
                    bDown |= keyboard.IsKeyDown(key);
                }
                SDL_JoystickSetVirtualButton(m_objJoystick, button.Value, (byte)(bDown ? 1 : 0));
            }
        }
    }
}
