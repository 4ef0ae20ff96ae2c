/*
 * Byte helpers: big-endian 16- and 32-bit reads and writes on byte arrays, two-character hex
 * conversion, and text fields taken from ROM headers. No method checks bounds, so an offset too
 * near the array end raises IndexOutOfRangeException.
 */
using System;

namespace everdrive3x.Misc
{
    class DataTool
    {
        /// <summary>
        /// Most significant byte first: bytes 12 34 56 78 give 0x12345678. A first byte of 0x80 or
        /// more makes the result negative.
        /// </summary>
        public static int read32(byte[] buff, int offset)
        {
            int dat = 0;
            dat |= (buff[offset++] & 0xFF) << 24;
            dat |= (buff[offset++] & 0xFF) << 16;
            dat |= (buff[offset++] & 0xFF) << 8;
            dat |= (buff[offset++] & 0xFF);
            return dat;
        }

        public static int read16(byte[] buff, int offset)
        {
            int dat = 0;
            dat |= (buff[offset++] & 0xFF) << 8;
            dat |= (buff[offset++] & 0xFF);
            return dat;
        }

        public static void write32(byte[] buff, int offset, int val)
        {
            buff[offset++] = (byte)(val >> 24);
            buff[offset++] = (byte)(val >> 16);
            buff[offset++] = (byte)(val >> 8);
            buff[offset++] = (byte)(val >> 0);
        }

        /// <summary>
        /// Keeps only the low 16 bits: 0x12345 is stored as 23 45.
        /// </summary>
        public static void write16(byte[] buff, int offset, int val)
        {
            buff[offset++] = (byte)(val >> 8);
            buff[offset++] = (byte)(val >> 0);
        }

        /// <summary>
        /// The first character becomes the high nibble. Only 0-9 and upper-case A-F are accepted
        /// ('A' - 55 = 10), so "3F" gives 0x3F, while lower case or end of file (-1) throws.
        /// </summary>
        public static int readHexByte(System.IO.FileStream file)
        {
            int h_l = file.ReadByte();
            int h_h = file.ReadByte();

            if (h_l >= '0' && h_l <= '9') h_l = h_l - '0';
            else if (h_l >= 'A' && h_l <= 'F') h_l = h_l - 55;
            else throw new Exception("bad hex string: " + h_l);

            if (h_h >= '0' && h_h <= '9') h_h = h_h - '0';
            else if (h_h >= 'A' && h_h <= 'F') h_h = h_h - 55;
            else throw new Exception("bad hex string: " + h_h);

            return (h_l << 4) | (h_h & 0xF);
        }

        public static String byteToHex(int val)
        {
            // Masking makes 0x1AB give "AB" and -1 give "FF", and 5 gives "05".
            val &= 0xFF;
            int h = (val >> 4);
            int l = (val & 0xF);
            String ret = "";

            if (h < 10) ret += (h);
            else ret += (char)((h - 10) + 'A');

            if (l < 10) ret += (l);
            else ret += (char)((l - 10) + 'A');

            return ret;
        }

        public static String getHeaderString(byte[] src, int offset, int len)
        {

            char[] str = new char[len];
            for (int i = 0; i < len; i++)
            {
                // Stops at the first zero byte. After that, Trim removes space padding, so an
                // all-space field gives "".
                if (src[offset] == 0)
                {
                    len = i;
                    break;
                }
                str[i] = (char)src[offset++];
            }

            return new String(str, 0, len).Trim();
        }
    }
}
