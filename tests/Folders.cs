using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using NUnit.Framework;

namespace SDVXChartManager.Tests
{
    /// <summary>
    /// Makes the folders the tests work in, under one root that is removed after the run.
    /// </summary>
    [SetUpFixture]
    public class Folders
    {
        private static String root = Path.Combine(Path.GetTempPath(), "SDVXChartManager.Tests." + Guid.NewGuid());

        [TearDown]
        public void RemoveRoot()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        internal static String NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString())).FullName;
        }

        /// <summary>
        /// A copy of the stand-in game folder in stubs/game.
        /// </summary>
        internal static String CopyGame()
        {
            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "game");
            var game = NewFolder();
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var target = game + file.Substring(source.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return game;
        }

        /// <summary>
        /// Runs body in a culture that writes decimals with a comma, on this thread and on the
        /// threads it starts.
        /// </summary>
        internal static void InCommaCulture(Action body)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var threadCulture = CultureInfo.DefaultThreadCurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                body();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = threadCulture;
            }
        }

        internal static void Sox(String folder, String arguments)
        {
            using (var sox = Process.Start(new ProcessStartInfo("sox", arguments) { WorkingDirectory = folder, UseShellExecute = false }))
            {
                sox.WaitForExit();
            }
        }

        /// <summary>
        /// A chart of two measures with a note in the first, for the given difficulty; header lines
        /// may be added or replaced.
        /// </summary>
        internal static String Chart(String difficulty, String header)
        {
            return String.Format("title=Test Song\nartist=Tester\njacket=jacket.png\ndifficulty={0}\nlevel=12\nt=120\nm=song.wav\no=0\npo=0\nver=167\n{1}\n--\n1000|00|--\n0000|02|--\n--\n0000|00|--\n--\n", difficulty, header);
        }

        /// <summary>
        /// A chart folder: light and extended charts, 3 s of audio and a 300 px jacket.
        /// </summary>
        internal static String ChartFolder()
        {
            var folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "light.ksh"), Chart("light", ""));
            File.WriteAllText(Path.Combine(folder, "extended.ksh"), Chart("extended", "level=15"));
            Sox(folder, "-n -r 22050 -c 2 song.wav synth 3 sine 440");
            using (var jacket = new Bitmap(300, 300))
            {
                jacket.Save(Path.Combine(folder, "jacket.png"));
            }
            return folder;
        }
    }
}
