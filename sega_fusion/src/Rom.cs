/*
 * Loads one ROM image from a zip archive or, failing that, from the plain file. It then converts
 * SMD-interleaved dumps to flat binary and pads the result to a bank-based size. loadFromZip stops
 * at the first entry with a known extension that parses. If no entry sets rom_binary, the
 * constructor reads the file directly. Both paths go through loadRom, which calls loadSegaRom and
 * then pads. Names come from the image's own header bytes.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace sega_fusion
{
	public class RomFormatException : Exception
	{

		public RomFormatException(string mess)
			: base(mess)
		{
		}
	}

	public class Rom
	{
		public const int PLATFROM_SEGA = 1;

		private bool is_loader;

		private byte[] rom_binary = null;
		private string rom_name = "no name";
		private string rom_region = "default";
		private int idx;
		private string rom_type_str = "unknown";

		public Rom(string filename, string region)
		{
			is_loader = false;

			try
			{

				// If the file isn't a zip or has no usable entry, rom_binary stays null and the
				// raw file is read instead.
				loadFromZip(filename, region);
				if (rom_binary == null)
				{
					loadFromFile(filename, region);
				}

			}
			catch (RomFormatException e)
			{
				// Only RomFormatException is wrapped; I/O errors pass out unchanged.
				throw new Exception("can not load rom: " + e.Message);
			}
		}

		private void loadFromFile(string filename, string region)
		{
			byte[] rom_src = null;

			FileStream rom_file = new FileStream(filename, FileMode.Open, FileAccess.Read);
			// Files over 0x2000000 bytes (32 MiB) are refused.
			if (rom_file.Length > 0x2000000)
			{
				rom_file.Close();
				throw new RomFormatException("file to big");
			}

			rom_src = new byte[rom_file.Length];
			rom_file.Read(rom_src, 0, rom_src.Length);
			rom_file.Close();

			rom_binary = loadRom(rom_src);
			rom_name = filename;

			rom_file.Close();
		}

		private void loadFromZip(string filename, string region)
		{
			rom_region = region;

			FileStream file_st = File.OpenRead(filename);

			byte[] rom_src = null;

			ZipInputStream zip_st = new ZipInputStream(file_st);
			ZipEntry zip_ent = null;

			// At most ten entries are examined; a thrown error or a null entry ends the scan.
			for (int i = 0; i < 10; i++)
			{
				try
				{
					zip_ent = zip_st.GetNextEntry();
				}
				catch (Exception)
				{
					break;
				}

				if (zip_ent == null) break;

				try
				{
					// The extension is matched as a substring anywhere in the entry name.
					if (!zip_ent.ToString().Contains(".bin")
						&& !zip_ent.ToString().Contains(".smd")
						&& !zip_ent.ToString().Contains(".gen")
						&& !zip_ent.ToString().Contains(".smc")
						&& !zip_ent.ToString().Contains(".v64")
						&& !zip_ent.ToString().Contains(".z64")
						&& !zip_ent.ToString().Contains(".rom"))
					{
						continue;
					}
					if (zip_st.Length > 0x2000000)
					{
						continue;
					}

					rom_src = new byte[zip_st.Length];
					zip_st.Read(rom_src, 0, rom_src.Length);

					rom_binary = loadRom(rom_src);
				}
				catch (RomFormatException )
				{
					// A parse error moves on to the next entry; any other error closes both
					// streams and rethrows.
					continue;
				}
				catch (Exception)
				{
					zip_st.Close();
					file_st.Close();
					throw;
				}

				rom_name = zip_ent.ToString();

				break;
			}

			zip_st.Close();
			file_st.Close();
		}

		private byte[] loadRom(byte[] res)
		{
			byte[] rom = loadSegaRom(res);

			// loadSegaRom requires at least 0x4000 bytes, so images from 0x4000 up to 0x3FFFF are
			// zero-padded to exactly one bank.
			if (rom.Length < Romset.BANK_LEN)
			{
				byte[] tmp_rom = new byte[Romset.BANK_LEN];
				Array.Copy(rom, 0, tmp_rom, 0, rom.Length);
				return tmp_rom;
			}

			int size = rom.Length;

			// This keeps an image only if its length is a bank times a power of two. 0x100000
			// halves down to 0x40000 and is kept. 0x180000 ends at 0x30000 and is padded to
			// 0x200000. An odd length stops the halving, so 0x80001 is padded to 0x100000.
			while ((size > Romset.BANK_LEN) && (size != Romset.BANK_LEN) && (size % 2 == 0))
			{
				size /= 2;
			}

			if (size != Romset.BANK_LEN)
			{
				size = Romset.BANK_LEN;
				// Doubles from one bank to the first size at or above the length, giving the
				// padded sizes in the comment above.
				while (size < rom.Length)
				{
					size *= 2;
				}

				byte[] tmp_rom = new byte[size];
				Array.Copy(rom, 0, tmp_rom, 0, rom.Length);
				return tmp_rom;
			}


			return rom;
		}

		/// <summary>
		/// SMD is assumed when byte 0 equals the number of whole 16 KiB blocks after a 512-byte
		/// header and byte 1 is 3; anything else is used as raw binary. For a 0x80200-byte file,
		/// len is 32, so byte 0 must be 32. Bytes past the last whole block are dropped.
		/// </summary>
		byte[] loadSegaRom(byte[] rom_src)
		{

			if (rom_src.Length < 0x4000)
			{
				throw new RomFormatException("file size to small");
			}

			byte[] rom = null;

			int SEGA_BINARY_FORMAT = 0;
			int SEGA_SMD_FORMAT = 1;

			int format = SEGA_BINARY_FORMAT;

			int i = 0;
			long len = 0;
			len = (rom_src.Length - 0x200) / 0x4000;

			int smd_blocks = rom_src[0] & 0xFF;
			int smd_type = rom_src[1] & 0xFF;

			int even = 0;
			int odd = 0;

			byte[] tmp1 = new byte[0x4000];
			byte[] tmp2 = new byte[0x4000];
			int count_offset = 0;

			if ((smd_blocks == len && smd_type == 3))
			{
				format = SEGA_SMD_FORMAT;
			}


			if (format == SEGA_BINARY_FORMAT)
			{
				rom_type_str = "SEGA bin";
				rom = rom_src;
			}
			else if (format == SEGA_SMD_FORMAT)
			{
				rom_type_str = "SEGA smd";

				rom = new byte[len * 0x4000];

				// Each block stores the odd bytes in its first half and the even bytes in its
				// second; this loop puts them back at positions 1, 3, 5… and 0, 2, 4….
				for (i = 0; i < len; i++)
				{
					even = 0;
					odd = 1;

					Array.Copy(rom_src, 0x4000 * i + 0x200, tmp2, 0, 0x4000);

					for (int j = 0; j < 0x4000; j++)
					{
						if (j < 0x2000)
						{
							tmp1[odd] = tmp2[j];
							odd += 2;
						}
						else
						{
							tmp1[even] = tmp2[j];
							even += 2;
						}
					}

					Array.Copy(tmp1, 0, rom, count_offset, tmp1.Length);
					count_offset += tmp1.Length;
				}
			}
			else
			{
				throw new RomFormatException("unknown rom format");
			}

			// Any region other than "default" writes its first character at 0x1F0 and spaces at
			// 0x1F1-0x1F3. For raw binary, rom is rom_src itself, so that array is changed.
			if (!rom_region.Equals("default"))
			{
				char[] reg = rom_region.ToCharArray();
				rom[0x1F0] = (byte)reg[0];
				rom[0x1F1] = (byte)' ';
				rom[0x1F2] = (byte)' ';
				rom[0x1F3] = (byte)' ';
			}

			return rom;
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
				return this.ToString();
			}
		}

		/// <summary>
		/// Trims 48 header bytes at 0x150 cast straight to chars; the list box shows this text.
		/// </summary>
		public override string ToString()
		{
			char[] name = new char[48];
			for (int i = 0; i < 48; i++)
			{
				name[i] = (char)rom_binary[0x150 + i];
			}
			return new String(name).Trim();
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
		/// Copies len-1 bytes from 0x120, so the last byte stays zero.
		/// </summary>
		public byte[] getByteName(int len)
		{
			byte[] name = new byte[len];
			for (int i = 0; i < len - 1; i++)
			{
				name[i] = rom_binary[0x120 + i];
			}
			return name;
		}


		/// <summary>
		/// Set by Fusion.sortRoms to the ROM's position in the unsorted list.
		/// </summary>
		public int Idx
		{
			get
			{
				return idx;
			}
			set
			{
				idx = value;
			}
		}
	}
}
