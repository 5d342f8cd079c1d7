/*
 * Runs the main menu: Draw paints the background, a gray panel, one strip per menu entry cut from
 * a selector texture, and a blood drop that slides down the screen at intervals. Update polls the
 * controlling player's gamepad to move the selection and, when A is released, starts a blink of
 * the chosen entry. The blink is timed in Update but stepped in Draw, and after twelve steps Draw
 * calls GoToNextPhase, which stores the result code that Update returns while blinking. In trial
 * mode a seventh entry opens a purchase flow, and Update returns 0 until the system guide closes.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ZombiePokerDefense
{
    /// <summary>
    /// This is the main form for the main screen
    /// </summary>
    class MainScreen
    {
        /// <summary>
        /// Row boundaries in the selector textures: entry i is cut from rows m_nItemHeight[i] up to
        /// m_nItemHeight[i + 1], so entry 1 spans rows 32 to 79 and is 47 pixels tall. Eight
        /// boundaries allow at most seven entries, which is the trial-mode count.
        /// </summary>
        static int[] m_nItemHeight = new int[] { 0, 32, 79, 120, 167, 207, 250, 295 };
        /// <summary>
        /// Blood drop timing in milliseconds: a hidden drop reappears after more than 2000 ms, then
        /// moves down 10 pixels each time more than 50 ms have built up.
        /// </summary>
        int m_nBetweenBloodDrops = 2000;
        int m_nBloodDropSpeed = 50;
        int m_nBloodDropIncrement = 10;
        int m_nBloodX;
        int m_nBloodY;
        /// <summary>
        /// Milliseconds gathered since the drop last appeared or moved; Update adds the frame time
        /// and UpdateBlood resets it to 0.
        /// </summary>
        int m_nBloodTime;
        /// <summary>
        /// Entry count, set again in every Draw from trial mode, so Update's wraparound uses the
        /// count from the most recent Draw.
        /// </summary>
        int m_nMenuItems = 6;
        SoundEffect m_objClickSound;
        Texture2D m_objMain;
        /// <summary>
        /// Latched while A is held, so the blink starts on release and only once per press.
        /// </summary>
        bool m_bAButtonPressed = false;
        Texture2D m_objSelectorUnselected;
        Texture2D m_objSelectorSelected;
        Texture2D m_objGrayBox;
        int m_nSelectedIndex = 0;
        /// <summary>
        /// Up and down latches; each stays set until the d-pad and both sticks are back near rest,
        /// so one push moves the selection by exactly one entry.
        /// </summary>
        bool m_bUpButton;
        bool m_bDownButton;
        bool m_bBloodIsShowing = false;
        Texture2D m_objBloodDrop;
        /// <summary>
        /// Blink state: m_nBlinkTime gathers milliseconds in Update, Draw advances m_nBlinkPhase
        /// each time that time passes 100, and odd phases show the entry highlighted.
        /// </summary>
        bool m_bBlinking;
        int m_nBlinkTime;
        int m_nBlinkPhase;
        /// <summary>
        /// Result code that Update returns while blinking; 0 means stay on this screen.
        /// </summary>
        int m_nRetFlag = 0;
        /// <summary>
        /// Set once the purchase flow has been opened, and cleared by Update after the guide
        /// closes.
        /// </summary>
        bool m_nPurchaseActive;

        public int SelectedIndex
        {
            get { return m_nSelectedIndex; }
            set { m_nSelectedIndex = value; }
        }

        /// <summary>
        /// Clears the input latches, the blink and the result code so the menu accepts input again;
        /// the selected index is kept.
        /// </summary>
        public void ResetRetFlag()
        {
            m_bAButtonPressed = false;
            m_bDownButton = false;
            m_bUpButton = false;
            m_bBlinking = false;
            m_nRetFlag = 0;
        }

        /// <summary>
        /// Load all content for the main screen
        /// </summary>
        /// <param name="contentManager">ContentManager used to load content</param>
        /// <param name="strContentDirectory">The content directory we want to load resources from</param>
        public void Load(ContentManager contentManager, String strContentDirectory)
        {
            m_objBloodDrop = contentManager.Load<Texture2D>(strContentDirectory + "\\BloodDrop1");
            m_objClickSound = contentManager.Load<SoundEffect>(strContentDirectory + "\\click");
            m_objMain = contentManager.Load<Texture2D>(strContentDirectory + "\\ZPDMain");
            m_objSelectorSelected = contentManager.Load<Texture2D>(strContentDirectory + "\\MainSelectors\\MainScreenOptionsSelected");
            m_objSelectorUnselected = contentManager.Load<Texture2D>(strContentDirectory + "\\MainSelectors\\MainScreenOptions");
            m_objGrayBox = contentManager.Load<Texture2D>(strContentDirectory + "\\GrayBox");
        }

        /// <summary>
        /// This is called each time the game should draw
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            spriteBatch.Draw(m_objMain, new Rectangle(0, 0, w, h), Color.White);
            spriteBatch.Draw(ZTDMain.m_objLanmeVex, new Rectangle(100, 550, (ZTDMain.m_objLanmeVex.Width * 2) / 3, (ZTDMain.m_objLanmeVex.Height * 2) / 3), Color.White);
            // Trial mode adds a seventh entry, and the gray panel grows by one 55-pixel row to
            // cover it.
            if (Guide.IsTrialMode == true)
            {
                m_nMenuItems = 7;
            }
            else
            {
                m_nMenuItems = 6;
            }
            int grayboxheight = m_objGrayBox.Height;
            if (m_nMenuItems >= 7)
            {
                grayboxheight += 55;
            }
            spriteBatch.Draw(m_objGrayBox, new Rectangle(300, 210, m_objSelectorUnselected.Width, grayboxheight + 5), Color.White);
            // Entry i is drawn at y = 220 + i * 55 with the height of its slice; entry 2, for
            // example, lands at y 330 using rows 79 to 120, 41 pixels tall.
            for (int i = 0; i < m_nMenuItems; i++)
            {
                int nBlink = 0;
                if (i == m_nSelectedIndex)
                {
                    // Any nonzero value picks the highlighted texture; the code only compares this
                    // value with 0.
                    nBlink = 7;
                }
                if (m_bBlinking)
                {
                    // The blink clock is checked only on the selected entry's pass, so the phase
                    // moves at most once per Draw; twelve phases of more than 100 ms each give six
                    // highlighted flashes before GoToNextPhase sets the result.
                    if (i == m_nSelectedIndex && m_nBlinkTime > 100)
                    {
                        m_nBlinkTime = 0;
                        m_nBlinkPhase++;
                        if (m_nBlinkPhase >= 12)
                        {
                            GoToNextPhase();
                        }
                    }
                    if ((m_nBlinkPhase & 1) == 0) // Even phases draw the item unselected.
                    {
                        nBlink = 0;
                    }
                }
                if (nBlink == 0)
                {
                    spriteBatch.Draw(m_objSelectorUnselected, new Rectangle(300, 220 + i * 55, m_objSelectorUnselected.Width, m_nItemHeight[i + 1] - m_nItemHeight[i]), new Rectangle(0, m_nItemHeight[i], m_objSelectorUnselected.Width, m_nItemHeight[i + 1] - m_nItemHeight[i]), Color.White);
                }
                else
                {
                    spriteBatch.Draw(m_objSelectorSelected, new Rectangle(300, 220 + i * 55, m_objSelectorUnselected.Width, m_nItemHeight[i + 1] - m_nItemHeight[i]), new Rectangle(0, m_nItemHeight[i], m_objSelectorSelected.Width, m_nItemHeight[i + 1] - m_nItemHeight[i]), Color.White);
                }
            }
            // The drop is drawn last so it sits over the menu.
            if (m_bBloodIsShowing)
            {
                spriteBatch.Draw(m_objBloodDrop, new Rectangle(m_nBloodX, m_nBloodY, m_objBloodDrop.Width, m_objBloodDrop.Height), Color.White);
            }
        }
        /// <summary>
        /// Alternates between waiting and falling, driven by m_nBloodTime, which Update adds to
        /// before each call; the timer goes back to 0 whenever a drop appears or moves.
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
                        // to 4, choosing one of four fixed start points with equal chance.
                        nRand = rand.Next() & 7;
                    } while (nRand < 1 || nRand > 4);
                    switch (nRand)
                    {
                        case 1:
                            m_nBloodX = 814;
                            m_nBloodY = 401;
                            break;
                        case 2:
                            m_nBloodX = 1041;
                            m_nBloodY = 446;
                            break;
                        case 3:
                            m_nBloodX = 654;
                            m_nBloodY = 159;
                            break;
                        case 4:
                            m_nBloodX = 196;
                            m_nBloodY = 149;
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
                    // A drop starting at y 401 needs 32 steps of 10 pixels to pass 715, and each
                    // step needs at least 51 ms, so it falls for about 1.6 seconds or more before
                    // it hides.
                    if (m_nBloodY > 715)
                    {
                        m_bBloodIsShowing = false;
                    }
                    m_nBloodTime = 0;
                }
            }

        }
        /// <summary>
        /// Maps the selected entry to the code Update returns: entry 0 gives 1 and stops the music,
        /// 1 gives 4, 2 gives 5, 3 gives 6, 4 gives 3, and 5 gives 2 and stops the music. Entry 6
        /// in trial mode opens the purchase flow instead, and only while the guide is hidden.
        /// </summary>
        void GoToNextPhase()
        {
            if (m_bBlinking == false)
            {
                m_nRetFlag = 0;
            }
            if (m_nSelectedIndex == 0)
            {
                MediaPlayer.Stop();
                m_nRetFlag = 1;
            }
            if (m_nSelectedIndex == 5)
            {
                // Exit game
                MediaPlayer.Stop();
                m_nRetFlag = 2;
            }
            if (m_nSelectedIndex == 4)
            {
                // Options
                m_nRetFlag = 3;
            }
            if (m_nSelectedIndex == 1)
            {
                // Profiles
                m_nRetFlag = 4;
            }
            if (m_nSelectedIndex == 2)
            {
                // Rules
                m_nRetFlag = 5;
            }
            if (m_nSelectedIndex == 3)
            {
                // hiscore 
                m_nRetFlag = 6;
            }
            if ((m_nSelectedIndex == 6) && (Guide.IsTrialMode))
            {
                if (!Guide.IsVisible)
                {
                    if (m_nPurchaseActive == false)
                    {
                        Purchase(GamePad.GetState(Splash.ControllingPlayer));
                        m_nPurchaseActive = true;
                    }
                    else
                    {
                        // A later call with the purchase already open clears the code and puts the
                        // selection back on the first entry.
                        m_nRetFlag = 0;
                        m_nSelectedIndex = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Callback for the message box that Purchase shows; ending the asynchronous call completes
        /// the box.
        /// </summary>
        public static void PurchaseWarning(IAsyncResult Result)
        {
            Guide.EndShowMessageBox(Result);
        }
        /// <summary>
        /// Stores the controlling player's signed-in gamer in Splash.gamer, then opens the
        /// marketplace if the game is in trial mode and that gamer exists and may buy content;
        /// otherwise it shows an error message box. Each call is skipped while the guide is already
        /// visible.
        /// </summary>
        public void Purchase(GamePadState mPadState)
        {
            Splash.gamer = Gamer.SignedInGamers[Splash.ControllingPlayer];

            if (Guide.IsTrialMode && Splash.gamer != null && Splash.gamer.Privileges.AllowPurchaseContent)
            {
                if (!Guide.IsVisible)
                {
                    Guide.ShowMarketplace(Splash.ControllingPlayer);
                }
            }
            else
            {
                if (!Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox(Splash.ControllingPlayer, "Purchase Game", "You Must Be Logged Into an Xbox Account with Marketplace Purchase Priveleges and Online Access To Purchase This Game. \n\n Please Try Again", new[] { "Ok" }, 0, MessageBoxIcon.Error, PurchaseWarning, null);
                }
            }
        }
        /// <summary>
        /// Updates the behavior of the main screen. Calls Update on all sub-components
        /// </summary>
        /// <param name="gameTime">Elapsed time used for animation</param>
        /// <returns></returns>
        public int Update(GameTime gameTime)
        {
            // While the purchase flow is open the menu ignores input and returns 0; once the guide
            // closes, the blink, the A latch and the selection are reset so the menu starts again
            // on the first entry.
            if (m_nPurchaseActive)
            {
                if (Guide.IsVisible == false)
                {
                    m_bBlinking = false;
                    m_bAButtonPressed = false;
                    m_nPurchaseActive = false;
                    m_nSelectedIndex = 0;
                }
                return 0;
            }
            if (GamePad.GetState(Splash.ControllingPlayer).Buttons.A == ButtonState.Pressed)
            {
                m_bAButtonPressed = true;
            }
            else
            {
                // Release of a latched A restarts the blink from phase 0; the result code arrives
                // later, through Draw and GoToNextPhase.
                if ((GamePad.GetState(Splash.ControllingPlayer).Buttons.A != ButtonState.Pressed) && m_bAButtonPressed)
                {
                    m_nBlinkPhase = 0;
                    m_nBlinkTime = 0;
                    m_bBlinking = true;
                    m_bAButtonPressed = false;
                    if (Global.SoundEffects)
                    {
                        m_objClickSound.Play();
                    }

                }
            }
            // The blood is updated before the blinking return, so it keeps falling during the
            // blink.
            m_nBloodTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateBlood();

            // While blinking, navigation is skipped so the chosen entry cannot change, and Update
            // returns the code held in m_nRetFlag, which GoToNextPhase sets once the blink has run
            // its phases.
            if (m_bBlinking)
            {
                m_nBlinkTime += gameTime.ElapsedGameTime.Milliseconds;

                return m_nRetFlag;
            }

            // Checks whether DOWN is being pressed on the gamepad
            // (d-pad or either thumbstick)
            if ((GamePad.GetState(Splash.ControllingPlayer).DPad.Down == ButtonState.Pressed) || (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Right.Y < -0.4) || (GamePad.GetState(Splash.ControllingPlayer).ThumbSticks.Left.Y < -0.4))
            {
                // Check if already pressed
                if (!m_bDownButton)
                {
                    m_bDownButton = true;
                    // Wraps past the last entry to 0, so with six entries index 5 goes to 0.
                    m_nSelectedIndex++;
                    if (m_nSelectedIndex > m_nMenuItems - 1)
                    {
                        m_nSelectedIndex = 0;
                    }
                    // play sound
                    if (Global.SoundEffects)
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
                    // Release needs both sticks back above -0.1, not just short of -0.4, so a
                    // stick resting near the press threshold does not repeat moves.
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
                    if (m_nSelectedIndex < 0)
                    {
                        // Wraps to the last entry; with the trial-mode entry present, index 0 goes
                        // to 6.
                        m_nSelectedIndex = m_nMenuItems - 1;
                    }
                    // play sound
                    if (Global.SoundEffects)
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

            // 0 tells the caller to stay on the menu this frame.
            return 0;
        }

    }
}
