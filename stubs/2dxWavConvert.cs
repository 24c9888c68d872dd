// Stand-in for 2dxWavConvert: turns a wav into the 44100 Hz stereo MS-ADPCM wav that a 2dx bank
// holds, by handing it on to sox.
//   2dxWavConvert <in.wav> <out.wav> [preview]
using System;
using System.Diagnostics;

namespace SDVXChartManager.Stubs
{
    static class WavConvert
    {
        static int Main(String[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: 2dxWavConvert <in.wav> <out.wav> [preview]");
                return 1;
            }
            var sox = new ProcessStartInfo();
            sox.FileName = "sox";
            sox.Arguments = String.Format("\"{0}\" -r 44100 -c 2 -e ms-adpcm \"{1}\"", args[0], args[1]);
            sox.UseShellExecute = false;
            using (var process = Process.Start(sox))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
