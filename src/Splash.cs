using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using EasyStorage;

namespace ZombiePokerDefense
{
    class Splash
    {
        /// <summary>
        /// These static fields stay null until a signed-in player presses A.
        /// </summary>
        public static string PlayerName = null;
        public static SignedInGamer gamer;
        public static GamerProfile profile;
        // Store user picture here
        public static Texture2D m_objUserPic;

        private SoundEffect m_objSpookySound;
        private SoundEffect m_objScream;

        public static Song m_objSplashAudio;

        private Texture2D m_objSplash;
        private Texture2D[] m_objAButtons;
        private Texture2D m_objBloodDrop;
        private Texture2D[] m_objEyeBalls;

        private int X1 = 418;           // base x for Button
        private int Y1 = 462;           // base Y for Button

        int m_nAButtonBlink = 120;      // how many milliseconds between A button toggles
        int m_nAButtonCycles = 8;       // how many cycles of A button toggles total

        int m_nBetweenBloodDrops = 2000;// how many milliseconds between drops of blood
        int m_nBloodDropSpeed = 50;     // how many milliseconds per step of m_nBloodDropIncrement pixels
        int m_nBloodDropIncrement = 10; // how many pixels steps for blood spots

        bool m_bBloodIsShowing = false; // is the blood supposed to be showing
        int m_nBloodX = 0;              // X starting pos for blood spot
        int m_nBloodY = 0;              // Y starting pos for blood spot

        bool played = false;            // only play once

        int m_nBloodTime = 0;           // the time busy accumulator for blood falling
        int m_nEyeBallTime = 0;         // the time busy accumulator  for eyeball wandering

        int m_nBeforeEyeBallMovements = 2000;   // time delay between completing eyeball timing and first movement
        int m_nBetweenEyeBallMovements = 160;   // time delay between eyeball cycle moves

        bool m_bEyeBallWaiting = true;  // are we waiting for eyeball trigger?
        int m_nEyeBallCycle = 0;        // is the cycle time for the eye cycle of eyes

        int m_nEyeBallX = 973;          // x for the eyeball
        int m_nEyeBallY = 254;          // y for the eyeball

        Game m_objGame;                 // I need access to the game object.    

        bool m_bWaitForDeviceSelection = false; // waiting for storage device selection
        bool m_bAButtonPressed = false; // is the A button down
        int m_nAButtonCycle = 0;        // cycles of A button toggles
        int m_nAButtonTime = 0;         // how count the A button is down

        static PlayerIndex m_objControllingPlayer;

        bool m_bStorageDeviceHandled = false;               // has the user selected storage

        public static PlayerIndex ControllingPlayer
        {
            get { return m_objControllingPlayer; }
        }

        static SharedSaveDevice saveDevice;                 // how the game will save stuff.

        public static SharedSaveDevice SaveDevice { get { return saveDevice; } }

        public Splash(Game objGame)
        {
            m_objGame = objGame;
        }

        /// <summary>
        /// Turning the song on respects Global.Sound, but turning it off always stops the media
        /// player.
        /// </summary>
        public static void SetSong(bool bOn)
        {
            if (bOn)
            {
                if (Global.Sound)
                {
                    MediaPlayer.Play(Splash.m_objSplashAudio);
                }
            }
            else {

                MediaPlayer.Stop();
            }
        }

        public void Load(ContentManager contentManager, string strContentDirectory)
        {
            m_objSplashAudio = contentManager.Load<Song>(strContentDirectory + "\\SplashAudio");
            m_objSpookySound = contentManager.Load<SoundEffect>(strContentDirectory + "\\spooky");
            m_objScream = contentManager.Load<SoundEffect>(strContentDirectory + "\\Scream");

            m_objSplash = contentManager.Load<Texture2D>(strContentDirectory + "\\Splash1");
            m_objBloodDrop = contentManager.Load<Texture2D>(strContentDirectory + "\\BloodDrop1");

            m_objAButtons = new Texture2D[4];
            for (int i = 0; i < 4; ++i)
            {
                m_objAButtons[i] = contentManager.Load<Texture2D>(strContentDirectory + string.Format("\\SplashAButton{0}", i + 1));
            }

            m_objEyeBalls = new Texture2D[4];
            for (int i = 0; i < 4; ++i)
            {
                m_objEyeBalls[i] = contentManager.Load<Texture2D>(strContentDirectory + string.Format("\\EyeBall{0}", i + 1));
            }
        }

        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            //show menu selections
            spriteBatch.Draw(m_objSplash, new Rectangle(0, 0, w, h), Color.White);

            // m_nAButtonCycle runs 0..8 while blinking, and & 0x03 maps it onto the four button
            // images.
            spriteBatch.Draw(
                m_objAButtons[m_nAButtonCycle & 0x03],
                new Rectangle(X1, Y1, m_objAButtons[m_nAButtonCycle & 0x03].Width, m_objAButtons[m_nAButtonCycle & 0x03].Height),
                Color.White);

            if (m_bBloodIsShowing==true)
                spriteBatch.Draw(m_objBloodDrop, new Rectangle(m_nBloodX, m_nBloodY, m_objBloodDrop.Width, m_objBloodDrop.Height), Color.White);

            spriteBatch.Draw(
                m_objEyeBalls[m_nEyeBallCycle & 0x03],
                new Rectangle(m_nEyeBallX, m_nEyeBallY, m_objEyeBalls[m_nEyeBallCycle & 0x03].Width, m_objEyeBalls[m_nEyeBallCycle & 0x03].Height),
                Color.White);

            spriteBatch.Draw(ZTDMain.m_objLanmeVex, new Rectangle(90, 520, ZTDMain.m_objLanmeVex.Width, ZTDMain.m_objLanmeVex.Height), Color.White);
        }

