/*
 * Checks KSHConverter against chart folders and game copies made by Folders: what it reads from
 * the charts, the messages it fails with, and the files a full conversion writes into this mod's
 * folders. Each test works in fresh folders, so tests share no files except the converter's tmp
 * folder, which the conversion test clears first.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using NUnit.Framework;

namespace SDVXChartManager.Tests
{
    [TestFixture]
    public class KSHConverterTests
    {
        [Test]
        public void ReadsEveryChartOfTheFolder()
        {
            // The folder holds light and extended charts, which are expected to land as NOV and
            // EXH.
            var folder = Folders.ChartFolder();
            var converter = new KSHConverter(folder, Folders.CopyGame());
            Assert.IsNull(converter.Failed);
            Assert.AreEqual("Test Song", converter.MusicInfo.Title);
            Assert.AreEqual(2, converter.MusicInfo.Difficulties.Count);
            Assert.AreEqual("novice", converter.MusicInfo.Difficulties[DifficultyName.NOV].DifficultyTag);
            // The extended chart's added level=15 line comes after level=12 and is expected to
            // win. The lead-in checked next is one 4/4 measure at t=120: 4 × 240000 / (120 × 4) =
            // 2000 ms.
            Assert.AreEqual(15, converter.MusicInfo.Difficulties[DifficultyName.EXH].DifficultyLevel);
            // The note in the first measure asks k2v for one 2000 ms measure of lead-in.
            Assert.AreEqual(-2000, converter.MusicInfo.Difficulties[DifficultyName.EXH].Offset);
            Assert.AreEqual(Path.Combine(folder, "jacket.png"), converter.DefaultJacketFilename);
        }

        [Test]
        public void FailsOnAFolderItCannotImport()
        {
            var game = Folders.CopyGame();
            // A folder with no chart at all is the first failure case.
            Assert.AreEqual("Cannot find ksh file", new KSHConverter(Folders.NewFolder(), game).Failed);

            var folder = Folders.ChartFolder();
            // The appended ver=150 line follows ver=167 in the header.
            File.WriteAllText(Path.Combine(folder, "extended.ksh"), Folders.Chart("extended", "ver=150"));
            StringAssert.StartsWith("Unsupported KSH", new KSHConverter(folder, game).Failed);

            File.WriteAllText(Path.Combine(folder, "extended.ksh"), Folders.Chart("extended", "m=missing.wav"));
            StringAssert.StartsWith("Music file error", new KSHConverter(folder, game).Failed);

            // 170 s of 1000 Hz mono audio is over the limit yet stays a small file.
            Folders.Sox(folder, "-n -r 1000 -c 1 long.wav synth 170 sine 100");
            File.WriteAllText(Path.Combine(folder, "extended.ksh"), Folders.Chart("extended", "m=long.wav"));
            StringAssert.StartsWith("Music length is longer than the 162500ms limit", new KSHConverter(folder, game).Failed);
        }

        [Test]
        public void DifficultiesOfOneMusicFileShareTheLongestFXEnding()
        {
            // One of the two folders lists the longer chart after the shorter one.
            foreach (var longer in new String[] { "light", "extended" })
            {
                var folder = Folders.ChartFolder();
                // Two more empty measures make that chart four measures of 2000 ms, so with o=0 it
                // ends at 8000 ms while the other ends at 4000 ms. Both levels share song.wav and
                // must get 8000.
                File.WriteAllText(Path.Combine(folder, longer + ".ksh"), Folders.Chart(longer, "") + "0000|00|--\n--\n0000|00|--\n--\n");
                var converter = new KSHConverter(folder, Folders.CopyGame());
                Assert.AreEqual(8000, converter.MusicInfo.Difficulties[DifficultyName.NOV].FXEndingTime, longer);
                Assert.AreEqual(8000, converter.MusicInfo.Difficulties[DifficultyName.EXH].FXEndingTime, longer);
            }
        }

        private static void AssertBank(String path)
        {
            var bank = File.ReadAllBytes(path);
            StringAssert.StartsWith(Path.GetFileNameWithoutExtension(path), Encoding.ASCII.GetString(bank, 0, 16));
            // The header is 16 name bytes, then the size, the count and 48 zero bytes, so the
            // first entry's offset sits at 0x48 = 16 + 4 + 4 + 48.
            int offset = BitConverter.ToInt32(bank, 0x48);
            Assert.AreEqual("2DX9", Encoding.ASCII.GetString(bank, offset, 4));
        }

        [Test]
        public void ConvertWritesEveryFileOfTheSong()
        {
            var game = Folders.CopyGame();
            var form = new MainForm();
            form.LoadGameFolder(game);
            form.CreateModFolders();
            // Audio left in the converter's tmp folder by an earlier run must not stand in for this one.
            var tmp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tmp");
            if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
            KSHConverter converter = null;
            // The sox lengths and arguments keep their dot decimals in a comma culture.
            Folders.InCommaCulture(() =>
            {
                converter = new KSHConverter(Folders.ChartFolder(), game);
                // The ID is set by hand because no AddSongDialog runs here, and it appears as 0042
                // in every file name below.
                converter.MusicInfo.ID = 42;
                converter.StartConvert();
                var watch = Stopwatch.StartNew();
                // Polls until Progress reaches MaxProgress or 120 s pass, so a stalled conversion
                // fails the next assertion instead of hanging.
                while (converter.Progress < converter.MaxProgress && watch.Elapsed.TotalSeconds < 120)
                {
                    System.Threading.Thread.Sleep(200);
                }
            });
            Assert.AreEqual(converter.MaxProgress, converter.Progress);

            var mod = Path.Combine(game, "data_mods", "kvolt");
            AssertBank(Path.Combine(mod, "sound", "004_0042_custom.2dx"));
            AssertBank(Path.Combine(mod, "sound", "preview", "004_0042_pre.2dx"));
            // With the lead-in, the first measure's notes move to measure 2.
            StringAssert.Contains("#TRACK3\n002,01,00\t0\t0\n#END", File.ReadAllText(Path.Combine(mod, "others", "vox", "004_0042_custom_1n.vox")));
            // The light chart gives the 1n vox file and the extended chart gives the 3e one.
            Assert.IsTrue(File.Exists(Path.Combine(mod, "others", "vox", "004_0042_custom_3e.vox")));
            using (var jacket = new Bitmap(Path.Combine(mod, "graphics", "s_jacket25_ifs", "jk_004_0042_1.png")))
            {
                // The 300 px jacket is expected to be scaled to 202 px wide, and its _b and _s ifs
                // files are checked next.
                Assert.AreEqual(202, jacket.Width);
            }
            Assert.IsTrue(File.Exists(Path.Combine(mod, "graphics", "jk", "jk_004_0042_1_b.ifs")));
            Assert.IsTrue(File.Exists(Path.Combine(mod, "graphics", "jk", "jk_004_0042_1_s.ifs")));
        }
    }
}
