/*
 * Draws a tower sprite and, each frame, picks a living zombie in range and launches a pooled
 * bullet at it on a timed cycle. LoadTowers must fill the shared static texture array before Draw
 * or Update runs. Both methods index that array by TowerNumber, and Update uses the texture size
 * to find the tower's centre. Update reads the zombie array, claims the first inactive entry in
 * the shared bullet array and plays a firing sound from the sound array.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ZombiePokerDefense
{
    class Tower
    {
        private int m_nX;
        private int m_nY;
        private double m_dRotation;
        /// <summary>
        /// When false, Draw and Update return at once, so a slot can sit in an array unused.
        /// </summary>
        private bool m_bInUse;
        private int m_nTowerNumber;
        /// <summary>
        /// Selects the firing phase: false means waiting WaitForInitialFire before shooting, true
        /// means cooling down for WaitBetweenBullets.
        /// </summary>
        private bool m_bBulletFired;
        /// <summary>
        /// Milliseconds accumulated in the current phase, reset to zero on each phase change.
        /// </summary>
        private int m_nTowerTime;
        private bool m_bSoundEffects = true;

        public bool SoundEffects
        {
            get { return m_bSoundEffects; }
            set { m_bSoundEffects = value; }
        }
        
        /// <summary>
        /// Both delays are in milliseconds. A steady target is fired at every 1000 + 300 = 1300 ms,
        /// because after the cooldown the tower waits the initial delay again.
        /// </summary>
        private int m_nWaitForInitialFire = 300; 
        private int m_nWaitBetweenBullets = 1000;
        private int m_nBulletPower = 75;
        /// <summary>
        /// Compared against the truncated integer distance from the tower centre with a strict
        /// less-than, so at 300 a zombie exactly 300 away is out of range.
        /// </summary>
        private int m_nBulletRange = 300;

        public int BulletPower
        {
            get { return m_nBulletPower; }
            set { m_nBulletPower = value; }
        }

        public int BulletRange
        {
            get { return m_nBulletRange; }
            set { m_nBulletRange = value; }
        }

        public int TowerTime
        {
            get { return m_nTowerTime; }
            set { m_nTowerTime = value; }
        }
        
        public bool BulletFired
        {
            get { return m_bBulletFired; }
            set { m_bBulletFired = value; }
        }
        
        public int WaitBetweenBullets
        {
            get { return m_nWaitBetweenBullets; }
            set { m_nWaitBetweenBullets = value; }
        }
        
        public int WaitForInitialFire
        {
            get { return m_nWaitForInitialFire; }
            set { m_nWaitForInitialFire = value; }
        }

        public int TowerNumber
        {
            get { return m_nTowerNumber; }
            set { m_nTowerNumber = value; }
        }
        
        public bool InUse
        {
            get { return m_bInUse; }
            set { m_bInUse = value; }
        }
        
        public int X
        {
            get { return m_nX; }
            set { m_nX = value; }
        }

        public int Y
        {
            get { return m_nY; }
            set { m_nY = value; }
        }

        public double Rotation
        {
            get { return m_dRotation; }
            set { m_dRotation = value; }
        }

        /// <summary>
        /// Shared by all towers and indexed by TowerNumber, so tower numbers must lie in 0 to 9.
        /// </summary>
        public static Texture2D[] m_objTower = new Texture2D[10];

        public static void LoadTowers(ContentManager contentManager, string strContentDirectory)
        {
            for (int nCount = 0; nCount < m_objTower.Length; nCount++)
            {
                // Loads assets named _Tower0 through _Tower9 under the Towers subfolder of the
                // given directory.
                m_objTower[nCount] = contentManager.Load<Texture2D>(strContentDirectory + @"\Towers\_Tower" + nCount);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!m_bInUse)
            {
                return;
            }

            // Drawn at the texture's own size with its top-left corner at X, Y.
            spriteBatch.Draw(m_objTower[m_nTowerNumber], new Rectangle(m_nX, m_nY, m_objTower[m_nTowerNumber].Width, m_objTower[m_nTowerNumber].Height), Color.White);
        }

        public void Update(GameTime gameTime, ref Bullet[] objBullet, ref Zombie[] objZombies, ref SoundEffect[] objSoundEffects)
        {
            if (!m_bInUse)
            {
                return;
            }

            // Tower centre, used both as the range origin and as the bullet's start point.
            int nX = m_nX + m_objTower[m_nTowerNumber].Width / 2, nY = m_nY + m_objTower[m_nTowerNumber].Height / 2;
            // nFindX and nFindY staying at -1 signals that no target was found.
            int nZombie = 0, nFindX = -1, nFindY = -1, nLargestDelta = 0;

            for (int nCount = 0; nCount < objZombies.Length; nCount++)
            {
                if (objZombies[nCount].IsAlive)
                {
                    int nDistX = objZombies[nCount].X - nX;
                    int nDistY = objZombies[nCount].Y - nY;
                    int nDistance = (int)Math.Sqrt((nDistX * nDistX) + (nDistY * nDistY));


                    // Keeps the in-range zombie with the largest Delta. Because nLargestDelta
                    // starts at 0, zombies with a Delta of 0 or less are never chosen, and ties
                    // keep the earlier index.
                    if (objZombies[nCount].Delta > nLargestDelta && m_nBulletRange > nDistance)
                    {
                        nZombie = nCount;
                        nLargestDelta = objZombies[nCount].Delta;
                        nFindX = objZombies[nCount].X;
                        nFindY = objZombies[nCount].Y;
                    }
                }
            }

            if (nFindX == -1 && nFindY == -1)
            {
                return;
            }

            // Time only accumulates while a target is in range, so the cycle pauses when none is.
            m_nTowerTime += gameTime.ElapsedGameTime.Milliseconds;

            if (!m_bBulletFired)
            {
                if (m_nTowerTime >= m_nWaitForInitialFire)
                {
                    bool bFired = false;

                    // If every bullet is active, nothing fires and the timer keeps growing, so the
                    // tower shoots on the first frame a bullet frees up.
                    for(int nCount = 0 ; nCount < objBullet.Length ; nCount++)
                    {
                        if (!objBullet[nCount].Active)
                        {
                            // Each pair of tower numbers shares a bullet type, capped at 3: tower
                            // 5 gives 2, and towers 6 to 9 give 3.
                            objBullet[nCount].BulletType = m_nTowerNumber / 2;

                            if (m_nTowerNumber / 2 > 3)
                            {
                                objBullet[nCount].BulletType = 3;
                            }

                            // The target is stored as an index into the zombie array passed to
                            // this call.
                            objBullet[nCount].TargetZombie = nZombie;

                            objBullet[nCount].StartX = nX;
                            objBullet[nCount].StartY = nY;
                            objBullet[nCount].EndX = nFindX;
                            objBullet[nCount].EndY = nFindY;
                            objBullet[nCount].BulletPower = m_nBulletPower;


                            objBullet[nCount].Active = true;
                            bFired = true;

                            // The sound index cycles every five tower numbers, so tower 7 plays
                            // sound 2.
                            int nSound = m_nTowerNumber % 5;

                            if (nSound > 5)
                            {
                                nSound = 5;
                            }

                            if (m_bSoundEffects)
                            {
                                objSoundEffects[nSound].Play();
                            }

                            break;
                        }
                    }

                    if (bFired)
                    {
                        m_bBulletFired = true;
                        // Resetting the timer starts the cooldown phase from zero.
                        m_nTowerTime = 0;
                        return;
                    }
                }
            }
            else
            {
                if (m_nTowerTime >= m_nWaitBetweenBullets)
                {
                    // Clearing the flag returns to the initial-delay phase, which must elapse
                    // before the next shot.
                    m_nTowerTime = 0;
                    m_bBulletFired = false;
                }
            }
        }
    }
}
