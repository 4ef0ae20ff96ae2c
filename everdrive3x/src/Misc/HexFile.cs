/*
 * Holds a program image as records, each a byte array with its start address, and converts between
 * raw binary, Intel HEX text and this record form. Binary input is sliced into 16-byte records.
 * Hex input is parsed record by record with a checksum check. toBinary places the records at their
 * addresses, and toHex writes them back out as data records followed by an end record.
 */
using System;
using System.IO;

namespace everdrive3x.Misc
{
    class HexFile
    {
        HexData hex;

        private HexFile()
        {

        }

        /// <summary>
        /// Only whole 16-byte rows are taken, and addresses start at 0 whatever the offset. For
        /// example, len 40 gives two records, at addresses 0 and 16, and the last 8 bytes are not
        /// stored.
        /// </summary>
        private HexFile(byte[] src, int offset, int len)
        {
            hex = new HexData(len / 16);
            for (int i = 0; i < len / 16; i++)
            {
                hex.setData(src, offset + i * 16, i, 16, i * 16);
            }
        }

        public static HexFile makeFromBunary(byte[] src, int offset, int len)
        {
            return new HexFile(src, offset, len);
        }

        public static HexFile makeFromHexFile(string filename)
        {
            return new HexFile(filename);
        }

        /// <summary>
        /// Bytes before each ':' are skipped, which covers CR/LF between records. Reaching end of
        /// file before a type-1 record throws. A record longer than 16 bytes, or more than 1024
        /// data records, makes an index exception; it is caught below, and the file is closed and
        /// the exception rethrown.
        /// </summary>
        private HexFile(string filename)
        {
            FileStream file = File.OpenRead(filename);

            int blk_len = 0;
            int addr = 0;
            int frame_type = 0;

            byte[] buff = new byte[16];
            byte crc_calc = 0;
            byte crc_read = 0;


            hex = new HexData(1024);
            int len = 0;

            try
            {
                while (true)
                {
                    int ch = file.ReadByte();
                    if (ch == -1)
                    {
                        file.Close();
                        throw new Exception("unexpected end of hex file");
                    }
                    if (ch != ':') continue;

                    // The checksum is zero minus every byte of the record, modulo 256. For
                    // ":00000001FF", 0 - 0 - 0 - 0 - 1 gives 0xFF, which matches.
                    crc_calc = 0;
                    blk_len = DataTool.readHexByte(file);
                    addr = DataTool.readHexByte(file) << 8;
                    addr |= DataTool.readHexByte(file);
                    frame_type = DataTool.readHexByte(file);

                    crc_calc -= (byte)blk_len;
                    crc_calc -= (byte)(addr >> 8);
                    crc_calc -= (byte)(addr & 0xff);
                    crc_calc -= (byte)frame_type;

                    for (int i = 0; i < blk_len; i++)
                    {
                        buff[i] = (byte)DataTool.readHexByte(file);
                        crc_calc -= buff[i];
                    }

                    crc_read = (byte)DataTool.readHexByte(file);
                    if (crc_calc != crc_read) throw new Exception("bad hex crc: calc = " + crc_calc + ", read = " + crc_read);

                    // Type 1 ends the file. Other non-zero types are skipped, so only the 16-bit
                    // record addresses are kept.
                    if (frame_type == 1) break;
                    if (frame_type != 0) continue;
                    hex.setData(buff, len++, blk_len, addr);
                }
            }
            catch (Exception)
            {
                file.Close();
                throw;
            }

            // Trims the 1024-slot table down to the records actually read.
            hex = new HexData(hex, 0, len);
            file.Close();
        }

        public HexData Data
        {
            get
            {
                return hex;
            }
        }

        /// <summary>
        /// The buffer is sized to the highest start address plus 16, so a record at that address
        /// can hold at most 16 bytes. For records at 0, 16 and 32, the buffer is 48 bytes. Gaps
        /// stay zero.
        /// </summary>
        public byte[] toBinary()
        {
            int len = 0;
            foreach (int i in hex.address)
            {
                if (len < i) len = i;
            }

            byte[] data = new byte[len + 0x10];


            for (int i = 0; i < hex.address.Length; i++)
            {
                Array.Copy(hex.bin[i], 0, data, hex.address[i], hex.bin[i].Length);
            }

            return data;
        }

        /// <summary>
        /// Writes each record as type 00 with the same two's-complement checksum as the parser,
        /// then the end record. Each char becomes one byte, and all of them are ASCII.
        /// </summary>
        public byte[] toHex()
        {
            string fdata = "";

            for (int i = 0; i < hex.address.Length; i++)
            {
                fdata += ":";
                fdata += DataTool.byteToHex(hex.bin[i].Length);
                fdata += DataTool.byteToHex(hex.address[i] >> 8);
                fdata += DataTool.byteToHex(hex.address[i] >> 0);
                fdata += DataTool.byteToHex(0);
                foreach (int ch in hex.bin[i])
                {
                    fdata += DataTool.byteToHex(ch);
                }

                int crc = 0;
                crc -= hex.bin[i].Length + (hex.address[i] >> 8) + (hex.address[i] & 0x00ff);
                foreach (byte ch in hex.bin[i])
                {
                    crc -= ch;
                }
                fdata += DataTool.byteToHex(crc);
                fdata += "\r\n";
            }

            fdata += ":00000001FF\r\n";

            byte[] bdata = new byte[fdata.Length];

            int k = 0;
            foreach (char ch in fdata)
            {
                bdata[k++] = (byte)ch;
            }

            return bdata;
        }

        /// <summary>
        /// A struct whose fields are array references, so copies share the same arrays and setData
        /// on a copy changes the original.
        /// </summary>
        public struct HexData
        {
            public byte[][] bin;
            public int[] address;

            public HexData(int len)
            {
                bin = new byte[len][];
                address = new int[len];
            }
            /// <summary>
            /// Copies references to the inner arrays, not the bytes themselves.
            /// </summary>
            public HexData(HexData hex, int offset, int len)
            {
                bin = new byte[len][];
                address = new int[len];

                for (int i = 0; i < len; i++)
                {
                    bin[i] = hex.bin[i + offset];
                    address[i] = hex.address[i + offset];
                }
            }

            public void setData(byte[] src, int idx, int len, int addr)
            {
                setData(src, 0, idx, len, addr);
            }

            /// <summary>
            /// Stores a fresh copy of len bytes from src at offset, so later changes to src, such
            /// as the parser's reused buffer, do not affect the record.
            /// </summary>
            public void setData(byte[] src, int offset, int idx, int len, int addr)
            {
                bin[idx] = new byte[len];
                Array.Copy(src, offset, bin[idx], 0, len);
                address[idx] = addr;
            }
        }
    }
}
