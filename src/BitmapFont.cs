/*
 * Draws text from two glyph-strip textures: uppercase letters come from the first strip, and
 * lowercase letters and digits come from the second. LoadFontBitmaps loads both strips and turns
 * the width table into x offsets within each strip, so it must run before any draw call. GetIndex
 * maps a character to its table slot. The three draw methods walk the string left to right, adding
 * each glyph's width to the pen position; the centered and right-aligned forms first total the
 * same widths and then shift the starting x.
 */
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
    class BitmapFont
    {
        /// <summary>
        /// Slot 0 holds the uppercase strip and slot 1 holds the lowercase-and-digit strip; each
        /// draw picks the slot from the glyph index.
        /// </summary>
        static Texture2D[] m_objLetterMap = new Texture2D[2];

        /// <summary>
        /// Pixel width of each glyph in table order: slots 0-25 are A-Z, 26-51 are a-z and 52-61
        /// are 0-9. The same width sizes both the source slice and the drawn rectangle, so glyphs
        /// are copied without horizontal scaling.
        /// </summary>
        static int[] m_nLetterWidths = { 35, 32, 40, 40, 30, 27, 35, 35, 23, 23,
                                         36, 24, 42, 33, 41, 31, 40, 35, 25, 32,
                                         33, 32, 41, 30, 30, 31, 33, 34, 31, 34,

                                         31, 27, 31, 32, 18, 25, 34, 21, 40, 32,
                                         32, 34, 33, 23, 24, 24, 30, 27, 40, 31,
                                         32, 33, 28, 35, 32, 34, 30, 35, 30, 34,

                                         34, 33, 23, 27, 29
                                       };

        /// <summary>
        /// Left x of each glyph within its strip, filled by LoadFontBitmaps and null until then.
        /// </summary>
        static int[] m_nStarts;

        public static void LoadFontBitmaps(ContentManager contentManager, string strContentDirectory)
        {
            m_objLetterMap[0] = contentManager.Load<Texture2D>(strContentDirectory + "\\FontBitmaps\\LetterMap1");
            m_objLetterMap[1] = contentManager.Load<Texture2D>(strContentDirectory + "\\FontBitmaps\\LetterMap2");
            m_nStarts = new int[m_nLetterWidths.Length];
            int nStart = 0;
            for (int i = 0; i < m_nLetterWidths.Length; ++i)
            {
                // Offsets are running sums of the widths, so A starts at 0, B at 35 and C at 67.
                m_nStarts[i] = nStart;
                nStart += m_nLetterWidths[i];
                // After Z the running offset restarts at 0 because a begins the second strip, so a
                // starts at 0 and b starts at 33.
                if (i == 25)
                {
                    nStart = 0;
                }
            }
        }

        /// <summary>
        /// Returns the table slot for a letter or digit: 'c' gives 2 + 26 = 28 and '7' gives 7 + 52
        /// = 59. Any other character falls through to 0 and is drawn with the A glyph.
        /// </summary>
        public static int GetIndex(char c)
        {
            int index = 0;

            if (c >= 'A' && c <= 'Z')
            {
                index = c - 'A';
            }
            else if (c >= 'a' && c <= 'z')
            {
                index = c - 'a' + 26;
            }
            else if (c >= '0' && c <= '9')
            {
                index = c - '0' + 26 + 26;
            }

            return index;
        }

        public static void DrawString(SpriteBatch spriteBatch, int x, int y, string strText)
        {
            for (int i = 0; i < strText.Length; ++i)
            {
                char c = strText[i];
                if (c != ' ')
                {
                    int index = GetIndex(c);
                    int type = 0;
                    // Slots 26 and above, lowercase and digits alike, are cut from the second
                    // strip.
                    if (index >= 26)
                    {
                        type = 1;
                    }
                    spriteBatch.Draw(m_objLetterMap[type], new Rectangle(x, y, m_nLetterWidths[index], m_objLetterMap[type].Height),
                                     new Rectangle(m_nStarts[index], 0, m_nLetterWidths[index], m_objLetterMap[type].Height), Color.White);
                    x += m_nLetterWidths[index];
                }
                else
                {
                    // A space draws nothing and advances by the width of 'c', which is slot 28 and
                    // 31 pixels.
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }

        public static void DrawCenteredString(SpriteBatch spriteBatch, int x, int y, string strText)
        {
            // The first pass measures the string with the same advance rules as the drawing pass,
            // including the 31-pixel space.
            int nWidth = 0;
            for (int i = 0; i < strText.Length; ++i)
            {
                char c = strText[i];
                if (c != ' ')
                {
                    nWidth += m_nLetterWidths[GetIndex(c)];
                }
                else
                {
                    nWidth += m_nLetterWidths[GetIndex('c')];
                }
            }

            // Integer halving makes x the string's midpoint: a 68-pixel string drawn at x = 400
            // starts at 366.
            x -= nWidth / 2;

            for (int i = 0; i < strText.Length; ++i)
            {
                char c = strText[i];
                if (c != ' ')
                {
                    int index = GetIndex(c);
                    int type = 0;
                    if (index >= 26)
                    {
                        type = 1;
                    }
                    spriteBatch.Draw(m_objLetterMap[type], new Rectangle(x, y, m_nLetterWidths[index], m_objLetterMap[type].Height),
                                     new Rectangle(m_nStarts[index], 0, m_nLetterWidths[index], m_objLetterMap[type].Height), Color.White);
                    x += m_nLetterWidths[index];
                }
                else
                {
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }

        public static void DrawRightAlignedString(SpriteBatch spriteBatch, int x, int y, string strText)
        {
            int nWidth = 0;
            for (int i = 0; i < strText.Length; ++i)
            {
                char c = strText[i];
                if (c != ' ')
                {
                    nWidth += m_nLetterWidths[GetIndex(c)];
                }
                else
                {
                    nWidth += m_nLetterWidths[GetIndex('c')];
                }
            }

            // x is treated as the right edge, so a 68-pixel string with x = 850 begins at 782 and
            // ends on 850.
            x -= nWidth;

            for (int i = 0; i < strText.Length; ++i)
            {
                char c = strText[i];
                if (c != ' ')
                {
                    int index = GetIndex(c);
                    int type = 0;
                    if (index >= 26)
                    {
                        type = 1;
                    }
                    spriteBatch.Draw(m_objLetterMap[type], new Rectangle(x, y, m_nLetterWidths[index], m_objLetterMap[type].Height),
                                     new Rectangle(m_nStarts[index], 0, m_nLetterWidths[index], m_objLetterMap[type].Height), Color.White);
                    x += m_nLetterWidths[index];
                }
                else
                {
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }
    }
}
