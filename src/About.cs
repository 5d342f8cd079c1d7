/*
 * Runs a two-page information screen. The static Load fills the textures and click sound that
 * every instance shares, so it must run before any instance draws. Each new instance keeps its own
 * page index, input latches and blood-drop animation. Every frame, Update reads the controlling
 * player's gamepad, turns the page with wrap-around, moves the drop and returns PressB's result,
 * which the caller uses to decide when to leave. Draw then renders the page stretched to the
 * screen, the logo, the PressB prompt and the drop while it falls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace ZombiePokerDefense
{
    class About
    {
        /// <summary>
        /// Field initialisers run before this body, so the prompt is placed at X1 = 260, Y1 = 565.
        /// </summary>
        public About()
        {
            PressB.Start(X1, Y1, true);

        }
        // Load the about screen content
        public static void Load(ContentManager contentManager, String strContentDirectory)
        {
            m_objClickSound = contentManager.Load<SoundEffect>(strContentDirectory + "\\click");
            // Index 0 gets About2 and index 1 gets About1, so a new instance, whose page index
            // starts at 0, shows About2 first.
            m_objSplash[0] = contentManager.Load<Texture2D>(strContentDirectory + "\\About2");
            m_objSplash[1] = contentManager.Load<Texture2D>(strContentDirectory + "\\About1");
            m_objBloodDrop = contentManager.Load<Texture2D>(strContentDirectory + "\\BloodDrop1");
        }
        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            // Draw background texture
            spriteBatch.Draw(m_objSplash[m_nWhichAbout], new Rectangle(0, 0, w, h), Color.White);
            // The logo is scaled to two thirds with integer division, so a 300-pixel-wide texture
            // is drawn 200 wide. ZTDMain.LoadContent must have loaded it first.
            spriteBatch.Draw(ZTDMain.m_objLanmeVex, new Rectangle(130, 550, (ZTDMain.m_objLanmeVex.Width * 2) / 3, (ZTDMain.m_objLanmeVex.Height * 2) / 3), Color.White);
            PressB.Draw(spriteBatch);

            if (m_bBloodIsShowing)
            {
                spriteBatch.Draw(m_objBloodDrop, new Rectangle(m_nBloodX, m_nBloodY, m_objBloodDrop.Width, m_objBloodDrop.Height), Color.White);
            }
        }
        /// <summary>
        /// A two-state animation timed by m_nBloodTime, which Update advances. While idle it waits
        /// more than 2000 ms and then spawns a drop. While falling it moves the drop down 10 pixels
        /// each time more than 50 ms have passed.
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
                        // Masking with 7 gives 0 to 7, and the loop rejects anything outside 1 to
                        // 4, so each of the four spawn points is equally likely.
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
                    // The drop hides once y passes 715. From the lowest spawn, 614, that takes
                    // eleven steps: 714 is not yet past, 724 is.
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

                // The latch lets a held control advance only one page. It clears as soon as the
                // press test fails, because DPad.Right is then Released, which satisfies the first
                // operand of the release test.
                if (!m_bRightButton)
                {
                    m_bRightButton = true;
                    m_nWhichAbout++;
                    // With only two pages, right and left both toggle between the same two images.
                    if (m_nWhichAbout > 1) m_nWhichAbout = 0;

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
                    m_nWhichAbout--;
                    if (m_nWhichAbout < 0) m_nWhichAbout = 1;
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
            // Milliseconds is only the millisecond component of the frame's TimeSpan. It is added
            // before UpdateBlood compares the total with its thresholds.
            m_nBloodTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateBlood();
            // ZTDMain leaves this screen when PressB returns 1.
            return (PressB.Update(gameTime));
        }
        /// <summary>
        /// Filled only by Load. Instance fields below start fresh each time ZTDMain creates a new
        /// About.
        /// </summary>
        static Texture2D[] m_objSplash = new Texture2D[2];

        static Texture2D m_objBloodDrop;
        bool m_bBloodIsShowing;
        int m_nBloodX;
        int m_nBloodY;
        int m_nBloodTime;
        int m_nWhichAbout;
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
