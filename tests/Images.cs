using System;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Cartridge images made for the tests: a patterned body with the header fields the parsers
    /// read.
    /// </summary>
    static class Images
    {
        public static byte[] SegaBin(int size, string name)
        {
            byte[] rom = new byte[size];
            for (int i = 0x200; i < size; i++) rom[i] = (byte)(i * 7 + (i >> 9));
            Encoding.ASCII.GetBytes("SEGA GENESIS    ").CopyTo(rom, 0x100);
            Encoding.ASCII.GetBytes(name.PadRight(48)).CopyTo(rom, 0x120);
            Encoding.ASCII.GetBytes(name.PadRight(48)).CopyTo(rom, 0x150);
            rom[0x1A4] = (byte)((size - 1) >> 24);
            rom[0x1A5] = (byte)((size - 1) >> 16);
            rom[0x1A6] = (byte)((size - 1) >> 8);
            rom[0x1A7] = (byte)(size - 1);
            Encoding.ASCII.GetBytes("JUE ").CopyTo(rom, 0x1F0);
            return rom;
        }

        /// <summary>
        /// The interleaved copier layout: a 512-byte header, then 16 KiB blocks holding the odd
        /// bytes first and the even bytes second.
        /// </summary>
        public static byte[] Smd(byte[] bin)
        {
            int blocks = bin.Length / 0x4000;
            byte[] smd = new byte[512 + bin.Length];
            smd[0] = (byte)blocks;
            smd[1] = 3;
            for (int b = 0; b < blocks; b++)
                for (int i = 0; i < 0x2000; i++)
                {
                    smd[512 + b * 0x4000 + i] = bin[b * 0x4000 + i * 2 + 1];
                    smd[512 + b * 0x4000 + 0x2000 + i] = bin[b * 0x4000 + i * 2];
                }
            return smd;
        }

        /// <summary>
        /// A SNES image with its internal header at header (0x7FC0 LoROM, 0xFFC0 HiROM) and a valid
        /// checksum pair, behind a 512-byte copier header when copier is set.
        /// </summary>
        public static byte[] Snes(int size, int header, string title, bool copier)
        {
            byte[] rom = new byte[size + (copier ? 512 : 0)];
            int at = copier ? 512 : 0;
            for (int i = 0; i < size; i++) rom[at + i] = (byte)(i * 13 + (i >> 10));
            Encoding.ASCII.GetBytes(title.PadRight(21)).CopyTo(rom, at + header);
            rom[at + header + 0x17] = (byte)(Math.Log(size / 1024, 2));
            rom[at + header + 0x19] = 1;
            rom[at + header + 0x1C] = 0x34;
            rom[at + header + 0x1D] = 0xB2;
            rom[at + header + 0x1E] = 0xCB;
            rom[at + header + 0x1F] = 0x4D;
            return rom;
        }

        public static string Save(string name, byte[] data)
        {
            string path = Path.Combine(Path.GetTempPath(), "edtest_" + name);
            File.WriteAllBytes(path, data);
            return path;
        }
    }
}
