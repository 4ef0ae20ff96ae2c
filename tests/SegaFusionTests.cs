using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using sega_fusion;
using Xunit;

namespace Tests
{
    public class SegaFusionTests
    {
        [Fact]
        public void Add_takes_bin_smd_and_zip_padded_to_whole_banks()
        {
            // At 0x60000 this image needs two 0x40000 banks, so each of the three copies takes
            // 0x80000.
            byte[] bin = Images.SegaBin(0x60000, "BIN GAME");
            string zip = Path.Combine(Path.GetTempPath(), "edtest_game.zip");
            using (ZipOutputStream z = new ZipOutputStream(File.Create(zip)))
            {
                z.PutNextEntry(new ZipEntry("game.bin"));
                z.Write(bin, 0, bin.Length);
            }

            Romset romset = new Romset();
            romset.addRom(new Rom(Images.Save("fus.bin", bin), "default"));
            // The SMD copy must be de-interleaved back, or byte 0x4567 would differ.
            romset.addRom(new Rom(Images.Save("fus.smd", Images.Smd(bin)), "default"));
            romset.addRom(new Rom(zip, "default"));

            Assert.Equal(3 * 0x80000, romset.RomsetBinLen);
            foreach (Rom rom in romset.GetRomset)
            {
                Assert.Equal("BIN GAME", rom.ToString());
                Assert.Equal(bin[0x4567], rom.Binary[0x4567]);
            }
        }

        [Fact]
        public void Remove_shifts_the_later_roms_down_and_refuses_an_empty_slot()
        {
            Romset romset = new Romset();
            Rom a = new Rom(Images.Save("a.bin", Images.SegaBin(0x40000, "A")), "default");
            Rom b = new Rom(Images.Save("b.bin", Images.SegaBin(0x40000, "B")), "default");
            romset.addRom(a);
            romset.addRom(b);

            romset.removeRom(0);
            Assert.Equal(new[] { b }, romset.GetRomset);
            // After the shift only slot 0 is used.
            Assert.Throws<Exception>(() => romset.removeRom(1));
        }

        [Fact]
        public void Game_loader_box_puts_the_loader_first_and_takes_it_out()
        {
            // Relative paths then resolve to the test output folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            using (sega_fusion.Form1 form = new sega_fusion.Form1())
            {
                // The search includes all child controls. Indexing [0] fails if the control is
                // renamed.
                CheckBox box = (CheckBox)form.Controls.Find("checkBox_game_loader", true)[0];
                ListBox list = (ListBox)form.Controls.Find("listBox_rom_list", true)[0];

                box.Checked = true;
                Assert.Equal("GAME LOADER", list.Items[0].ToString());
                box.Checked = false;
                Assert.Empty(list.Items);
            }
        }

        [Fact]
        public void Make_lays_the_data_out_largest_first_with_the_table_in_list_order_and_names_in_the_loader()
        {
            Rom loader = new Rom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loader.bin"), "default");
            loader.IsLoader = true;
            Romset romset = new Romset();
            romset.addRom(new Rom(Images.Save("small.bin", Images.SegaBin(0x40000, "SMALL")), "default"));
            romset.addRom(new Rom(Images.Save("big.bin", Images.SegaBin(0x100000, "BIG")), "default"));
            romset.addRom(loader);

            Fusion fusion = new Fusion(romset);

            // list order: loader, SMALL, BIG; data order: BIG (banks 0-3), loader (4), SMALL (5)
            Assert.Equal(new byte[] { 4, 5, 0 }, new[] { fusion.Header[0], fusion.Header[1], fusion.Header[2] });
            // These are the bank counts in list order: loader 1, SMALL 1, BIG 4.
            Assert.Equal(new byte[] { 1, 1, 4 }, new[] { fusion.Header[32], fusion.Header[33], fusion.Header[34] });
            Assert.Equal((byte)'B', fusion.RomData[0x150]);
            Assert.Equal((byte)'S', fusion.RomData[5 * 0x40000 + 0x150]);
            // Names are written into the loader 0x20 apart from 0x10000, in list order, and the
            // loader itself gets no entry.
            Assert.Equal("SMALL", System.Text.Encoding.ASCII.GetString(fusion.RomData, 4 * 0x40000 + 0x10000, 5));
            Assert.Equal("BIG", System.Text.Encoding.ASCII.GetString(fusion.RomData, 4 * 0x40000 + 0x10020, 3));
        }
    }
}
