/*
 * Runs one game of poker-driven tower defence, in the order Load, then Init, then Update and Draw
 * each frame; the pools and the deal exist only after Init. While a hand is shown, the cursor
 * moves and A builds its tower, which unpauses the wave manager. When the manager pauses again,
 * Update deals a new hand. Every frame the wave manager, zombies, towers and bullets are updated
 * from shared pooled arrays, and the zombies' results change score and lives until the game ends.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombiePokerDefense
{
    /// <summary>
    /// The game itself. Between waves the player is dealt five cards; the poker hand's rank is the
    /// tower that A builds at the cursor, and building it sends the next wave of zombies.
    /// </summary>
    class PlayScreen
    {
        /// <summary>
        /// Indexed by the hand's rank, which is also the tower number.
        /// </summary>
        static String[] m_strHandNames = new String[] { "High Card", "One Pair", "Two Pair", "Three of a Kind", "Straight",
                                                        "Flush", "Full House", "Four of a Kind", "Straight Flush", "Royal Flush" };
        /// <summary>
        /// A card is 0 to 51: its rank is card % 13 (0 is a two, 12 an ace) and its suit card / 13.
        /// </summary>
        static String[] m_strRanks = new String[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
        static String[] m_strSuits = new String[] { "C", "D", "H", "S" };

        /// <summary>
        /// Static, so every PlayScreen shares them; m_nWhichPlayScreen, from 0 to 2, picks which
        /// one is drawn.
        /// </summary>
        static Texture2D[] m_objBackgrounds = new Texture2D[3];
        /// <summary>
        /// Passed by ref to the wave manager, zombies and towers, so all of them use this one set.
        /// </summary>
        SoundEffect[] m_objSoundEffects = new SoundEffect[21];

        /// <summary>
        /// The pools below are built in Init and are null before it, so Update and Draw need Init
        /// to have run first.
        /// </summary>
        Zombie[] m_objZombies;
        Bullet[] m_objBullets;
        Tower[] m_objTowers;
        WaveManager m_objWaveManager = new WaveManager();
        Random m_objRandom = new Random();

        /// <summary>
        /// The top five cards of each fresh shuffle.
        /// </summary>
        int[] m_nCards = new int[5];
        int m_nHandRank;
        int m_nScore;
        int m_nLives;
        /// <summary>
        /// Which background and play screen are in use; it advances each time the wave manager
        /// returns 99.
        /// </summary>
        int m_nWhichPlayScreen;
        int m_nCursorX, m_nCursorY;
        /// <summary>
        /// Pixels per frame, not scaled by elapsed time.
        /// </summary>
        int m_nCursorSpeed = 5;
        /// <summary>
        /// Once nonzero, it is kept and returned until Init clears it.
        /// </summary>
        int m_nRetVal;
        /// <summary>
        /// True while the hand is shown and the cursor moves; the wave manager stays paused
        /// meanwhile.
        /// </summary>
        bool m_bPlacing;
        /// <summary>
        /// The A state of the previous frame, used so a held button builds only one tower.
        /// </summary>
        bool m_bAButtonPressed;
        bool m_bSoundEffects = true;
        int m_nDifficulty = 1;

        public bool SoundEffects
        {
            // Only read in Init, for the zombies, and in PlaceTower, for each new tower, so a
            // change after Init reaches the zombies only at the next Init.
            set { m_bSoundEffects = value; }
        }

        public int Difficulty
        {
            // Copied to the wave manager only in Init.
            set { m_nDifficulty = value; }
        }

        public int Score
        {
            get { return m_nScore; }
        }

        public void Load(ContentManager contentManager, string strContentDirectory)
        {
            for (int i = 0; i < m_objBackgrounds.Length; ++i)
            {
                // Loads PlayScreen1 to PlayScreen3 from the content directory.
                m_objBackgrounds[i] = contentManager.Load<Texture2D>(strContentDirectory + "\\PlayScreen" + (i + 1));
            }

            for (int i = 0; i < m_objSoundEffects.Length; ++i)
            {
                // Loads Sound0 to Sound20.
                m_objSoundEffects[i] = contentManager.Load<SoundEffect>(strContentDirectory + "\\Sounds\\Sound" + i);
            }
        }

        public void Init()
        {
            m_nScore = 0;
            m_nLives = 10;
            m_nWhichPlayScreen = 0;
            m_nRetVal = 0;

            // Twenty towers in the pool also cap the towers a game can hold.
            m_objZombies = new Zombie[20];
            for (int i = 0; i < m_objZombies.Length; ++i)
            {
                m_objZombies[i] = new Zombie();
                m_objZombies[i].SoundEffects = m_bSoundEffects;
            }

            m_objBullets = new Bullet[50];
            for (int i = 0; i < m_objBullets.Length; ++i)
            {
                m_objBullets[i] = new Bullet();
            }

            m_objTowers = new Tower[20];
            for (int i = 0; i < m_objTowers.Length; ++i)
            {
                m_objTowers[i] = new Tower();
            }

            m_objWaveManager.Difficulty = m_nDifficulty;
            m_objWaveManager.Init();
            // Paused so that no wave comes before the first tower is built.
            m_objWaveManager.Pause = true;

            Deal();
            // When PressB.Update later returns 1, Update ends the game with result 2.
            PressB.Start(1100, 650, true);
        }

        /// <summary>
        /// Deals five cards from a freshly shuffled deck and starts placing the hand's tower at the
        /// centre of the screen.
        /// </summary>
        void Deal()
        {
            int[] nDeck = new int[52];
            for (int i = 0; i < nDeck.Length; ++i)
            {
                nDeck[i] = i;
            }

            // Fisher-Yates shuffle: for each i from 51 down to 1, card i swaps with a random j in
            // 0 to i.
            for (int i = nDeck.Length - 1; i > 0; --i)
            {
                int j = m_objRandom.Next(i + 1);
                int n = nDeck[i];
                nDeck[i] = nDeck[j];
                nDeck[j] = n;
            }

            Array.Copy(nDeck, m_nCards, m_nCards.Length);
            // Computed once per deal; the rank, 0 to 9, indexes both the hand names and the tower
            // textures.
            m_nHandRank = HandRank(m_nCards);
            m_nCursorX = 640;
            m_nCursorY = 360;
            m_bPlacing = true;
        }

        /// <summary>
        /// 0 high card, 1 one pair, 2 two pair, 3 three of a kind, 4 straight, 5 flush, 6 full
        /// house, 7 four of a kind, 8 straight flush, 9 royal flush. Aces are high, and A-2-3-4-5
        /// is a straight too.
        /// </summary>
        internal static int HandRank(int[] nCards)
        {
            int[] nCounts = new int[13];
            bool bFlush = true;
            for (int i = 0; i < nCards.Length; ++i)
            {
                // Counts the cards of each rank, 0 to 12.
                nCounts[nCards[i] % 13]++;
                // Every suit is compared with the first card's, so one mismatch rules out a flush.
                if (nCards[i] / 13 != nCards[0] / 13)
                {
                    bFlush = false;
                }
            }

            // nLow and nHigh end as the lowest and highest ranks present.
            int nPairs = 0, nMost = 0, nDistinct = 0, nLow = -1, nHigh = 0;
            for (int r = 0; r < nCounts.Length; ++r)
            {
                if (nCounts[r] > 0)
                {
                    nDistinct++;
                    nHigh = r;
                    if (nLow < 0)
                    {
                        nLow = r;
                    }
                }
                if (nCounts[r] == 2)
                {
                    nPairs++;
                }
                nMost = Math.Max(nMost, nCounts[r]);
            }

            // Ranks 0 to 3 and 12 are 2, 3, 4, 5 and the ace.
            bool bStraight = nDistinct == 5 && (nHigh - nLow == 4 || (nCounts[12] == 1 && nCounts[0] + nCounts[1] + nCounts[2] + nCounts[3] == 4));

            if (bStraight && bFlush)
            {
                // Ten to ace: rank 8 is the ten.
                return (nLow == 8) ? 9 : 8;
            }
            if (nMost == 4)
            {
                return 7;
            }
            // Example: three kings and two fours give nMost 3 and nPairs 1, so 6. Checking this
            // before the flush and straight tests keeps the poker order.
            if (nMost == 3 && nPairs == 1)
            {
                return 6;
            }
            if (bFlush)
            {
                return 5;
            }
            if (bStraight)
            {
                return 4;
            }
            if (nMost == 3)
            {
                return 3;
            }
            // High card, one pair or two pair.
            return nPairs;
        }

        /// <summary>
        /// Builds the hand's tower in the first free slot at the cursor; with no free slot none is
        /// built. Either way the next wave comes.
        /// </summary>
        void PlaceTower()
        {
            for (int i = 0; i < m_objTowers.Length; ++i)
            {
                if (!m_objTowers[i].InUse)
                {
                    m_objTowers[i].TowerNumber = m_nHandRank;
                    // Rises from 75 for a high card to 300 for a royal flush.
                    m_objTowers[i].BulletPower = 75 + 25 * m_nHandRank;
                    // Centres the tower on the cursor, as the preview in Draw does.
                    m_objTowers[i].X = m_nCursorX - Tower.m_objTower[m_nHandRank].Width / 2;
                    m_objTowers[i].Y = m_nCursorY - Tower.m_objTower[m_nHandRank].Height / 2;
                    m_objTowers[i].SoundEffects = m_bSoundEffects;
                    m_objTowers[i].InUse = true;
                    break;
                }
            }

            // Runs even when no slot was free, so the wave starts either way.
            m_bPlacing = false;
            m_objWaveManager.Pause = false;
        }

        void UpdatePlacing()
        {
            GamePadState state = GamePad.GetState(Splash.ControllingPlayer);

            // The stick must pass 0.4 either way to move the cursor, giving a dead zone around
            // centre.
            if (state.DPad.Left == ButtonState.Pressed || state.ThumbSticks.Left.X < -0.4)
            {
                m_nCursorX -= m_nCursorSpeed;
            }
            if (state.DPad.Right == ButtonState.Pressed || state.ThumbSticks.Left.X > 0.4)
            {
                m_nCursorX += m_nCursorSpeed;
            }
            if (state.DPad.Up == ButtonState.Pressed || state.ThumbSticks.Left.Y > 0.4)
            {
                // Up lowers Y, because screen Y grows downward.
                m_nCursorY -= m_nCursorSpeed;
            }
            if (state.DPad.Down == ButtonState.Pressed || state.ThumbSticks.Left.Y < -0.4)
            {
                m_nCursorY += m_nCursorSpeed;
            }
            // Clamps the cursor centre to 1280 by 720 whatever size Draw is given, so a tower can
            // hang half off the edge.
            m_nCursorX = MathHelper.Clamp(m_nCursorX, 0, 1280);
            m_nCursorY = MathHelper.Clamp(m_nCursorY, 0, 720);

            // Acts on the frame A goes down, as in Options.
            if (state.Buttons.A == ButtonState.Pressed)
            {
                if (!m_bAButtonPressed)
                {
                    PlaceTower();
                }
                m_bAButtonPressed = true;
            }
            else
            {
                m_bAButtonPressed = false;
            }
        }

        /// <summary>
        /// Returns 0 while the game goes on, 1 once the lives are out and 2 when the player has
        /// left with B; 1 and 2 are returned again until the next Init.
        /// </summary>
        public int Update(GameTime gameTime)
        {
            if (m_nRetVal != 0)
            {
                return m_nRetVal;
            }

            // Checked before the placing step, so B ends the game at any point.
            if (PressB.Update(gameTime) == 1)
            {
                m_nRetVal = 2;
                return m_nRetVal;
            }

            if (m_bPlacing)
            {
                UpdatePlacing();
            }
            else if (m_objWaveManager.Pause)
            {
                // The wave is over: the manager waits for the next tower.
                Deal();
            }

            // The wave manager runs even while placing, paused or not. Each 99 steps the screen 0,
            // 1, 2, then back to 0.
            if (m_objWaveManager.Update(gameTime, ref m_objZombies, m_nWhichPlayScreen, ref m_objSoundEffects) == 99)
            {
                m_nWhichPlayScreen = (m_nWhichPlayScreen + 1) % 3;
            }

            for (int i = 0; i < m_objZombies.Length; ++i)
            {
                // A result of 99 adds 10 points and 17 costs one life; other results change
                // nothing here.
                int n = m_objZombies[i].Update(gameTime, ref m_objBullets, i, ref m_objSoundEffects, m_nWhichPlayScreen);
                if (n == 99)
                {
                    m_nScore += 10;
                }
                else if (n == 17)
                {
                    m_nLives--;
                }
            }

            for (int i = 0; i < m_objTowers.Length; ++i)
            {
                m_objTowers[i].Update(gameTime, ref m_objBullets, ref m_objZombies, ref m_objSoundEffects);
            }

            for (int i = 0; i < m_objBullets.Length; ++i)
            {
                m_objBullets[i].Update(gameTime);
            }

            // Tested once after all updates; several zombies may take several lives in one frame,
            // and the count is clamped so it never shows below zero.
            if (m_nLives <= 0)
            {
                m_nLives = 0;
                m_nRetVal = 1;
            }

            return m_nRetVal;
        }

        public void Draw(SpriteBatch spriteBatch, int w, int h)
        {
            // The background is stretched to w by h.
            spriteBatch.Draw(m_objBackgrounds[m_nWhichPlayScreen], new Rectangle(0, 0, w, h), Color.White);

            for (int i = 0; i < m_objTowers.Length; ++i)
            {
                m_objTowers[i].Draw(spriteBatch);
            }

            for (int i = 0; i < m_objZombies.Length; ++i)
            {
                m_objZombies[i].Draw(spriteBatch, w, h, m_nWhichPlayScreen);
            }

            for (int i = 0; i < m_objBullets.Length; ++i)
            {
                m_objBullets[i].Draw(spriteBatch, w, h);
            }

            BitmapFont.DrawString(spriteBatch, 40, 20, "Score " + m_nScore);
            BitmapFont.DrawRightAlignedString(spriteBatch, w - 40, 20, "Lives " + m_nLives);

            if (m_bPlacing)
            {
                string strCards = "";
                for (int i = 0; i < m_nCards.Length; ++i)
                {
                    // Example: card 25 gives 25 % 13 = 12, "A", and 25 / 13 = 1, "D", so "AD";
                    // card 9 gives "JC".
                    strCards += (i > 0 ? " " : "") + m_strRanks[m_nCards[i] % 13] + m_strSuits[m_nCards[i] / 13];
                }
                BitmapFont.DrawCenteredString(spriteBatch, w / 2, 20, strCards);
                BitmapFont.DrawCenteredString(spriteBatch, w / 2, 70, m_strHandNames[m_nHandRank]);

                Texture2D objTower = Tower.m_objTower[m_nHandRank];
                // The tower preview is drawn only while placing.
                spriteBatch.Draw(objTower, new Rectangle(m_nCursorX - objTower.Width / 2, m_nCursorY - objTower.Height / 2, objTower.Width, objTower.Height), Color.White);
            }

            // Drawn last, over everything else.
            PressB.Draw(spriteBatch);
        }
    }
}
