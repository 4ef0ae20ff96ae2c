/*
 * Turns a Romset into a 64-byte bank table and one joined image. ROMs are sorted largest first and
 * laid back to back. The table gives each ROM's start bank and bank count at its original list
 * position. sortRoms must run before getHeader because it sets each Rom.Idx. The loader's image
 * gets the other ROMs' names patched in before the copy.
 */
using System;

namespace sega_fusion {
	class Fusion {

		const int MAX_NAME_LEN = 32;

		public Fusion(Romset romset)
		{
			rom_data = new byte[romset.RomsetBinLen];
			
			Rom[] unsorted_romset = romset.GetRomset;
			// Both arrays hold the same Rom objects, so Idx and Binary edits show through either
			// one.
			Rom[] sorted_romset = sortRoms(unsorted_romset);
			byte[][] name_list = getNameList(unsorted_romset);

			header = getHeader(sorted_romset);

			for (int i = 0; i < unsorted_romset.Length; i++)
			{
				if (unsorted_romset[i].IsLoader)
				{
					// Entry 0 is skipped because the loader sits at position 0. Entry 1's name
					// goes to 0x10000 and entry 2's to 0x10020.
					for (int j = 0; j < name_list.Length - 1; j++) {
						Array.Copy(
							name_list[j + 1], 
							0, 
							unsorted_romset[i].Binary,
							0x10000 + j * MAX_NAME_LEN,
							MAX_NAME_LEN);
					}
					break;
				}
			}


			int count = 0;
			for (int i = 0; i < unsorted_romset.Length; i++) {
				Array.Copy(sorted_romset[i].Binary, 0, rom_data, count, sorted_romset[i].Binary.Length);
				count += sorted_romset[i].Binary.Length;
			}
		}


		/// <summary>
		/// Gnome sort, descending by length. The strict &gt; keeps equal sizes in list order.
		/// Lengths 0x40000, 0x100000, 0x80000 become 0x100000, 0x80000, 0x40000.
		/// </summary>
		private Rom[] sortRoms(Rom[] src) 
		{
			int len = src.Length;
			Rom[] dst = new Rom[len];
			Rom tmp;
			for (int i = 0; i < len; i++) 
			{
				dst[i] = src[i];
				dst[i].Idx = i;
			}

			int c = 1;

			while (c < len) 
			{
				if (dst[c].Binary.Length > dst[c - 1].Binary.Length) 
				{
					tmp = dst[c];
					dst[c] = dst[c - 1];
					dst[c - 1] = tmp;
					c--;
					if (c < 1) c = 1;
				} 
				else 
				{
					c++;
				}
			}
			return dst;
		}

		/// <summary>
		/// Bytes 0-31 hold start banks and bytes 32-63 hold counts. For that example the starts are
		/// 0, 4 and 6, so header[0]=6 and header[32]=1.
		/// </summary>
		private byte[] getHeader(Rom[] list)
		{
			byte[] tmp = new byte[64];
			byte[] header = new byte[64];

			int idx = 0;
			for (int i = 0; i < list.Length; i++)
			{
				tmp[i] = (byte)idx;
				tmp[i + MAX_NAME_LEN] = (byte)(list[i].Binary.Length / Romset.BANK_LEN);
				idx += list[i].Binary.Length / Romset.BANK_LEN;
			}

			for (int i = 0; i < list.Length; i++)
			{
				header[list[i].Idx] = tmp[i];
				header[list[i].Idx + MAX_NAME_LEN] = tmp[i + MAX_NAME_LEN];
			}



			return header;
		}

		private byte[][] getNameList(Rom[] list)
		{
			byte[][] name_list = new byte[list.Length][];
			for (int i = 0; i < list.Length; i++)
			{
				name_list[i] = list[i].getByteName(MAX_NAME_LEN);
			}
			return name_list;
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
		

		private byte[] header;
		private byte[] rom_data;
	}
}
