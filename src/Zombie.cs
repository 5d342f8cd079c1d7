/*
 * Moves one zombie of a defense game along a five-stage route on one of three play screens, tests
 * it against bullets aimed at it, and draws its walking or dying animation with a health bar.
 * LoadZombies fills static texture tables that every zombie shares, and it has to run before any
 * instance is updated or drawn. For each zombie, Set is assigned, then InitPath picks random
 * waypoints, and then Update and Draw run every frame. Update advances stage and frame on a fixed
 * millisecond tick and reports the outcome as an integer code. Draw records the last walk frame it
 * used, and MidX, MidY and Update's hit test read that frame's size.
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
    /// <summary>
    /// One instance per zombie: instance fields hold position, route and animation state, while the
    /// static texture tables are shared by all instances.
    /// </summary>
    class Zombie
    {
        /// <summary>
        /// Each walk table holds 32 frames in four blocks of eight, loaded from assets lettered s,
        /// e, n and w. Die tables hold 36 frames in blocks of nine for the first two sets and 48
        /// frames in blocks of 12 for the last three. The digit in each field name is one above the
        /// Set value that selects it.
        /// </summary>
        static Texture2D[] m_objWalk;
        static Texture2D[] m_objDie;
        static Texture2D[] m_objWalk2;
        static Texture2D[] m_objDie2;
        static Texture2D[] m_objWalk3;
        static Texture2D[] m_objDie3;
        static Texture2D[] m_objWalk4;
        static Texture2D[] m_objDie4;
        static Texture2D[] m_objWalk5;
        static Texture2D[] m_objDie5;
        /// <summary>
        /// The black bar's texture size sets the full bar, and the red bar is stretched to the
        /// share of health left.
        /// </summary>
        static Texture2D m_objBlackHealthBar;
        static Texture2D m_objRedHealthBar;

        /// <summary>
        /// Sprite centre: Draw centres every frame on this point, and Update's bullet test measures
        /// from it.
        /// </summary>
        int m_nX, m_nY;

        /// <summary>
        /// Index of the walk frame Draw used last, 0 until the first Draw. MidX, MidY and Update
        /// read its size from the first set's walk table, whatever the set.
        /// </summary>
        int m_nLastIndex;

        /// <summary>
        /// Route waypoints picked by InitPath. Each leg changes one coordinate only, so each corner
        /// shares its other coordinate with the point before it, and Update compares just the
        /// moving coordinate.
        /// </summary>
        int m_nStartX, m_nStartY;
        int m_nSWX, m_nSWY;
        int m_nSEX, m_nSEY;
        int m_nNEX, m_nNEY;
        int m_nEndX, m_nEndY;

        /// <summary>
        /// True while the dying animation plays. IsAlive still reports true until Update ends it.
        /// </summary>
        bool m_bDying;

        int m_nDirection; // 0 = Dead, 1 = Going to SW corner, 2 = Going to SE Corner, 3 = Going to NE Corner, 4 = Going to End, 5 = Exiting

        /// <summary>
        /// Frame within the current animation: 0 to 7 while walking, 0 to m_nMaxFrame while dying.
        /// </summary>
        int m_nFrameIndex;
        /// <summary>
        /// Milliseconds left over from earlier Update calls that do not yet make a full tick.
        /// </summary>
        int m_nElapsedTime;
        /// <summary>
        /// Last dying frame shown before Update ends the animation. It stays 8 unless Set picks set
        /// 4.
        /// </summary>
        int m_nMaxFrame = 8;
        /// <summary>
        /// With the default 50 ms tick and 5 pixels per tick, a zombie walks 100 pixels per second.
        /// </summary>
        int m_nMillisecondsBetweenMoves = 50;
        int m_nPixelsPerMove = 5;
        /// <summary>
        /// InitPath resets neither health nor the escape and death flags below, so they keep
        /// whatever value they had before.
        /// </summary>
        int m_nHealth = 200;
        int m_nMaxHealth = 200;
        bool m_bEscaped;
        bool m_bDied;
        /// <summary>
        /// Texture set 0 to 4, assigned through Set. Draw's switches have no case outside that
        /// range, so such a zombie gets no sprite.
        /// </summary>
        int m_nWhichSet;
        /// <summary>
        /// Total pixels walked since InitPath.
        /// </summary>
        int m_nDelta;
        /// <summary>
        /// When false, Update plays neither the death sounds nor the escape sounds.
        /// </summary>
        bool m_bSoundEffects = true;

        static int[] m_nLookup = new int[] { 0, 2, 3, 5, 6, 8, 10, 12, 14 };

        /// <summary>
        /// Loads every texture into the static tables, and a second call replaces them. Asset names
        /// are "walking" or "disintegrate", then a letter s, e, n or w giving the block, then the
        /// frame number in four digits, then an underscore and a suffix 0 to 4 giving the set. A
        /// missing asset makes ContentManager.Load throw, and the tables after that point stay
        /// unfilled.
        /// </summary>
        public static void LoadZombies(ContentManager contentManager, string strContentDirectory)
        {
            m_objBlackHealthBar = contentManager.Load<Texture2D>(strContentDirectory + "\\BlackHealthBar");
            m_objRedHealthBar = contentManager.Load<Texture2D>(strContentDirectory + "\\RedHealthBar");

            // First set, suffix _0: walk blocks s, e, n and w start at offsets 0, 8, 16 and 24.
            m_objWalk = new Texture2D[32];
            m_objDie = new Texture2D[36];
            for(int i=0; i<8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkings000{1}_0", strContentDirectory, i);
                m_objWalk[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for(int i=0; i<8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkinge000{1}_0", strContentDirectory, i);
                m_objWalk[i + 8] = contentManager.Load<Texture2D>(strLookup);
            }
            for(int i=0; i<8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingn000{1}_0", strContentDirectory, i);
                m_objWalk[i + 16] = contentManager.Load<Texture2D>(strLookup);
            }
            for(int i=0; i<8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingw000{1}_0", strContentDirectory, i);
                m_objWalk[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }

            // Nine dying frames, 0 to 8, per direction in blocks at 0, 9, 18 and 27. This matches
            // the 9-based index that Draw uses for sets 0 and 1.
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegrates000{1}_0", strContentDirectory, i);
                m_objDie[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratee000{1}_0", strContentDirectory, i);
                m_objDie[i + 9] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegraten000{1}_0", strContentDirectory, i);
                m_objDie[i + 18] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratew000{1}_0", strContentDirectory, i);
                m_objDie[i + 27] = contentManager.Load<Texture2D>(strLookup);
            }

            // Second set, suffix _1, laid out exactly like the first.
            m_objWalk2 = new Texture2D[32];
            m_objDie2 = new Texture2D[36];
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkings000{1}_1", strContentDirectory, i);
                m_objWalk2[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkinge000{1}_1", strContentDirectory, i);
                m_objWalk2[i + 8] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingn000{1}_1", strContentDirectory, i);
                m_objWalk2[i + 16] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingw000{1}_1", strContentDirectory, i);
                m_objWalk2[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }

            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegrates000{1}_1", strContentDirectory, i);
                m_objDie2[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratee000{1}_1", strContentDirectory, i);
                m_objDie2[i + 9] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegraten000{1}_1", strContentDirectory, i);
                m_objDie2[i + 18] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 9; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratew000{1}_1", strContentDirectory, i);
                m_objDie2[i + 27] = contentManager.Load<Texture2D>(strLookup);
            }

            // The last three sets get 12 dying slots per direction, in blocks at 0, 12, 24 and 36,
            // so Draw can index them by stage times 12.
            m_objWalk3 = new Texture2D[32];
            m_objDie3 = new Texture2D[36+12];

            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkings000{1}_2", strContentDirectory, i);
                m_objWalk3[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkinge000{1}_2", strContentDirectory, i);
                m_objWalk3[i + 8] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingn000{1}_2", strContentDirectory, i);
                m_objWalk3[i + 16] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingw000{1}_2", strContentDirectory, i);
                m_objWalk3[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }

            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegrates000{1}_2", strContentDirectory, i);
                // Only frames 0 to 8 are loaded by number. Slots 9 to 11 load frame 8's name
                // again, and because ContentManager caches assets by name, they hold that same
                // texture.
                if(i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegrates0008_2", strContentDirectory);
                }
                m_objDie3[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratee000{1}_2", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegratee0008_2", strContentDirectory);
                }
                
                m_objDie3[i + 12] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegraten000{1}_2", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegraten0008_2", strContentDirectory);
                }
                
                m_objDie3[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratew000{1}_2", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegratew0008_2", strContentDirectory);
                }
                m_objDie3[i + 36] = contentManager.Load<Texture2D>(strLookup);
            }

            // Fourth set, suffix _3, laid out like the third.
            m_objWalk4 = new Texture2D[32];
            m_objDie4 = new Texture2D[36 + 12];
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkings000{1}_3", strContentDirectory, i);
                m_objWalk4[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkinge000{1}_3", strContentDirectory, i);
                m_objWalk4[i + 8] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingn000{1}_3", strContentDirectory, i);
                m_objWalk4[i + 16] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingw000{1}_3", strContentDirectory, i);
                m_objWalk4[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }

            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegrates000{1}_3", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegrates0008_3", strContentDirectory);
                }
                m_objDie4[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratee000{1}_3", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegratee0008_3", strContentDirectory);
                }
                m_objDie4[i + 12] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegraten000{1}_3", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegraten0008_3", strContentDirectory);
                }
                m_objDie4[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratew000{1}_3", strContentDirectory, i);
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegratew0008_3", strContentDirectory);
                }
                m_objDie4[i + 36] = contentManager.Load<Texture2D>(strLookup);
            }

            // Fifth set, suffix _4. Set 4 selects it, and Draw shows it at double size.
            m_objWalk5 = new Texture2D[32];
            m_objDie5 = new Texture2D[36 + 12];
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkings000{1}_4", strContentDirectory, i);
                m_objWalk5[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkinge000{1}_4", strContentDirectory, i);
                m_objWalk5[i + 8] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingn000{1}_4", strContentDirectory, i);
                m_objWalk5[i + 16] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 8; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\walkingw000{1}_4", strContentDirectory, i);
                m_objWalk5[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }

            for (int i = 0; i < 12; i++)
            {
                // ToString("00") after the two literal zeros gives the same four-digit names as
                // the other sets, for example 0007 for frame 7.
                string strLookup = string.Format("{0}\\Zombies\\disintegrates00{1}_4", strContentDirectory, i.ToString("00"));
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegrates0008_4", strContentDirectory);
                }
                m_objDie5[i] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratee00{1}_4", strContentDirectory, i.ToString("00"));
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegratee0008_4", strContentDirectory);
                }
                m_objDie5[i + 12] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegraten00{1}_4", strContentDirectory, i.ToString("00"));
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegraten0008_4", strContentDirectory);
                }
                m_objDie5[i + 24] = contentManager.Load<Texture2D>(strLookup);
            }
            for (int i = 0; i < 12; i++)
            {
                string strLookup = string.Format("{0}\\Zombies\\disintegratew00{1}_4", strContentDirectory, i.ToString("00"));
                if (i > 8)
                {
                    strLookup = string.Format("{0}\\Zombies\\disintegratew0008_4", strContentDirectory);
                }
                m_objDie5[i + 36] = contentManager.Load<Texture2D>(strLookup);
            }
        }

        public bool SoundEffects
        {
            get { return m_bSoundEffects; }
            set { m_bSoundEffects = value; }
        }

        /// <summary>
        /// Ends the zombie at once with no dying animation. Draw skips it, Update returns 0 from
        /// then on and never reports 99, and DidDie reads true. Health keeps its value.
        /// </summary>
        public void InstantKill()
        {
            m_nDirection = 0;
            m_nFrameIndex = 0;
            m_bDying = false;
            m_bDied = true;
        }

        /// <summary>
        /// Pixels walked along the route since InitPath. It grows by PixelsPerMove on each walking
        /// tick.
        /// </summary>
        public int Delta
        {
            get { return m_nDelta; }
        }

        public int MaxHealth
        {
            get { return m_nMaxHealth; }
            set { m_nMaxHealth = value; }
        }

        public int Health
        {
            get { return m_nHealth; }
            set { m_nHealth = value; }
        }

        /// <summary>
        /// Lowers health and clamps it at 0; a negative value raises it with no cap at MaxHealth.
        /// It does not start dying by itself, since only Update's bullet check does that when
        /// health reaches 0.
        /// </summary>
        public void SubtractHealth(int nValue)
        {
            m_nHealth -= nValue;
            if (m_nHealth < 0)
                m_nHealth = 0;
        }

        /// <summary>
        /// Adds half the width of the last drawn walk frame, taken from the first set's table, to
        /// m_nX. Set 4 doubles it to match its double-size drawing, so a 60-pixel frame gives m_nX
        /// + 30, or m_nX + 60 for set 4.
        /// </summary>
        public int MidX
        {
            get
            {
                int nWidth = m_objWalk[m_nLastIndex].Width / 2;
                if (m_nWhichSet == 4)
                    nWidth *= 2;
                return m_nX + nWidth;
            }
        }

        /// <summary>
        /// Same as MidX on the vertical axis, using the frame's height.
        /// </summary>
        public int MidY
        {
            get
            {
                int nHeight = m_objWalk[m_nLastIndex].Height / 2;
                if (m_nWhichSet == 4)
                    nHeight *= 2;
                return m_nY + nHeight;
            }
        }

        /// <summary>
        /// Assign before InitPath, which picks different waypoints for set 4. Set 4 shows all 12
        /// dying slots of a direction (frames 0 to 11), the other sets frames 0 to 8.
        /// </summary>
        public int Set
        {
            get { return m_nWhichSet; }
            set 
            {
                m_nWhichSet = value;
                m_nMaxFrame = (m_nWhichSet == 4) ? 11 : 8;
            }
        }

        /// <summary>
        /// Update sets this when the zombie leaves the screen; InitPath does not clear it.
        /// </summary>
        public bool DidEscape
        {
            get { return m_bEscaped; }
            set { m_bEscaped = value; }
        }

        /// <summary>
        /// Set by InstantKill and by Update when the dying animation ends.
        /// </summary>
        public bool DidDie
        {
            get { return m_bDied; }
            set { m_bDied = value; }
        }

        /// <summary>
        /// Current route stage, 0 to 5, with the meanings listed at m_nDirection.
        /// </summary>
        public int Direction
        {
            get { return m_nDirection; }
        }

        /// <summary>
        /// Starts the dying animation at frame 0 without changing health or playing a sound. From
        /// the next tick on, the zombie stops moving and ignores bullets, and Update returns 99
        /// once the frame passes m_nMaxFrame.
        /// </summary>
        public void Kill()
        {
            m_nFrameIndex = 0;
            m_bDying = true;
        }

        /// <summary>
        /// Tick length in milliseconds for both walking and dying. It must be above 0, because
        /// Update's loop only ends by a return or when the leftover time drops below this value.
        /// </summary>
        public int MillisecondsBetweenMoves
        {
            get { return m_nMillisecondsBetweenMoves; }
            set { m_nMillisecondsBetweenMoves = value; }
        }

        /// <summary>
        /// Pixels moved per walking tick. Update changes stage only after a waypoint is reached or
        /// passed, so larger steps overshoot corners by up to one step less one pixel.
        /// </summary>
        public int PixelsPerMove
        {
            get { return m_nPixelsPerMove; }
            set { m_nPixelsPerMove = value; }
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

        /// <summary>
        /// A dying zombie still counts as alive. Only InstantKill, the end of the dying animation
        /// or an escape set the stage to 0.
        /// </summary>
        public bool IsAlive
        {
            get { return m_nDirection != 0; }
        }

        /// <summary>
        /// Resets the zombie to stage 1 with a random walk frame, no leftover time and random
        /// waypoints for the given screen. Random.Next(a, b) excludes b, so Next(150, 250) gives
        /// 150 to 249. Set has to be assigned first, because set 4 draws from narrower ranges.
        /// </summary>
        public void InitPath(int nWhichPlayScreen)
        {
            m_nDelta = 0;
            m_bDying = false;

            m_nDirection = 1;

            Random objRandom = new Random();

            // Next() & 7 keeps the low three bits, a frame from 0 to 7, so zombies started
            // together do not all step in unison.
            m_nFrameIndex = objRandom.Next() & 7;
            m_nElapsedTime = 0;

            // Default start point; each screen branch below overwrites the coordinates it picks
            // itself.
            m_nX = m_nStartX = objRandom.Next(150, 250);
            m_nY = m_nStartY = 125;

            // Screen 0 route: down the left side to the bottom, right along the bottom, up the
            // right side, left along the top to the end point, then up and off the top edge.
            if (nWhichPlayScreen == 0)
            {
                if (m_nWhichSet == 4)
                {
                    m_nX = m_nStartX = objRandom.Next(190, 210);
                    // The first leg is vertical, so the SW corner keeps the start X, the SE corner
                    // keeps the SW Y, and so on around the route.
                    m_nSWX = m_nStartX;
                    m_nSWY = objRandom.Next(575, 585);
                    m_nSEX = objRandom.Next(1060, 1100);
                    m_nSEY = m_nSWY;
                    m_nNEX = m_nSEX;
                    m_nNEY = objRandom.Next(100, 120);

                    m_nEndX = objRandom.Next(415, 425);
                    m_nEndY = m_nNEY;
                }
                else
                {
                    m_nSWX = m_nStartX;
                    m_nSWY = objRandom.Next(575, 620);
                    m_nSEX = objRandom.Next(1025, 1125);
                    m_nSEY = m_nSWY;
                    m_nNEX = m_nSEX;
                    m_nNEY = objRandom.Next(90, 140);

                    m_nEndX = objRandom.Next(295, 445);
                    m_nEndY = m_nNEY;
                }
            }
            else if (nWhichPlayScreen == 1)
            {
                // Start zone = (170 - 220, 580 - 620)
                // CornerSW zone = (598 - 658, 580 - 620)
                // CornerNE zone = (598 - 658, 85 - 120)
                // End zone (1105 - 1120, 85 - 120)

                if (m_nWhichSet == 4)
                {
                    // Screen 1 route: down, right, up, then right through the end zone and on to X
                    // 1180, where Update counts an escape. Set 4 draws from narrower bands inside
                    // the zones listed above.
                    m_nX = m_nStartX = objRandom.Next(190, 200);
                    m_nSWX = m_nStartX;
                    m_nSWY = objRandom.Next(595, 605);
                    m_nSEX = objRandom.Next(608, 638);
                    m_nSEY = m_nSWY;
                    m_nNEX = m_nSEX;
                    m_nNEY = objRandom.Next(100, 105);

                    m_nEndX = objRandom.Next(1105, 1120);
                    m_nEndY = m_nNEY;
                }
                else
                {
                    m_nX = m_nStartX = objRandom.Next(170, 220);
                    m_nSWX = m_nStartX;
                    m_nSWY = objRandom.Next(580, 620);
                    m_nSEX = objRandom.Next(598, 658);
                    m_nSEY = m_nSWY;
                    m_nNEX = m_nSEX;
                    m_nNEY = objRandom.Next(85, 120);

                    m_nEndX = objRandom.Next(1105, 1120);
                    m_nEndY = m_nNEY;
                }
            }
            else
            {
                // Any other screen value uses this route: right along the top, down the right
                // side, left along the middle, then down to the bottom edge. The first leg here is
                // horizontal, so the legs swap axes compared with the other screens: the SW corner
                // keeps the start Y, and the SE corner keeps the SW X.
                if (m_nWhichSet == 4)
                {
                    // Set 4 keeps the default start X of 150 to 249 drawn above.
                    m_nY = m_nStartY = objRandom.Next(140, 145);
                    m_nSWY = m_nStartY;
                    m_nSWX = objRandom.Next(1119, 1137);
                    m_nSEY = objRandom.Next(390, 395);
                    m_nSEX = m_nSWX;
                    m_nNEY = m_nSEY;
                    m_nNEX = objRandom.Next(614, 620);

                    // An end Y of 680 to 689 is already at or past the 680 line that Update tests
                    // in stage 5, so stage 5 lasts a single step.
                    m_nEndY = objRandom.Next(680, 690);
                    m_nEndX = m_nNEX;
                }
                else
                {
                    // Other sets start at a fixed X of 170.
                    m_nX = m_nStartX = 170;
                    m_nY = m_nStartY = objRandom.Next(136, 170);
                    m_nSWY = m_nStartY;
                    m_nSWX = objRandom.Next(1104, 1142);
                    m_nSEY = objRandom.Next(375, 405);
                    m_nSEX = m_nSWX;
                    m_nNEY = m_nSEY;
                    m_nNEX = objRandom.Next(609, 637);

                    m_nEndY = objRandom.Next(680, 690);
                    m_nEndX = m_nNEX;
                }
            }
        }

        /// <summary>
        /// Advances this zombie by whole ticks of MillisecondsBetweenMoves and returns a code. The
        /// code is 0 when the zombie is already gone, 6 after a dying step, 99 when the dying
        /// animation has just ended, and 17 when it has just escaped; otherwise it is the current
        /// stage, 1 to 5. Bullets count only if their TargetZombie equals nThisZombieIndex. While
        /// SoundEffects is on, objSoundEffects needs entries up to index 15.
        /// </summary>
        public int Update(GameTime gameTime, ref Bullet[] objBullet, int nThisZombieIndex, ref SoundEffect[] objSoundEffects, int nWhichPlayScreen)
        {

            // A zombie at stage 0 neither moves nor collects time.
            if (m_nDirection == 0)
            {
                return 0;
            }

            // ElapsedGameTime.Milliseconds is the millisecond component of the TimeSpan, 0 to 999,
            // so a frame gap of a second or more adds only its fractional part.
            m_nElapsedTime += gameTime.ElapsedGameTime.Milliseconds;

            // Runs one tick per full interval: with a 50 ms interval and 120 ms collected, this
            // gives two walking ticks and keeps 20 ms. Dying steps and escapes return from inside
            // the loop, so they use at most one tick per call and leave the remaining time for the
            // next call.
            while (m_nElapsedTime >= m_nMillisecondsBetweenMoves)
            {
                m_nElapsedTime -= m_nMillisecondsBetweenMoves;

                if (m_bDying)
                {
                    // Starting from frame 0, eight dying ticks reach frame 8 and each returns 6.
                    // The ninth tick passes m_nMaxFrame of 8, clears the zombie and returns 99;
                    // set 4 takes three more ticks.
                    m_nFrameIndex++;
                    if (m_nFrameIndex > m_nMaxFrame)
                    {
                        m_nDirection = 0;
                        m_nFrameIndex = 0;
                        m_bDying = false;
                        m_bDied = true;
                        return 99;
                    }
                    return 6;
                }

                if (!m_bDying)
                {

                    // Half sizes of the hit box, from the last drawn walk frame of the first set.
                    // Set 4 doubles them for its double-size sprite and subtracts 30, so a 60 by
                    // 80 frame gives 30 by 50 rather than 30 by 40.
                    int nWidth = m_objWalk[m_nLastIndex].Width / 2;
                    int nHeight = m_objWalk[m_nLastIndex].Height / 2;
                    if (m_nWhichSet == 4)
                    {
                        nWidth *= 2;
                        nWidth -= 30;
                        nHeight *= 2;
                        nHeight -= 30;
                    }

                    int nPx = m_nX;
                    int nPy = m_nY;
                    // Only active bullets aimed at this zombie's index are tested, and the first
                    // one inside the box plus a 10-pixel margin hits. With half sizes 30 by 40, a
                    // bullet centre less than 40 pixels across and 50 down from the zombie centre
                    // counts. That bullet is then switched off and the search stops, so at most
                    // one hit lands per tick.
                    for (int i2 = 0; i2 < objBullet.Length; i2++)
                    {
                        if ((objBullet[i2].Active) && (nThisZombieIndex == objBullet[i2].TargetZombie))
                        {
                            int nDx = Math.Abs(nPx - objBullet[i2].MidX);
                            int nDy = Math.Abs(nPy - objBullet[i2].MidY);

                            if ((nDx < (nWidth + 10)) && (nDy < (nHeight + 10)))
                            {
                                SubtractHealth(objBullet[i2].BulletPower);
                                // Reaching 0 health starts dying and plays sound 11 or 12 at
                                // random. The rest of this tick still runs, so the zombie takes
                                // its walking step and ends the tick at frame index 1.
                                if (m_nHealth <= 0)
                                {
                                    m_nFrameIndex = 0;
                                    m_bDying = true;
                                    if (m_bSoundEffects)
                                    {
                                        Random objRD = new Random();
                                        objSoundEffects[11 + (objRD.Next() & 1)].Play();
                                    }
                                }
                                objBullet[i2].Active = false;
                                break;
                            }
                        }
                    }
                }

                // Walking frames cycle from 0 to 7.
                m_nFrameIndex++;
                if (m_nFrameIndex > 7)
                {
                    m_nFrameIndex = 0;
                }

                // Delta also grows on the tick in which the zombie is killed.
                m_nDelta += m_nPixelsPerMove;

                // Each stage moves along one axis until the moving coordinate reaches or passes
                // its waypoint, with no snapping. Starting at Y 125 with 5-pixel steps and SWY
                // 578, stage 1 ends at Y 580 after 91 ticks.
                if (nWhichPlayScreen == 0)
                {
                    switch (m_nDirection)
                    {
                        case 1:
                            {
                                m_nY += m_nPixelsPerMove;
                                if (m_nY >= m_nSWY)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 2:
                            {
                                m_nX += m_nPixelsPerMove;
                                if (m_nX >= m_nSEX)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 3:
                            {
                                m_nY -= m_nPixelsPerMove;
                                if (m_nY <= m_nNEY)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 4:
                            {
                                m_nX -= m_nPixelsPerMove;
                                if (m_nX <= m_nEndX)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        // Stage 5 walks up past the top edge. At Y -10 or less, the zombie is gone
                        // and counted as escaped.
                        case 5:
                            {
                                m_nY -= m_nPixelsPerMove;
                                if (m_nY <= -10)
                                {
                                    m_nDirection = 0;
                                    m_bEscaped = true;
                                    // The loop rejects 1, so the escape sound is 12, 14 or 15,
                                    // each equally likely. No sound plays when SoundEffects is
                                    // off.
                                    int nWhichEscapeSound = 0;
                                    Random objRandomEscapeSound = new Random();
                                    do
                                    {
                                        nWhichEscapeSound = objRandomEscapeSound.Next() & 3;
                                    }
                                    while (nWhichEscapeSound == 1);
                                    if (m_bSoundEffects)
                                    {
                                        objSoundEffects[12 + nWhichEscapeSound].Play();
                                    }
                                    return 17;
                                }
                            }
                            break;
                    }
                }
                else if (nWhichPlayScreen == 1)
                {
                    // Screen 1 differs from screen 0 only in stages 4 and 5, which move right
                    // instead of left and up. The zombie escapes once X reaches 1180.
                    switch (m_nDirection)
                    {
                        case 1:
                            {
                                m_nY += m_nPixelsPerMove;
                                if (m_nY >= m_nSWY)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 2:
                            {
                                m_nX += m_nPixelsPerMove;
                                if (m_nX >= m_nSEX)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 3:
                            {
                                m_nY -= m_nPixelsPerMove;
                                if (m_nY <= m_nNEY)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 4:
                            {
                                m_nX += m_nPixelsPerMove;
                                if (m_nX >= m_nEndX)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 5:
                            {
                                m_nX += m_nPixelsPerMove;
                                if (m_nX >= (1200 - 20))
                                {
                                    m_nDirection = 0;
                                    m_bEscaped = true;
                                    int nWhichEscapeSound = 0;
                                    Random objRandomEscapeSound = new Random();
                                    do
                                    {
                                        nWhichEscapeSound = objRandomEscapeSound.Next() & 3;
                                    }
                                    while (nWhichEscapeSound == 1);
                                    if (m_bSoundEffects)
                                    {
                                        objSoundEffects[12 + nWhichEscapeSound].Play();
                                    }
                                    return 17;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Every other screen value takes this route, whose first and third legs are
                    // horizontal to match the waypoints from InitPath's last branch.
                    switch (m_nDirection)
                    {
                        case 1:
                            {
                                m_nX += m_nPixelsPerMove;
                                if (m_nX >= m_nSWX)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 2:
                            {
                                m_nY += m_nPixelsPerMove;
                                if (m_nY >= m_nSEY)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 3:
                            {
                                m_nX -= m_nPixelsPerMove;
                                if (m_nX <= m_nNEX)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 4:
                            {
                                m_nY += m_nPixelsPerMove;
                                if (m_nY >= m_nEndY)
                                {
                                    m_nDirection++;
                                }
                            }
                            break;

                        case 5:
                            {
                                m_nY += m_nPixelsPerMove;
                                // Stage 5 ends at Y 680, the bottom exit line for this screen.
                                if (m_nY >= 680)
                                {
                                    m_nDirection = 0;
                                    m_bEscaped = true;
                                    int nWhichEscapeSound = 0;
                                    Random objRandomEscapeSound = new Random();
                                    do
                                    {
                                        nWhichEscapeSound = objRandomEscapeSound.Next() & 3;
                                    }
                                    while (nWhichEscapeSound == 1);
                                    if (m_bSoundEffects)
                                    {
                                        objSoundEffects[12 + nWhichEscapeSound].Play();
                                    }
                                    return 17;
                                }
                            }
                            break;
                    }
                }
            }

            // Reached when the ticks ran without dying or escaping, or when no full tick has built
            // up yet. The value is the stage, 1 to 5.
            return m_nDirection;
        }

        /// <summary>
        /// Draws the zombie centred on m_nX, m_nY, or nothing at stage 0. Walking frames come from
        /// a direction block chosen by stage and screen, followed by a health bar while health is
        /// below MaxHealth. Dying frames come from a block chosen by stage alone and show no bar.
        /// The walk index is stored for MidX, MidY and Update.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int w, int h, int nWhichPlayScreen)
        {
            if (m_nDirection > 0)
            {
                int nIndex;
                int nWidth;
                int nLeft;
                int nHeight;
                int nTop;

                int nWidth2, nLeft2;

                if (m_bDying == false)
                {
                    // Default mapping: stages 1 to 4 use the s, e, n and w blocks of eight frames.
                    // Stage 5 gives 32 to 39, which the fold below turns into 16 to 23, the n
                    // block, matching screen 0's upward exit.
                    nIndex = (m_nDirection - 1) * 8 + m_nFrameIndex;

                    // Nice way to display the frames in different order
                    if (nWhichPlayScreen == 1 && m_nDirection >= 4)
                    {
                        // Screen 1's last two stages walk right, so both use the e block.
                        nIndex = 8 + m_nFrameIndex;
                    }
                    else if (nWhichPlayScreen == 2)
                    {
                        switch (m_nDirection)
                        {
                            case 1:
                                // Start to CornerSW
                                nIndex = 8 + m_nFrameIndex;
                                break;
                            case 2:
                                // CornerSW to CornerSE
                                nIndex = m_nFrameIndex;
                                break;
                            case 3:
                                // CornerSE to CornerNE
                                nIndex = 24 + m_nFrameIndex;
                                break;
                            case 4:
                                // CornerNE to Pirate bank
                                nIndex = m_nFrameIndex;
                                break;
                            case 5:
                                // Pirate bank to Exit
                                nIndex = m_nFrameIndex;
                                break;
                        }
                    }


                    // Only the default mapping can reach 32 or more.
                    if (nIndex >= 32)
                        nIndex -= 16;

                    // For sets 0 to 3, size and position come from the first set's walk frame, and
                    // the chosen set's texture is stretched to that rectangle.
                    nWidth = m_objWalk[nIndex].Width;
                    nLeft = m_nX - nWidth / 2;
                    nHeight = m_objWalk[nIndex].Height;
                    nTop = m_nY - nHeight / 2;

                    m_nLastIndex = nIndex;

                    switch (m_nWhichSet)
                    {
                        case 0:
                            spriteBatch.Draw(m_objWalk[nIndex],
								new Rectangle(nLeft, nTop, nWidth, nHeight),
								Color.White);
                            break;
                        case 1:
                            spriteBatch.Draw(m_objWalk2[nIndex],
								new Rectangle(nLeft, nTop, nWidth, nHeight),
								Color.White);
                            break;
                        case 2:
                            spriteBatch.Draw(m_objWalk3[nIndex],
								new Rectangle(nLeft, nTop, nWidth, nHeight),
								Color.White);
                            break;
                        case 3:
                            spriteBatch.Draw(m_objWalk4[nIndex],
								new Rectangle(nLeft, nTop, nWidth, nHeight),
								Color.White);
                            break;
                        case 4:
                            // Set 4 uses its own frame at twice its size, still centred on m_nX,
                            // m_nY.
                            nWidth = m_objWalk5[nIndex].Width * 2;
                            nLeft = m_nX - nWidth / 2;
                            nHeight = m_objWalk5[nIndex].Height * 2;
                            nTop = m_nY - nHeight / 2;

                            spriteBatch.Draw(m_objWalk5[nIndex],
								new Rectangle(nLeft, nTop, nWidth, nHeight),
								Color.White);
                            break;
                    }

                    // The bar sits at the top edge of the sprite as computed for the set drawn,
                    // and set 1 moves it down 7 pixels.
                    if (m_nHealth < m_nMaxHealth)
                    {
                        nWidth = m_objBlackHealthBar.Width;
                        nLeft = m_nX - nWidth / 2;
                        nHeight = m_objBlackHealthBar.Height;

                        if (m_nWhichSet == 1)
                            nTop += 7;

                        spriteBatch.Draw(m_objBlackHealthBar,
                            new Rectangle(nLeft, nTop, nWidth, nHeight),
                            Color.White);

                        // The red width scales with health, and nLeft2 centres it in the black
                        // bar, so it shrinks from both ends. Health 100 of 200 on a 40-pixel bar
                        // gives a 20-pixel red bar starting 10 pixels in.
                        nWidth2 = (m_nHealth * nWidth) / m_nMaxHealth;
                        nHeight = m_objBlackHealthBar.Height;
                        nLeft2 = (nWidth - nWidth2) / 2;

                        spriteBatch.Draw(m_objRedHealthBar,
                            new Rectangle(nLeft + nLeft2, nTop, nWidth2, nHeight),
                            Color.White);
                    }
                }
                else
                {
                    // Sets 0 and 1 have nine dying frames per direction. Direction 5 gives 36 to
                    // 44, and this folds it to 18 to 26, the north block.
                    nIndex = (m_nDirection - 1) * 9 + m_nFrameIndex;
                    if (nIndex >= 36)
                        nIndex -= 18;

                    // Size and position come from the first set's dying table at the 9-based
                    // index, even for sets whose texture is then picked by the 12-based index.
                    nWidth = m_objDie[nIndex].Width;
                    nLeft = m_nX - nWidth / 2;
                    nHeight = m_objDie[nIndex].Height;
                    nTop = m_nY - nHeight / 2;

                    // Sets 2 to 4 have 12 frames per direction. Direction 5 gives 48 to 59, and
                    // this folds it to 24 to 35.
                    if (m_nWhichSet >= 2)
                    {
                        nIndex = (m_nDirection - 1) * 12 + m_nFrameIndex;
                        if (nIndex >= 48)
                            nIndex -= 24;
                    }

                    // Sets 2 and 3 stop at frame 8 like the first two, so their slots 9 to 11 are
                    // never shown. Set 4 runs to frame 11 and shows frame 8's image on four ticks.
                    switch (m_nWhichSet)
                    {
                        case 0:
                            spriteBatch.Draw(m_objDie[nIndex],
                                new Rectangle(nLeft, nTop, nWidth, nHeight),
                                Color.White);
                            break;
                        case 1:
                            spriteBatch.Draw(m_objDie2[nIndex],
                                new Rectangle(nLeft, nTop, nWidth, nHeight),
                                Color.White);
                            break;
                        case 2:
                            spriteBatch.Draw(m_objDie3[nIndex],
                                new Rectangle(nLeft, nTop, nWidth, nHeight),
                                Color.White);
                            break;
                        case 3:
                            spriteBatch.Draw(m_objDie4[nIndex],
                                new Rectangle(nLeft, nTop, nWidth, nHeight),
                                Color.White);
                            break;
                        case 4:
                            {
                                // Set 4 uses its own dying frame at double size, centred like the
                                // walking sprite.
                                nWidth = m_objDie5[nIndex].Width * 2;
                                nLeft = m_nX - nWidth / 2;
                                nHeight = m_objDie5[nIndex].Height * 2;
                                nTop = m_nY - nHeight / 2;

                                spriteBatch.Draw(m_objDie5[nIndex],
                                    new Rectangle(nLeft, nTop, nWidth, nHeight),
                                    Color.White);
                            }
                            break;
                    }
                }
            }
        }
    }
}
