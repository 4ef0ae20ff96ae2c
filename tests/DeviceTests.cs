using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using everdrive3x;
using everdrive3x.Fusion;
using everdrive3x.Hardware;
using everdrive3x.Misc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The device jobs of everdrive3x against the device emulator in stubs/, through the main
    /// window as the program builds it; the runner must have stubs/ptyfix.so preloaded.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private static readonly string stubs = FindStubs();
        private Process emulator;
        private everdrive3x.Form1 form;

        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets
        /// its own emulator and window. Parallel runs are off, so tests never overlap.
        /// </summary>
        public DeviceTests()
        {
            // Relative paths opened by the program resolve against the test binaries' folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            StartEmulator("");
            form = new everdrive3x.Form1();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            StopEmulator();
        }

        private static string FindStubs()
        {
            // This walks up from the binaries' folder. With no stubs folder anywhere,
            // GetDirectoryName reaches null at the root and Path.Combine throws.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return Path.Combine(dir, "stubs");
        }

        private void StartEmulator(string args)
        {
            ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(stubs, "device_emulator.py") + " " + args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            emulator = Process.Start(info);
            // This blocks until the emulator prints its first line, so no test talks to it
            // earlier. If it exits silently, ReadLine gives null and the assert fails.
            Assert.StartsWith("device emulator on", emulator.StandardOutput.ReadLine());
        }

        private void StopEmulator()
        {
            // Tests may stop the emulator themselves, so Dispose can find it already gone.
            if (emulator.HasExited) return;
            // kill -TERM sends SIGTERM, whereas Process.Kill sends SIGKILL. The wait keeps the
            // next StartEmulator from overlapping this one.
            Process.Start("kill", "-TERM " + emulator.Id).WaitForExit();
            emulator.WaitForExit();
        }

        private T Field<T>(string name)
        {
            return (T)typeof(everdrive3x.Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private Control Find(Form owner, string name)
        {
            // This searches all nested controls, and a missing name throws
            // IndexOutOfRangeException.
            return owner.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Empties the console, starts a job and lets the window run until the console holds line
        /// and, unless running is set, the job has unlocked the window again; returns the console.
        /// </summary>
        private string Run(Action job, string line, bool running = false)
        {
            Find(form, "richTextBox_console").Text = "";
            job();
            DateTime end = DateTime.Now.AddSeconds(120);
            while (!(Find(form, "richTextBox_console").Text.Contains(line) && (running || Find(form, "button_prog").Enabled)))
            {
                Assert.True(DateTime.Now < end, "no \"" + line + "\" in: " + Find(form, "richTextBox_console").Text);
                // DoEvents lets the window handle the job's console updates while this loop holds
                // the UI thread.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return Find(form, "richTextBox_console").Text;
        }

        private string Click(string button, string line)
        {
            return Run(() => ((Button)Find(form, button)).PerformClick(), line);
        }

        private void Write(string file, bool verify)
        {
            form.checkBox_verification.Checked = verify;
            Run(() => Field<Prog>("prog").start(file), verify ? "OK: verification done" : "OK: programming done");
        }

        private byte[] Read(string size)
        {
            // The dump job adds .bin to this path. The old file is deleted first so a stale dump
            // cannot pass, and File.Delete does nothing when the file is absent.
            string file = Path.Combine(Path.GetTempPath(), "edtest_dump_" + size);
            File.Delete(file + ".bin");
            Run(() => Field<Dump>("dump").start(file, size), "OK: dumping done");
            return File.ReadAllBytes(file + ".bin");
        }

        [Fact]
        public void Detect_device_prints_the_profile_of_the_reported_id()
        {
            string console = Click("button_detect", "DEVICE multigame support");
            Assert.Contains("DEVICE name: ED-64-R2", console);
            Assert.Contains("DEVICE memory: 8mb", console);

            StopEmulator();
            StartEmulator("--id 7 --version 3");
            console = Click("button_detect", "DEVICE multigame support");
            Assert.Contains("DEVICE name: NUS programmer", console);
            Assert.Contains("DEVICE firmware: 3", console);

            StopEmulator();
            StartEmulator("--id 6");
            Device device = Device.searchDevice();
            device.close();
            Assert.Equal("ED-32-R2", device.Profile.Name);
            Assert.Equal(DeviceList.ID_ED32R2, device.Profile.ID);
        }

        [Fact]
        public void Detect_without_a_device_reports_it()
        {
            StopEmulator();
            Assert.Contains("ERROR: device not detected", Click("button_detect", "ERROR"));
            StartEmulator("");
        }

        [Fact]
        public void Write_of_an_smd_image_passes_verification()
        {
            Write(Images.Save("prog.smd", Images.Smd(Images.SegaBin(0x40000, "SMD GAME"))), true);
        }

        [Fact]
        public void Verification_reports_a_mismatch()
        {
            byte[] image = Images.SegaBin(0x40000, "CRC GAME");
            Write(Images.Save("crc.bin", image), false);
            // One bit flips after writing, so the cartridge and the image differ at 0x1234.
            image[0x1234] ^= 1;

            Device device = Device.searchDevice();
            Exception ex = Assert.Throws<Exception>(() => new ToolBox(form).checkCRC(device, image, 0, image.Length));
            device.close();
            Assert.StartsWith("verification failed", ex.Message);
        }

        [Fact]
        public void Read_auto_saves_the_bytes_that_were_written()
        {
            byte[] image = Images.SegaBin(0x80000, "READ GAME");
            Write(Images.Save("read.bin", image), false);
            Assert.Equal(image, Read("auto"));
        }

        [Fact]
        public void Read_header_shows_the_written_snes_image()
        {
            Write(Images.Save("head.smc", Images.Snes(0x40000, 0x7FC0, "HEADER TEST", true)), false);
            string console = Click("button_read_header", "ROM region");
            Assert.Contains("ROM platform: SNES", console);
            Assert.Contains("ROM name: HEADER TEST", console);
        }

        [Fact]
        public void Erase_leaves_a_blank_cartridge()
        {
            Write(Images.Save("erase.bin", Images.SegaBin(0x40000, "ERASE GAME")), false);
            Click("button_erase_flash", "erasig done");
            Assert.Contains("ROM platform: unknown", Click("button_read_header", "ROM region"));
        }

        [Fact]
        public void Game_pack_write_stores_its_config_in_eeprom()
        {
            FusionRomset romset = new FusionRomset();
            romset.addRom(new FusionRom(Images.Save("pack1.bin", Images.SegaBin(0x40000, "ONE")), "default"));
            romset.addRom(new FusionRom(Images.Save("pack2.bin", Images.SegaBin(0x40000, "TWO")), "default"));
            FusionApp app = new FusionApp(romset);
            MemoryStream pack = new MemoryStream();
            // Length 66 is 2 + the 64 header bytes, then mode 1 and a count of 2 roms.
            pack.Write(new byte[] { (byte)'M', (byte)'D', (byte)'F', (byte)'U', (byte)'S', 66, 1, 2 }, 0, 8);
            pack.Write(app.Header, 0, 64);
            pack.Write(app.RomData, 0, app.RomData.Length);

            Write(Images.Save("pack.bin", pack.ToArray()), true);
            Assert.Contains("FF-01-02-00-01-00", Click("button_read_eeprom", "FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF"));
        }

        [Fact]
        public void Codes_from_the_dialog_are_applied_on_write_and_cleaned_after()
        {
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
            // The tick runs on the UI thread while the dialog is open. Stopping the timer first
            // makes it act only once.
            user.Tick += (sender, e) =>
            {
                user.Stop();
                Find(form.cheats, "textBox_code").Text = "SCRA-BJX0";
                ((Button)Find(form.cheats, "button_add")).PerformClick();
                ((CheckBox)Find(form.cheats, "checkBox_clean")).Checked = true;
                form.cheats.Close();
            };
            user.Start();
            ((Button)Find(form, "button_cheats")).PerformClick();
            Assert.Equal("SCRA-BJX0   009C76:5478", ((ListBox)Find(form.cheats, "listBox_codes")).Items[0]);

            Write(Images.Save("codes.bin", Images.SegaBin(0x40000, "CODE GAME")), false);
            Assert.Contains("gg code apply: SCRA-BJX0", Find(form, "richTextBox_console").Text);
            Assert.Empty(form.cheats.getCods());
            byte[] read = Read("256k");
            // The listed code 009C76:5478 puts 0x54 at 0x9C76 and 0x78 at 0x9C77.
            Assert.Equal(new byte[] { 0x54, 0x78 }, new[] { read[0x9C76], read[0x9C77] });
        }

        [Fact]
        public void Stop_ends_a_long_write()
        {
            form.checkBox_verification.Checked = false;
            // running is set so Run returns once programming has started, while the window is
            // still locked.
            Run(() => Field<Prog>("prog").start(Images.Save("long.bin", Images.SegaBin(0x100000, "LONG GAME"))), "start programming...", true);
            Assert.False(Find(form, "button_prog").Enabled);
            ((Button)Find(form, "button_stop")).PerformClick();
            Assert.True(Find(form, "button_prog").Enabled);
            // This gives any late console output a second to arrive before checking that it is
            // absent.
            Thread.Sleep(1000);
            Application.DoEvents();
            Assert.DoesNotContain("programming done", Find(form, "richTextBox_console").Text);
        }

        [Fact]
        public void Update_firmware_then_read_firmware_gives_the_same_image()
        {
            byte[] firmware = new byte[0x1C00];
            // The byte cast wraps, so the pattern repeats every 256 bytes over the 0x1C00 = 7168
            // bytes.
            for (int i = 0; i < firmware.Length; i++) firmware[i] = (byte)(i * 3);
            form.openFileDialog_hex.FileName = Path.Combine(Path.GetTempPath(), "edtest_in.hex");
            File.WriteAllBytes(form.openFileDialog_hex.FileName, HexFile.makeFromBunary(firmware, 0, firmware.Length).toHex());
            form.saveFileDialog_hex.FileName = Path.Combine(Path.GetTempPath(), "edtest_out.hex");

            Run(() => new ToolBox(form).updateFirmware(), "OK: programming done");
            Run(() => new ToolBox(form).readFirmware(), "done");
            Assert.Equal(firmware, HexFile.makeFromHexFile(form.saveFileDialog_hex.FileName).toBinary());
        }

        [Fact]
        public void Reset_leaves_the_bootloader_and_clean_port_finds_the_device()
        {
            // \r is removed so the check holds for either line ending.
            Assert.EndsWith("reset...\nOK", Click("button_reset_device", "reset...").Replace("\r", "").TrimEnd());
            Device.searchBootLoader().close();

            Assert.Contains("OK: device detected", Click("button_clean", "OK: device detected"));
            // An empty line is always contained, so this waits only for button_prog to be enabled.
            Click("button_clean_console", "");
            Assert.Equal("", Find(form, "richTextBox_console").Text);
        }
    }
}
