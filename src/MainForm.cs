/*
 * Loads a game folder's music databases into one map indexed by music ID, lists the songs this mod
 * holds, and imports or deletes one song. LoadGameFolder must run first, because gameFolder and
 * musicMap are set only there and every other method builds paths from the one and reads or writes
 * the other. An import runs KSHConverter on the chosen chart's folder and lets AddSongDialog
 * finish it; RecordMusic then writes the entry into this mod's database and the map. DeleteMusic
 * removes the song's files and entry, and each change to the map ends with RefreshList.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SDVXChartManager
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Each folder of this mod that the converter writes into, with the pattern of one song's
        /// files there ({0} is the music ID).
        /// </summary>
        private static readonly String[][] modFiles = new String[][]
        {
            new String[] { @"graphics\jk", "jk_004_{0:D4}_*.ifs" },
            new String[] { @"graphics\s_jacket25_ifs", "jk_004_{0:D4}_*.png" },
            new String[] { @"sound", "004_{0:D4}_custom*.2dx" },
            new String[] { @"sound\preview", "004_{0:D4}_pre*.2dx" },
            new String[] { @"others\vox", "004_{0:D4}_custom_*.vox" }
        };

        /// <summary>
        /// Root folder chosen by the user; it is null until LoadGameFolder runs, so DatabasePath
        /// and the folder methods need that call first.
        /// </summary>
        private String gameFolder;
        /// <summary>
        /// The entry for each music ID sits at the index of that ID, and a slot is null where no
        /// database names it. The map is handed to AddSongDialog along with the form.
        /// </summary>
        internal MusicBase[] musicMap;

        private String DatabasePath
        {
            get
            {
                // This mod's own database is read last on load, and it is the only database that
                // is written.
                return Path.Combine(gameFolder, @"data_mods\kvolt\others\music_db.merged.xml");
            }
        }

        public MainForm()
        {
            InitializeComponent();
        }

        internal void LoadGameFolder(String folder)
        {
            gameFolder = folder;
            // Each load makes a fresh map, so songs from a previously loaded folder are dropped.
            musicMap = new MusicBase[1536];
            // Databases are read in the order game, other mods, then this mod, and a later entry
            // replaces an earlier one with the same ID. An ID found in several databases therefore
            // ends with the type of the last one read.
            ReadDatabase(Path.Combine(gameFolder, @"data\others\music_db.xml"), MusicType.NATIVE);
            var modsPath = Path.Combine(gameFolder, "data_mods");
            if (Directory.Exists(modsPath))
            {
                foreach (var mod in Directory.GetDirectories(modsPath))
                {
                    var othersPath = Path.Combine(mod, "others");
                    // kvolt is skipped here because its music_db.merged.xml matches music_db*.xml;
                    // it is read once, at the end, as KVOLT.
                    if (Path.GetFileName(mod) != "kvolt" && Directory.Exists(othersPath))
                    {
                        foreach (var file in Directory.GetFiles(othersPath, "music_db*.xml"))
                        {
                            ReadDatabase(file, MusicType.OTHER);
                        }
                    }
                }
            }
            ReadDatabase(DatabasePath, MusicType.KVOLT);
            RefreshList();
            // Import stays disabled until a folder has been loaded, since importing needs
            // gameFolder.
            buttonImport.Enabled = true;
        }

        private void ReadDatabase(String path, MusicType type)
        {
            // A missing database adds nothing.
            if (!File.Exists(path)) return;
            foreach (var music in XDocument.Load(path).Root.Elements("music"))
            {
                int id = (int)music.Attribute("id");
                // IDs outside 0..1535, such as 1536 or -1, are dropped.
                if (id < 0 || id >= musicMap.Length) continue;
                musicMap[id] = new MusicBase()
                {
                    ID = id,
                    Title = (String)music.Element("info").Element("title_name"),
                    MusicType = type
                };
            }
        }

        private void RefreshList()
        {
            listBoxMusic.Items.Clear();
            foreach (var music in musicMap)
            {
                // Only this mod's songs are listed, in ascending ID order, for example "42  Test
                // Song".
                if (music != null && music.MusicType == MusicType.KVOLT)
                {
                    listBoxMusic.Items.Add(String.Format("{0}  {1}", music.ID, music.Title));
                }
            }
        }

        /// <summary>
        /// Makes the folders of this mod that the converter writes into; it moves its files there
        /// without making them.
        /// </summary>
        internal void CreateModFolders()
        {
            foreach (var files in modFiles)
            {
                // CreateDirectory also makes any missing parents and does nothing when the folder
                // already exists.
                Directory.CreateDirectory(Path.Combine(gameFolder, @"data_mods\kvolt", files[0]));
            }
        }

        /// <summary>
        /// Loads this mod's music database, or makes an empty one, without the entry of musicId.
        /// </summary>
        private XDocument LoadDatabaseWithout(int musicId)
        {
            // A new database declares shift_jis encoding and has an empty mdb root.
            var database = File.Exists(DatabasePath) ? XDocument.Load(DatabasePath)
                : new XDocument(new XDeclaration("1.0", "shift_jis", null), new XElement("mdb"));
            // Removing every entry with this ID lets a re-import replace the song instead of
            // adding a second entry. The result is not saved here; callers save it.
            database.Root.Elements("music").Where(music => (int)music.Attribute("id") == musicId).Remove();
            return database;
        }

        internal void RecordMusic(Music music)
        {
            var difficulties = new XElement("difficulty");
            for (DifficultyName i = DifficultyName.NOV; i <= DifficultyName.SPE; i++)
            {
                // Levels absent from Difficulties are left out, and the rest are written in NOV,
                // ADV, EXH, SPE order.
                if (music.Difficulties.ContainsKey(i))
                {
                    var d = music.Difficulties[i];
                    // The fourth level is tagged maximum for an MXM song; otherwise its own
                    // DifficultyTag is used.
                    var tag = i == DifficultyName.SPE && music.InfVer == InfiniteType.MXM ? "maximum" : d.DifficultyTag;
                    difficulties.Add(new XElement(tag,
                        new XElement("difnum", new XAttribute("__type", "u8"), d.DifficultyLevel),
                        new XElement("illustrator", d.Illustrator),
                        new XElement("effected_by", d.Effector)));
                }
            }
            // inf_ver is 2, 3 or 4 for an INF, GRV or HVN chart, and 0 for MXM or none.
            var infVer = music.InfVer >= InfiniteType.INF && music.InfVer <= InfiniteType.HVN ? (int)music.InfVer + 1 : 0;
            // The old entry for this ID is dropped before the new one is appended at the end of
            // the root.
            var database = LoadDatabaseWithout(music.ID);
            database.Root.Add(new XElement("music", new XAttribute("id", music.ID),
                new XElement("info",
                    new XElement("title_name", music.Title),
                    new XElement("artist_name", music.Artist),
                    new XElement("ascii", "custom"),
                    new XElement("bpm_max", new XAttribute("__type", "u32"), music.BPMMax),
                    new XElement("bpm_min", new XAttribute("__type", "u32"), music.BPMMin),
                    new XElement("distribution_date", new XAttribute("__type", "u32"), music.ReleaseDate),
                    new XElement("volume", new XAttribute("__type", "u16"), music.Volume),
                    new XElement("version", new XAttribute("__type", "u8"), 4),
                    new XElement("inf_ver", new XAttribute("__type", "u8"), infVer)),
                difficulties));
            // The file is saved before the map changes, so if Save throws, the map and list still
            // show the old state.
            database.Save(DatabasePath);
            music.MusicType = MusicType.KVOLT;
            musicMap[music.ID] = music;
            RefreshList();
        }

        public void DeleteMusic(int musicId)
        {
            foreach (var files in modFiles)
            {
                var folder = Path.Combine(gameFolder, @"data_mods\kvolt", files[0]);
                if (!Directory.Exists(folder)) continue;
                // The pattern takes the ID in four digits; for example, 42 gives
                // 004_0042_custom*.2dx in sound.
                foreach (var file in Directory.GetFiles(folder, String.Format(files[1], musicId)))
                {
                    File.Delete(file);
                }
            }
            // Saving writes a database file even if none existed before, holding an empty mdb
            // root.
            LoadDatabaseWithout(musicId).Save(DatabasePath);
            musicMap[musicId] = null;
            RefreshList();
        }

        private void TextBoxGameFolder_Validated(object sender, EventArgs e)
        {
            // Empty text is ignored. A path with no databases loads an empty map and list but
            // still enables Import.
            if (textBoxGameFolder.Text.Length > 0) LoadGameFolder(textBoxGameFolder.Text);
        }

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxGameFolder.Text = folderBrowserDialog.SelectedPath;
                LoadGameFolder(folderBrowserDialog.SelectedPath);
            }
        }

        private void ButtonImport_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) != DialogResult.OK) return;
            // The converter receives the folder of the chosen file rather than the file itself, so
            // every chart in that folder is read.
            var converter = new KSHConverter(Path.GetDirectoryName(openFileDialog.FileName), gameFolder);
            // A non-null Failed holds the message to show, and nothing is written in that case.
            if (converter.Failed != null)
            {
                MessageBox.Show(converter.Failed, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Mod folders are made before the dialog so the converter has folders to move its
            // output into.
            CreateModFolders();
            using (var dialog = new AddSongDialog(converter, musicMap, this))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only a confirmed dialog records the song, writing converter.MusicInfo into
                    // the database and the map.
                    RecordMusic(converter.MusicInfo);
                }
            }
        }
    }
}