        private void UpdateBlood()
        {
            if (!m_bBloodIsShowing)
            {
                // bloodnot showing, is it time to show it?
                if (m_nBloodTime > m_nBetweenBloodDrops)
                {
                    // A new Random each time is seeded from the clock, so two drops chosen within
                    // the same clock tick would pick the same spot; at one drop every two seconds
                    // this does not come up.
                    Random R = new Random();
                    int nPickBlood;

                    do
                    {
                        // Masking with 0x07 gives 0..7; the loop retries until the value is 1..4,
                        // so each of the four drip spots is equally likely and about half of the
                        // draws are thrown away.
                        nPickBlood = R.Next() & 0x07;       // 8 choices
                    } while (nPickBlood < 1 || nPickBlood > 4);

                    // choose from one of 4 potential drips
                    switch (nPickBlood)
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

                    // This resets the timer on both paths, so the gap between drops counts from
                    // the moment the previous drop disappears, not from when it appeared.
                    m_nBloodTime = 0;
                    m_bBloodIsShowing = true;

                }
            }
            else
            {
                // blood showing, time to move it
                if (m_nBloodTime > m_nBloodDropSpeed)
                {
                    m_nBloodY += m_nBloodDropIncrement;
                    // A drop is hidden once its Y passes 715. At 10 pixels every 50 ms, the spot
                    // starting at Y 272 falls for about 45 steps, a bit over two seconds.
                    if (m_nBloodY > 715)
                        m_bBloodIsShowing = false;
                    m_nBloodTime = 0;
                }
            }
        }

        private int UpdateAButton(GameTime gameTime)
        {
            // if flag is pressed, add time and possibly toggle A button image
            if (m_bAButtonPressed)
            {
                m_nAButtonTime += gameTime.ElapsedGameTime.Milliseconds;
                if (m_nAButtonTime >= m_nAButtonBlink)
                {
                    m_nAButtonCycle++;
                    m_nAButtonTime = 0;
                    // Eight toggles at 120 ms each means Update returns 1 about a second after A
                    // is first pressed.
                    if (m_nAButtonCycle >= m_nAButtonCycles)
                    {
                        return 1;       // time to leave
                    }
                }
            }
            return 0;
        }

        private void UpdateEyeBall()
        {
            if (!m_bEyeBallWaiting)
            {
                if (m_nEyeBallTime >= m_nBetweenEyeBallMovements)
                {
                    m_nEyeBallCycle++;
                    m_nEyeBallTime = 0;
                    // One eyeball pass covers 8 frames. Masking with 0x03 in Draw walks the four
                    // images twice, and waiting then restarts with a 2000 ms pause.
                    if (m_nEyeBallCycle >= 8)
                    {
                        m_bEyeBallWaiting = true;       // reset to circle time
                    }
                }
            }
            else
            {
                if (m_nEyeBallTime > m_nBeforeEyeBallMovements)
                {
                    m_nEyeBallTime = 0;
                    m_nEyeBallCycle = 0;
                    m_bEyeBallWaiting = false;      // time to cycle to eyeball
                }
            }
        }

        public int Update(GameTime gameTime)
        {
            //Play Music!
            if (m_bWaitForDeviceSelection)
            {
                return UpdateAButton(gameTime);     // signal sent
            }

            // On the first call the song starts and the frame returns early. The played flag keeps
            // the song from being restarted on every frame.
            if (!played)
            {
                if (Global.Sound)
                {
                    MediaPlayer.Play(Splash.m_objSplashAudio);
                }
                played = true;
                return 0;
            }

            // All four pads are polled each frame. When several hold A, the highest index that is
            // pressed ends up as the controlling player.
            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; ++player)
            {
                if (GamePad.GetState(player).Buttons.A == ButtonState.Pressed)
                {
                    m_objControllingPlayer = player;
                    // The scream, the gamer lookup and the prompt run only on the first press,
                    // because m_bAButtonPressed is never cleared here. Holding A does not repeat
                    // them.
                    if (!m_bAButtonPressed)
                    {
                        // The storage prompt is shown once per Splash instance, even if start is
                        // pressed again later.
                        if (!m_bStorageDeviceHandled)
                        {                        
                            m_bWaitForDeviceSelection = true;
                            PromptMe();
                            m_bStorageDeviceHandled = true;
                        }
                        // This can be null when the pad has no signed-in player. In that case
                        // PlayerName and profile keep their previous values.
                        gamer = Gamer.SignedInGamers[player];
                        if (gamer != null)
                        {
                            PlayerName = gamer.Gamertag;
                            profile = gamer.GetProfile();
                        }
                        if (Global.SoundEffects)
                        {
                            m_objScream.Play();
                        }
                    }
                    m_bAButtonPressed = true;
                }
            }

            m_nBloodTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateBlood();

            m_nEyeBallTime += gameTime.ElapsedGameTime.Milliseconds;
            UpdateEyeBall();

            return UpdateAButton(gameTime);
        }

        private void PromptMe()
        {
            EasyStorageSettings.SetSupportedLanguages(
                        Language.English, Language.Spanish);

            // Create our sample device
            SharedSaveDevice device = new SharedSaveDevice();

            // The device must be a game component so the game keeps updating it while the prompt
            // is shown.
            m_objGame.Components.Add(device);

            saveDevice = device;
            // This line prompts the user for a device on Windows or Xbox
            device.DeviceSelectorCanceled +=
                (s, e) => e.Response = SaveDeviceEventResponse.Force;

            device.DeviceDisconnected +=
                (s, e) => e.Response = SaveDeviceEventResponse.Force;


            device.PromptForDevice();
            // The same device is published both through Splash.SaveDevice and through
            // Global.SaveDevice.
            Global.SaveDevice = device;
        }
    }
}
