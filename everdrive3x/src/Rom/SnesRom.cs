/*
 * Keeps the image with any copier header cut off and reads name, size and region from the header
 * it finds. The constructor tries four places in order: LoROM and then HiROM without a copier
 * header, then both again 512 bytes further in. The first place that passes isSnesCrc wins, so an
 * image valid at both places is taken as LoROM.
 */
using System;
using everdrive3x.Misc;
using everdrive3x.Hardware;


namespace everdrive3x.Rom
{
    /// <summary>
    /// SNES image, recognised by a valid checksum pair in its internal header at 0x7FC0 (LoROM) or
    /// 0xFFC0 (HiROM), after an optional 512-byte copier header; anything else throws.
    /// </summary>
    class SnesRom : RomInterface
    {
        public const String ROM_TYPE_HI = "HIROM";
        public const String ROM_TYPE_LO = "LOROM";

        byte[] bin_data;
        byte[] config;
        String rom_type;
        String rom_name;
        int declarated_size;
        String platform;
        String rom_region = "";

        public SnesRom(byte[] src, int offset, int len)
        {
            int[] headers = { 0x7FC0, 0xFFC0 };

            for (int copier = 0; copier <= 512; copier += 512)
            {
                foreach (int header in headers)
                {
                    // Places whose 32-byte header would run past len are skipped, so a short file
                    // ends at the exception instead of reading out of range.
                    if (copier + header + 0x20 > len || !isSnesCrc(src, offset + copier + header + 0x1C))
                    {
                        continue;
                    }

                    rom_type = header == 0x7FC0 ? ROM_TYPE_LO : ROM_TYPE_HI;
                    bin_data = new byte[len - copier];
                    Array.Copy(src, offset + copier, bin_data, 0, bin_data.Length);
                    rom_name = DataTool.getHeaderString(bin_data, header, 21);
                    // Byte 0x17 is a power of two in KB: 0x0C gives 1024 << 12 = 4 MB.
                    declarated_size = 1024 << bin_data[header + 0x17];
                    platform = PlatformList.NAME_SNES;
                    // country 0 is Japan, 1 North America, the others PAL countries
                    int country = bin_data[header + 0x19];
                    rom_region = country == 0 ? "J" : country == 1 ? "U" : "E";
                    config = new byte[0];
                    return;
                }
            }

            throw new Exception("non SNES rom format");
        }

        bool isSnesCrc(byte[] data, int offset)
        {
            // Reads big-endian values at +0x1C and +0x1E and accepts only when the second is the
            // bitwise inverse of the first, as in 12 34 ED CB. Either value being 0x0000 or 0xFFFF
            // is rejected, which turns away runs of 00 or FF bytes.
            ushort crc = 0;
            ushort crc_neg;

            crc |= (ushort)((data[offset++] & 0xFF) << 8);
            crc |= (ushort)((data[offset++] & 0xFF));

            crc_neg = (ushort)((data[offset++] & 0xFF) << 8);
            crc_neg |= (ushort)((data[offset++] & 0xFF));
            crc_neg ^= 0xFFFF;

            switch (crc)
            {
                case 0x0000:
                    return false;
                case 0xFFFF:
                    return false;
            }

            switch (crc_neg)
            {
                case 0x0000:
                    return false;
                case 0xFFFF:
                    return false;
            }

            if (crc == crc_neg) return true;
            return false;
        }

        public byte[] BinData
        {
            get { return bin_data; }
        }

        public byte[] Config
        {
            get { return config; }
        }

        public String Name
        {
            get { return rom_name; }
        }

        public String Platform
        {
            get { return platform; }
        }

        public String RomType
        {
            get { return rom_type; }
        }

        public int DeclaratedSize
        {
            get { return declarated_size; }
        }

        public String Region
        {
            get { return rom_region; }
            set { }
        }
    }
}
