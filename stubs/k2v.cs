// Stand-in for k2v, the KSH to vox chart converter: a plain converter, not a full one. It reads a
// .ksh chart's offset, first tempo, beats and BT/FX notes; lasers, effects and tempo changes are
// not converted.
//   k2v findoffset <chart.ksh>
//   k2v convert <chart.ksh> <out.vox> [padding <beats> <bpm>]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SDVXChartManager.Stubs
{
    static class K2V
    {
        class Measure
        {
            public int Beats = 4;
            public int Unit = 4;
            // Vox track and beat within the measure of each note.
            public List<KeyValuePair<int, double>> Notes = new List<KeyValuePair<int, double>>();

            public double Milliseconds(double bpm)
            {
                return Beats * 240000.0 / (bpm * Unit);
            }
        }

        // The vox track of each column of a note line: BT-A..D, then FX-L and FX-R.
        static readonly int[] tracks = { 3, 4, 5, 6, 2, 7 };
        static double offset;
        static double tempo;

        static int Main(String[] args)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            if (args.Length == 2 && args[0] == "findoffset")
            {
                FindOffset(Read(args[1]));
                return 0;
            }
            if (args.Length >= 3 && args[0] == "convert")
            {
                var measures = Read(args[1]);
                // The lead-in is one more measure of that many beats in front of the chart.
                if (args.Length == 6 && args[3] == "padding")
                {
                    measures.Insert(0, new Measure() { Beats = Int32.Parse(args[4]), Unit = measures[0].Unit });
                }
                File.WriteAllText(args[2], Convert(measures));
                return 0;
            }
            Console.Error.WriteLine("usage: k2v findoffset <chart.ksh> | convert <chart.ksh> <out.vox> [padding <beats> <bpm>]");
            return 1;
        }

        static List<Measure> Read(String path)
        {
            var measures = new List<Measure>();
            var lines = new List<String>();
            var current = new Measure();
            var held = new bool[6];
            bool header = true;
            foreach (var raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                var line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line == "--")
                {
                    for (int k = 0; !header && k < lines.Count; k++)
                    {
                        var columns = lines[k].Replace("|", "");
                        for (int c = 0; c < 6 && c < columns.Length; c++)
                        {
                            // On BT '1' is a chip and '2' a hold, on FX '2' a chip and '1' a hold; a
                            // hold is one note where it starts.
                            bool hold = columns[c] == (c < 4 ? '2' : '1');
                            if (columns[c] != '0' && !(hold && held[c]))
                            {
                                current.Notes.Add(new KeyValuePair<int, double>(tracks[c], (double)current.Beats * k / lines.Count));
                            }
                            held[c] = hold;
                        }
                    }
                    if (!header) measures.Add(current);
                    current = new Measure() { Beats = current.Beats, Unit = current.Unit };
                    lines.Clear();
                    header = false;
                }
                else if (eq > 0)
                {
                    var key = line.Substring(0, eq);
                    var value = line.Substring(eq + 1);
                    if (key == "t" && tempo == 0)
                    {
                        tempo = Double.Parse(value.Split('-')[0]);
                    }
                    else if (key == "o" && header)
                    {
                        offset = Double.Parse(value);
                    }
                    else if (key == "beat")
                    {
                        var parts = value.Split('/');
                        current.Beats = Int32.Parse(parts[0]);
                        current.Unit = Int32.Parse(parts[1]);
                    }
                }
                else if (!header && line.Contains("|"))
                {
                    lines.Add(line);
                }
            }
            return measures;
        }

        static void FindOffset(List<Measure> measures)
        {
            double length = 0;
            foreach (var measure in measures)
            {
                length += measure.Milliseconds(tempo);
            }
            Console.WriteLine("fx_end_time={0}", (int)Math.Round(offset + length));
            // A note in the first measure asks for one measure of lead-in.
            var first = measures.Count > 0 && measures[0].Notes.Count > 0 ? measures[0] : null;
            Console.WriteLine("padding_beat={0}", first == null ? 0 : first.Beats);
            Console.WriteLine("padding_bpm={0}", first == null ? 0 : tempo);
            Console.WriteLine("padding_time={0}", first == null ? 0 : (int)Math.Round(first.Milliseconds(tempo)));
        }

        static String Position(int measure, double beat)
        {
            int ticks = (int)Math.Round(beat * 48);
            return String.Format("{0:D3},{1:D2},{2:D2}", measure + 1, ticks / 48 + 1, ticks % 48);
        }

        static String Convert(List<Measure> measures)
        {
            var vox = new StringBuilder();
            vox.Append("#FORMAT VERSION\n10\n#END\n\n#BEAT INFO\n");
            for (int m = 0; m < measures.Count; m++)
            {
                if (m == 0 || measures[m].Beats != measures[m - 1].Beats || measures[m].Unit != measures[m - 1].Unit)
                {
                    vox.AppendFormat("{0}\t{1}\t{2}\n", Position(m, 0), measures[m].Beats, measures[m].Unit);
                }
            }
            vox.AppendFormat("#END\n\n#BPM INFO\n{0}\t{1:F2}\n#END\n\n", Position(0, 0), tempo);
            vox.AppendFormat("#END POSITION\n{0}\n#END\n", Position(measures.Count, 0));
            for (int track = 2; track <= 7; track++)
            {
                vox.AppendFormat("\n#TRACK{0}\n", track);
                for (int m = 0; m < measures.Count; m++)
                {
                    foreach (var note in measures[m].Notes)
                    {
                        if (note.Key == track) vox.AppendFormat("{0}\t0\t0\n", Position(m, note.Value));
                    }
                }
                vox.Append("#END\n");
            }
            return vox.ToString();
        }
    }
}
