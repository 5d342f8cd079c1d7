/*
 * Moves one projectile in a straight line from a start point toward an end point, stepping a fixed
 * distance every 10 ms of game time. It retires the projectile once it has covered its range or
 * left the screen. Callers set StartX, StartY, EndX and EndY before setting Active to true,
 * because that setter resets travel and computes the per-step velocity from those points. Update
 * advances the position and the four-frame animation, and Draw renders the current frame and
 * deactivates a bullet whose top-left corner is off screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EasyStorage;

namespace ZombiePokerDefense
{
    class Bullet
    {
        /// <summary>
        /// Base index into the shared texture table, always a multiple of 4, to which the current
        /// frame is added. The default of 12 selects the last group of four.
        /// </summary>
        int m_nBulletType = 12;
        int m_nBulletFrame;
        int m_nBulletSpeed = 10;
        int m_nBulletRange = 300;
        int m_nBulletInterval = 10;
        int m_nBulletPower;

        /// <summary>
        /// Holds four bullet kinds with four animation frames each, shared by all bullets.
        /// </summary>
        static Texture2D[] m_objBullet = new Texture2D[16];
        int m_nBulletTime;
        bool m_bActive;
        /// <summary>
        /// m_nDistance is nominal travel, speed times steps taken, and is compared against the
        /// range.
        /// </summary>
        int m_nStartX, m_nStartY, m_nDistance, m_nEndX, m_nEndY;
        float m_fX, m_fY, m_fDX, m_fDY;
        int m_nTargetZombie;

        public int TargetZombie
        {
            get { return m_nTargetZombie; }
            set { m_nTargetZombie = value; }
        }

        public static void LoadBullets(ContentManager contentManager, string strContentDirectory)
        {
            for (int i = 0; i < m_objBullet.Length; ++i)
            {
                // Asset names join the kind and the frame, so index 6 loads Bullet12 (kind 1,
                // frame 2).
                m_objBullet[i] =
                    contentManager.Load<Texture2D>(strContentDirectory + "\\Bullets\\Bullet" + (i / 4) + (i % 4));
            }
        }

        public int Distance
        {
            get { return m_nDistance; }
            set { m_nDistance = value; }
        }

        public int MidX
        {
            get
            {
                int n = m_nBulletType + m_nBulletFrame;
                // The centre uses the current frame's texture size, so the value can shift as the
                // animation changes frame.
                return (int)m_fX + m_objBullet[n].Width/2;
            }
        }

        public int MidY
        {
            get
            {
                int n = m_nBulletType + m_nBulletFrame;
                return (int)m_fY + m_objBullet[n].Height/2;
            }
        }

        public int StartX
        {
            get { return m_nStartX;}
            // Setting the start also moves the live position there.
            set { m_nStartX = value; m_fX = value; }
        }

        public int StartY
        {
            get { return m_nStartY; }
            set { m_nStartY = value; m_fY = value; }
        }

        public int EndX
        {
            get { return m_nEndX; }
            set { m_nEndX = value; }
        }

        public int EndY
        {
            get { return m_nEndY; }
            set { m_nEndY = value; }
        }

        public bool Active
        {
            get { return m_bActive; }
            set {
                    m_bActive = value;
                    if (m_bActive)
                    {
                        m_nBulletTime = 0;
                        m_nDistance = 0;
                        // For a vertical shot (equal X) no velocity is computed, and Update steps
                        // Y by the speed toward the end point.
                        if (m_nStartX != m_nEndX)
                        {
                            // The angle is folded into the first quadrant from the absolute
                            // deltas, and the signs of dx and dy restore the direction. For
                            // example, from (0,0) to (30,40) at speed 10, tan is 4/3, cos is 0.6
                            // and sin is 0.8, which gives a step of (6, 8).
                            int dy = m_nEndY - m_nStartY;
                            int dx = m_nEndX - m_nStartX;
                            float fTan = (float)Math.Abs(dy) / Math.Abs(dx);
                            float angle = (float)Math.Atan(fTan);
                            float cos = (float)Math.Cos(angle);
                            float sin = (float)Math.Sin(angle);

                            // If dy is zero this chain sets nothing, but Update then moves X
                            // toward the end point along the horizontal path instead.
                            if (dy > 0 && dx > 0)
                            {
                                m_fDX = m_nBulletSpeed * cos;
                                m_fDY = m_nBulletSpeed * sin;
                            }
                            else if (dy > 0 && dx < 0)
                            {
                                m_fDX = m_nBulletSpeed * cos * -1;
                                m_fDY = m_nBulletSpeed * sin;
                            }
                            else if (dy < 0 && dx < 0)
                            {
                                m_fDX = m_nBulletSpeed * cos * -1;
                                m_fDY = m_nBulletSpeed * sin * -1;
                            }
                            else if (dy < 0 && dx > 0)
                            {
                                m_fDX = m_nBulletSpeed * cos;
                                m_fDY = m_nBulletSpeed * sin * -1;
                            }
                        }
                    }
                }
        }

        public int BulletType
        {
            get { return m_nBulletType; }
            // Takes a kind number and stores kind times 4, so BulletType reads back 0, 4, 8 or 12
            // rather than the value that was set. The frame restarts at 0.
            set { m_nBulletType = value * 4; m_nBulletFrame = 0; }
        }

        public int BulletSpeed
        {
            get { return m_nBulletSpeed; }
            set { m_nBulletSpeed = value; }
        }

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

        public void Update(GameTime gameTime)
        {
            if (m_bActive == false)
            {
                return;
            }

            // The frame advances once per Update call, not per elapsed time, and wraps from 3 back
            // to 0.
            m_nBulletFrame = (m_nBulletFrame + 1) & 3;

            m_nBulletTime += gameTime.ElapsedGameTime.Milliseconds;

            // Catches up on every whole interval that has elapsed: 33 ms at a 10 ms interval gives
            // three steps with 3 ms carried over.
            while (m_nBulletTime >= m_nBulletInterval)
            {
                // Range is checked before each step, so a range of 300 at speed 10 allows 30 steps
                // and deactivates the bullet on the next one.
                if (m_nDistance >= m_nBulletRange)
                {
                    m_bActive = false;
                    break;
                }

                m_nDistance += m_nBulletSpeed;

                m_nBulletTime -= m_nBulletInterval;

                // Purely vertical and purely horizontal shots step by the raw speed along one
                // axis, while other shots use the velocity from the Active setter.
                if (m_nStartX == m_nEndX)
                {
                    m_fY += (m_nEndY < m_nStartY) ? -m_nBulletSpeed : m_nBulletSpeed;
                }
                else if (m_nStartY == m_nEndY)
                {
                    m_fX += (m_nEndX < m_nStartX) ? -m_nBulletSpeed : m_nBulletSpeed;
                }
                else
                {
                    m_fX += m_fDX;
                    m_fY += m_fDY;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            if (m_bActive == false)
            {
                return;
            }

            // Off-screen bullets are retired here rather than in Update, so a bullet that is
            // updated but never drawn keeps flying until its range is used up.
            if (m_fX < 0 || m_fY < 0 || m_fX > w || m_fY > h)
            {
                m_bActive = false;
                return;
            }

            int n = m_nBulletType + m_nBulletFrame;

            spriteBatch.Draw(m_objBullet[n],
                new Rectangle((int)m_fX, (int)m_fY, m_objBullet[n].Width, m_objBullet[n].Height), Color.White);
        }
    }
}
