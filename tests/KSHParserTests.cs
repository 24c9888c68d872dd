/*
 * Checks that KSHParser.GetMusicData turns a KSH chart header into a Music, with tempos scaled by
 * 100, a "min-max" tempo split into two bounds and missing fields given defaults.
 */
using System;
using System.IO;
using NUnit.Framework;

namespace SDVXChartManager.Tests
{
    [TestFixture]
    public class KSHParserTests
    {
        [Test]
        public void GetMusicDataReadsTheHeaderAndFillsDefaults()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "title=Song\nartist=Someone\nt=120.5-180\nmvol=60\n--\n");
                Music music = null;
                // The chart's dot decimals read the same in a comma culture.
                Folders.InCommaCulture(() => music = KSHParser.GetMusicData(path));
                Assert.AreEqual("Song", music.Title);
                Assert.AreEqual("Someone", music.Artist);
                // "120.5-180" splits at the dash and each bound is multiplied by 100, so 120.5
                // gives 12050 and 180 gives 18000.
                Assert.AreEqual(12050, music.BPMMin);
                Assert.AreEqual(18000, music.BPMMax);
                Assert.AreEqual(60, music.Volume);
                // The header has no date field, so the release date is expected to be today in
                // yyyyMMdd form.
                Assert.AreEqual(DateTime.Now.ToString("yyyyMMdd"), music.ReleaseDate);

                File.WriteAllText(path, "t=150\n--\n");
                music = KSHParser.GetMusicData(path);
                // With only t=150 present, title and artist fall back to "-", 150 becomes 15000
                // and volume falls back to 75.
                Assert.AreEqual("-", music.Title);
                Assert.AreEqual("-", music.Artist);
                Assert.AreEqual(15000, music.BPMMin);
                Assert.AreEqual(75, music.Volume);
            }
            finally
            {
                // Runs in finally so the temp file is removed even when an assertion throws.
                File.Delete(path);
            }
        }
    }
}
