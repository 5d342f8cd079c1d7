/*
 * Keeps one static press-B prompt shared by every screen. Start places and arms it, and Update
 * polls the B button of Splash.ControllingPlayer each frame. Once B is seen, the prompt blinks
 * through its four images, advancing every 120 ms. After 8 advances, about 960 ms, it turns itself
 * off and Update returns 1 for that single call. Draw shows the image for the current cycle while
 * the prompt is active.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO.IsolatedStorage;
using EasyStorage;

namespace ZombiePokerDefense
{
    class PressB
    {
        static Texture2D[] m_objButtons = new Texture2D[4];

        static int m_nX, m_nY;
        static bool m_bActive = false;
        static bool m_bButtonPressed = false;
        static int m_nButtonCycle = 0;
        static int m_nButtonTime = 0;
        static int m_nButtonBlink = 120;
        static int m_nButtonCycles = 8;

        static bool m_bScream = false;
        static SoundEffect m_objScream;

        public static int X
        {
            set { m_nX = value; }
        }

        public static int Y
        {
            // Setting Y also clears the pressed state and the blink counters, so repositioning
            // restarts the prompt; setting X does not.
            set { m_nY = value; m_bButtonPressed = false; m_nButtonCycle = m_nButtonTime = 0; }
        }

        public static bool Active
        {
            get { return m_bActive; }
            set { m_bActive = value; }
        }

        public static bool Scream
        {
            set { m_bScream = value; }
        }

        public static int Width
        {
            // Size of the image currently shown, which follows the blink cycle.
            get { return m_objButtons[m_nButtonCycle & 3].Width; }
        }

        public static int Height
        {
            get { return m_objButtons[m_nButtonCycle & 3].Height; }
        }

        public static void Start(int x, int y, bool bScream)
        {
            // Resets the press and blink state, so a prompt left mid-animation by an earlier
            // screen starts fresh.
            m_nButtonCycle = m_nButtonTime = 0;
            m_nX = x;
            m_nY = y;
            m_bScream = bScream;
            m_bActive = true;
            m_bButtonPressed = false;
        }

        public static void Load(ContentManager contentManager, string strContentDirectory)
        {
            m_objScream = contentManager.Load<SoundEffect>(strContentDirectory + "\\Scream");

            for (int i = 0; i < m_objButtons.Length; ++i)
            {
                // Images are named Back1 through Back4 for indices 0 to 3.
                m_objButtons[i] = contentManager.Load<Texture2D>(strContentDirectory + "\\PressY\\Back" + (i+1));
            }
        }

        public static int Update(GameTime gameTime)
        {
            if (m_bActive == false)
            {
                return 0;
            }

            if (GamePad.GetState(Splash.ControllingPlayer).Buttons.B == ButtonState.Pressed)
            {
                // The scream plays only on the first frame B is seen, because m_bButtonPressed
                // stays true afterwards; holding B does not replay it.
                if (m_bButtonPressed == false && m_bScream && Global.SoundEffects)
                {
                    m_objScream.Play();
                }

                m_bButtonPressed = true;
            }

            return UpdateButton(gameTime);
        }

        private static int UpdateButton(GameTime gameTime)
        {
            // Until B is pressed no time accumulates, so the prompt stays on its first image
            // indefinitely.
            if (m_bButtonPressed)
            {
                m_nButtonTime += gameTime.ElapsedGameTime.Milliseconds;

                if (m_nButtonTime >= m_nButtonBlink)
                {
                    m_nButtonCycle++;
                    m_nButtonTime = 0;

                    if (m_nButtonCycle >= m_nButtonCycles)
                    {
                        m_bActive = false;

                        return 1;
                    }
                }
            }

            return 0;
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            if (m_bActive == false)
            {
                return;
            }

            // Cycle & 3 repeats the four images, so 8 cycles show each image twice.
            spriteBatch.Draw(m_objButtons[m_nButtonCycle & 3], new Rectangle(m_nX, m_nY, m_objButtons[m_nButtonCycle & 3].Width, m_objButtons[m_nButtonCycle & 3].Height), Color.White);
        }
    }
}
