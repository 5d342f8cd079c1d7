/*
 * Schedules zombie waves. Update first counts down a 3000 ms gap and then calls NextWave, which
 * sets each zombie's set, health and speed for the coming wave. It then releases one free zombie
 * slot per release interval, tallies escapes and deaths from the zombies' flags, and pauses itself
 * once nothing is left to release or in play. While paused Update does nothing, so the caller must
 * clear Pause for the next countdown to run. Update returns 99 when the wave just begun completes
 * a group of five, and -1 otherwise.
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
    class WaveManager
    {
        /// <summary>
        /// Counts the waves started so far; every fifteen of them raise the speed tier.
        /// </summary>
        int m_nWaveNumber;
        /// <summary>
        /// Position within the current group of five waves, 0 to 4 when started from Init.
        /// </summary>
        int m_nSubWave;
        int m_nZombiesToRelease;
        int m_nZombiesInPlay;
        int m_nWaveTime;
        int m_nTimeBetweenReleases;
        int m_nTimeUntilNextWave = 3000;
        int m_nEscapeCount;
        int m_nDieCount;
        bool m_bPause;
        int m_nWhichSet;
        int m_nDifficulty;

        public int Difficulty
        {
            get { return m_nDifficulty; }
            set { m_nDifficulty = value; }
        }

        public int Set
        {
            get { return m_nWhichSet; }
            set { m_nWhichSet = value; }
        }

        public bool Pause
        {
            get { return m_bPause; }
            set { m_bPause = value; }
        }

        public int EscapeCount
        {
            get { return m_nEscapeCount; }
            set { m_nEscapeCount = value; }
        }

        public int DieCount
        {
            get { return m_nDieCount; }
            set { m_nDieCount = value; }
        }

        /// <summary>
        /// Resets to the state before the first wave, with the 3000 ms countdown armed again.
        /// </summary>
        public void Init()
        {
            m_nWaveNumber = 0;
            m_nSubWave = 0;
            m_nWaveTime = 0;
            m_nZombiesToRelease = 4;
            m_nZombiesInPlay = 0;
            m_nTimeBetweenReleases = 1000;
            m_nEscapeCount = m_nDieCount = 0;
            m_nTimeUntilNextWave = 3000;
        }

        public bool NextWave(ref Zombie[] objZombies, ref SoundEffect[] objSoundEffect)
        {
            Random random = new Random();

            if (Global.SoundEffects)
            {
                // Plays one of four sounds, indices 17 to 20, chosen by the low two bits of a
                // random number.
                objSoundEffect[17 + (random.Next() & 3)].Play();
            }

            int nWhichSubWave = m_nSubWave;

            int nWhichWave = m_nWaveNumber / 15;

            m_nWaveTime = 0;
            // For example, difficulty 1 in sub-wave 2 releases 3 + 1 + 4 = 8 zombies. Waves
            // numbered 10 to 14 before the increment release 2 more.
            m_nZombiesToRelease = 3 + m_nDifficulty + nWhichSubWave * 2;
            if (m_nWaveNumber >= 10 && m_nWaveNumber < 15)
            {
                m_nZombiesToRelease += 2;
            }
            m_nZombiesInPlay = 0;
            m_nTimeBetweenReleases = 1000;
            m_nEscapeCount = m_nDieCount = 0;
            m_nWhichSet = nWhichSubWave & 3;

            for (int i = 0; i < objZombies.Length; ++i)
            {
                objZombies[i].Set = m_nWhichSet;
                // Health grows by 30 per set, so set 2 gives 180.
                objZombies[i].Health = objZombies[i].MaxHealth = 120 + (m_nWhichSet) * 30;
                // For example, difficulty 0 in the first fifteen waves gives 40 + 20 - 0 = 60 ms
                // between moves and 7 to 10 pixels per move.
                objZombies[i].MillisecondsBetweenMoves = 40 + (2 - m_nDifficulty) * 10 - (nWhichWave) * 7;
                objZombies[i].PixelsPerMove = 5 + (2 - m_nDifficulty) + (nWhichWave) * 3 + ((random.Next() & 3));
            }

            // Sub-waves 3 and 4 use quicker zombies and release every 800 ms instead of every 1000
            // ms.
            if (nWhichSubWave > 2 && nWhichSubWave<5)
            {
                for (int i = 0; i < objZombies.Length; ++i)
                {
                    objZombies[i].MillisecondsBetweenMoves = 35 + (2 - m_nDifficulty) * 5 - (nWhichWave) * 7;
                    objZombies[i].PixelsPerMove = 6 + (2 - m_nDifficulty) + (nWhichWave) * 2 + ((random.Next() & 3));
                }
                m_nTimeBetweenReleases = 800;
            }
            else if (nWhichSubWave >= 5)
            {
                for (int i = 0; i < objZombies.Length; ++i)
                {
                    objZombies[i].MillisecondsBetweenMoves = 25 + (2 - m_nDifficulty) * 5 + (nWhichWave) * 7;
                    objZombies[i].PixelsPerMove = 9 + (2 - m_nDifficulty) + (nWhichWave) * 2 + ((random.Next() & 3));
                }
                m_nTimeBetweenReleases = 600;
            }

            m_nWaveNumber++;
            m_nSubWave++;

            m_bPause = false;

            // After every fifth wave the sub-wave restarts and the method returns true, which
            // Update passes on as 99.
            if ((m_nWaveNumber % 5) == 0)
            {
                m_nSubWave = 0;

                return true;
            }

            return false;
        }

        public bool WaveDone
        {
            get
            {
                return m_nZombiesToRelease + m_nZombiesInPlay == 0;
            }
        }

        public bool WillNextWaveChangePlayScreen()
        {
            // (n + 1) % 5 == 1 holds exactly when n is a multiple of 5, so this is true at wave
            // counts 5, 10, 15 and so on.
            if (m_nWaveNumber > 1 && ((m_nWaveNumber + 1) % 5) == 1)
            {
                return true;
            }

            return false;
        }

        public int Update(GameTime gameTime, ref Zombie[] objZombies, int nWhichPlayScreen, ref SoundEffect[] objSoundEffect)
        {
            if (m_bPause)
            {
                return -1;
            }

            if (m_nTimeUntilNextWave > 0)
            {
                m_nTimeUntilNextWave -= gameTime.ElapsedGameTime.Milliseconds;
                // When the countdown reaches zero the next wave is set up. Releases only begin on
                // the following call, because this branch always returns.
                if (m_nTimeUntilNextWave <= 0)
                {
                    if (NextWave(ref objZombies, ref objSoundEffect))
                    {
                        return 99; // 99 means the play screen HAS changed
                    }
                }

                return -1;
            }

            m_nWaveTime += gameTime.ElapsedGameTime.Milliseconds;

            // At most one zombie is released per interval, into the first slot whose zombie is not
            // alive. If no slot is free, the interval still restarts and the release waits.
            if (m_nZombiesToRelease > 0 && m_nWaveTime >= m_nTimeBetweenReleases)
            {
                m_nWaveTime = 0;

                for (int i = 0; i < objZombies.Length; ++i)
                {
                    if (objZombies[i].IsAlive == false)
                    {
                        objZombies[i].InitPath(nWhichPlayScreen);
                        // Resets health to the full value for the current set on every release,
                        // not only when NextWave runs.
                        objZombies[i].Health = objZombies[i].MaxHealth = 120 + (m_nWhichSet) * 30;
                        m_nZombiesInPlay++;
                        m_nZombiesToRelease--;

                        // In the release phase m_nSubWave is 0 only after a fifth wave. The last
                        // zombie released in that wave moves 2 pixels slower per move, uses set 4
                        // and gets four times the health, so 120 becomes 480.
                        if (m_nZombiesToRelease == 0 && m_nSubWave == 0) // EVERY FIFTH WAVE - SUPER HEALTH
                        {
                            objZombies[i].PixelsPerMove -= 2;
                            objZombies[i].Set = 4;
                            objZombies[i].Health = objZombies[i].MaxHealth = objZombies[i].Health * 4;
                        }

                        break;
                    }
                }
            }

            for (int i = 0; i < objZombies.Length; ++i)
            {
                // Each flag is cleared once counted, so every escape or death is tallied only
                // once.
                if (objZombies[i].DidEscape)
                {
                    objZombies[i].DidEscape = false;
                    m_nEscapeCount++;
                    m_nZombiesInPlay--;
                }
                if (objZombies[i].DidDie)
                {
                    objZombies[i].DidDie = false;
                    m_nDieCount++;
                    m_nZombiesInPlay--;
                }
            }

            // When the wave is empty, Update pauses and rearms the 3000 ms countdown, then stays
            // idle until Pause is cleared.
            if ((m_nZombiesToRelease + m_nZombiesInPlay) == 0)
            {
                m_bPause = true;
                m_nTimeUntilNextWave = 3000;
            }

            return -1;
        }
    }
}
