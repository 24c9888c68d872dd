/*
 * The dialog picks a music ID and a fourth-difficulty type for a chart folder that a KSHConverter
 * has already parsed, then runs the conversion while showing its progress. The constructor looks
 * for a free slot in the shared musicMap. Load fills the form, or closes it when no slot is free.
 * The Add button checks the chosen ID, may have MainForm delete an existing custom song, writes
 * the ID and type into the converter's MusicInfo, and starts conversion. A timer then polls the
 * converter's counters and closes the dialog with OK once every task has reported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SDVXChartManager
{
    public partial class AddSongDialog : Form
    {
        private KSHConverter converter;
        private int autoID;
        private MusicBase[] musicMap;
        private MainForm caller;

        /// <summary>
        /// Scans down from index 1535 and returns the highest index whose musicMap entry is null,
        /// or -1 when entries 0 through 1535 are all taken. musicMap must hold at least 1536
        /// entries.
        /// </summary>
        private int FindAvailableID()
        {
            int ret = 1535;
            for (; ret >= 0 && musicMap[ret] != null; ret--) ;
            return ret;
        }

        public AddSongDialog(KSHConverter converter, MusicBase[] musicMap, MainForm caller)
        {
            InitializeComponent();
            this.converter = converter;
            this.musicMap = musicMap;
            this.autoID = FindAvailableID();
            this.caller = caller;
        }

        /// <summary>
        /// Restores the ID found once in the constructor. It does not rescan musicMap, so a slot
        /// taken since then is only caught by the occupancy checks in ButtonOK_Click.
        /// </summary>
        private void AutoID()
        {
            textBoxMusicID.Text = autoID.ToString();
        }

        private void AddSongDialog_Load(object sender, EventArgs e)
        {
            // A negative ID means FindAvailableID found no free slot, so the dialog closes as
            // cancelled before any field is filled.
            if (autoID < 0)
            {
                MessageBox.Show("Your HDD is full, there's no music ID available.");
                DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
            AutoID();
            // Without a SPE chart there is nothing to type, so the combo box is disabled.
            // Otherwise index 2, "Heavenly", is preselected.
            if (!converter.MusicInfo.Difficulties.ContainsKey(DifficultyName.SPE))
            {
                comboDiff.Text = "None";
                comboDiff.Enabled = false;
            }
            else
            {
                comboDiff.SelectedIndex = 2;
            }
            if (System.IO.File.Exists(converter.DefaultJacketFilename))
            {
                // The bitmap is copied so that the displayed image no longer depends on the
                // file-backed bitmap, which the using block disposes.
                using (var bmpTemp = new Bitmap(converter.DefaultJacketFilename))
                {
                    coverBox.Image = new Bitmap(bmpTemp);
                }
            }
            else
            {
                coverBox.Image = Properties.Resources.dummy;
            }
            labelTitle.Text = converter.MusicInfo.Title;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            int musicId = -1;
            // A non-numeric entry becomes -1, so the range check below rejects it along with IDs
            // outside 0 to musicMap.Length - 1.
            if (!Int32.TryParse(textBoxMusicID.Text, out musicId))
            {
                musicId = -1;
            }
            if (musicId < 0 || musicId >= musicMap.Length)
            {
                MessageBox.Show("Invalid Music ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // DialogResult stays None, so the dialog stays open; FormClosing also cancels
                // while it is None.
                DialogResult = DialogResult.None;
                return;
            }
            var overwrite = false;
            // NATIVE and OTHER slots only show a message, so overwrite stays false. A KVOLT slot
            // asks first and, on Yes, removes the old song before converting. An empty slot is
            // used directly.
            if (musicMap[musicId] != null)
            {
                if (musicMap[musicId].MusicType == MusicType.NATIVE)
                {
                    MessageBox.Show("This Music ID is occupied by your HDD.", "Can not use this Music ID", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                if (musicMap[musicId].MusicType == MusicType.OTHER)
                {
                    MessageBox.Show("This Music ID is occupied by other mods.", "Can not use this Music ID", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                if (musicMap[musicId].MusicType == MusicType.KVOLT)
                {
                    overwrite = System.Windows.Forms.DialogResult.Yes == MessageBox.Show("A custom song with this music id already exists. Are you sure you want to overwrite it?", "Overwrite?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (overwrite) caller.DeleteMusic(musicId);
                }
            }
            else
            {
                overwrite = true;
            }
            if (!overwrite)
            {
                DialogResult = DialogResult.None;
                return;
            }
            buttonOK.Enabled = false;
            buttonAutoID.Enabled = false;
            textBoxMusicID.Enabled = false;
            comboDiff.Enabled = false;
            converter.MusicInfo.ID = musicId;
            // The combo index is shifted by one, e.g. index 0 "Infinite" gives InfiniteType 1 and
            // index 3 "Maximum" gives 4.
            converter.MusicInfo.InfVer = (InfiniteType)(1 + comboDiff.SelectedIndex);
            converter.StartConvert();
            progressTimer.Tick += ProgressTimer_Tick;
            progressTimer.Start();
            // The dialog stays open during conversion; only ProgressTimer_Tick sets OK.
            DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Runs on the UI thread while worker threads raise Progress. Maximum is set before Value
        /// so that Value never exceeds it. Example: one jacket and no differing audio gives 3
        /// tasks, and the dialog closes once Progress reaches 3.
        /// </summary>
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            progressBar.Maximum = converter.MaxProgress;
            progressBar.Value = converter.Progress;
            if (converter.Progress >= converter.MaxProgress)
            {
                DialogResult = DialogResult.OK;
                this.Close();
                progressTimer.Stop();
            }
        }

        private void AddSongDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This blocks closing while the result is None. The window's close button sets a modal
            // dialog's result to Cancel before this runs, so that close is blocked too while the
            // progress timer follows the conversion.
            if (DialogResult == DialogResult.None || (DialogResult != DialogResult.OK && progressTimer.Enabled)) e.Cancel = true;
        }

        private void ButtonAutoID_Click(object sender, EventArgs e)
        {
            AutoID();
        }
    }
}
