/*
 * Recognises a Sega Master System image by its "TMR SEGA" text and wraps it as a RomInterface.
 * getRomType checks for the text with and without a 512-byte leading header and leaves the header
 * length in a static field. The constructor uses that field to copy the image, padded to a
 * multiple of 256 bytes.
 */
using System;
using everdrive3x.Hardware;

namespace everdrive3x.Rom
{
    class SmsRom : RomInterface
    {
        public const string ROM_TYPE_SMS = "SMS";
        private const byte SELECT_MODE_RESET = 1;
        private const byte SELECT_MODE_LOADER = 2;
        private const byte SELECT_MODE_NO = 0xff;
        private byte[] bin_data = null;
        private byte[] config = null;
        private string rom_type = null;
        private string rom_name = null;
        private int declarated_size = 0;
        private string platform = null;
        /// <summary>
        /// Static and written by getRomType, so the constructor must call getRomType right before
        /// loadSms. A call from any other instance in between changes it.
        /// </summary>
        private static int header_len;

        public SmsRom(byte[] src, int offset, int len)
        {
            rom_type = getRomType(src, offset, len);
            if (rom_type == null)
            {
                throw new Exception("non SMS rom format");
            }

            // Copies src from header_len to its end; the offset and len arguments are not used
            // here.
            loadSms(src, header_len, src.Length - header_len);
        }

        private void loadSms(byte[] src, int offset, int len)
        {
            // There are no config bytes, so Prog writes no EEPROM entries for this ROM.
            config = new byte[0];

            // A length that is not a multiple of 256 is zero-padded up to the next one. Example:
            // 1000 bytes gives a 1024-byte buffer.
            if (len % 256 != 0)
            {
                bin_data = new byte[len + 256 - len % 256];
            }
            else
            {
                bin_data = new byte[len];
            }

            Array.Copy(src, offset, this.bin_data, 0, len);
            rom_name = "?";

            declarated_size = bin_data.Length;
            // Clears bit 0. The buffer length is a multiple of 256 and already even, so the value
            // does not change.
            declarated_size = declarated_size & ~1;

            platform = PlatformList.NAME_SMS;
        }

        public static string getRomType(byte[] src, int offset, int len)
        {
            header_len = 0;
            try
            {
                bool state = true;
                char[] check_str = "TMR SEGA".ToCharArray();

                for (int i = 0; i < check_str.Length; i++)
                {
                    // The signature is at 32768 - 16 = 32752 for a bare image, or at 33264 when a
                    // 512-byte header comes first.
                    if (check_str[i] != src[32768 + i - 16])
                    {
                        state = false;
                        break;
                    }
                }

                if (state)
                {
                    return ROM_TYPE_SMS;
                }

                state = true;
                for (int j = 0; j < check_str.Length; j++)
                {
                    if (check_str[j] != src[32768 + j - 16 + 512])
                    {
                        state = false;
                        break;
                    }
                }

                // Set to 512 even when this second check fails; in that case null is returned and
                // the constructor throws.
                header_len = 512;

                if (state)
                {
                    return ROM_TYPE_SMS;
                }
            }
            catch (Exception) { };

            // Reached when neither offset matches, or when a buffer too short for those offsets
            // throws and is caught above.
            return null;
        }

        public byte[] BinData
        {
            get
            {
                return bin_data;
            }
        }

        public byte[] Config
        {
            get
            {
                return config;
            }
        }

        public string Name
        {
            get
            {
                return rom_name;
            }
        }

        public string Platform
        {
            get
            {
                return platform;
            }
        }

        public string RomType
        {
            get
            {
                return rom_type;
            }
        }

        public int DeclaratedSize
        {
            get
            {
                return declarated_size;
            }
        }

        public string Region
        {
            get
            {
                // The region is read from byte 0x3e as one character. The setter discards its
                // value, so the region set in Prog.start does not change an SMS image.
                return "" + (char) bin_data[0x3e];
            }
            set
            {
            }
        }
    }
}
