/*
 * Exercises MainForm against a copied game folder. Loading classifies each song ID by the database
 * it came from, RecordMusic writes entries into the kvolt mod's merged music database, and
 * DeleteMusic removes one song's entry and files. Entry reads that database back from disk, so the
 * tests check the written XML rather than only the in-memory map. Each test starts from its own
 * Folders.CopyGame call.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace SDVXChartManager.Tests
{
    [TestFixture]
    public class MainFormTests
    {
        /// <summary>
        /// The SPE chart is tagged "infinite" at level 18, and the tests expect it to be written
        /// under maximum or infinite depending on infVer.
        /// </summary>
        private static Music NewMusic(int id, InfiniteType infVer)
        {
            var music = new Music() { ID = id, Title = "Song " + id, Artist = "Tester", BPMMin = 12050, BPMMax = 18000, Volume = 80, ReleaseDate = "20261213", InfVer = infVer };
            music.Difficulties[DifficultyName.NOV] = new Difficulty() { DifficultyTag = "novice", DifficultyLevel = 5, Illustrator = "-", Effector = "-" };
            music.Difficulties[DifficultyName.SPE] = new Difficulty() { DifficultyTag = "infinite", DifficultyLevel = 18, Illustrator = "-", Effector = "-" };
            return music;
        }

        /// <summary>
        /// Returns null when no music element has the id, and SingleOrDefault throws if two
        /// elements share it.
        /// </summary>
        private static XElement Entry(String game, int id)
        {
            var database = XDocument.Load(Path.Combine(game, "data_mods", "kvolt", "others", "music_db.merged.xml"));
            return database.Root.Elements("music").SingleOrDefault(music => (int)music.Attribute("id") == id);
        }

        [Test]
        public void TakingTheGameFolderMapsEveryDatabase()
        {
            var game = Folders.CopyGame();
            // The test writes its own kvolt database holding ID 7 before loading, so 7 should map
            // as KVOLT with its title read from that file.
            Directory.CreateDirectory(Path.Combine(game, "data_mods", "kvolt", "others"));
            File.WriteAllText(Path.Combine(game, "data_mods", "kvolt", "others", "music_db.merged.xml"),
                "<?xml version=\"1.0\" encoding=\"shift_jis\"?><mdb><music id=\"7\"><info><title_name>Mine</title_name></info></music></mdb>");
            var form = new MainForm();
            form.LoadGameFolder(game);
            Assert.AreEqual(MusicType.NATIVE, form.musicMap[1535].MusicType);
            Assert.AreEqual(MusicType.OTHER, form.musicMap[1534].MusicType);
            Assert.AreEqual(MusicType.KVOLT, form.musicMap[7].MusicType);
            Assert.AreEqual("Mine", form.musicMap[7].Title);
            // An ID found in no database leaves its musicMap slot null, as 1533 shows.
            Assert.IsNull(form.musicMap[1533]);
        }

        [Test]
        public void RecordMusicWritesItsEntry()
        {
            var game = Folders.CopyGame();
            var form = new MainForm();
            form.LoadGameFolder(game);
            // Every test here calls CreateModFolders before RecordMusic or DeleteMusic.
            form.CreateModFolders();
            form.RecordMusic(NewMusic(10, InfiniteType.MXM));
            form.RecordMusic(NewMusic(11, InfiniteType.GRV));
            // Recording ID 10 a second time must replace its entry rather than add one, or Entry's
            // SingleOrDefault would throw.
            form.RecordMusic(NewMusic(10, InfiniteType.MXM));

            var entry = Entry(game, 10);
            Assert.AreEqual("Song 10", (String)entry.Element("info").Element("title_name"));
            Assert.AreEqual(12050, (int)entry.Element("info").Element("bpm_min"));
            Assert.AreEqual(18000, (int)entry.Element("info").Element("bpm_max"));
            Assert.AreEqual("20261213", (String)entry.Element("info").Element("distribution_date"));
            Assert.AreEqual(5, (int)entry.Element("difficulty").Element("novice").Element("difnum"));
            // For MXM the SPE chart is expected under maximum with no infinite element, while for
            // GRV it goes under infinite with inf_ver 3.
            Assert.AreEqual(18, (int)entry.Element("difficulty").Element("maximum").Element("difnum"));
            Assert.IsNull(entry.Element("difficulty").Element("infinite"));
            entry = Entry(game, 11);
            Assert.AreEqual(3, (int)entry.Element("info").Element("inf_ver"));
            Assert.AreEqual(18, (int)entry.Element("difficulty").Element("infinite").Element("difnum"));

            // Reloading reads the written database back, so both recorded IDs must now be classed
            // KVOLT.
            form.LoadGameFolder(game);
            Assert.AreEqual(MusicType.KVOLT, form.musicMap[10].MusicType);
            Assert.AreEqual(MusicType.KVOLT, form.musicMap[11].MusicType);
        }

        [Test]
        public void DeleteMusicRemovesOnlyThatSong()
        {
            var game = Folders.CopyGame();
            var form = new MainForm();
            form.LoadGameFolder(game);
            form.CreateModFolders();
            var mod = Path.Combine(game, "data_mods", "kvolt");
            // {0:D4} pads the ID to four digits, so 20 gives names such as
            // sound/004_0020_custom.2dx.
            String[] files = { "sound/004_{0:D4}_custom.2dx", "sound/004_{0:D4}_custom_4i.2dx", "sound/preview/004_{0:D4}_pre.2dx",
                "others/vox/004_{0:D4}_custom_1n.vox", "graphics/jk/jk_004_{0:D4}_1_b.ifs", "graphics/s_jacket25_ifs/jk_004_{0:D4}_1.png" };
            foreach (var id in new int[] { 20, 21 })
            {
                form.RecordMusic(NewMusic(id, InfiniteType.INF));
                foreach (var file in files)
                {
                    // Empty files are enough because only their existence is checked.
                    File.WriteAllText(Path.Combine(mod, String.Format(file, id)), "");
                }
            }

            // Deleting 20 must clear its map slot, its database entry and all six of its files,
            // while 21, which shares the same folders, keeps everything of its own.
            form.DeleteMusic(20);
            Assert.IsNull(form.musicMap[20]);
            Assert.IsNull(Entry(game, 20));
            Assert.IsNotNull(Entry(game, 21));
            foreach (var file in files)
            {
                Assert.IsFalse(File.Exists(Path.Combine(mod, String.Format(file, 20))), file);
                Assert.IsTrue(File.Exists(Path.Combine(mod, String.Format(file, 21))), file);
            }
        }
    }
}
