/*
 * Reads header metadata from a KSH chart file into Music and Difficulty objects, and runs the
 * k2v.exe tool from the application's dist folder to measure timing and to convert charts. Both
 * metadata readers open the file, read it line by line, split each line at the first '=', copy
 * known keys into fields, and then replace missing text values with "-" or an empty string.
 * GetDifficultyData also runs k2v in findoffset mode and reads its key=value output into padding
 * and FX timing fields. GenerateVOX runs k2v in convert mode and returns its console output.
 * QuoteArgument wraps every path passed on those command lines.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SDVXChartManager
{
    class KSHParser
    {
        public static Music GetMusicData(string filename)
        {
            Music music = new Music();
            StreamReader file = new StreamReader(filename);
            // Reading does not stop at the "--" header end unless a tempo has already been seen,
            // so the first "t=" line in the chart body still supplies the BPM when the header has
            // none.
            bool headerfinished = false, tempofound = false;

            // Default volume when the file has no mvol line, or when the mvol value does not
            // parse.
            music.Volume = 75;
            while (!file.EndOfStream)
            {
                string line = file.ReadLine().Trim();
                if (line.Equals("--"))
                {
                    headerfinished = true;
                    if (tempofound)
                        break; //stop parsing
                    continue;
                }

                // A count of 2 keeps any later '=' in the value, so "title=a=b" gives the title
                // "a=b".
                string[] data = line.Split(new char[] { '=' }, 2);
                if(data[0] == "title")
                {
                    music.Title = data[1];
                }
                else if(data[0] == "artist")
                {
                    music.Artist = data[1];
                }
                else if(data[0]=="t" && !tempofound)
                {
                    // Only the first t line counts. Any later tempo changes are skipped by the
                    // !tempofound test.
                    tempofound = true;
                    if (data[1].Contains('-'))
                    {
                        
                        // A range such as "120-180" gives a minimum of 120 and a maximum of 180. A
                        // side that does not parse becomes 0.
                        string[] tempos = data[1].Split(new char[] { '-' });
                        float mintempo = 0;
                        float maxtempo = 0;
                        if (!float.TryParse(tempos[0], NumberStyles.Float, CultureInfo.InvariantCulture, out mintempo))
                        {
                            mintempo = 0;
                        }
                        if (!float.TryParse(tempos[1], NumberStyles.Float, CultureInfo.InvariantCulture, out maxtempo))
                        {
                            maxtempo = 0;
                        }
                        // BPM values are stored times 100 and truncated, so 120.5 becomes 12050.
                        music.BPMMin = (int)(mintempo * 100);
                        music.BPMMax = (int)(maxtempo * 100);

                    }
                    else
                    {
                        float tempo = 0;
                        if(!float.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tempo))
                        {
                            tempo = 0;
                        }
                        music.BPMMin = (int)(tempo * 100);
                        music.BPMMax = (int)(tempo * 100);
                    }

                }
                else if(data[0]=="mvol")
                {
                    float vol = 75;
                    if(!float.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out vol))
                    {
                        vol = 75;
                    }
                    // The cast truncates, so "80.9" is stored as 80.
                    music.Volume = (int)vol;
                }

                // Once both flags are set, the rest of the chart is not read.
                if (headerfinished && tempofound)
                    break; //stop parsing
            }

            file.Close();

            // A missing or empty artist or title is stored as "-".
            if (music.Artist == null || music.Artist.Length == 0)
                music.Artist = "-";

            if(music.Title==null || music.Title.Length==0)
                music.Title = "-";

            DateTime now = DateTime.Now;
            // Today's local date as eight zero-padded digits: four for the year, then two each for
            // the month and day.
            music.ReleaseDate = String.Format("{0:D4}{1:D2}{2:D2}", now.Year, now.Month, now.Day);

            return music;
        }

        public static Difficulty GetDifficultyData(string filename)
        {

            Difficulty diff = new Difficulty();
            // Stays "infinite" unless the difficulty value is exactly light, challenge or
            // extended.
            diff.DifficultyTag = "infinite";
            // The source KSH path is recorded as the VOX file.
            diff.VOXFile = filename;

            StreamReader file = new StreamReader(filename);

            while (!file.EndOfStream)
            {
                string line = file.ReadLine().Trim();
                // Unlike GetMusicData, this reader stops at the end of the header, so no body
                // lines are read.
                if (line.Equals("--"))
                {
                    break; //stop parsing
                }

                string[] data = line.Split(new char[] { '=' }, 2);
                if (data[0] == "illustrator")
                {
                    diff.Illustrator = data[1];
                }
                else if (data[0] == "difficulty")
                {
                    if(data[1] == "light")
                    {
                        diff.DifficultyTag = "novice";
                    }
                    else if(data[1]=="challenge")
                    {
                        diff.DifficultyTag = "advanced";
                    }
                    else if(data[1]=="extended")
                    {
                        diff.DifficultyTag = "exhaust";
                    }
                }
                else if (data[0] == "level")
                {
                    float level = 1;
                    // A level that does not parse becomes 1, and a fractional level is truncated,
                    // so "14.5" gives 14.
                    if(!float.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out level))
                    {
                        level = 1;
                    }
                    diff.DifficultyLevel = (int)level;
                }
                else if (data[0] == "effect")
                {
                    diff.Effector = data[1];
                }
                else if (data[0] == "m")
                {
                    //audio file path
                    diff.MusicPath = data[1];
                    // Only the text before the first ';' is kept, so "a.ogg;b.ogg" gives "a.ogg".
                    int d = diff.MusicPath.IndexOf(';');
                    if (d >= 0)
                        diff.MusicPath = diff.MusicPath.Substring(0, d);

                }
                else if (data[0] == "o")
                {
                    float offset = 0;
                    if(!float.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out offset))
                    {
                        offset = 0;
                    }
                    // Offset and preview values are truncated to whole numbers, and a value that
                    // does not parse becomes 0.
                    diff.Offset = (int) offset;
                }
                else if(data[0]=="po")
                {
                    float prev = 0;
                    if (!float.TryParse(data[1], NumberStyles.Float, CultureInfo.InvariantCulture, out prev))
                    {
                        prev = 0;
                    }
                    diff.Preview = (int)prev;
                }
                else if(data[0]=="jacket")
                {
                    diff.JacketPath = data[1];
                }
                else if(data[0]=="ver")
                {
                    diff.Version = data[1];
                }
            }

            file.Close();

            // Paths default to empty strings. Effector and illustrator default to "-", matching
            // GetMusicData.
            if (diff.MusicPath == null)
                diff.MusicPath = "";
            if (diff.JacketPath == null)
                diff.JacketPath = "";
            if (diff.Effector == null || diff.Effector.Length == 0)
                diff.Effector = "-";
            if(diff.Illustrator == null || diff.Illustrator.Length == 0)
                diff.Illustrator = "-";

            //find start and end timestamp
            ProcessStartInfo psi = new ProcessStartInfo();
            // The tool is found relative to the application's base directory, not the current
            // working directory.
            psi.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dist\\k2v.exe");
            psi.Arguments = $"findoffset {QuoteArgument(filename)}";
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            // Redirecting output needs UseShellExecute set to false, so that the tool's printed
            // key=value lines can be read here.
            psi.RedirectStandardOutput = true;
            using (Process process = Process.Start(psi))
            {
                using (StreamReader reader = process.StandardOutput)
                {
                    // Reads until the tool closes its output. Lines with other keys are ignored.
                    while(!reader.EndOfStream)
                    {
                        string output = reader.ReadLine();
                        string[] results = output.Split(new char[] { '=' });
                        if(results[0] == "padding_beat")
                        {
                            // int.Parse and float.Parse throw a FormatException if the tool prints
                            // a value that is not a number.
                            diff.PaddingBeat = int.Parse(results[1]);
                        }
                        else if(results[0]=="padding_bpm")
                        {
                            diff.PaddingBPM = float.Parse(results[1], CultureInfo.InvariantCulture);
                        }
                        else if(results[0]=="padding_time")
                        {
                            diff.Padding = int.Parse(results[1]);
                        }
                        else if(results[0]=="fx_end_time")
                        {
                            diff.FXEndingTime = int.Parse(results[1]);
                        }
                    }
                }
            }

            return diff;

        }

        /// <summary>
        /// Returns all of the tool's standard output, which is also written to the console. Padding
        /// arguments are added only when skipfirst is set.
        /// </summary>
        public static string GenerateVOX(string filename, string target, bool skipfirst, int beat, float bpm)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dist\\k2v.exe");
            psi.Arguments = $"convert {QuoteArgument(filename)} {QuoteArgument(target)}";
            if(skipfirst)
            {
                // The invariant culture makes the BPM use '.' as its decimal mark, so 150.5 is
                // passed as "150.5" whatever the system locale.
                psi.Arguments += $" padding {beat} {bpm.ToString(CultureInfo.InvariantCulture)}";
            }
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            using (Process process = Process.Start(psi))
            {
                using (StreamReader reader = process.StandardOutput)
                {
                    // ReadToEnd blocks until the tool closes its output stream.
                    string result = reader.ReadToEnd();
                    Console.WriteLine(result);
                    return result;
                }
            }
        }

        /// <summary>
        /// Wraps the value in double quotes and escapes each inner quote with a backslash, so a
        /// path with spaces stays one argument. For example, a"b becomes "a\"b", and null becomes a
        /// pair of empty quotes.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
                value = "";
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }
    }
}
