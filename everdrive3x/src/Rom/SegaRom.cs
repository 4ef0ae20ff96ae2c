/*
 * Turns a Sega file image into a plain binary plus config bytes. The constructor asks getRomType
 * for the format and hands off to one loader. Fusion packs carry their own config block, SMD
 * images are de-interleaved into binary order, and BIN images are copied as they are. Unrecognised
 * data is kept raw with "unknown" labels instead of failing. Every loader sets bin_data, config,
 * rom_name, platform and declarated_size.
 */
using System;
using everdrive3x.Misc;
using everdrive3x.Hardware;

namespace everdrive3x.Rom
{
    class SegaRom : RomInterface
    {
        public const String ROM_TYPE_BIN = "BIN";
        public const String ROM_TYPE_SMD = "SMD";
        public const String ROM_TYPE_FUS = "FUS";

        /// <summary>
        /// Fusion packs bring their own config bytes, and SMD and BIN images get the single value
        /// SELECT_MODE_NO.
        /// </summary>
        const byte SELECT_MODE_RESET = 1;
        const byte SELECT_MODE_LOADER = 2;
        const byte SELECT_MODE_NO = 0xFF;

        byte[] bin_data;
        byte[] config;
        String rom_type;
        String rom_name;
        int declarated_size;
        String platform;

        public SegaRom(byte[] src, int offset, int len)
        {
            rom_type = getRomType(src, offset, len);

            if (rom_type == null)
            {
                loadUnknown(src, offset, len);
                return;
            }

            if (rom_type.Equals(ROM_TYPE_FUS))
            {
                loadFusion(src, offset, len);
                return;
            }

            if (rom_type.Equals(ROM_TYPE_SMD))
            {
                loadSmd(src, offset, len);
                return;
            }

            if (rom_type.Equals(ROM_TYPE_BIN))
            {
                loadBin(src, offset, len);
                return;
            }

            throw new Exception("non sega rom format: " + rom_type);
        }

        void loadFusion(byte[] src, int offset, int len)
        {
            // After the tag comes one length byte, that many config bytes, then the binary to the
            // end. With len 1000 and a length byte of 3, config is 3 bytes and bin_data is 1000 -
            // 3 - 1 - 5 = 991 bytes.
            offset += "MDFUS".Length;
            int conf_len = (src[offset++] & 0xFF);
            config = new byte[conf_len];
            Array.Copy(src, offset, config, 0, conf_len);
            offset += conf_len;
            bin_data = new byte[len - conf_len - 1 - "MDFUS".Length];
            Array.Copy(src, offset, bin_data, 0, bin_data.Length);

            // There is no header here to take a name from, so a fixed name and the full binary
            // length are used.
            rom_name = "GAME PACK";
            declarated_size = bin_data.Length;
            platform = PlatformList.NAME_SEGA;
        }

        void loadSmd(byte[] src, int offset, int len)
        {
            // The 512-byte header is skipped, and any partial block at the end is dropped. In each
            // 16 KB block the first 8 KB become the odd bytes and the last 8 KB the even ones, so
            // page_r[0] goes to page[1] and page_r[8192] to page[0].
            int pages = (len - 512) / 16384;
            int idx0 = 0;
            int idx1 = 0;
            byte[] page = new byte[16384];
            byte[] page_r = new byte[16384];
            bin_data = new byte[pages * 16384];
            config = new byte[1];
            config[0] = SELECT_MODE_NO;
            int write_idx = 0;

            for (int p = 0; p < pages; p++)
            {
                idx0 = 0;
                idx1 = 1;

                Array.Copy(src, 16384 * p + 512 + offset, page_r, 0, 16384);

                for (int i = 0; i < 16384; i++)
                {
                    if (i < 8192)
                    {
                        page[idx1] = page_r[i];
                        idx1 += 2;
                        continue;
                    }
                    page[idx0] = page_r[i];
                    idx0 += 2;
                }

                Array.Copy(page, 0, bin_data, write_idx, page.Length);
                write_idx += page.Length;
            }
            rom_name = DataTool.getHeaderString(bin_data, 0x150, 48);
            // The big-endian value at 0x1A4 is the last ROM address. Adding one and clearing bit 0
            // gives an even size: 0x0FFFFF gives 0x100000, and 0x100000 gives 0x100000 too.
            declarated_size = (getInt(bin_data, 0x1A4) + 1);
            declarated_size &= ~0x1;
            platform = PlatformList.NAME_SEGA;
        }

        void loadBin(byte[] src, int offset, int len)
        {
            config = new byte[1];
            config[0] = SELECT_MODE_NO;

            bin_data = new byte[len];
            Array.Copy(src, offset, bin_data, 0, len);
            rom_name = DataTool.getHeaderString(bin_data, 0x150, 48);
            declarated_size = (getInt(bin_data, 0x1A4) + 1);
            declarated_size &= ~0x1;
            platform = PlatformList.NAME_SEGA;
        }

        void loadUnknown(byte[] src, int offset, int len)
        {
            // Empty, unlike the one-byte config of SMD and BIN images.
            config = new byte[0];

            bin_data = new byte[len];
            Array.Copy(src, offset, bin_data, 0, len);
            rom_type = "unknown";
            declarated_size = 0;
            platform = "unknown";
            rom_name = "unknown";
        }

        int getInt(byte[] src, int offset)
        {
            int ret = (src[offset++] & 0xFF) << 24;
            ret |= (src[offset++] & 0xFF) << 16;
            ret |= (src[offset++] & 0xFF) << 8;
            ret |= (src[offset++] & 0xFF);
            return ret;
        }

        public static String getRomType(byte[] src, int offset, int len)
        {
            try
            {
                // The tests run in order: the MDFUS tag, then an SMD header, then "SEGA" in the 16
                // bytes at 0x100. An SMD header needs its first byte to equal the block count and
                // its second byte to be 3, so a 512 + 64 × 16384 byte file must start 64, 3. Data
                // too short for a test throws, which ends up as null.
                if (src[offset + 0] == 'M' && src[offset + 1] == 'D' && src[offset + 2] == 'F' && src[offset + 3] == 'U' && src[offset + 4] == 'S')
                {
                    return ROM_TYPE_FUS;
                }

                if (((len - 512) / 16384) == src[offset] && src[offset + 1] == 3)
                {
                    return ROM_TYPE_SMD;
                }

                if (DataTool.getHeaderString(src, offset + 0x100, 16).Contains("SEGA"))
                {
                    return ROM_TYPE_BIN;
                }
            }
            catch (Exception)
            {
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

        /// <summary>
        /// The four bytes at 0x1F0 to 0x1F3 as text. Setting "default" leaves them unchanged. Any
        /// other value writes its first character followed by three spaces into bin_data itself.
        /// </summary>
        public String Region
        {
            get { return "" + (char)bin_data[0x1F0] + (char)bin_data[0x1F1] + (char)bin_data[0x1F2] + (char)bin_data[0x1F3]; }
            set 
            {
                if (!value.Equals("default"))
                {
                    char[] chars = value.ToCharArray();
                    bin_data[0x1F0] = (byte)chars[0];
                    bin_data[0x1F1] = (byte)' ';
                    bin_data[0x1F2] = (byte)' ';
                    bin_data[0x1F3] = (byte)' ';
                } 
            }
        }
    }
}
