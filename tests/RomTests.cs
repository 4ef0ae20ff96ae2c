using System;
using System.IO;
using System.Text;
using everdrive3x.Fusion;
using everdrive3x.GG;
using everdrive3x.Misc;
using everdrive3x.Rom;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests
{
    public class RomTests
    {
        [Fact]
        public void Crc16_is_the_xmodem_sum_over_the_given_range()
        {
            // The offset of 2 skips "xx". 0x31C3 is the published CRC-16/XMODEM check value for
            // "123456789".
            byte[] data = Encoding.ASCII.GetBytes("xx123456789");
            Assert.Equal(0x31C3, Crc16.calc(data, 2, 9));
        }

        [Fact]
        public void Snes_lorom_with_copier_header_is_parsed_without_it()
        {
            // The 512-byte copier header comes first, so file[512] must become BinData[0].
            byte[] file = Images.Snes(0x40000, 0x7FC0, "LOROM GAME", true);
            RomInterface rom = RomTools.loadrRom(Images.Save("lorom.smc", file));

            Assert.Equal("SNES", rom.Platform);
            Assert.Equal(SnesRom.ROM_TYPE_LO, rom.RomType);
            Assert.Equal("LOROM GAME", rom.Name);
            // The header size byte 8 means 256 KiB, which is 0x40000.
            Assert.Equal(0x40000, rom.DeclaratedSize);
            Assert.Equal("U", rom.Region);
            Assert.Equal(0x40000, rom.BinData.Length);
            Assert.Equal(file[512], rom.BinData[0]);
            Assert.Empty(rom.Config);
        }

        [Fact]
        public void Snes_hirom_is_found_at_ffc0()
        {
            RomInterface rom = new SnesRom(Images.Snes(0x80000, 0xFFC0, "HIROM GAME", false), 0, 0x80000);
            Assert.Equal(SnesRom.ROM_TYPE_HI, rom.RomType);
            Assert.Equal("HIROM GAME", rom.Name);
            Assert.Equal(0x80000, rom.DeclaratedSize);
        }

        [Fact]
        public void Other_images_are_refused_by_snes_and_keep_their_own_type()
        {
            byte[] sega = Images.SegaBin(0x20000, "SEGA GAME");
            // Assert.Throws matches the exact type, so a subclass of Exception would fail this
            // test.
            Assert.Throws<Exception>(() => new SnesRom(sega, 0, sega.Length));
            Assert.Equal("SEGA", RomTools.loadrRom(Images.Save("sega.bin", sega)).Platform);

            byte[] n64 = new byte[0x20000];
            // 80 37 12 40 is the big-endian N64 image signature.
            new byte[] { 0x80, 0x37, 0x12, 0x40 }.CopyTo(n64, 0);
            Assert.Equal("N64", RomTools.loadrRom(Images.Save("n64.z64", n64)).Platform);
        }

        [Fact]
        public void Sms_image_is_padded_up_to_whole_256_byte_pages()
        {
            // 0x10064 bytes round up to 0x10100, the next multiple of 256. The marker at 0x10063
            // checks that padding goes after the data and does not shift it.
            byte[] sms = new byte[0x10064];
            Encoding.ASCII.GetBytes("TMR SEGA").CopyTo(sms, 0x7FF0);
            sms[0x10063] = 0x5A;
            RomInterface rom = RomTools.loadrRom(Images.Save("odd.sms", sms));

            Assert.Equal(SmsRom.ROM_TYPE_SMS, rom.RomType);
            Assert.Equal(0x10100, rom.BinData.Length);
            Assert.Equal(0x10100, rom.DeclaratedSize);
            Assert.Equal(0x5A, rom.BinData[0x10063]);
        }

        [Fact]
        public void Pack_rom_loads_a_file_open_elsewhere_for_reading_and_refuses_a_zip_without_a_rom()
        {
            string bin = Images.Save("shared.bin", Images.SegaBin(0x40000, "SHARED GAME"));
            // The file stays open for reading here, so the load must open it with sharing that
            // allows this.
            using (new FileStream(bin, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal("SHARED GAME", new FusionRom(bin, "default").Name);

            string zip = Path.Combine(Path.GetTempPath(), "edtest_text.zip");
            using (ZipOutputStream z = new ZipOutputStream(File.Create(zip)))
            {
                z.PutNextEntry(new ZipEntry("readme.txt"));
                z.Write(new byte[] { 1, 2, 3 }, 0, 3);
            }
            Exception ex = Assert.Throws<Exception>(() => new FusionRom(zip, "default"));
            Assert.StartsWith("can not load rom", ex.Message);
        }

        [Fact]
        public void GG_codes_convert_both_ways()
        {
            GGInterface gg = new GenesisGG();
            // Both the dash and the space are accepted as separators, and so is lower case. Output
            // always uses upper case and a dash.
            Assert.Equal("009C76:5478", gg.GGToHexStr("SCRA-BJX0"));
            Assert.Equal("009C76:6002", gg.GGToHexStr("alra aa50"));
            Assert.Equal("SCRA-BJX0", gg.hexToGGStr("009C76:5478"));
            Assert.Equal("ALRA-AA50", gg.hexToGGStr("009c76 6002"));
        }

        [Fact]
        public void Bad_GG_codes_are_refused()
        {
            GGInterface gg = new GenesisGG();
            Assert.Throws<Exception>(() => gg.fixGGString("SCRA-BJXI"));
            // This code is one character short.
            Assert.Throws<Exception>(() => gg.fixGGString("SCRA-BJX"));
            Assert.Throws<Exception>(() => gg.fixHexString("009C76:54G8"));
            Assert.Throws<Exception>(() => gg.applyGGCode("nonsense", new byte[0x10000]));
        }

        [Fact]
        public void ApplyGGCode_patches_the_image_in_either_form_and_refuses_addresses_outside()
        {
            GGInterface gg = new GenesisGG();
            byte[] rom = new byte[0x10000];
            // The value is written high byte first at the code's address.
            gg.applyGGCode("SCRA-BJX0", rom);
            Assert.Equal(new byte[] { 0x54, 0x78 }, new[] { rom[0x9C76], rom[0x9C77] });
            gg.applyGGCode("009C76:6002", rom);
            Assert.Equal(new byte[] { 0x60, 0x02 }, new[] { rom[0x9C76], rom[0x9C77] });
            // 0x9C76 lies inside this image but 0x9C77 does not, so a word that only partly fits
            // is refused.
            Assert.Throws<Exception>(() => gg.applyGGCode("SCRA-BJX0", new byte[0x9C77]));
        }
    }
}
