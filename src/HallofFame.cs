/*
 * Runs the hall-of-fame screen: a full-screen backdrop, a logo, the shared press-B prompt, the
 * stored high-score rows and an occasional blood drop that falls down the picture. Load must run
 * before Draw. Creating the screen starts the prompt at (800, 565) with the scream enabled. Update
 * returns the prompt's result, which is 1 once the prompt finishes its press animation and 0
 * otherwise.
 */
using System;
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
    class HallOfFame
    {
        static Texture2D m_objSplash;
        static Texture2D m_objBloodDrop;

        int X1 = 800, Y1 = 565;

        static Texture2D[] m_objAButtons = new Texture2D[4];

        bool m_bAButtonPressed;
        int m_nAButtonCycle;
        int m_nAButtonBlink = 120;
        int m_nAButtonCycles = 8;
        int m_nAButtonTime;

        bool m_bBloodIsShowing = false;
        int m_nBloodX, m_nBloodY;
        int m_nBloodTime = 0;
        int m_nBetweenBloodDrops = 2000;
        int m_nBloodDropSpeed = 50;
        int m_nBloodDropIncrement = 10;

        static SoundEffect m_objScream;

        public static void Load(ContentManager contentManager, string strContentDirectory)
        {
            m_objSplash = contentManager.Load<Texture2D>(strContentDirectory + "\\HallOfFame");
            m_objBloodDrop = contentManager.Load<Texture2D>(strContentDirectory + "\\BloodDrop1");
        }

        public HallOfFame()
        {
            PressB.Start(X1, Y1, true);
        }

        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            spriteBatch.Draw(m_objSplash, new Rectangle(0, 0, w, h), Color.White);
            // The logo is drawn at two-thirds of its texture size, using integer arithmetic.
            spriteBatch.Draw(ZTDMain.m_objLanmeVex, new Rectangle(100, 550, (ZTDMain.m_objLanmeVex.Width * 2)/3, (ZTDMain.m_objLanmeVex.Height * 2/3)), Color.White);
            PressB.Draw(spriteBatch);

            if (m_bBloodIsShowing)
            {
                spriteBatch.Draw(m_objBloodDrop, new Rectangle(m_nBloodX, m_nBloodY, m_objBloodDrop.Width, m_objBloodDrop.Height), Color.White);
            }

            // Row i is drawn at y = 170 + 45i, with the name starting at x = 200 and the value
            // right-aligned to x = 850. A null or empty name skips its row but keeps the spacing,
            // which leaves a gap.
            for (int i = 0; i < Global.HighScoreNames.Length; ++i)
            {
                if (Global.HighScoreNames[i] != null && Global.HighScoreNames[i].Length > 0)
                {
                    BitmapFont.DrawString(spriteBatch, 200, 170 + i * 45, Global.HighScoreNames[i]);
                    BitmapFont.DrawRightAlignedString(spriteBatch, 850, 170 + i * 45, Global.HighScoreValues[i]);
                }
            }
        }

        /// <summary>
        /// Alternates between two phases on one shared timer. It waits more than 2000 ms with no
        /// drop, then moves the drop down 10 pixels each time more than 50 ms has passed. The timer
        /// resets at each phase change and after each fall step.
        /// </summary>
        void UpdateBlood()
        {
            if (m_bBloodIsShowing == false)
            {
                if (m_nBloodTime > m_nBetweenBloodDrops)
                {
                    Random random = new Random();

                    int n;
                    do
                    {
                        // Masking with 7 gives 0 to 7, and values outside 1 to 4 are redrawn, so
                        // each of the four start points is equally likely.
                        n = random.Next() & 7;
                    } while (n < 1 || n > 4);

                    switch (n)
                    {
                        case 1:
                            m_nBloodX = 702; m_nBloodY = 272;
                            break;
                        case 2:
                            m_nBloodX = 198; m_nBloodY = 443;
                            break;
                        case 3:
                            m_nBloodX = 730; m_nBloodY = 474;
                            break;
                        case 4:
                            m_nBloodX = 1018; m_nBloodY = 614;
                            break;
                    }

                    m_nBloodTime = 0;
                    m_bBloodIsShowing = true;
                }
            }
            else
            {
                if (m_nBloodTime > m_nBloodDropSpeed)
                {
                    m_nBloodY += m_nBloodDropIncrement;
                    // Once the drop passes y = 715 it is hidden and the wait phase begins again;
                    // the timer reset below starts the next gap.
                    if (m_nBloodY > 715)
                    {
                        m_bBloodIsShowing = false;
                    }
                    m_nBloodTime = 0;
                }
            }
        }

        public int Update(GameTime gameTime)
        {
            m_nBloodTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateBlood();

            return PressB.Update(gameTime);
        }
    }
}
