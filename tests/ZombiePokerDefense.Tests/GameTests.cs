/*
 * Drives the real game from start to finish through Harness.Run. Each test's script runs on a
 * worker thread while the game loop keeps the test's thread. The script taps virtual pad buttons
 * with Tap, polls game state with WaitFor and reflection (Phase, Get, Set), and checks the result
 * by reading single pixels of the next frame drawn. The phase values these tests rely on are 0 for
 * the splash, 1 for the menu, and 2 to 6 for play, about, options, hall of fame and help. Tests
 * that depend on saved settings call NoSaveFile first, so the options file starts absent and
 * Global holds a ready device.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static ZombiePokerDefense.Tests.Harness;

namespace ZombiePokerDefense.Tests
{
    /// <summary>
    /// Each job as a player does it: the real ZTDMain driven through the controller stand-in.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Colour expected at pixel (5, 5) whenever the main menu is drawn, so callers can confirm
        /// the menu is on screen and not only set in the phase field.
        /// </summary>
        static readonly Color Menu = new Color(0, 64, 0);

        /// <summary>
        /// Reads the game's private menu screen by field name, so renaming m_objMainScreen breaks
        /// every test that moves through the menu.
        /// </summary>
        static MainScreen MainMenu(ZTDMain game)
        {
            return Get<MainScreen>(game, "m_objMainScreen");
        }

        /// <summary>
        /// Moves the menu's selection down to the item and chooses it.
        /// </summary>
        static void Choose(ZTDMain game, int nItem, int nPhase)
        {
            // Only moves down, relying on the menu to wrap from the last item to the first. Each
            // Tap takes about 300 ms, so reaching item 5 from item 0 takes about 1.5 s. nItem must
            // be an item the menu has, or this loop does not stop.
            while (MainMenu(game).SelectedIndex != nItem)
            {
                Tap(Buttons.DPadDown);
            }
            Tap(Buttons.A);
            // The choice takes effect after a blink that follows the release, so the phase is
            // polled rather than checked at once.
            WaitFor(() => Phase(game) == nPhase);
        }

        static void BackToMenu(ZTDMain game)
        {
            // B leaves any of the sub-screens. The pixel check also requires the menu to have been
            // drawn, not just entered.
            Tap(Buttons.B);
            WaitFor(() => Phase(game) == 1);
            Assert.Equal(Menu, Pixel(game, 5, 5));
        }

        [Fact]
        public void SplashWaitsForAThenReadiesTheSaveDeviceAndShowsTheMenu()
        {
            // Replaces Global's device with a fresh ready one, so the check below shows that
            // Splash puts its own device in Global.
            NoSaveFile();
            Run(game =>
            {
                WaitFor(() => Phase(game) == 0);
                Assert.Equal(new Color(128, 0, 0), Pixel(game, 5, 5));
                Assert.Equal(new Color(0, 120, 0), Pixel(game, 420, 465));
                Assert.Equal(new Color(210, 210, 210), Pixel(game, 95, 525));
                // Half a second with no input must leave the splash in place, since only A moves
                // the game on.
                Thread.Sleep(500);
                Assert.Equal(0, Phase(game));

                Tap(Buttons.A);
                WaitFor(() => Phase(game) == 1);
                Assert.True(Splash.SaveDevice.IsReady);
                Assert.Same(Splash.SaveDevice, Global.SaveDevice);
                Assert.Equal(Menu, Pixel(game, 5, 5));
            });
        }

        [Fact]
        public void MenuExitItemEndsTheGame()
        {
            Run(game =>
            {
                ToMenu(game);
                // Item 5 ends the game. Ended is only set once game.Run returns on the test's
                // thread, so the wait below sees the game actually stop.
                Choose(game, 5, 1);
                WaitFor(() => Ended);
            });
            Assert.True(Ended);
        }

        [Fact]
        public void MenuMovesAndWrapsAndChoosesOnReleaseAfterTheBlink()
        {
            Run(game =>
            {
                ToMenu(game);
                MainScreen menu = MainMenu(game);
                Tap(Buttons.DPadDown);
                Assert.Equal(1, menu.SelectedIndex);
                // The menu has seven items, 0 to 6. Two ups from item 1 go 1, 0, 6, and the down
                // that follows wraps from 6 back to 0.
                Tap(Buttons.DPadUp);
                Tap(Buttons.DPadUp);
                Assert.Equal(6, menu.SelectedIndex);
                Tap(Buttons.DPadDown);
                Assert.Equal(0, menu.SelectedIndex);

                // Four ups from item 0 go 6, 5, 4, 3, landing on the item that opens help (phase
                // 6).
                for (int i = 0; i < 4; i++)
                {
                    Tap(Buttons.DPadUp);
                }
                // Holding A for 300 ms must not choose anything; the choice waits for the release.
                VirtualGamePad.Hold(Buttons.A);
                Thread.Sleep(300);
                Assert.Equal(1, Phase(game));
                VirtualGamePad.Release(Buttons.A);
                // Even half a second after the release the phase is still 1 because the menu
                // blinks first; the WaitFor below allows for the rest of the blink.
                Thread.Sleep(500);
                Assert.Equal(1, Phase(game));
                WaitFor(() => Phase(game) == 6);
                Assert.Equal(new Color(0, 60, 90), Pixel(game, 5, 5));
            });
        }

        [Fact]
        public void AboutTurnsItsTwoPagesAndGoesBack()
        {
            Run(game =>
            {
                ToMenu(game);
                Choose(game, 4, 3);
                // The two pages are told apart by the colour at (5, 5). Right from the second page
                // wraps to the first, and left from the first wraps to the second.
                Color first = new Color(90, 0, 60), second = new Color(60, 0, 90);
                Assert.Equal(first, Pixel(game, 5, 5));
                Tap(Buttons.DPadRight);
                Assert.Equal(second, Pixel(game, 5, 5));
                Tap(Buttons.DPadRight);
                Assert.Equal(first, Pixel(game, 5, 5));
                Tap(Buttons.DPadLeft);
                Assert.Equal(second, Pixel(game, 5, 5));
                BackToMenu(game);
            });
        }

        [Fact]
        public void HelpTurnsItsThreePagesAndGoesBack()
        {
            Run(game =>
            {
                ToMenu(game);
                Choose(game, 3, 6);
                Color[] pages = { new Color(0, 60, 90), new Color(0, 90, 60), new Color(90, 90, 0) };
                Assert.Equal(pages[0], Pixel(game, 5, 5));
                // i runs from 1 to 3, so pages[i % 3] checks page 1, then page 2, then the wrap
                // back to page 0. The left tap from page 0 then wraps to page 2.
                for (int i = 1; i <= 3; i++)
                {
                    Tap(Buttons.DPadRight);
                    Assert.Equal(pages[i % 3], Pixel(game, 5, 5));
                }
                Tap(Buttons.DPadLeft);
                Assert.Equal(pages[2], Pixel(game, 5, 5));
                BackToMenu(game);
            });
        }

        [Fact]
        public void OptionsCycleAndAreSavedOnBackAndMusicOffStopsTheSong()
        {
            NoSaveFile();
            // Known starting values make each tap's result predictable: difficulty 1, with music
            // and effects on.
            Global.Difficulty = 1;
            Global.Sound = Global.SoundEffects = true;
            Run(game =>
            {
                ToMenu(game);
                // Music must be playing on the menu before any option is touched; the last
                // assertion checks that turning music off stopped it.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Choose(game, 1, 4);
                Assert.Equal(new Color(0, 40, 70), Pixel(game, 5, 5));

                // A on the first row steps difficulty 1 to 2, 0, 1 and 2, so it wraps after 2 and
                // ends at 2.
                foreach (int n in new[] { 2, 0, 1, 2 })
                {
                    Tap(Buttons.A);
                    Assert.Equal(n, Options.Difficulty);
                }
                Tap(Buttons.DPadDown);
                // The second row is music: three taps turn it off, on and off again.
                Tap(Buttons.A);
                Assert.False(Options.Sound);
                Tap(Buttons.A);
                Assert.True(Options.Sound);
                Tap(Buttons.A);
                Tap(Buttons.DPadDown);
                // The third row is sound effects: three taps leave them off.
                Tap(Buttons.A);
                Assert.False(Options.SoundEffects);
                Tap(Buttons.A);
                Tap(Buttons.A);

                BackToMenu(game);
                // The options are saved only on leaving with B. The file's first three lines hold
                // difficulty, then the two sound settings.
                Assert.Equal(new[] { "2", "False", "False" }, File.ReadAllLines(SaveFile)[..3]);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            });
        }

        [Fact]
        public void HallOfFameDrawsTheSavedNamesAndScores()
        {
            NoSaveFile();
            Global.ReadSavedFile();
            // The score goes straight into Global, not through play, so the screen must draw it
            // from Global's lists.
            Global.InsertHighScore("Zed", 120);
            Run(game =>
            {
                ToMenu(game);
                Choose(game, 2, 5);
                Color white = new Color(255, 255, 255), background = new Color(70, 40, 0);
                // The name column and the score column of the first row show white. The same
                // columns 45 pixels lower show only background, so nothing is drawn there at those
                // points.
                Assert.Equal(white, Pixel(game, 201, 171));
                Assert.Equal(white, Pixel(game, 848, 171));
                Assert.Equal(background, Pixel(game, 201, 216));
                Assert.Equal(background, Pixel(game, 848, 216));
                BackToMenu(game);
            });
        }

        [Fact]
        public void TrialMenuHasSevenItemsAndThePurchaseItemExplainsAndReturnsToTheFirst()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Run(game =>
                {
                    ToMenu(game);
                    Assert.True(Guide.IsTrialMode);
                    // Up from item 0 wraps to item 6, the seventh item.
                    Tap(Buttons.DPadUp);
                    Assert.Equal(6, MainMenu(game).SelectedIndex);
                    Console.SetOut(output);
                    Tap(Buttons.A);
                    WaitFor(() => output.ToString().Contains("Purchase Game"));
                    WaitFor(() => MainMenu(game).SelectedIndex == 0);
                    Thread.Sleep(300);
                    Assert.Equal(1, Phase(game));
                    Assert.Equal(0, MainMenu(game).SelectedIndex);
                });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Marketplace Purchase", output.ToString());
        }

        [Fact]
        public void PlayTakesTheSavedSettingsBuildsTheDealtTowerAtTheCursorSendsTheWaveAndLeavesWithB()
        {
            NoSaveFile();
            Global.ReadSavedFile();
            // The saved settings differ from the Options screen's static values set below. The
            // assertions on the play screen therefore show that play takes the saved values.
            Global.Difficulty = 2;
            Global.SoundEffects = false;
            Global.WriteSavedFile();
            // As after a restart: the Options screen has not been opened.
            Options.Difficulty = 1;
            Options.SoundEffects = true;
            Run(game =>
            {
                ToMenu(game);
                Choose(game, 0, 2);
                PlayScreen play = Get<PlayScreen>(game, "m_objPlayScreen");
                Assert.Equal(2, Get<int>(play, "m_nDifficulty"));
                Assert.False(Get<bool>(play, "m_bSoundEffects"));
                Tower[] towers = Get<Tower[]>(play, "m_objTowers");
                Zombie[] zombies = Get<Zombie[]>(play, "m_objZombies");
                Assert.Equal(new Color(40, 70, 40), Pixel(game, 5, 5));
                Assert.DoesNotContain(towers, t => t.InUse);

                // Holds left until the cursor reaches x 440 or less. The short sleep after the
                // release lets the last held frames pass before the position is read.
                VirtualGamePad.Hold(Buttons.DPadLeft);
                WaitFor(() => Get<int>(play, "m_nCursorX") <= 440);
                VirtualGamePad.Release(Buttons.DPadLeft);
                Thread.Sleep(100);
                int x = Get<int>(play, "m_nCursorX"), y = Get<int>(play, "m_nCursorY");
                Tap(Buttons.A);
                // The first tower slot takes the tower. Its number is the dealt hand's rank, and
                // its power is 75 plus 25 per rank, so rank 2 gives 125. Its stored corner sits 25
                // pixels up and to the left of the cursor.
                Assert.True(towers[0].InUse);
                Assert.Equal(Get<int>(play, "m_nHandRank"), towers[0].TowerNumber);
                Assert.Equal(75 + 25 * towers[0].TowerNumber, towers[0].BulletPower);
                Assert.Equal(x - 25, towers[0].X);
                Assert.Equal(y - 25, towers[0].Y);
                // The tower's drawing covers the cursor point, so that pixel no longer shows the
                // plain board colour.
                Color tower = Pixel(game, x, y);
                Assert.NotEqual(new Color(40, 70, 40), tower);

                // After the placement a live zombie must appear within 6 s.
                WaitFor(() => Array.Exists(zombies, z => z.IsAlive), 6);
                Tap(Buttons.B);
                WaitFor(() => Phase(game) == 1);
                Assert.Equal(Menu, Pixel(game, 5, 5));
            });
        }

        [Fact]
        public void ADyingZombieOfSetTwoShowsTheFramesOfItsOwnDirection()
        {
            Run(game =>
            {
                ToMenu(game);
                Choose(game, 0, 2);
                PlayScreen play = Get<PlayScreen>(game, "m_objPlayScreen");
                Zombie zombie = Get<Zombie[]>(play, "m_objZombies")[0];
                // A very large delay between moves keeps the zombie still while its pixel is read.
                zombie.MillisecondsBetweenMoves = 100000;
                zombie.Set = 2;
                zombie.X = 900;
                zombie.Y = 450;
                // The dying state and frame 0 are set by reflection, so the next draw uses the
                // dying frames at once.
                Set(zombie, "m_bDying", true);
                Set(zombie, "m_nFrameIndex", 0);
                // Heading east, the second leg on the first play screen.
                Set(zombie, "m_nDirection", 2);
                // The expected colour comes from the dying frame for direction 2 of set 2, drawn
                // at the zombie's position.
                Assert.Equal(new Color(80, 60, 40), Pixel(game, 900, 450));
            });
        }

        [Fact]
        public void GameOverAsksForTheNameAndTheHallOfFameListsIt()
        {
            NoSaveFile();
            Global.ReadSavedFile();
            Global.Difficulty = 2;
            Global.WriteSavedFile();
            TextReader input = Console.In;
            Console.SetIn(new StringReader("Tester\n"));
            try
            {
                // The last argument runs the game clock four times as fast, so the waves that end
                // the game pass sooner. The WaitFor limits still count real seconds.
                Run(game =>
                {
                    ToMenu(game);
                    Choose(game, 0, 2);
                    PlayScreen play = Get<PlayScreen>(game, "m_objPlayScreen");
                    while (Phase(game) == 2)
                    {
                        // Each hand's tower goes to the left edge, by the first leg of the path.
                        if (Get<bool>(play, "m_bPlacing"))
                        {
                            VirtualGamePad.Hold(Buttons.DPadLeft);
                            WaitFor(() => Get<int>(play, "m_nCursorX") == 0);
                            VirtualGamePad.Release(Buttons.DPadLeft);
                            Tap(Buttons.A);
                        }
                        Thread.Sleep(50);
                    }
                    Assert.True(play.Score > 0);
                    // After game over, Update keeps returning 1 even when called again directly.
                    Assert.Equal(1, play.Update(Time(10)));
                    // The name arrives through the keyboard task's continuation, so the first high
                    // score is awaited for up to 5 s.
                    WaitFor(() => Global.HighScoreNames[0] == "Tester", 5);
                    Assert.Equal(play.Score.ToString(), Global.HighScoreValues[0]);
                    // The new name must also have been written to the options file.
                    Assert.Contains("Tester", File.ReadAllLines(SaveFile));

                    // Item 2 opens the hall of fame, whose first row is now drawn from the new
                    // entry.
                    Choose(game, 2, 5);
                    Assert.Equal(new Color(255, 255, 255), Pixel(game, 201, 171));
                }, 4);
            }
            finally
            {
                Console.SetIn(input);
            }
        }
    }
}
