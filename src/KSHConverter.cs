/*
 * Turns a folder of .ksh charts into game assets under sdvxPath's data_mods\kvolt tree. The
 * constructor parses every chart and measures each audio file once with sox. It merges padding per
 * audio file, checks version and length limits, and picks the most shared (audio, offset, delay)
 * tuple as the default. Per-difficulty jacket, audio and preview slots are kept only where they
 * differ from that default. On any rejection it sets Failed and returns with the remaining state
 * unfilled. StartConvert then starts one thread per jacket slot, one for the default audio, one
 * per differing audio slot and one for all VOX charts. Each thread raises progress once when it
 * finishes normally, and callers compare Progress with MaxProgress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace SDVXChartManager
{
    /// <summary>
    /// One chart's settings as read by KSHParser. MusicLength comes from the sox probe in the
    /// constructor, and the padding fields may be replaced by values merged across charts that
    /// share the same audio file. Times such as Offset, MusicLength and FXEndingTime are
    /// milliseconds.
    /// </summary>
    public class Difficulty
    {
        public String DifficultyTag { get; set; }
        public int DifficultyLevel { get; set; }
        public String Illustrator { get; set; }
        public String Effector { get; set; }
        public String JacketPath { get; set; }
        public String MusicPath { get; set; }
        public int Offset { get; set; }
        public int Preview { get; set; }
        public String Version { get; set; }
        public String VOXFile { get; set; }
        public int Padding { get; set; }
        public int PaddingBeat { get; set; }
        public float PaddingBPM { get; set; }
        public int FXEndingTime { get; set; }
        public int MusicLength { get; set; }
    }

    public class KSHConverter
    {
        private String kmapPath;
        private String sdvxPath;
        private int progress;
        private int maxProgress;
        private Dictionary<Tuple<String, int, int>, int> musicCount; // path , offset , delay -> count
        /// <summary>
        /// Indexed 0 to 3 by DifficultyName. A null entry means that slot reuses an earlier asset
        /// and gets no conversion of its own.
        /// </summary>
        private string[] jackets;
        private Tuple<String, int, int>[] musics; // path , offset , delay
        /// <summary>
        /// Audio path used for each slot's preview. It is nulled where it equals the default audio
        /// path.
        /// </summary>
        private String[] previews;
        private int[] previewOffsets;
        private String defaultJacket;
        private Tuple<String, int, int> defaultMusic; // path , offset , delay
        private String defaultPreview;
        private int defaultPreviewOffset;
        /// <summary>
        /// Null on success, otherwise a message naming why the constructor stopped.
        /// </summary>
        public String Failed { get; set; }

        public String DefaultJacketFilename
        {
            get
            {
                return Path.Combine(kmapPath, defaultJacket);
            }
        }
        public int MaxProgress
        {
            get
            {
                return maxProgress;
            }
        }
        public int Progress
        {
            get
            {
                return progress;
            }
        }
        /// <summary>
        /// Taken from the first .ksh file only, and it stays null when the folder has no .ksh file.
        /// </summary>
        public Music MusicInfo { get; private set; }

        public KSHConverter(String path, String sdvxPath)
        {
            kmapPath = path;
            this.sdvxPath = sdvxPath;
            Failed = null;

            // Import base info from ksh
            String[] kshList = Directory.GetFiles(kmapPath, "*.ksh");
            if (kshList == null || kshList.Length == 0)
            {
                Failed = "Cannot find ksh file";
                return;
            }
            MusicInfo = KSHParser.GetMusicData(kshList[0]);

            // Analyze the music length and mode for different ksh files
            musicCount = new Dictionary<Tuple<string, int, int>, int>();
            // Maps audio path to (padding, padding BPM, padding beat, largest FX ending time). It
            // only counts charts with positive padding and keeps the largest padding. For example,
            // A (padding 200, FX end 90000) and B (padding 100, FX end 95000) give (200, A's BPM,
            // A's beat, 95000).
            Dictionary<String, Tuple<int, float, int, int>> paddingData = new Dictionary<string, Tuple<int, float, int, int>>();
            // Caches the probed length per audio path, so sox runs once for each distinct file.
            Dictionary<String, int> musicLength = new Dictionary<string, int>();
            jackets = new string[4];
            musics = new Tuple<string, int, int>[4];
            previews = new String[4];
            previewOffsets = new int[4];
            foreach (var kshFile in kshList)
            {
                Difficulty diff = KSHParser.GetDifficultyData(kshFile);
                if (diff.Padding > 0)
                {
                    if (!paddingData.ContainsKey(diff.MusicPath) || paddingData[diff.MusicPath].Item1 < diff.Padding)
                    {
                        var fxmax = diff.FXEndingTime;
                        if (paddingData.ContainsKey(diff.MusicPath))
                        {
                            fxmax = Math.Max(fxmax, paddingData[diff.MusicPath].Item4);
                        }
                        paddingData[diff.MusicPath] = new Tuple<int, float, int, int>(
                            diff.Padding, diff.PaddingBPM, diff.PaddingBeat, fxmax);
                    }
                    else if (paddingData[diff.MusicPath].Item4 < diff.FXEndingTime)
                    {
                        var kept = paddingData[diff.MusicPath];
                        paddingData[diff.MusicPath] = new Tuple<int, float, int, int>(
                            kept.Item1, kept.Item2, kept.Item3, diff.FXEndingTime);
                    }
                }
                if (!musicLength.ContainsKey(diff.MusicPath))
                {
                    // "sox file -n stat" writes its statistics to standard error. The "Length
                    // (seconds)" line is converted to floored milliseconds, e.g. 12.3456 becomes
                    // 12345.
                    using (var soxProbe = Process.Start(new ProcessStartInfo()
                    {
                        FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"dist\sox.exe"),
                        Arguments = String.Format("{0} -n stat", QuoteArgument(diff.MusicPath)),
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        WorkingDirectory = kmapPath,
                        CreateNoWindow = true
                    }))
                    {
                        using (var outStream = soxProbe.StandardError)
                        {
                            while (!outStream.EndOfStream)
                            {
                                var outLine = outStream.ReadLine();
                                var parts = outLine.Split(':');
                                if (parts[0] == "Length (seconds)")
                                {
                                    diff.MusicLength = (int)Math.Floor(Single.Parse(parts[1].Trim(), CultureInfo.InvariantCulture) * 1000f);
                                }
                            }
                        }
                        soxProbe.WaitForExit();
                        // A nonzero exit stops the whole constructor, so later charts are never
                        // read.
                        if (soxProbe.ExitCode != 0)
                        {
                            Failed = "Music file error. Maybe the music file does not exists.";
                            return;
                        }
                    }
                    musicLength[diff.MusicPath] = diff.MusicLength;
                }
                else
                {
                    diff.MusicLength = musicLength[diff.MusicPath];
                }

                // This is a string comparison, so for example "167" passes and "150" fails. A
                // missing version is rejected too.
                if (diff.Version == null || diff.Version.CompareTo("160") < 0)
                {
                    Failed = "Unsupported KSH: Currently only version 1.6.0 and above are supported.";
                    return;
                }

                // Any tag other than advanced, exhaust or infinite maps to 0 (NOV). Two charts
                // with the same tag keep only the one read last.
                int diffMode = 0;
                if (diff.DifficultyTag == "advanced") diffMode = 1;
                else if (diff.DifficultyTag == "exhaust") diffMode = 2;
                else if (diff.DifficultyTag == "infinite") diffMode = 3;

                MusicInfo.Difficulties[(DifficultyName)diffMode] = diff;
            }

            String lastJacket = null;
            // The second pass runs in difficulty order, so the first existing difficulty decides
            // the default jacket and wins ties for the default audio.
            for (DifficultyName i = DifficultyName.NOV; i <= DifficultyName.SPE; i++)
            {
                if (MusicInfo.Difficulties.ContainsKey(i))
                {
                    Difficulty t = MusicInfo.Difficulties[i];
                    if (paddingData.ContainsKey(t.MusicPath))
                    {
                        var paddingInfo = paddingData[t.MusicPath];
                        t.Padding = paddingInfo.Item1;
                        t.PaddingBPM = paddingInfo.Item2;
                        t.PaddingBeat = paddingInfo.Item3;
                        t.FXEndingTime = paddingInfo.Item4;
                    }
                    // Padding lengthens the chart start, so the offset is reduced by it. Example:
                    // offset 300 with padding 1000 becomes -700. With length 120000 this gives
                    // realMusicLen 120700 ms, under the 162500 limit.
                    t.Offset -= t.Padding;
                    var realMusicLen = -t.Offset + (t.MusicLength >= t.FXEndingTime ? t.MusicLength : t.FXEndingTime);
                    if (realMusicLen > 162500)
                    {
                        Failed = String.Format("Music length is longer than the 162500ms limit ({0}ms).", realMusicLen);
                        return;
                    }

                    // Jacket
                    if (defaultJacket == null)
                    {
                        // Slot 0 takes the first jacket even when NOV is missing. A later slot
                        // stores a jacket only when it differs from the previous difficulty's. For
                        // example NOV a, ADV a, EXH b and SPE a give [a, null, b, a].
                        defaultJacket = t.JacketPath;
                        lastJacket = defaultJacket;
                        jackets[0] = lastJacket;
                    }
                    else if (!lastJacket.Equals(t.JacketPath))
                    {
                        lastJacket = t.JacketPath;
                        jackets[(int)i] = lastJacket;
                    }

                    // The delay is how far the last FX ends after the audio, e.g. length 120000
                    // with FX end 121500 gives 1500, otherwise 0.
                    var tmp = new Tuple<string, int, int>(t.MusicPath, t.Offset, t.MusicLength >= t.FXEndingTime ? 0 : t.FXEndingTime - t.MusicLength);
                    if (musicCount.ContainsKey(tmp))
                    {
                        musicCount[tmp]++;
                    }
                    else
                    {
                        musicCount[tmp] = 1;
                    }
                    // The comparison is strict, so on a tie the tuple seen first stays the
                    // default.
                    if (defaultMusic == null || musicCount[tmp] > musicCount[defaultMusic])
                    {
                        defaultMusic = tmp;
                    }

                    // Music
                    musics[(int)i] = tmp;

                    // Preview
                    previews[(int)i] = tmp.Item1;
                    previewOffsets[(int)i] = t.Preview;
                }
            }
            // Removes slots equal to the default so that only differing audio is converted
            // separately. A preview is removed when it uses the default audio file, regardless of
            // offset. defaultPreviewOffset then takes the preview offset of the last such slot.
            for (int i = 0; i <= 3; i++)
            {
                if (musics[i] != null)
                {
                    if (musics[i].Equals(defaultMusic))
                    {
                        musics[i] = null;
                    }
                    if (previews[i].Equals(defaultMusic.Item1))
                    {
                        previews[i] = null;
                        defaultPreviewOffset = previewOffsets[i];
                    }
                }
            }
            defaultPreview = defaultMusic.Item1;
        }

        /// <summary>
        /// Quotes an argument by the Windows command-line rules. Backslashes are doubled before a
        /// quote or the closing quote, and a quote is escaped. For example C:\a b\ becomes "C:\a
        /// b\\", and a"b becomes "a\"b".
        /// </summary>
        private static String QuoteArgument(String arg)
        {
            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (var c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Returns a new scaled Bitmap, which the caller must dispose.
        /// </summary>
        public static Image ResizeImage(Image imgToResize, Size size)
        {
            return new Bitmap(imgToResize, size);
        }

        /// <summary>
        /// Builds jacket assets for slot i with id jk_004_{ID:D4}_{i+1}, e.g. jk_004_0042_1 for ID
        /// 42 and slot 0. A 452px and a 74px image are each packed through a tmp folder by
        /// ifstools. A 202px image is saved straight into s_jacket25_ifs. Every path, including a
        /// missing file or any exception, raises progress exactly once.
        /// </summary>
        public void ConvertJacket(String tmpPath, int i)
        {
            if (jackets[i] == null)
            {
                Interlocked.Increment(ref progress);
                return;
            }
            String jacketPath = Path.Combine(kmapPath, jackets[i]);
            if (!File.Exists(jacketPath))
            {
                Interlocked.Increment(ref progress);
                return;
            }
            try
            {
                var jid = String.Format("jk_004_{0:D4}_{1}", MusicInfo.ID, i + 1);
                Image imgOri;
                // The image is copied so that later resizes use a bitmap independent of the
                // file-backed one, which is disposed at the end of the using block.
                using (var bmpTemp = new Bitmap(jacketPath))
                {
                    imgOri = new Bitmap(bmpTemp);
                }
                Image imgToCopy = ResizeImage(imgOri, new Size(452, 452)); // base, big
                var ifsPath = Path.Combine(tmpPath, String.Format("{0}_b_ifs", jid));
                // Gives the packed folder the layout ifstools is run on: tex with the png and
                // texturelist.xml, plus magic and version.xml.
                Directory.CreateDirectory(Path.Combine(ifsPath, "tex"));
                imgToCopy.Save(Path.Combine(ifsPath, "tex", String.Format("{0}_b.png", jid)), System.Drawing.Imaging.ImageFormat.Png);
                imgToCopy.Dispose();
                var writer = new StreamWriter(Path.Combine(ifsPath, @"tex\texturelist.xml"));
                writer.Write(String.Format(Properties.Resources.textureListBig, jid + "_b"));
                writer.Close();
                writer = new StreamWriter(Path.Combine(ifsPath, "magic"));
                writer.Write(Properties.Resources.magic);
                writer.Close();
                writer = new StreamWriter(Path.Combine(ifsPath, "version.xml"));
                writer.Write(Properties.Resources.version);
                writer.Close();
                var convertProcess = new ProcessStartInfo();
                convertProcess.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"dist\ifstools.exe");
                convertProcess.Arguments = String.Format("-y \"{0}\"", ifsPath);
                convertProcess.UseShellExecute = false;
                convertProcess.RedirectStandardOutput = true;
                convertProcess.WorkingDirectory = Path.Combine(sdvxPath, @"data_mods\kvolt\graphics\jk");
                convertProcess.CreateNoWindow = true;
                using (var convert = Process.Start(convertProcess))
                {
                    convert.WaitForExit();
                }

                imgToCopy = ResizeImage(imgOri, new Size(202, 202)); // jacket
                imgToCopy.Save(Path.Combine(sdvxPath, "data_mods", "kvolt", "graphics", "s_jacket25_ifs", String.Format("{0}.png", jid)), System.Drawing.Imaging.ImageFormat.Png);
                imgToCopy.Dispose();

                imgToCopy = ResizeImage(imgOri, new Size(74, 74)); // jacket, small
                ifsPath = Path.Combine(tmpPath, String.Format("{0}_s_ifs", jid));
                Directory.CreateDirectory(Path.Combine(ifsPath, "tex"));
                imgToCopy.Save(Path.Combine(ifsPath, "tex", String.Format("{0}_s.png", jid)), System.Drawing.Imaging.ImageFormat.Png);
                imgToCopy.Dispose();
                writer = new StreamWriter(Path.Combine(ifsPath, @"tex\texturelist.xml"));
                writer.Write(String.Format(Properties.Resources.textureListSmall, jid + "_s"));
                writer.Close();
                writer = new StreamWriter(Path.Combine(ifsPath, "magic"));
                writer.Write(Properties.Resources.magic);
                writer.Close();
                writer = new StreamWriter(Path.Combine(ifsPath, "version.xml"));
                writer.Write(Properties.Resources.version);
                writer.Close();
                convertProcess.Arguments = String.Format("-y \"{0}\"", ifsPath);
                using (var convert = Process.Start(convertProcess))
                {
                    convert.WaitForExit();
                }

                imgOri.Dispose();
                // The temporary folders are only removed on the success path. After an exception
                // they stay in tmp.
                Directory.Delete(Path.Combine(tmpPath, String.Format("{0}_b_ifs", jid)), true);
                Directory.Delete(Path.Combine(tmpPath, String.Format("{0}_s_ifs", jid)), true);
            }
            catch (Exception)
            {
                // Skip jacket error
            }
            Interlocked.Increment(ref progress);
        }

        /// <summary>
        /// Converts audio for slot i, or the default audio when i is -1. An existing slot gets a
        /// tag: _1n, _2a, _3e, or _4i or _5m for SPE depending on InfVer. For example ID 42 and
        /// slot 2 give 004_0042_custom_3e. sox writes result.wav, 2dxWavConvert makes 0.wav,
        /// 2dxBuild packs the .2dx, and the file replaces any existing one in sound. A preview
        /// follows the same steps.
        /// </summary>
        public void ConvertMusic(String tmpPath, int i)
        {
            // Slots with nothing to convert still count as one finished task, which keeps Progress
            // in step with MaxProgress.
            if (i > 3 || (i >= 0 && musics[i] == null))
            {
                Interlocked.Increment(ref progress);
                return;
            }
            String musicPath = Path.Combine(kmapPath, defaultMusic.Item1);
            int musicOffset = defaultMusic.Item2;
            int musicDelay = defaultMusic.Item3;
            String diffTag = "";
            if (i >= 0)
            {
                musicPath = Path.Combine(kmapPath, musics[i].Item1);
                musicOffset = musics[i].Item2;
                musicDelay = musics[i].Item3;
                switch (i)
                {
                    case 0:
                        diffTag += "_1n";
                        break;
                    case 1:
                        diffTag += "_2a";
                        break;
                    case 2:
                        diffTag += "_3e";
                        break;
                    case 3:
                        if (MusicInfo.InfVer == InfiniteType.MXM)
                        {
                            diffTag += "_5m";
                        }
                        else
                        {
                            diffTag += "_4i";
                        }
                        break;
                    default:
                        Interlocked.Increment(ref progress);
                        return;
                }
            }
            String mid = String.Format("004_{0:D4}_custom", MusicInfo.ID) + diffTag;
            // Each call works in its own tmp subfolder named by id and tag, so parallel threads do
            // not share result.wav or 0.wav.
            String tempPath = Path.Combine(tmpPath, mid);
            Directory.CreateDirectory(tempPath);
            String soxArgument = "";
            // A positive offset trims the start of the audio. A negative one pads silence in
            // front, e.g. -400 with delay 2000 gives "pad 0.400 2.000". At zero only the delay is
            // padded after the track.
            if (musicOffset > 0)
            {
                soxArgument = String.Format(CultureInfo.InvariantCulture, "trim {0:F3} pad 0 {1:F3}", musicOffset / 1000f, musicDelay / 1000f);
            }
            else if (musicOffset < 0 || musicDelay > 0)
            {
                soxArgument = String.Format(CultureInfo.InvariantCulture, "pad {0:F3} {1:F3}", -musicOffset / 1000f, musicDelay / 1000f);
            }
            var soxProcess = new ProcessStartInfo();
            soxProcess.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"dist\sox.exe");
            // Arguments are input, output result.wav, then the trim and pad effects built above.
            soxProcess.Arguments = String.Format("{0} result.wav {1}", QuoteArgument(musicPath), soxArgument);
            soxProcess.UseShellExecute = false;
            soxProcess.RedirectStandardOutput = true;
            soxProcess.WorkingDirectory = tempPath;
            soxProcess.CreateNoWindow = true;
            using (var convert = Process.Start(soxProcess))
            {
                convert.WaitForExit();
            }

            var bemaniConvertProcess = new ProcessStartInfo();
            bemaniConvertProcess.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"dist\2dxWavConvert.exe");
            bemaniConvertProcess.Arguments = "result.wav 0.wav";
            bemaniConvertProcess.UseShellExecute = false;
            bemaniConvertProcess.RedirectStandardOutput = true;
            bemaniConvertProcess.WorkingDirectory = tempPath;
            bemaniConvertProcess.CreateNoWindow = true;
            using (var convert = Process.Start(bemaniConvertProcess))
            {
                convert.WaitForExit();
            }

            var buildProcess = new ProcessStartInfo();
            buildProcess.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"dist\2dxBuild.exe");
            buildProcess.Arguments = String.Format("\"{0}.2dx\"", mid);
            buildProcess.UseShellExecute = false;
            buildProcess.RedirectStandardOutput = true;
            buildProcess.WorkingDirectory = tempPath;
            buildProcess.CreateNoWindow = true;
            using (var build = Process.Start(buildProcess))
            {
                build.WaitForExit();
            }
            var path = Path.Combine(tempPath, String.Format("{0}.2dx", mid));
            // If the build produced no file, nothing is moved and no error is reported, but the
            // task still counts as done.
            if (File.Exists(path))
            {
                var destPath = Path.Combine(sdvxPath, @"data_mods\kvolt\sound\", String.Format("{0}.2dx", mid));
                if (File.Exists(destPath)) File.Delete(destPath);
                File.Move(path, destPath);
            }

            // A slot whose preview uses the default audio file relies on the preview built by the
            // default (-1) call, which always builds one.
            if (i >= 0 && previews[i] == null)
            {
                Interlocked.Increment(ref progress);
                return;
            }
            var prePath = Path.Combine(kmapPath, defaultPreview);
            int preOffset = defaultPreviewOffset;
            if (i >= 0)
            {
                prePath = Path.Combine(kmapPath, previews[i]);
                preOffset = previewOffsets[i];
            }
            // Example: ID 42 and slot 2 give 004_0042_pre_3e, moved into sound\preview.
            var preid = String.Format("004_{0:D4}_pre", MusicInfo.ID) + diffTag;
            var preTempPath = Path.Combine(tmpPath, preid);
            Directory.CreateDirectory(preTempPath);
            soxProcess.WorkingDirectory = preTempPath;
            // The audio is cut from the preview offset in seconds. sox's fade h gives a 0.25 s
            // half-sine fade-in and stops at 10 s with a 1 s fade-out.
            soxProcess.Arguments = String.Format(CultureInfo.InvariantCulture, "{0} result.wav trim {1:F3} fade h 0.25 10 1", QuoteArgument(prePath), preOffset / 1000f);
            using (var convert = Process.Start(soxProcess))
            {
                convert.WaitForExit();
            }
            bemaniConvertProcess.WorkingDirectory = preTempPath;
            bemaniConvertProcess.Arguments = "result.wav 0.wav preview";
            using (var convert = Process.Start(bemaniConvertProcess))
            {
                convert.WaitForExit();
            }
            buildProcess.Arguments = String.Format("\"{0}.2dx\"", preid);
            buildProcess.WorkingDirectory = preTempPath;
            using (var build = Process.Start(buildProcess))
            {
                build.WaitForExit();
            }
            var preBuiltPath = Path.Combine(preTempPath, String.Format("{0}.2dx", preid));
            if (File.Exists(preBuiltPath))
            {
                var destPath = Path.Combine(sdvxPath, @"data_mods\kvolt\sound\preview", String.Format("{0}.2dx", preid));
                if (File.Exists(destPath)) File.Delete(destPath);
                File.Move(preBuiltPath, destPath);
            }
            Interlocked.Increment(ref progress);
        }

        /// <summary>
        /// Writes one VOX file per existing difficulty, named with the same tags as the audio, e.g.
        /// 004_0042_custom_3e.vox. Padding is applied only when the merged padding is nonzero. All
        /// difficulties share one task, so progress rises once at the end.
        /// </summary>
        public void ConvertVoxs(String tmpPath)
        {
            for (DifficultyName i = DifficultyName.NOV; i <= DifficultyName.SPE; i++)
            {
                if (MusicInfo.Difficulties.ContainsKey(i))
                {
                    Difficulty d = MusicInfo.Difficulties[i];
                    var diffTag = "";
                    switch (i)
                    {
                        case DifficultyName.NOV:
                            diffTag = "1n";
                            break;
                        case DifficultyName.ADV:
                            diffTag = "2a";
                            break;
                        case DifficultyName.EXH:
                            diffTag = "3e";
                            break;
                        case DifficultyName.SPE:
                            if (MusicInfo.InfVer == InfiniteType.MXM)
                            {
                                diffTag = "5m";
                            }
                            else
                            {
                                diffTag = "4i";
                            }
                            break;
                    }
                    var outputPath = Path.Combine(sdvxPath, String.Format(@"data_mods\kvolt\others\vox\004_{0:D4}_custom_{1}.vox", MusicInfo.ID, diffTag));
                    KSHParser.GenerateVOX(d.VOXFile, outputPath, d.Padding != 0, d.PaddingBeat, d.PaddingBPM);
                }
            }
            Interlocked.Increment(ref progress);
        }

        /// <summary>
        /// Counts and starts the tasks on the calling thread and returns without waiting.
        /// MaxProgress is final only once this returns, so progress should be polled only after the
        /// call. Example: jackets [a, null, b, a] and one differing audio slot give 3 + 1 + 1 + 1 =
        /// 6.
        /// </summary>
        public void StartConvert()
        {
            String tmpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tmp");
            Directory.CreateDirectory(tmpPath);

            maxProgress = 0;
            for (int i = 0; i <= 3; i++)
            {
                // Each lambda captures its own copy. A C# for-loop variable is a single variable,
                // so threads reading i directly could see a later value such as 4.
                var target = i;
                if (jackets[i] != null)
                {
                    maxProgress++;
                    var t = new Thread(() =>
                    {
                        ConvertJacket(tmpPath, target);
                    });
                    t.Start();
                }
            }
            maxProgress++;
            var t2 = new Thread(() =>
            {
                ConvertMusic(tmpPath, -1);
            });
            t2.Start();
            for (int i = 0; i <= 3; i++)
            {
                if (musics[i] != null)
                {
                    maxProgress++;
                    var target = i;
                    var t = new Thread(() =>
                    {
                        ConvertMusic(tmpPath, target);
                    });
                    t.Start();
                }
            }
            maxProgress++;
            var t3 = new Thread(() =>
            {
                ConvertVoxs(tmpPath);
            });
            t3.Start();
        }
    }
}
