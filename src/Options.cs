/*
 * Runs the options screen, which edits three settings kept in static fields: difficulty, sound and
 * sound effects. Load fills the static textures and click sound, the constructor starts PressB at
 * a fixed point, and each Update moves a three-row selection, applies A presses to the selected
 * row and advances a falling blood drop. Draw shows the rows with the selected one highlighted,
 * the current values and PressB. When PressB.Update returns 1, the settings are copied to Global,
 * written with Global.WriteSavedFile, and Update returns 2; on every other frame it returns 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombiePokerDefense
{
    class Options
    {
        /// <summary>
        /// Labels indexed by m_nDifficulty, which Update keeps in 0 to 2; the start value 1 shows
        /// "Medium".
        /// </summary>
        static String[] m_strDifficulty = new String[] { "Easy", "Medium", "Hard" };
        static int m_nDifficulty = 1;
        /// <summary>
        /// The settings are static, so they keep their values across Options instances and can be
        /// read or set through the static properties.
        /// </summary>
        static bool m_bSound = true;
        static bool m_bSoundEffects = true;
        /// <summary>
        /// Static assets shared by every instance; the static Load must run before Draw or Update
        /// uses them.
        /// </summary>
        static SoundEffect m_objScream;
        static SoundEffect m_objClickSound;
        static Texture2D m_objSplash;
        static Texture2D m_objBloodDrop;
        static Texture2D m_objOptionsOn;
        static Texture2D m_objOptionsOff;
        static Texture2D m_objSoundOn;
        static Texture2D m_objSoundOff;
        bool m_bAButtonPressed = false;
        int m_nAButtonBlink = 120;
        int m_nAButtonCycles = 8;
        int m_nAButtonCycle;
        int m_nAButtonTime;
        /// <summary>
        /// Position handed to PressB.Start by the constructor.
        /// </summary>
        int X1 = 576;
        int Y1 = 554;
        bool m_bBloodIsShowing;
        bool m_bDoAButton;
        /// <summary>
        /// Blood drop timing in milliseconds: a hidden drop reappears after more than 2000 ms, then
        /// moves down 10 pixels each time more than 50 ms have built up.
        /// </summary>
        int m_nBetweenBloodDrops = 2000;
        int m_nBloodDropSpeed = 50;
        int m_nBloodDropIncrement = 10;
        int m_nBloodX;
        int m_nBloodY;
        int m_nBloodTime;
        /// <summary>
        /// Selected row: 0 is difficulty, 1 sound, 2 sound effects, matching the switch in Update
        /// and the 52-pixel rows in Draw.
        /// </summary>
        int m_nSelectedIndex;
        /// <summary>
        /// Up and down latches, so one push moves the selection by exactly one row.
        /// </summary>
        bool m_bUpButton;
        bool m_bDownButton;

        public static int Difficulty
        {
            get { return m_nDifficulty; }
            set { m_nDifficulty = value; }
        }
        public static bool Sound
        {
            get { return m_bSound; }
            set { m_bSound = value; }
        }
        public static bool SoundEffects
        {
            get { return m_bSoundEffects; }
            set { m_bSoundEffects = value; }
        }

        public static void Load(ContentManager contentManager, String strContentDirectory)
        {
            m_objClickSound = contentManager.Load<SoundEffect>(strContentDirectory + "\\click");
            m_objSplash = contentManager.Load<Texture2D>(strContentDirectory + "\\Ooptions");
            m_objOptionsOn = contentManager.Load<Texture2D>(strContentDirectory + "\\OptionsOn");
            m_objOptionsOff = contentManager.Load<Texture2D>(strContentDirectory + "\\OptionsOff");
            m_objBloodDrop = contentManager.Load<Texture2D>(strContentDirectory + "\\BloodDrop1");
            m_objSoundOn = contentManager.Load<Texture2D>(strContentDirectory + "\\Sound");
            m_objSoundOff = contentManager.Load<Texture2D>(strContentDirectory + "\\Sound1");
        }
        /// <summary>
        /// Starts PressB at (576, 554) with the current sound-effects setting; later changes to
        /// that setting reach it through PressB.Scream in Update.
        /// </summary>
        public Options()
        {
           PressB.Start(X1, Y1, m_bSoundEffects);
        }
        /// <summary>
        /// Draws the background, then the whole unselected strip, then over it the 52-pixel slice
        /// of the highlighted strip for the selected row; for row 2 that slice is rows 104 to 156,
        /// drawn at y 378. Values sit right of the strip: the difficulty text, then an icon for
        /// each sound setting, with the off icon nudged 20 pixels right and 17 down.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            spriteBatch.Draw(m_objSplash, new Rectangle(0, 0, w, h), Color.White);
            spriteBatch.Draw(ZTDMain.m_objLanmeVex, new Rectangle(100, 550, (ZTDMain.m_objLanmeVex.Width * 2) / 3, (ZTDMain.m_objLanmeVex.Height * 2) / 3), Color.White);
            spriteBatch.Draw(m_objOptionsOff, new Rectangle(200, 274, m_objOptionsOff.Width, m_objOptionsOff.Height), Color.White);
            spriteBatch.Draw(m_objOptionsOn, new Rectangle(200, 274 + m_nSelectedIndex * 52, m_objOptionsOn.Width, 52), new Rectangle(0, m_nSelectedIndex * 52, m_objOptionsOn.Width, 52), Color.White);
            BitmapFont.DrawString(spriteBatch, 200 + m_objOptionsOff.Width, 280, m_strDifficulty[m_nDifficulty]);
             if (m_bSound)
            {
                spriteBatch.Draw(m_objSoundOn, new Rectangle(200 + m_objOptionsOff.Width, 318, m_objSoundOn.Width, m_objSoundOn.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(m_objSoundOff, new Rectangle(200 + m_objOptionsOff.Width +20, 318 +17, m_objSoundOff.Width, m_objSoundOff.Height), Color.White);
            }
            if (m_bSoundEffects)
            {
                spriteBatch.Draw(m_objSoundOn, new Rectangle(200 + m_objOptionsOff.Width, 370, m_objSoundOn.Width, m_objSoundOn.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(m_objSoundOff, new Rectangle(200 + m_objOptionsOff.Width + 20, 370+17, m_objSoundOff.Width, m_objSoundOff.Height), Color.White);
            }

            PressB.Draw(spriteBatch);

            // The drop is drawn after everything else so it overlays the screen.
            if (m_bBloodIsShowing)
            {
                spriteBatch.Draw(m_objBloodDrop, new Rectangle(m_nBloodX, m_nBloodY, m_objBloodDrop.Width, m_objBloodDrop.Height), Color.White);
            }
        }
        /// <summary>
        /// Waits, then drops, on the time gathered in m_nBloodTime, which Update adds to before
        /// each call; a drop hides once its y passes 715, and the timer resets whenever a drop
        /// appears or moves.
        /// </summary>
        void UpdateBlood()
        {
            if (!m_bBloodIsShowing)
            {
                if (m_nBloodTime > m_nBetweenBloodDrops)
                {
                    Random rand = new Random();
                    int nRand;
                    do
                    {
                        // Masking with 7 gives 0 to 7, and the loop retries until the value is 1
                        // to 4, picking one of four fixed start points.
                        nRand = rand.Next() & 7;
                    } while (nRand < 1 || nRand > 4);
                    switch (nRand)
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
                    if (m_nBloodY > 715)
                    {
                        m_bBloodIsShowing = false;
                    }
                    m_nBloodTime = 0;
                }
            }
        }
        /// <summary>
        /// Polls the gamepad once per frame; returns 2 on the frame PressB finishes, after the
        /// settings are saved, and 0 otherwise.
        /// </summary>
        public int Update(GameTime gameTime)
        {
            // Checks whether DOWN is being pressed on the gamepad
            // (d-pad or either thumbstick)
            if ((GamePad.GetState(Splash.ControllingPlayer).DPad.Down == ButtonState.Pressed) || (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.Y < -0.4) || (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.Y < -0.4))
            {
                // Check if already pressed
                if (!m_bDownButton)
                {
                    m_bDownButton = true;
                    m_nSelectedIndex++;
                    // There are three rows, so going down 2 wraps to 0 and going up 0 wraps to 2.
                    if (m_nSelectedIndex > 2)
                    {
                        m_nSelectedIndex = 0;
                    }
                    // play sound if enabled
                    if (m_bSoundEffects)
                    {
                        m_objClickSound.Play();
                    }
                 }
            }
            else
            {
                // clear flag for DOWN key pressed
                if ((GamePad.GetState(Splash.ControllingPlayer).DPad.Down != ButtonState.Pressed) && (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.Y > -0.1) && (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.Y > -0.1))
                {
                     // Release needs both sticks back above -0.1, stricter than the -0.4 press
                     // threshold, so a stick held near the edge does not retrigger.
                     m_bDownButton = false;
                }
            }

            // Checks whether UP is being pressed on the gamepad
            // (d-pad or either thumbstick)
            if ((GamePad.GetState(Splash.ControllingPlayer).DPad.Up == ButtonState.Pressed) || (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.Y > 0.4) || (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.Y > 0.4))
            {
                // Check if already pressed
                if (!m_bUpButton)
                {
                    m_bUpButton = true;
                    m_nSelectedIndex--;
                    if (m_nSelectedIndex <0)
                    {
                        m_nSelectedIndex = 2;
                    }
                   // play sound if enabled
                    if (m_bSoundEffects)
                    {
                        m_objClickSound.Play();
                    }
                }
            }
            else
            {
                // clear flag for UP key pressed
                if ((GamePad.GetState(Splash.ControllingPlayer).DPad.Up != ButtonState.Pressed) && (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.Y < 0.1) && (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.Y < 0.1))
                {
                    m_bUpButton = false;
                }
            }
            // A acts on the press, not the release, and m_bAButtonPressed limits it to once per
            // press.
            if (GamePad.GetState(Splash.ControllingPlayer).Buttons.A == ButtonState.Pressed)
            {
                if (!m_bAButtonPressed)
                {
                    // The click is checked before the switch, so turning sound effects off still
                    // clicks while turning them on is silent.
                    if (m_bSoundEffects)
                    {
                        m_objClickSound.Play();
                    }
                    switch (m_nSelectedIndex)
                    {
                        case 0:
                            {
                                // Difficulty cycles 0, 1, 2, then back to 0.
                                m_nDifficulty++;
                                if (m_nDifficulty > 2)
                                {
                                    m_nDifficulty = 0;
                                }
                            }
                            break;
                        case 1:
                            {
                                m_bSound = !m_bSound;
                            }
                            break;
                        case 2:
                            {
                                m_bSoundEffects = !m_bSoundEffects;
                            }
                            break;
                    }
                }
                m_bAButtonPressed = true;
            }
            else
            {
                if (m_bAButtonPressed)
                {
                    m_bDoAButton = true;
                }
                m_bAButtonPressed = false;
            }
            // PressB gets the current sound-effects choice every frame, so a toggle reaches it at
            // once.
            PressB.Scream = m_bSoundEffects;
            // Global and the saved file are updated only on this path, with all three settings
            // copied together before 2 is returned.
            if (PressB.Update(gameTime) == 1)
            {
                // Save options
                Global.Difficulty = m_nDifficulty;
                Global.Sound = m_bSound;
                Global.SoundEffects = m_bSoundEffects;
                Global.WriteSavedFile();

                return 2;
            }
            // The blood timer advances only on frames that stay on this screen.
            m_nBloodTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateBlood(); 
            return 0;
        }
    }
}
