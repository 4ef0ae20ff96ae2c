/*
 * Holds up to 32 Roms in a fixed array, with the rom_num live entries packed at the front. addRom
 * appends, except that a loader goes first. removeRom shifts later entries down. GetRomset returns
 * a new array of the live entries.
 */
using System;

namespace sega_fusion {
	class Romset {

		/// <summary>
		/// One bank is 0x40000 bytes; the pack table counts sizes in banks.
		/// </summary>
		public const int BANK_LEN = 0x40000;
		public const int BANK_NUM = 32;

		private Rom[] romset = null;
		private int rom_num = 0;

		public Romset()
		{
			romset = new Rom[BANK_NUM];
		}

		public void addRom(Rom rom) {
			if (rom_num == BANK_NUM)
			{
				throw new Exception();
			}
			if (rom.IsLoader)
			{
				// rom_num is below 32 here, so romset[rom_num] is in range.
				for (int i = rom_num; i > 0; i--)
				{
					romset[i] = romset[i - 1];
				}
				romset[0] = rom;
				rom_num++;
				return;
			}
			romset[rom_num++] = rom;
		}

		public void removeRom(int idx)
		{
			// An index at or past rom_num hits a null slot and throws.
			if ((rom_num == 0) || idx >= BANK_NUM)
			{
				throw new Exception();
			}
			if (romset[idx] == null)
			{
				throw new Exception();
			}
			romset[idx] = null;
			for (int i = idx; i < rom_num - 1; i++)
			{
				romset[i] = romset[i + 1];
			}
			romset[rom_num - 1] = null;
			rom_num--;
		}

		/// <summary>
		/// Removes the first reference match; with no match it does nothing.
		/// </summary>
		public void removeRom(Rom rom)
		{
			for (int i = 0; i < rom_num; i++)
			{
				if (romset[i].Equals(rom))
				{
					removeRom(i);
					return;
				}
			}
		}

		public int RomsetBinLen
		{
			get
			{
				int sum = 0;

				for (int i = 0; i < rom_num; i++)
				{
					sum += romset[i].Binary.Length;
				}
				return sum;
			}
		}

		public Rom[] GetRomset
		{
			get
			{
				Rom[] r = new Rom[rom_num];
				for (int i = 0; i < rom_num; i++)
				{
					r[i] = romset[i];
				}
				return r;
			}
		}
	}
}
