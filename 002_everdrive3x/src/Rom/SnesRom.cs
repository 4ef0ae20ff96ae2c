using System;
using everdrive3x.Misc;


namespace everdrive3x.Rom
{
    /// <summary>
    /// The constructor always throws, so no SNES image is ever built by this class.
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
            throw new Exception("non SNES rom format");
        }

        /// <summary>
        /// A checksum pair is accepted only when the stored complement, inverted, equals the
        /// checksum and neither is 0x0000 or 0xFFFF, which rejects blank or erased header areas.
        /// </summary>
        bool isSnesCrc(byte[] data, int offset)
        {
            ushort crc = 0;
            ushort crc_neg;

            crc |= (ushort)((data[offset++] & 0xFF) << 8);
            crc |= (ushort)((data[offset++] & 0xFF));

            crc_neg = (ushort)((data[offset++] & 0xFF) << 8); ;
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
