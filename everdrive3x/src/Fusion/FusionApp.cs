/*
 * Builds a multi-ROM image and its 64-byte bank table from a romset. The constructor orders the
 * ROMs largest first and stores each one's original position in Idx. It writes the name list into
 * the loader ROM and joins the binaries in sorted order. getHeader then uses Idx to put each table
 * entry back at the ROM's original position.
 */
using System;

namespace everdrive3x.Fusion
{
    class FusionApp
    {
        public const int MAX_NAME_LEN = 32;
        
        private byte[] header;
        private byte[] rom_data;

        /// <summary>
        /// rom_data is sized from RomsetBinLen up front; the Array.Copy at the end throws if the
        /// binaries add up to more than that.
        /// </summary>
        public FusionApp(FusionRomset romset)
        {
            rom_data = new byte[romset.RomsetBinLen];
            FusionRom[] rom_list = romset.GetRomset;
            FusionRom[] sorted_list = sortRoms(rom_list);
            byte[][] name_list = getNameList(rom_list);
            header = getHeader(sorted_list);

            int i, j;

            for (i = 0; i < rom_list.Length; i++)
            {
                if (rom_list[i].IsLoader)
                {
                    // Copies the 32-byte names of the ROMs at original positions 1 onward into the
                    // first loader found, name j+1 at 0x10000 + j*32; the name at position 0 is
                    // not written. This changes the loader ROM's own Binary array.
                    for (j = 0; j < name_list.Length - 1; j++)
                    {
                        Array.Copy(name_list[j+1], 0, rom_list[i].Binary, 0x10000 + j * MAX_NAME_LEN, MAX_NAME_LEN);
                    }
                    break;
                }
            }
            
            int count = 0;
            // Every size is a bank length times a power of two (see FusionRom.loadRom), so
            // largest-first order leaves each ROM at an offset that is a multiple of its own size.
            for (int g = 0; g < rom_list.Length; g++)
            {
                Array.Copy(sorted_list[g].Binary, 0, rom_data, count, sorted_list[g].Binary.Length);
                count += sorted_list[g].Binary.Length;
            }
        }

        /// <summary>
        /// Gnome sort into descending Binary.Length on a new array that holds the same FusionRom
        /// objects. Only a strictly larger length swaps, so equal sizes keep their original order.
        /// Idx is written on the shared objects.
        /// </summary>
        private FusionRom[] sortRoms(FusionRom[] src)
        {
            int len = src.Length;
            FusionRom[] res = new FusionRom[len];

            int i;
            for (i = 0; i < len; i++)
            {
                res[i] = src[i];
                res[i].Idx = i;
            }

            i = 1;
            FusionRom tmp;
            while (i < len)
            {
                if (res[i].Binary.Length > res[i - 1].Binary.Length)
                {
                    tmp = res[i];
                    res[i] = res[i - 1];
                    res[i - 1] = tmp;
                    i--;
                    if (i < 1)
                    {
                        i = 1;
                    }
                }
                else
                {
                    i++;
                }
            }

            return res;
        }

        /// <summary>
        /// Example in banks: original A=1, B=4, C=2 sorts to B,C,A with starts 0,4,6, so
        /// header[0..2] is 6,0,4 and header[32..34] is 1,4,2. More than 32 ROMs makes arr_start[i +
        /// 32] pass index 63 and throw.
        /// </summary>
        private byte[] getHeader(FusionRom[] list)
        {
            byte[] arr_start = new byte[64];

            byte[] header = new byte[64];
            int idx = 0;
            int i;
            
            for (i = 0; i < list.Length; i++)
            {
                arr_start[i] = (byte)idx;
                arr_start[i + MAX_NAME_LEN] = (byte)(list[i].Binary.Length / FusionRomset.BANK_LEN);
                idx += (list[i].Binary.Length / FusionRomset.BANK_LEN );
            }

            for (i = 0; i < list.Length; i++)
            {
                header[list[i].Idx] = arr_start[i];
                header[list[i].Idx + MAX_NAME_LEN] = arr_start[i+MAX_NAME_LEN];
            }

            return header;
        }

        /// <summary>
        /// Names stay in original romset order; each is 32 bytes with at least one trailing zero.
        /// </summary>
        private byte[][] getNameList(FusionRom[] list)
        {
            byte[][] arr_name = new byte[list.Length][];

            for (int i = 0; i < list.Length; i++)
            {
                arr_name[i] = list[i].getByteName(MAX_NAME_LEN);
            }

            return arr_name;
        }

        public byte[] Header
        {
            get
            {
                return header;
            }
        }

        public byte[] RomData
        {
            get
            {
                return rom_data;
            }
        }
    }
}
