/*
 * Keeps the game's settings, current score and an eight-place high-score table as static state,
 * and stores them through an EasyStorage save device. ReadSavedFile first resets the table to
 * blank names and "0" scores, then loads difficulty, sound, sound effects, the names and the
 * scores, one value per line. InsertHighScore places a score in the table and then calls
 * WriteSavedFile, which writes the same values back in the same line order.
 */
using System;
using System.IO;
using EasyStorage;

namespace ZombiePokerDefense
{
    public class Global
    {
        /// <summary>
        /// Must be assigned before ReadSavedFile or WriteSavedFile is called, since both use it
        /// without checking.
        /// </summary>
        public static IAsyncSaveDevice SaveDevice;
        public static string fileName_options = "PirateTexasHoldemDefenseOptions";
        public static string containerName = "PirateTexasHoldemDefenseGame";

        /// <summary>
        /// Parallel to HighScoreValues: the name at index i goes with the score at index i.
        /// </summary>
        public static string[] HighScoreNames = new string[8];
        /// <summary>
        /// Scores are stored as text so they can be written and read line by line, and are
        /// converted to numbers only when compared.
        /// </summary>
        public static string[] HighScoreValues = new string[8];

        public static int Difficulty = 1;
        public static bool Sound = true;
        public static bool SoundEffects = true;

        public static int Score = 0;

        /// <summary>
        /// Checks every entry, so beating only the lowest one is enough; with scores 500, 300 and
        /// then zeros, a score of 1 qualifies because 1 &gt; 0.
        /// </summary>
        public static bool DoIQualifyForHighScore(int nScore)
        {
            for (int i = 0; i < HighScoreValues.Length; i++)
            {
                int test = Convert.ToInt32(HighScoreValues[i]);
                if (nScore > test)
                {
                    return true;
                }
            }
            
            return false;
        }

        public static void InsertHighScore(string strName, int nScore)
        {
            // The first entry the new score beats becomes its slot: with 500, 300, 100, 0…,
            // inserting 400 stops at index 1.
            for (int i = 0; i < HighScoreValues.Length; i++)
            {
                int test = Convert.ToInt32(HighScoreValues[i]);
                if (nScore > test)
                {
                    // Shifts from the end downward so each entry is copied before it is
                    // overwritten; the last entry is dropped.
                    for (int j = HighScoreValues.Length - 1; j > i; j--)
                    {
                        HighScoreValues[j] = HighScoreValues[j - 1];
                        HighScoreNames[j] = HighScoreNames[j - 1];
                    }

                    HighScoreNames[i] = strName;
                    HighScoreValues[i] = string.Format("{0}", nScore);
                    break;
                }
            }

            // Runs even when no slot was beaten, so the settings are saved either way.
            WriteSavedFile();
        }

        public static void ReadSavedFile()
        {
            // Defaults stay in place when no saved file exists.
            for (int i = 0; i < HighScoreValues.Length; i++)
            {
                HighScoreValues[i] = "0";
            }

            for (int i = 0; i < HighScoreNames.Length; i++)
            {
                HighScoreNames[i] = string.Empty;
            }

            if (SaveDevice.FileExists(containerName, fileName_options))
            {
                SaveDevice.Load(containerName, fileName_options,
                    delegate(Stream stream)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            // The read order must match the write order in WriteSavedFile.
                            Difficulty = Int32.Parse(reader.ReadLine());
                            Sound = Boolean.Parse(reader.ReadLine());
                            SoundEffects = Boolean.Parse(reader.ReadLine());

                            for (int i = 0; i < HighScoreNames.Length; i++)
                            {
                                try
                                {
                                    HighScoreNames[i] = reader.ReadLine();
                                }
                                catch
                                {
                                    HighScoreNames[i] = string.Empty;
                                }
                            }

                            for (int i = 0; i < HighScoreValues.Length; i++)
                            {
                                try
                                {
                                    HighScoreValues[i] = reader.ReadLine();
                                }
                                catch
                                {
                                    HighScoreValues[i] = "0";
                                }
                            }
                        }
                    }
                );
            }
        }

        public static void WriteSavedFile()
        {
            // When the device is not ready, nothing is saved.
            if (SaveDevice.IsReady)
            {
                SaveDevice.SaveAsync(containerName, fileName_options,
                    delegate(Stream stream)
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(Difficulty);
                            writer.WriteLine(Sound);
                            writer.WriteLine(SoundEffects);

                            for (int i = 0; i < HighScoreNames.Length; i++)
                            {
                                writer.WriteLine(HighScoreNames[i]);
                            }

                            for (int i = 0; i < HighScoreValues.Length; i++)
                            {
                                writer.WriteLine(HighScoreValues[i]);
                            }
                        }
                    }
                );
            }
        }
    }
}
