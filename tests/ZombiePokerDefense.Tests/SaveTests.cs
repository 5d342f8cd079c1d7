/*
 * Checks saving through the static Global state as the game calls it: settings and all eight
 * high-score slots survive a write and read, reading with no save file empties the table, and
 * inserted scores keep descending order. Each test starts with NoSaveFile and, where it needs the
 * table, ReadSavedFile, because Global's values carry over between tests.
 */
using System;
using System.IO;
using Xunit;
using static ZombiePokerDefense.Tests.Harness;

namespace ZombiePokerDefense.Tests
{
    /// <summary>
    /// Settings and the eight-place high-score table, through Global as the game calls it.
    /// </summary>
    public class SaveTests
    {
        [Fact]
        public void WrittenSettingsAndScoresAreReadBack()
        {
            NoSaveFile();
            Global.ReadSavedFile();
            Global.Difficulty = 2;
            Global.Sound = false;
            Global.SoundEffects = false;
            for (int i = 0; i < 8; i++)
            {
                Global.HighScoreNames[i] = "Name" + i;
                Global.HighScoreValues[i] = (800 - i * 100).ToString();
            }
            Global.WriteSavedFile();

            // Changing the in-memory values first makes the asserts prove that the values came
            // from the file, not from memory.
            Global.Difficulty = 0;
            Global.Sound = Global.SoundEffects = true;
            Global.ReadSavedFile();
            Assert.Equal(2, Global.Difficulty);
            Assert.False(Global.Sound);
            Assert.False(Global.SoundEffects);
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal("Name" + i, Global.HighScoreNames[i]);
                Assert.Equal((800 - i * 100).ToString(), Global.HighScoreValues[i]);
            }
        }

        [Fact]
        public void WithNoSaveFileTheTableIsEmpty()
        {
            NoSaveFile();
            // Stale entries show that reading with no file clears slot zero rather than leaving
            // what was in memory.
            Global.HighScoreNames[0] = "Old";
            Global.HighScoreValues[0] = "50";
            Global.ReadSavedFile();
            Assert.All(Global.HighScoreValues, v => Assert.Equal("0", v));
            Assert.All(Global.HighScoreNames, n => Assert.Equal(string.Empty, n));
        }

        [Fact]
        public void HighScoresGoInTheirPlaceBelowTiesAndTheEighthDrops()
        {
            NoSaveFile();
            Global.ReadSavedFile();
            for (int i = 0; i < 8; i++)
            {
                Global.InsertHighScore("P" + i, 900 - i * 100);
            }
            // The slots hold 900 down to 200, so 200 only ties the eighth place and fails, while
            // 201 beats it.
            Assert.False(Global.DoIQualifyForHighScore(200));
            Assert.True(Global.DoIQualifyForHighScore(201));

            // Tie lands after P3's 600, and Top goes to the head; these two inserts push out 300
            // and 200.
            Global.InsertHighScore("Tie", 600);
            Global.InsertHighScore("Top", 1000);
            // Reading back before the asserts checks that the inserts reached the save file.
            Global.ReadSavedFile();
            Assert.Equal(new[] { "Top", "P0", "P1", "P2", "P3", "Tie", "P4", "P5" }, Global.HighScoreNames);
            Assert.Equal(new[] { "1000", "900", "800", "700", "600", "600", "500", "400" }, Global.HighScoreValues);
        }
    }
}
