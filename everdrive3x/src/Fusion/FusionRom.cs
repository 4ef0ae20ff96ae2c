/*
 * Loads one ROM image for the multi-ROM pack, from the first usable zip entry or else from the raw
 * file. loadSegaRom turns an interleaved SMD dump into plain byte order when its header says so,
 * and it can stamp a region byte. loadRom pads the result to a bank length times a power of two.
 * The display name comes from 48 header bytes at 0x150, and FusionApp reads Binary, Idx and the
 * 32-byte form of the name.
 */
using System;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace everdrive3x.Fusion
{
    public class RomFormatException : Exception
    {
        public RomFormatException(string mess)
            : base(mess)
        {
        }
    }

    public class FusionRom
    {
        public const int PLATFROM_SEGA = 1;

        private bool is_loader = false;
        private string rom_name;
        private byte[] rom_binary;
        private string file_name = "no name";
        private int idx;
        private string rom_region = "default";

        public FusionRom(string filename, string region)
        {
            is_loader = false;

            // loadFromZip must run first because only it stores the region that loadSegaRom reads.
            // A non-zip file leaves rom_binary null, and so does a zip with no entry that loads;
            // in both cases the file itself is then read as a raw image.
            try
            {
                loadFromZip(filename, region);
                if (rom_binary == null)
                {
                    loadFromFile(filename, region);
                }
                rom_name = getNameFromHeader();
            }
            catch (RomFormatException ex)
            {
                // Only format errors are rewrapped with this prefix; I/O and other exceptions pass
                // through unchanged.
                throw new Exception("can not load rom: " + ex.Message);
            }
        }

        private void loadFromFile(string filename, string region)
        {
            byte[] file_src = null;

            FileStream rom_file = new FileStream(filename, FileMode.Open, FileAccess.Read);

            // 4 * 1024 * 1024 * 8 bytes is 32 MiB.
            if (rom_file.Length > 4 * 1024 * 1024 * 8)
            {
                rom_file.Close();
                throw new RomFormatException("file to big");
            }
            file_src = new byte[rom_file.Length];
            rom_file.Read(file_src, 0, file_src.Length);
            rom_file.Close();

            this.rom_binary = loadRom(file_src);
            file_name = filename;
            rom_file.Close();
        }

        private void loadFromZip(string filename, string region)
        {
            rom_region = region;
            FileStream file_steam = File.OpenRead(filename);
            byte[] file_src = null;
            ZipInputStream rom_zip_file = new ZipInputStream(file_steam);
            ZipEntry entry = null;

            // Looks at no more than the first 10 entries. A stream that is not a zip ends the loop
            // at the first GetNextEntry failure or null entry.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    entry = rom_zip_file.GetNextEntry();
                }
                catch (Exception)
                {
                    break;
                }

                if (entry == null) break;

                try
                {
                    // This is a case-sensitive substring test on the entry text, so a name with
                    // ".bin" anywhere in it passes.
                    if (!entry.ToString().Contains(".bin") &&
                        !entry.ToString().Contains(".smd") &&
                        !entry.ToString().Contains(".gen") &&
                        !entry.ToString().Contains(".smc") &&
                        !entry.ToString().Contains(".v64") &&
                        !entry.ToString().Contains(".z64") &&
                        !entry.ToString().Contains(".rom"))
                    {
                        continue;
                    }

                    if (rom_zip_file.Length > 4 * 1024 * 1024 * 8)
                    {
                        continue;
                    }

                    file_src = new byte[rom_zip_file.Length];
                    rom_zip_file.Read(file_src, 0, file_src.Length);
                    this.rom_binary = loadRom(file_src);
                }
                catch (RomFormatException)
                {
                    // An entry that fails the format checks moves on to the next entry. Any other
                    // error closes both streams and rethrows.
                    continue;
                }
                catch (Exception)
                {
                    rom_zip_file.Close();
                    file_steam.Close();
                    throw;
                }

                // Reached only after an entry has loaded, so the first such entry wins.
                this.file_name = entry.ToString();
                break;
            }

            rom_zip_file.Close();
            file_steam.Close();
        }

        /// <summary>
        /// The result is always BANK_LEN times a power of two. Short images are zero-padded to one
        /// bank; others are kept as they are or zero-padded up.
        /// </summary>
        private byte[] loadRom(byte[] res)
        {
            byte[] src = loadSegaRom(res);
            byte[] result;

            if (src.Length < FusionRomset.BANK_LEN)
            {
                result = new byte[FusionRomset.BANK_LEN];

                Array.Copy(src, 0, result, 0, src.Length);
                return result;
            }

            int size = src.Length;

            // Halving lands exactly on 256 KiB only when the length is 256 KiB times a power of
            // two. An odd length stops it, so 512 KiB + 1 is padded to 1 MiB.
            for (; size > FusionRomset.BANK_LEN && size != FusionRomset.BANK_LEN && size % 2 == 0; size >>= 1) { }

            // Doubles from one bank until the data fits. With the 256 KiB of the comment above,
            // 768 KiB halves to 384 and then 192 KiB and misses, so it is padded to 1 MiB.
            if (size != FusionRomset.BANK_LEN)
            {
                size = FusionRomset.BANK_LEN;

                for (; size < src.Length; size <<= 1) { }

                byte[] tmp = new byte[size];
                Array.Copy(src, 0, tmp, 0, src.Length);

                return tmp;
            }
            return src;
        }

        private byte[] loadSegaRom(byte[] rom_src)
        {
            // Anything under 16 KiB is rejected before the SMD checks read bytes 0 and 1.
            if (rom_src.Length < 16 * 1024)
            {
                throw new RomFormatException("file size to small");
            }
            byte[] res = null;

            const int MODE_NOTHING = 0;
            const int MODE_GENESIS = 1;

            int mode = MODE_NOTHING;

            // Counts whole 16 KiB blocks after a 512-byte header; in SMD mode a trailing partial
            // block is dropped.
            long rom_size = (rom_src.Length - (512)) / (16 * 1024);

            int smd_blocks = rom_src[0] & 0xff;
            int smd_type = rom_src[1] & 0xff;

            int idx_a = 0;
            int idx_b = 0;
            byte[] tmp = new byte[16 * 1024];
            byte[] cur = new byte[16 * 1024];
            int count = 0;

            // The data is SMD when byte 0 equals that block count and byte 1 is 3; otherwise it is
            // used as it is.
            if ((smd_blocks == rom_size) && (smd_type == 0x03))
            {
                mode = MODE_GENESIS;
            }

            if (mode == MODE_NOTHING)
            {
                res = rom_src;
            }
            else if (mode == MODE_GENESIS)
            {
                res = new byte[rom_size * 16 * 1024];

                for (int i = 0; i < rom_size; i++)
                {
                    idx_a = 0;
                    idx_b = 1;
                    Array.Copy(rom_src, 16 * 1024 * i + 512, cur, 0, 16 * 1024);

                    // Each block's first 8 KiB fill the odd bytes and its second 8 KiB the even
                    // bytes: block byte 0 goes to tmp[1], byte 8192 to tmp[0], and byte 1 to
                    // tmp[3].
                    for (int j = 0; j < 16 * 1024; j++)
                    {
                        if (j < 8192)
                        {
                            tmp[idx_b] = cur[j];
                            idx_b += 2;
                        }
                        else
                        {
                            tmp[idx_a] = cur[j];
                            idx_a += 2;
                        }
                    }

                    Array.Copy(tmp, 0, res, count, tmp.Length);
                    count += tmp.Length;
                }

            }
            else
            {
                throw new RomFormatException("unknown rom format");
            }

            // Writes the region's first character at 0x1f0 and spaces at 0x1f1 to 0x1f3. An empty
            // region string throws at tmp_region[0].
            if (!rom_region.Equals("default"))
            {
                char[] tmp_region = rom_region.ToCharArray();
                res[0x1f0] = (byte)tmp_region[0];
                res[0x1f1] = 0x20;
                res[0x1f2] = 0x20;
                res[0x1f3] = 0x20;
            }

            return res;
        }

        public byte[] Binary
        {
            get
            {
                return rom_binary;
            }
        }

        public string Name
        {
            get
            {
                return rom_name;
            }
            // 28 characters plus "..." makes 31, which fits the 31 name bytes that getByteName can
            // store.
            set
            {
                rom_name = value.Trim();

                if (rom_name.Length >= FusionApp.MAX_NAME_LEN)
                {
                    rom_name = rom_name.Substring(0, 28);
                    rom_name += "...";
                }
            }
        }

        public override string ToString()
        {
            return rom_name;
        }

        public bool IsLoader
        {
            get
            {
                return is_loader;
            }
            set
            {
                is_loader = value;
            }
        }

        /// <summary>
        /// Copies at most len - 1 ASCII bytes, so the last byte stays zero. ASCIIEncoding turns
        /// non-ASCII characters into '?'.
        /// </summary>
        public byte[] getByteName(int len)
        {
            byte[] res = new byte[len];

            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
            byte[] str_byte = ascii.GetBytes(rom_name);

            for(int i=0;i<len-1 && i<str_byte.Length;i++)
            {
                res[i] = str_byte[i];
            }

            return res;
        }

        /// <summary>
        /// FusionApp.sortRoms sets this to the ROM's position in the romset, and the value places
        /// its entry in the header table.
        /// </summary>
        public int Idx
        {
            set
            {
                idx = value;
            }
            get
            {
                return idx;
            }
        }
        
        /// <summary>
        /// Reads the 48 bytes at 0x150 of the processed binary, one char per byte. The 16 KiB
        /// minimum keeps that range in bounds.
        /// </summary>
        private string getNameFromHeader()
        {
            char[] tmp = new char[48];

            for (int i = 0; i < 48; i++)
            {
                tmp[i] = (char)rom_binary[0x150 + i];
            }

            string tmp_str = new string(tmp);
            tmp_str = tmp_str.Trim();
            
            if (tmp_str.Length >= FusionApp.MAX_NAME_LEN)
            {
                tmp_str = tmp_str.Substring(0, 28);
                tmp_str += "...";
            }

            return tmp_str;
        }
    }
}
