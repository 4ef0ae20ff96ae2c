/*
 * Chooses a file extension for a device's platform and loads a ROM file into the matching
 * RomInterface. It tries SNES, then SMS, then N64, and falls back to Sega for anything else.
 */
using System;
using everdrive3x.Hardware;
using System.Windows.Forms;
using System.IO;
using everdrive3x.Misc;

namespace everdrive3x.Rom
{
    class RomTools
    {
        public static string getRomExtension(Device device)
        {
            switch (device.Profile.PlatformID)
            {
                case PlatformList.ID_SEGA:
                    return "bin";
                case PlatformList.ID_N64:
                    return "z64";
                default:
                    return "dat";
            }
        }

        public static RomInterface loadrRom(string file_name)
        {
            RomInterface rom = null;

            byte[] res = null;

            if (ZipFile.isZip(file_name))
            {
                res = ZipFile.load(file_name);
            } 
            else
            {
                FileStream file = File.OpenRead(file_name);
                // A plain file goes into a buffer of at least 0x10000 bytes, zero-padded past the
                // file's end. This keeps fixed-offset signature checks, such as SmsRom's at up to
                // 32768 + 512, inside the array.
                res = new byte[Math.Max(0x10000, file.Length)];
                file.Read(res, 0, (int)file.Length);
                file.Close();
            }

            try
            {
                // Any exception from the SNES constructor counts as "not SNES" and falls through
                // to the next check.
                return new SnesRom(res, 0, res.Length);
            }
            catch (Exception) { };

            if (SmsRom.getRomType(res, 0, res.Length) != null)
            {
                rom = new SmsRom(res, 0, res.Length);
            }
            else if (N64Rom.getRomType(res, 0) != null)
            {
                rom = new N64Rom(res, 0, res.Length);
            }
            else
            {
                rom = new SegaRom(res, 0, res.Length);
                Console.WriteLine("SEGA ROM SIZE: " + res.Length);
            }
            return rom;
        }
    }
}
