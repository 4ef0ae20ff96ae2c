/*
 * Holds up to 32 FusionRom entries in a fixed array, kept packed from index 0 with rom_num as the
 * count. An added loader goes into slot 0 and the others shift up; any other rom is appended.
 * Removal shifts later entries down and clears the last slot. RomsetBinLen sums the binaries of
 * the stored entries, and GetRomset returns a new array trimmed to rom_num.
 */
using System;
using everdrive3x.Hardware;
using everdrive3x.Rom;

namespace everdrive3x.Fusion
{
    class FusionRomset
    {
        public const int BANK_LEN = 256 * 1024;
        public const int BANK_NUM = 32;

        private FusionRom[] romset;
        private int rom_num;

        public FusionRomset()
        {
            romset = new FusionRom[BANK_NUM];
        }

        public void addRom(FusionRom rom)
        {
            // A full set throws a bare Exception with no message.
            if (rom_num == BANK_NUM)
                throw new Exception();

            if (rom.IsLoader)
            {
                // Shifts entries 0..rom_num-1 up one place. Slot rom_num is free, because the full
                // case was rejected above.
                for (int i = rom_num; i > 0; i--)
                    romset[i] = romset[i - 1];

                romset[0] = rom;
                rom_num++;
            }
            else
                romset[rom_num++] = rom;
        }//add

        /// <summary>
        /// An index at or beyond rom_num but under BANK_NUM finds a null slot and throws. For
        /// example, with rom_num 3 and idx 0, slots 1 and 2 move to 0 and 1, and slot 2 is cleared.
        /// </summary>
        public void removeRom(int idx)
        {
            if ((rom_num == 0) || (idx >= BANK_NUM))
                throw new Exception();

            if (romset[idx] == null)
                throw new Exception();

            romset[idx] = null;

            for (int i = idx; i < rom_num - 1; i++)
                romset[i] = romset[i + 1];//for

            romset[rom_num - 1] = null;
            rom_num--;
        }//remove

        /// <summary>
        /// Compares entries with Equals and removes only the first match. If nothing matches,
        /// nothing happens.
        /// </summary>
        public void removeRom(FusionRom rom)
        {
            for (int i = 0; i < rom_num; i++)
                if (romset[i].Equals(rom))
                {
                    removeRom(i);
                    return;
                }
        }//remove

        public int RomsetBinLen
        {
            get 
            {
                int len = 0;
                for (int i = 0; i < rom_num; i++)
                    len += romset[i].Binary.Length;
                return len;
            }
        }

        public FusionRom[] GetRomset
        {
            get 
            {
                FusionRom[] ret = new FusionRom[rom_num];
                for (int i = 0; i < rom_num; i++)
                    ret[i] = romset[i];
                return ret;
            }
        }
    }//class FusionRomset
}//everdrive3x.Fusion
