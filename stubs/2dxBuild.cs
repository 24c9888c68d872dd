// Stand-in for 2dxBuild: packs the numbered wavs of the current folder (0.wav, 1.wav, ...) into
// one 2dx sound bank.
//   2dxBuild <name>.2dx
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SDVXChartManager.Stubs
{
    static class Build2DX
    {
        static int Main(String[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: 2dxBuild <name>.2dx");
                return 1;
            }
            var wavs = new List<byte[]>();
            for (int i = 0; File.Exists(String.Format("{0}.wav", i)); i++)
            {
                wavs.Add(File.ReadAllBytes(String.Format("{0}.wav", i)));
            }
            using (var writer = new BinaryWriter(File.Create(args[0])))
            {
                // Header: the name in 16 bytes, the header size, the count, 48 zero bytes and the
                // offset of each entry.
                var name = new byte[16];
                var nameBytes = Encoding.ASCII.GetBytes(Path.GetFileNameWithoutExtension(args[0]));
                Array.Copy(nameBytes, name, Math.Min(16, nameBytes.Length));
                writer.Write(name);
                uint headerSize = 0x48 + 4 * (uint)wavs.Count;
                writer.Write(headerSize);
                writer.Write((uint)wavs.Count);
                writer.Write(new byte[48]);
                uint offset = headerSize;
                foreach (var wav in wavs)
                {
                    writer.Write(offset);
                    offset += 24 + (uint)wav.Length;
                }
                foreach (var wav in wavs)
                {
                    writer.Write(Encoding.ASCII.GetBytes("2DX9"));
                    writer.Write(24u);
                    writer.Write((uint)wav.Length);
                    writer.Write((ushort)0x3231);
                    writer.Write((ushort)0xFFFF);
                    writer.Write((ushort)64);
                    writer.Write((ushort)1);
                    writer.Write(0u);
                    writer.Write(wav);
                }
            }
            return 0;
        }
    }
}
