/*
 * Runs a three-page help screen with the same structure as the about screen. The static Load fills
 * the shared page textures, blood-drop texture and click sound once, before any instance is drawn.
 * A new instance is created each time the screen opens, so the page and the animation start over.
 * Each frame, Update turns pages from the gamepad, advances the falling drop and returns PressB's
 * value. Draw shows the current page, the logo, the prompt and the drop.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace ZombiePokerDefense
{
    class Help
    {
        public Help()
        {
            // X1 and Y1 are already 260 and 565 here, since field initialisers run first.
            PressB.Start(X1, Y1, true);

        }
        // Load the help screen content
        public static void Load(ContentManager contentManager, String strContentDirectory)
        {
            m_objClickSound = contentManager.Load<SoundEffect>(strContentDirectory + "\\click");
            // Pages are stored in order, so page 0 shows Help1.
            m_objSplash[0] = contentManager.Load<Texture2D>(strContentDirectory + "\\Help1");
            m_objSplash[1] = contentManager.Load<Texture2D>(strContentDirectory + "\\Help2");
            m_objSplash[2] = contentManager.Load<Texture2D>(strContentDirectory + "\\Help3");
            m_objBloodDrop = contentManager.Load<Texture2D>(strContentDirectory + "\\BloodDrop1");

        }
        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            // Draw background texture
            spriteBatch.Draw(m_objSplash[m_nWhichHelp], new Rectangle(0, 0, w, h), Color.White);
            // Integer two-thirds scaling: a logo 100 pixels wide is drawn 66 wide, because 200 / 3
            // truncates.
            spriteBatch.Draw(ZTDMain.m_objLanmeVex, new Rectangle(130, 550, (ZTDMain.m_objLanmeVex.Width * 2) / 3, (ZTDMain.m_objLanmeVex.Height * 2) / 3), Color.White);
            PressB.Draw(spriteBatch);

            if (m_bBloodIsShowing)
            {
                spriteBatch.Draw(m_objBloodDrop, new Rectangle(m_nBloodX, m_nBloodY, m_objBloodDrop.Width, m_objBloodDrop.Height), Color.White);
            }
        }
        /// <summary>
        /// m_nBloodTime is shared by both states and reset at each spawn and each fall step, so
        /// every wait is measured from the last change.
        /// </summary>
        void UpdateBlood()
        {
            if (!m_bBloodIsShowing)
            {
                if (m_nBloodTime > m_nBetweenBloodDrops)
                {
                    Random rnd = new Random();
                    int nWhich;
                    do
                    {
                        // The low three bits give 0 to 7. Retrying until the value is 1 to 4 keeps
                        // the four spawn points equally likely.
                        nWhich = (rnd.Next() & 7);
                    } while (nWhich < 1 || nWhich > 4);

                    switch (nWhich)
                    {
                        case 1:
                            m_nBloodX = 702;
                            m_nBloodY = 272;
                            break;
                        case 2:
                            m_nBloodX = 198;
                            m_nBloodY = 443;
                            break;
                        case 3:
                            m_nBloodX = 730;
                            m_nBloodY = 474;
                            break;
                        case 4:
                            m_nBloodX = 1018;
                            m_nBloodY = 614;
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
                    // Starting at 443, the drop needs 28 steps to pass 715 (713 after 27, 723
                    // after 28) before a new idle wait begins.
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
            if (GamePad.GetState(Splash.ControllingPlayer).DPad.Right == ButtonState.Pressed || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.X > 0.4 || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.X > 0.4)
            {

                // Latched so a held stick or pad moves one page per press. The latch resets when
                // the press test fails, since a D-pad that is not Pressed reads Released.
                if (!m_bRightButton)
                {
                    m_bRightButton = true;
                    m_nWhichHelp++;
                    // Three pages wrap at both ends: right from page 2 goes to 0, and left from
                    // page 0 goes to 2.
                    if (m_nWhichHelp > 2) m_nWhichHelp = 0;

                    if (Global.SoundEffects)
                    {
                        m_objClickSound.Play();
                    }

                }
            }
            else
            {
                if (GamePad.GetState(Splash.ControllingPlayer).DPad.Right == ButtonState.Released || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.X < 0.1 || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.X < 0.1)
                {
                    m_bRightButton = false;
                }
            }
            if (GamePad.GetState(Splash.ControllingPlayer).DPad.Left == ButtonState.Pressed || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.X < -0.4 || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.X < -0.4)
            {
                if (!m_bLeftButton)
                {
                    m_bLeftButton = true;
                    m_nWhichHelp--;
                    if (m_nWhichHelp < 0) m_nWhichHelp = 2;
                    if (Global.SoundEffects)
                    {
                        m_objClickSound.Play();
                    }

                }
            }
            else
            {
                if (GamePad.GetState(Splash.ControllingPlayer).DPad.Left == ButtonState.Released || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.X > -0.1 || GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.X > -0.1)
                {
                    m_bLeftButton = false;
                }
            }
            // Only the millisecond component of the elapsed TimeSpan is added.
            m_nBloodTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateBlood();
            // A return of 1 makes ZTDMain drop this instance and go back to the menu.
            return (PressB.Update(gameTime));
        }
        /// <summary>
        /// Shared by all instances and set only by Load. Instance state resets whenever a new Help
        /// is constructed.
        /// </summary>
        static Texture2D[] m_objSplash = new Texture2D[3];

        static SoundEffect m_objScream;
        int m_nWhichHelp;
        static Texture2D m_objBloodDrop;
        bool m_bBloodIsShowing;
        bool m_bDoAButton;
        int m_nBloodX;
        int m_nBloodY;
        int m_nBloodTime;
        bool m_bRightButton;
        bool m_bLeftButton;
        static SoundEffect m_objClickSound;
        int X1 = 260;
        int Y1 = 565;

        int m_nBetweenBloodDrops = 2000;
        int m_nBloodDropSpeed = 50;
        int m_nBloodDropIncrement = 10;

    }
}
