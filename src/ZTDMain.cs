/*
 * Runs the game as a phase-driven state machine. m_nGamePhase selects which screen Update advances
 * and Draw renders: 0 splash, 1 main menu, 2 play, 3 about, 4 options, 5 hall of fame, 6 help.
 * LoadContent loads the shared logo and each screen's static content before updates begin. Menu
 * return codes choose the next phase, and the about, options, hall of fame and help screens are
 * created on entry and released on exit back to phase 1. When play ends with a qualifying score,
 * an asynchronous name prompt opens, and Update polls it every frame until the score is saved.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace ZombiePokerDefense
{
	public class ZTDMain : Microsoft.Xna.Framework.Game
	{
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
        /// <summary>
        /// Created from Services with no root directory, so every load through it passes a path
        /// that begins with Content.
        /// </summary>
        ContentManager contentManager;

		Splash m_objSplash;
		MainScreen m_objMainScreen = new MainScreen();
		PlayScreen m_objPlayScreen = new PlayScreen();
        About m_objAboutScreen;
        Options m_objOptionsScreen;
        HallOfFame m_objHallOfFameScreen;
        Help m_objHelpScreen;

		int m_nScreenWidth = 1280;
		int m_nScreenHeight = 720;

        /// <summary>
        /// The last applied music setting. LoadContent seeds it from Options.Sound, and phase 4
        /// compares against it so Splash.SetSong runs only on a change.
        /// </summary>
        bool m_bSound = true;
        bool m_bNowINeedToGetThemToLogin = false;
	
		/// <summary>
		/// Update always sets a phase together with creating that phase's screen, and always clears
		/// a screen together with leaving its phase, so Draw never finds a null screen for the
		/// current phase.
		/// </summary>
		int m_nGamePhase = 0;

		public ZTDMain()
		{
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
            contentManager = new ContentManager(Services);

            // Gamer services component.
			Components.Add(new GamerServicesComponent(this));

            // Event to check if setting fullscreen is done successfully.
			graphics.PreparingDeviceSettings += 
				new EventHandler<PreparingDeviceSettingsEventArgs>(graphics_PreparingDeviceSettings);
			
            // Instantiate Splash.
			m_objSplash = new Splash(this);

        }

        #region Pre-defined functions.
        /// <summary>
        /// Every listed 1280x720 mode overwrites the back-buffer settings, so the last such mode
        /// supplies the format. Fullscreen is enabled only if at least one such mode exists.
        /// </summary>
        void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
		{
            // Check for full screen or not. 
			foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
			{
                // Parameters for display with 1280 X 720 resolution.
				if (dm.Width == 1280 && dm.Height == 720)
				{
					e.GraphicsDeviceInformation.PresentationParameters.BackBufferFormat = dm.Format;
					e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = dm.Height;
					e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = dm.Width;
					e.GraphicsDeviceInformation.PresentationParameters.IsFullScreen = true;
				}
			}
			
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		protected override void LoadContent()
		{
            // Initialise spritebatch.
			spriteBatch = new SpriteBatch(GraphicsDevice);

            // Load all media files.
            m_objLanmeVex = contentManager.Load<Texture2D>("Content\\MEGLogo");
            // Each screen's static content is loaded here once. The logo above must be present
            // before About or Help draws.
            m_objSplash.Load(contentManager, "Content");
            m_objMainScreen.Load(contentManager, "Content");
            m_objPlayScreen.Load(contentManager, "Content");
            About.Load(contentManager, "Content");
            HallOfFame.Load(contentManager, "Content");
			Options.Load(contentManager, "Content");
            Tower.LoadTowers(contentManager, "Content");
            Bullet.LoadBullets(contentManager, "Content");
            BitmapFont.LoadFontBitmaps(contentManager, "Content");
            Zombie.LoadZombies(contentManager, "Content");
            Help.Load(contentManager, "Content");
            PressB.Load(contentManager, "Content");

            // Storing sound as boolean.
            m_bSound = Options.Sound;


		}

		protected override void UnloadContent()
		{
		}

        #endregion

        /// <summary>
        /// Allows the game class to run logic such as updating the world,
        /// checking for collisions, gathering input and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			int nRetVal = 0;
			switch(m_nGamePhase)
			{
					// Splash screen.
				case 0:
					nRetVal = m_objSplash.Update(gameTime);
					if(nRetVal != 0)
					{
						// A non-zero splash result is not enough. The phase stays 0 and the splash
						// keeps updating until the save device is ready, and then the saved file
						// is read before the menu opens.
						if (Splash.SaveDevice.IsReady)
						{
							Global.ReadSavedFile();
							m_nGamePhase = 1;
						}
					}
					break;

					// Main menu screen.
				case 1:
					// Menu codes: 1 copies settings, calls Init and starts play. 2 exits. 3 to 6
					// open about, options, hall of fame and help, each calling ResetRetFlag first.
					nRetVal = m_objMainScreen.Update(gameTime);
					if (nRetVal == 1)
					{
						Global.ReadSavedFile();
						m_objMainScreen.ResetRetFlag();
						m_objPlayScreen.SoundEffects = Global.SoundEffects;
						m_objPlayScreen.Difficulty = Global.Difficulty;
						m_objPlayScreen.Init();
						m_nGamePhase = 2;

					}
					else if (nRetVal == 2)
					{
						Exit();
					}
					else if (nRetVal == 3)
					{
						m_objMainScreen.ResetRetFlag();
						m_objAboutScreen = new About();
						m_nGamePhase = 3;
					}
					else if (nRetVal == 4)
					{
						Global.ReadSavedFile();
						m_objMainScreen.ResetRetFlag();
						m_objOptionsScreen = new Options();
						// The options screen works on static Options values, so they are seeded
						// from the saved file that was just read.
						Options.Difficulty = Global.Difficulty;
						Options.Sound = Global.Sound;
						Options.SoundEffects = Global.SoundEffects;
						m_nGamePhase = 4;
					}
					else if (nRetVal == 5)
					{
						Global.ReadSavedFile();
						m_objMainScreen.ResetRetFlag();
						m_objHallOfFameScreen = new HallOfFame();
						m_nGamePhase = 5;
					}
					else if (nRetVal == 6)
					{
						m_objMainScreen.ResetRetFlag();
						m_objHelpScreen = new Help();
						m_nGamePhase = 6;
					}



					break;

					// Game screen.
				case 2:
					nRetVal = m_objPlayScreen.Update(gameTime);
					// On the first frame that play returns 1, the score is stored and, if it
					// qualifies, the name prompt opens. If play returns 1 again while the prompt
					// is pending, the else branch goes straight back to the menu, leaving the
					// prompt open.
					if (nRetVal == 1)
					{
                        // This makes sure we dont ask for the name over and over.
                        if (!m_bAskingForKeyboardInput)
                        {
                            Global.Score = m_objPlayScreen.Score;
                            if (Global.DoIQualifyForHighScore(m_objPlayScreen.Score))
                            {
                                // If the guide is already visible, nothing opens and the flag
                                // stays clear, so the next frame that play returns 1 tries again.
                                if (!Guide.IsVisible && !m_bAskingForKeyboardInput)
                                {
                                    String Title = "Zombie Hall of Fame";
                                    String Description = "";
                                    String DefaultText = string.Empty;

                                    // This call returns immediately. The pending result is kept in
                                    // KeyboardResult and checked after the switch, whatever the
                                    // phase is by then.
                                    KeyboardResult =

                                    Guide.BeginShowKeyboardInput
                                    (Splash.ControllingPlayer, Title, Description, DefaultText, null, null);

                                    m_bAskingForKeyboardInput = true;



                                }
                            }
                            else
                            {
                                // Not eligible for HighScore.
                                m_nGamePhase = 1;
                                // Play sound.
                                if (Global.Sound)
                                {
                                    // Returning to the menu restarts the splash music on loop when
                                    // music is enabled.
                                    MediaPlayer.Play(Splash.m_objSplashAudio);
                                    MediaPlayer.IsRepeating = true;
                                }

                            }
                        }
                        else
                        {
                            m_nGamePhase = 1;
                            if (Global.Sound)
                            {
                                MediaPlayer.Play(Splash.m_objSplashAudio);
                                MediaPlayer.IsRepeating = true;
                            }
                        }

					}
                    else if (nRetVal == 2)
                    {
                        // Died..back to title page.
                        m_nGamePhase = 1;
                        if (Global.Sound)
                        {
                            MediaPlayer.Play(Splash.m_objSplashAudio);
                            MediaPlayer.IsRepeating = true;
                        }
                    }

					break;

					// About Screen phase.
				case 3:
					nRetVal = m_objAboutScreen.Update(gameTime);
					if(nRetVal == 1)
					{
						m_objAboutScreen = null;
						m_nGamePhase = 1;

					}
					break;

					// Options screen phase.
				case 4:
					nRetVal = m_objOptionsScreen.Update(gameTime);
					if (nRetVal == 2)
					{
						// Code 2 applies a changed music setting before leaving. Code 1 leaves
						// without touching it.
						if (Options.Sound != m_bSound)
						{
							Splash.SetSong(Options.Sound);
							m_bSound = Options.Sound;
						}

						m_objOptionsScreen = null;
						m_nGamePhase = 1;
					}
					else if (nRetVal == 1)
					{
						m_objOptionsScreen = null;
						m_nGamePhase = 1;
					}
					break;

					// Hall of fame
				case 5:
					nRetVal = m_objHallOfFameScreen.Update(gameTime);
					if(nRetVal == 1)
					{
						m_objHallOfFameScreen = null;
						m_nGamePhase = 1;
					}
					break;

					// Help Screen
				case 6:
					nRetVal = m_objHelpScreen.Update(gameTime);
					if(nRetVal == 1)
					{
						m_objHelpScreen = null;
						m_nGamePhase = 1;
					}
					break;

			}

			// Checked every frame in any phase, so a name entered after the game has gone back to
			// the menu is still recorded.
			if (m_bAskingForKeyboardInput && KeyboardResult != null)
			{
				if(KeyboardResult.IsCompleted)
				{
					m_bAskingForKeyboardInput = false;
					
                    // Save the inserted name.
                    String MyString = Guide.EndShowKeyboardInput(KeyboardResult);
					KeyboardResult = null;
					m_nGamePhase = 1;
					// Global.Score was set when the prompt opened, so the name is paired with that
					// game's score.
					Global.InsertHighScore(MyString, Global.Score);

				}
			}

			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);
			
			// A single Begin and End pair wraps whichever screen draws this frame, at the fixed
			// 1280x720 size.
			spriteBatch.Begin();
		
			switch(m_nGamePhase)
			{
					// Animated splashscreen
				case 0:
					m_objSplash.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

					// Main Menu
				case 1:
					m_objMainScreen.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

					// Play screen
				case 2:
					m_objPlayScreen.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

					// About screen
				case 3:
					m_objAboutScreen.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

					// Options screen
				case 4:
					m_objOptionsScreen.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

					// Hall of fame
				case 5:
					m_objHallOfFameScreen.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

					// help screen
				case 6:
					m_objHelpScreen.Draw(spriteBatch, m_nScreenWidth, m_nScreenHeight);
					break;

			}

            spriteBatch.End();

			base.Draw(gameTime);
            
		}

		/// <summary>
		/// Static so About and Help can draw it without holding a reference to the game object.
		/// </summary>
		public static Texture2D m_objLanmeVex;

		/// <summary>
		/// Prevents a second prompt from opening while one is pending. It is cleared only when the
		/// result completes.
		/// </summary>
		bool m_bAskingForKeyboardInput;
		IAsyncResult KeyboardResult;
	}
}
