/*
 * Checks the play rules without a running game loop. A PlayScreen or WaveManager is built with
 * content from Harness.Content, which runs the game once to obtain a content manager, and is then
 * stepped by calling Update with fixed time steps from Time. Private state is read and set by
 * field name through Harness.Get and Set, so a wave, zombie, tower or bullet can be put straight
 * into the state under test. Zombies and Bullets build fresh arrays of 20 zombies and 50 bullets
 * for each check, and Card turns text such as "10S" into a card number.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using static ZombiePokerDefense.Tests.Harness;

namespace ZombiePokerDefense.Tests
{
    /// <summary>
    /// The rules under the play screen, on the content the game loaded.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Init after Load gives a fresh game; the lives test below shows that Init restores 10
        /// lives.
        /// </summary>
        static PlayScreen NewGame()
        {
            PlayScreen play = new PlayScreen();
            play.Load(Content(), "Content");
            play.Init();
            return play;
        }

        /// <summary>
        /// Takes the loaded sound effects from a new play screen, so that zombies, towers and the
        /// wave manager can be updated with real sounds.
        /// </summary>
        static SoundEffect[] Sounds()
        {
            return Get<SoundEffect[]>(NewGame(), "m_objSoundEffects");
        }

        static Zombie[] Zombies()
        {
            Zombie[] zombies = new Zombie[20];
            for (int i = 0; i < zombies.Length; i++)
            {
                zombies[i] = new Zombie();
            }
            return zombies;
        }

        static Bullet[] Bullets()
        {
            Bullet[] bullets = new Bullet[50];
            for (int i = 0; i < bullets.Length; i++)
            {
                bullets[i] = new Bullet();
            }
            return bullets;
        }

        /// <summary>
        /// Lets the wave come with no tower on the board.
        /// </summary>
        static WaveManager SendWave(PlayScreen play)
        {
            Set(play, "m_bPlacing", false);
            WaveManager manager = Get<WaveManager>(play, "m_objWaveManager");
            manager.Pause = false;
            return manager;
        }

        /// <summary>
        /// The card number is the suit index times 13 plus the rank index, with suits in the order
        /// C, D, H, S and ranks running from 2 to A. "10S" gives 3 * 13 + 8 = 47, and "AC" gives
        /// 12. s[..^1] drops the suit letter.
        /// </summary>
        static int Card(string s)
        {
            return "CDHS".IndexOf(s[s.Length - 1]) * 13 + Array.IndexOf(new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" }, s[..^1]);
        }

        /// <summary>
        /// Ranks run from 0 (nothing) to 9 (royal flush). The cases show that an ace counts low in
        /// A-2-3-4-5 straights and straight flushes, while K-A-2-3-4 does not wrap and scores 0.
        /// </summary>
        [Theory]
        [InlineData(0, "2C 5D 9H JS KC")]
        [InlineData(0, "KC AD 2H 3S 4C")]
        [InlineData(1, "2C 2D 9H JS KC")]
        [InlineData(2, "2C 2D 9H 9S KC")]
        [InlineData(3, "2C 2D 2H JS KC")]
        [InlineData(4, "5C 6D 7H 8S 9C")]
        [InlineData(4, "AC 2D 3H 4S 5C")]
        [InlineData(5, "2C 5C 9C JC KC")]
        [InlineData(6, "2C 2D 2H KS KC")]
        [InlineData(7, "2C 2D 2H 2S KC")]
        [InlineData(8, "5H 6H 7H 8H 9H")]
        [InlineData(8, "AH 2H 3H 4H 5H")]
        [InlineData(9, "10S JS QS KS AS")]
        public void HandRanks(int nRank, string strHand)
        {
            Assert.Equal(nRank, PlayScreen.HandRank(Array.ConvertAll(strHand.Split(' '), Card)));
        }

        [Fact]
        public void OnceTheLivesAreOutUpdateReturnsOneUntilInit()
        {
            PlayScreen play = NewGame();
            // With one life left, the first zombie to escape ends the game. 2000 steps of 50 ms
            // allow up to 100 s of game time.
            Set(play, "m_nLives", 1);
            SendWave(play);
            int nRet = 0;
            for (int i = 0; i < 2000 && nRet == 0; i++)
            {
                nRet = play.Update(Time(50));
            }
            Assert.Equal(1, nRet);
            // Update keeps returning 1 after the game ends, until Init turns it back to 0 and
            // resets the lives to 10.
            Assert.Equal(1, play.Update(Time(50)));
            play.Init();
            Assert.Equal(0, play.Update(Time(50)));
            Assert.Equal(10, Get<int>(play, "m_nLives"));
        }

        [Fact]
        public void AfterAWaveTheManagerPausesAndANewHandIsDealt()
        {
            PlayScreen play = NewGame();
            // The first hand is cloned so the comparison after the next deal holds even if the
            // deal reuses the array.
            int[] nFirst = (int[])Get<int[]>(play, "m_nCards").Clone();
            WaveManager manager = SendWave(play);
            play.Update(Time(50));
            for (int i = 0; i < 2000 && !manager.Pause; i++)
            {
                play.Update(Time(50));
            }
            Assert.True(manager.Pause);
            // No tower stands on the board, so the whole first wave of four zombies escapes,
            // taking lives from 10 to 6.
            Assert.Equal(6, Get<int>(play, "m_nLives"));
            // One more update after the pause deals the new hand and returns to placing mode.
            play.Update(Time(50));
            Assert.True(Get<bool>(play, "m_bPlacing"));
            Assert.NotEqual(nFirst, Get<int[]>(play, "m_nCards"));
            Assert.Equal(PlayScreen.HandRank(Get<int[]>(play, "m_nCards")), Get<int>(play, "m_nHandRank"));
        }

        [Fact]
        public void ThePlayScreenMovesOnEveryFifthWave()
        {
            PlayScreen play = NewGame();
            WaveManager manager = SendWave(play);
            // Starting from wave 4, the next wave is a fifth one, so within 70 steps of 50 ms the
            // play screen moves from 0 to 1.
            Set(manager, "m_nWaveNumber", 4);
            for (int i = 0; i < 70; i++)
            {
                play.Update(Time(50));
            }
            Assert.Equal(1, Get<int>(play, "m_nWhichPlayScreen"));

            // From screen 2 the next move wraps to screen 0. A 150 ms step past the 100 ms left
            // before the next wave starts wave 10.
            Set(play, "m_nWhichPlayScreen", 2);
            Set(manager, "m_nWaveNumber", 9);
            Set(manager, "m_nTimeUntilNextWave", 100);
            play.Update(Time(150));
            Assert.Equal(0, Get<int>(play, "m_nWhichPlayScreen"));
        }

        [Fact]
        public void WaveManagerReleasesTheWaveWithItsHealthAndABossEveryFifthWave()
        {
            SoundEffect[] sounds = Sounds();
            Zombie[] zombies = Zombies();
            WaveManager manager = new WaveManager();
            // On difficulty 1, 100 steps of 100 ms release the first wave: four zombies with 120
            // health each.
            manager.Difficulty = 1;
            manager.Init();
            for (int i = 0; i < 100; i++)
            {
                manager.Update(Time(100), ref zombies, 0, ref sounds);
            }
            Assert.Equal(4, Array.FindAll(zombies, z => z.IsAlive).Length);
            Assert.All(Array.FindAll(zombies, z => z.IsAlive), z => Assert.Equal(120, z.Health));

            zombies = Zombies();
            // With sub-wave 4 of wave 4 and no zombie in play, NextWave returns true. Over 15 s it
            // releases 3 + 1 + 4 * 2 = 12 zombies, exactly one of them of set 4, which has four
            // times the base 120 health.
            Set(manager, "m_nSubWave", 4);
            Set(manager, "m_nWaveNumber", 4);
            Set(manager, "m_nZombiesInPlay", 0);
            Assert.True(manager.NextWave(ref zombies, ref sounds));
            for (int i = 0; i < 150; i++)
            {
                manager.Update(Time(100), ref zombies, 0, ref sounds);
            }
            Zombie[] alive = Array.FindAll(zombies, z => z.IsAlive);
            Assert.Equal(3 + 1 + 4 * 2, alive.Length);
            Zombie boss = Assert.Single(Array.FindAll(alive, z => z.Set == 4));
            Assert.Equal(120 * 4, boss.Health);
        }

        [Fact]
        public void LaterSubWavesOfTheSecondTierMoveFasterThanItsFirst()
        {
            SoundEffect[] sounds = Sounds();
            Zombie[] zombies = Zombies();
            WaveManager manager = new WaveManager();
            manager.Difficulty = 1;
            manager.Init();
            // On wave 15 at difficulty 1, the first sub-wave's zombies wait 40 + 10 - 7 = 43 ms
            // between moves and sub-wave 3's wait 35 + 5 - 7 = 33 ms.
            Set(manager, "m_nWaveNumber", 15);
            manager.NextWave(ref zombies, ref sounds);
            Assert.Equal(40 + 10 - 7, zombies[0].MillisecondsBetweenMoves);
            Set(manager, "m_nSubWave", 3);
            manager.NextWave(ref zombies, ref sounds);
            Assert.Equal(35 + 5 - 7, zombies[0].MillisecondsBetweenMoves);
        }

        [Fact]
        public void TowerAimsAtTheZombieFurthestAlongInRangeAndWaitsWhileNoneIs()
        {
            SoundEffect[] sounds = Sounds();
            Zombie[] zombies = Zombies();
            Bullet[] bullets = Bullets();
            Tower tower = new Tower();
            tower.InUse = true;
            tower.X = 600;
            tower.Y = 300;
            // Zombie i gets i + 1 updates of 500 ms along path 0, so zombie 2 is furthest along,
            // then zombie 1, then zombie 0. All three are then moved next to the tower, to (650,
            // 250).
            for (int i = 0; i < 3; i++)
            {
                zombies[i].InitPath(0);
                for (int n = 0; n <= i; n++)
                {
                    zombies[i].Update(Time(500), ref bullets, i, ref sounds, 0);
                }
                zombies[i].X = 650;
                zombies[i].Y = 250;
            }
            // Moving zombie 2 out to x 1200 leaves zombie 1 as the furthest along in range, so it
            // becomes the target.
            zombies[2].X = 1200;

            for (int i = 0; i < 10; i++)
            {
                tower.Update(Time(100), ref bullets, ref zombies, ref sounds);
            }
            // Within one second the tower fires exactly one bullet, aimed at zombie 1's x.
            Assert.True(bullets[0].Active);
            Assert.Equal(1, bullets[0].TargetZombie);
            Assert.Equal(650, bullets[0].EndX);
            Assert.False(bullets[1].Active);

            zombies[1].X = zombies[0].X = 1200;
            // The firing flag and timer are reset first, so any new shot or timer change would
            // show with every zombie out of range.
            tower.BulletFired = false;
            tower.TowerTime = 0;
            for (int i = 0; i < 10; i++)
            {
                tower.Update(Time(100), ref bullets, ref zombies, ref sounds);
            }
            Assert.Equal(0, tower.TowerTime);
            Assert.False(bullets[1].Active);
        }

        [Fact]
        public void TowersFireTheBulletTypeOfTheirPairOfHands()
        {
            SoundEffect[] sounds = Sounds();
            // Tower numbers map to bullet types in pairs: 0 and 1 give type 0, 2 and 3 give 1, 4
            // and 5 give 2, and 6 to 9 give 3. BulletType is four times that value.
            int[] nTypes = { 0, 0, 1, 1, 2, 2, 3, 3, 3, 3 };
            for (int n = 0; n < nTypes.Length; n++)
            {
                Zombie[] zombies = Zombies();
                Bullet[] bullets = Bullets();
                zombies[0].InitPath(0);
                zombies[0].Update(Time(50), ref bullets, 0, ref sounds, 0);
                zombies[0].X = 650;
                zombies[0].Y = 250;
                Tower tower = new Tower();
                tower.InUse = true;
                tower.X = 600;
                tower.Y = 300;
                tower.TowerNumber = n;
                // A single 400 ms update is enough for the tower to fire its first bullet.
                tower.Update(Time(400), ref bullets, ref zombies, ref sounds);
                Assert.Equal(nTypes[n] * 4, bullets[0].BulletType);
            }
        }

        [Fact]
        public void BulletStopsAtItsRange()
        {
            // The shot from (0, 0) to (30, 40) is 50 long, yet the bullet flies past its end.
            // After 300 ms it has covered 300 and is still active, and 10 ms more takes it past
            // its range, so the range lies between 300 and 310.
            Bullet bullet = new Bullet();
            bullet.StartX = 0;
            bullet.StartY = 0;
            bullet.EndX = 30;
            bullet.EndY = 40;
            bullet.Active = true;
            bullet.Update(Time(300));
            Assert.True(bullet.Active);
            Assert.Equal(300, bullet.Distance);
            bullet.Update(Time(10));
            Assert.False(bullet.Active);
        }

        [Theory]
        [InlineData(-30, 0)]
        [InlineData(0, -40)]
        public void StraightShotsLeftOrUpFlyTowardTheirEnd(int nDX, int nDY)
        {
            // A shot straight left or straight up moves 20 in 20 ms along one axis only. (-30, 0)
            // reaches x 80 with y 100, and (0, -40) reaches y 80 with x 100.
            Bullet bullet = new Bullet();
            bullet.StartX = 100;
            bullet.StartY = 100;
            bullet.EndX = 100 + nDX;
            bullet.EndY = 100 + nDY;
            bullet.Active = true;
            bullet.Update(Time(20));
            Assert.Equal(100 + Math.Sign(nDX) * 20, Get<float>(bullet, "m_fX"));
            Assert.Equal(100 + Math.Sign(nDY) * 20, Get<float>(bullet, "m_fY"));
        }

        [Fact]
        public void ZombieHitToNoHealthDiesAndOneThatWalksOffEscapes()
        {
            SoundEffect[] sounds = Sounds();
            Bullet[] bullets = Bullets();
            Zombie zombie = new Zombie();
            zombie.InitPath(0);
            // Bullet 3 targets zombie 0 from 5 pixels up and to the left of it, with power 1000,
            // so the first update takes all of the zombie's health and deactivates the bullet.
            bullets[3].StartX = zombie.X - 5;
            bullets[3].StartY = zombie.Y - 5;
            bullets[3].EndX = zombie.X + 100;
            bullets[3].EndY = zombie.Y - 5;
            bullets[3].BulletPower = 1000;
            bullets[3].TargetZombie = 0;
            bullets[3].Active = true;
            zombie.Update(Time(50), ref bullets, 0, ref sounds, 0);
            Assert.Equal(0, zombie.Health);
            Assert.False(bullets[3].Active);
            int nRet, nSteps = 0;
            // While dying, Update returns 6 on each step; it returns 99 when the death ends, and
            // DidDie is then set.
            while ((nRet = zombie.Update(Time(50), ref bullets, 0, ref sounds, 0)) == 6)
            {
                nSteps++;
            }
            Assert.Equal(99, nRet);
            Assert.True(nSteps > 0);
            Assert.True(zombie.DidDie);
            Assert.False(zombie.IsAlive);

            Zombie walker = new Zombie();
            walker.InitPath(0);
            nRet = 0;
            // No active bullet targets this zombie, so it walks path 0 until Update returns 17,
            // when it has walked off and counts as escaped.
            for (int i = 0; i < 2000 && nRet != 17; i++)
            {
                nRet = walker.Update(Time(50), ref bullets, 1, ref sounds, 0);
            }
            Assert.Equal(17, nRet);
            Assert.True(walker.DidEscape);
            Assert.False(walker.IsAlive);
        }
    }
}
