/*
 * Wraps an N64 ROM image. The constructor finds the byte order from the first four bytes, copies
 * len bytes, and swaps each byte pair of V64 images so that bin_data always holds the Z64 order.
 * The name and region are then read from that copy. Any other first four bytes make the
 * constructor throw.
 */
using System;
using everdrive3x.Misc;
using everdrive3x.Hardware;

namespace everdrive3x.Rom
{
    class N64Rom : RomInterface
    {
        /// <summary>
        /// Written as the only config byte of every image this class loads.
        /// </summary>
        const byte SELECT_MODE_NO = 0xFF;

        public const String ROM_TYPE_Z64 = "Z64";
        public const String ROM_TYPE_V64 = "V64";

        byte[] bin_data;
        byte[] config;
        String rom_type;
        String rom_name;
        int declarated_size;
        String platform;

        public N64Rom(byte[] src, int offset, int len)
        {

            rom_type = getRomType(src, offset);

            if (rom_type == null)
            {
                throw new Exception("non n64 rom format");
            }
            bin_data = new byte[len];
            Array.Copy(src, offset, bin_data, 0, len);

            if (rom_type.EndsWith(ROM_TYPE_V64))
            {
                // Swaps in place, so the header reads that follow see 80 37 12 40 order.
                flipBytes(bin_data);
            }

            platform = PlatformList.NAME_N64;
            config = new byte[1];
            config[0] = SELECT_MODE_NO;
            rom_name = DataTool.getHeaderString(bin_data, 0x20, 20);
        }

        void flipBytes(byte[] src)
        {
            for (int i = 0; i < src.Length; i += 2)
            {
                byte tmp = src[i];
                src[i] = src[i + 1];
                src[i + 1] = tmp;
            }
        }

        void loadRom(byte[] src, int offset, int len)
        {

        }

        public static String getRomType(byte[] src, int offset)
        {
            // The same four bytes with each pair swapped. offset + 3 must lie inside src.
            int[] v64 = { 0x37, 0x80, 0x40, 0x12 };
            int[] z64 = { 0x80, 0x37, 0x12, 0x40 };

            for (int pos = 0; pos < v64.Length; pos++)
            {
                if (v64[pos] != src[pos + offset]) break;
                if (pos == v64.Length - 1) return ROM_TYPE_V64;
            }

            for (int pos = 0; pos < z64.Length; pos++)
            {
                if (z64[pos] != src[pos + offset]) break;
                if (pos == z64.Length - 1) return ROM_TYPE_Z64;
            }

            return null;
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
            // Byte 62 (0x3E) as a one-character string. Setting Region does nothing.
            get { return "" + (char)bin_data[62]; }
            set { }
        }
    }
}
