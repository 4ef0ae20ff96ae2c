/*
 * Runs one-shot maintenance operations for the main form: header read, port clearing, detection,
 * EEPROM read, flash erase, reset, firmware update and read, and a CRC check. Most operations lock
 * the form, print a separator, find the device, log results, close the device and unlock the form,
 * reporting failures as "ERROR:" console lines instead of throwing. checkCRC differs: it takes an
 * already-open device, does no locking, and throws on mismatch.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace everdrive3x
{
    internal class ToolBox
    {
        private Form1 main;
        private ToolBox() { }

        public ToolBox(Form1 form)
        {
            main = form;
        }

        /// <summary>
        /// Prints the header of the inserted ROM. The declared size is shown in whole kilobytes by
        /// integer division.
        /// </summary>
        public void readHeader()
        {
            main.lockInterface(true, true);
            main.addToConsole("---------------------------------------------------");

            Hardware.Device device = null;
            try
            {
                device = Hardware.Device.searchDevice();
                Rom.RomInterface rom_header = Rom.RomHeader.getHeader(device);

                main.addToConsole("ROM platform: " + rom_header.Platform);
                main.addToConsole("ROM name: " + rom_header.Name);
                main.addToConsole("ROM size: " + (rom_header.DeclaratedSize / 1024) + "kb");
                main.addToConsole("ROM region: " + rom_header.Region);

                device.close();
            }
            catch (Exception ex)
            {
                if (device != null)
                    device.close();

                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//readHeader

        /// <summary>
        /// Opens every serial port and writes BUFF_SIZE zero bytes with 200 ms timeouts. It pauses
        /// 300 ms and closes the port; ports that fail are closed if created and skipped. A normal
        /// device search then reports whether anything answers.
        /// </summary>
        public void cleadPort()
        {
            main.lockInterface(true, true);

            string[] port_names = System.IO.Ports.SerialPort.GetPortNames();
            byte[] reset_circle = new byte[Hardware.Communication.BUFF_SIZE];
            main.addToConsole("---------------------------------------------------");

            for (int i = 0; i < port_names.Length; i++)
            {
                System.IO.Ports.SerialPort dev = null;
                try
                {
                    dev = new System.IO.Ports.SerialPort(port_names[i]);
                    dev.Open();
                    dev.WriteTimeout = 200;
                    dev.ReadTimeout = 200;

                    dev.Write(reset_circle, 0, reset_circle.Length);
                    System.Threading.Thread.Sleep(300);
                    dev.Close();
                }
                catch (Exception)
                {
                    if (dev != null)
                        dev.Close();
                    continue;
                }
            }//for

            try
            {
                Hardware.Device device = Hardware.Device.searchDevice();
                main.addToConsole("OK: device detected");
                device.close();
            }
            catch (Exception ex)
            {
                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//cleadPort

        /// <summary>
        /// Prints the device profile. Memory is shown in whole megabytes by integer division, so
        /// sizes under 1 MB print as 0.
        /// </summary>
        public void detectDevice()
        {
            try
            {
                main.addToConsole("---------------------------------------------------");
                main.lockInterface(true, true);

                Hardware.Device device = Hardware.Device.searchDevice();

                main.addToConsole("DEVICE name: " + device.Profile.Name);
                main.addToConsole("DEVICE platform: " + device.Profile.PlatformName);
                main.addToConsole("DEVICE firmware: " + device.Profile.FirmwareVersion);
                main.addToConsole("DEVICE memory: " + (device.Profile.MemorySize / 1024 / 1024) + "mb");
                main.addToConsole("DEVICE multigame support: " + device.Profile.MultiGameSupport);

                device.close();
            }
            catch (Exception ex)
            {
                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//detectDevice

        /// <summary>
        /// Reads 256 EEPROM bytes with one call per address and closes the device before printing.
        /// The bytes are then logged as 16 rows of 16 dash-separated hex pairs.
        /// </summary>
        public void readEeprom()
        {
            Hardware.Device device = null;
            try
            {
                main.addToConsole("---------------------------------------------------");
                main.lockInterface(true, true);

                int count = 16;
                int len = 16;
                byte[] data = new byte[count * len];
                device = Hardware.Device.searchDevice();

                for (int i = 0; i < data.Length; i++)
                    data[i] = (byte)device.Control.readEeprom(i);

                device.close();

                for (int i = 0; i < count; i++)
                    main.addToConsole(BitConverter.ToString(data, i * len, len));
            }
            catch (Exception ex)
            {
                if (device != null)
                    device.close();

                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//readEeprom

        public void eraseFlash()
        {
            Hardware.Device device = null;
            try
            {
                main.lockInterface(true, true);
                main.addToConsole("---------------------------------------------------");

                main.addToConsole("search device...");
                device = Hardware.Device.searchDevice();
                main.addToConsole("OK: device detected");

                main.addToConsole("erasing...");

                // Tries the device's erase command first. Any failure falls back to eraseAuto over
                // the profile's memory size. If the fallback also throws, the outer catch closes
                // the device and reports the error.
                try
                {
                    device.Control.erase();
                }
                catch (Exception)
                {
                    device.Control.eraseAuto(device.Profile.MemorySize);
                }

                device.close();
                main.addToConsole("erasig done");
            }
            catch (Exception ex)
            {
                if (device != null)
                    device.close();

                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//eraseFlash

        public void resetDevice()
        {
            Hardware.Device device = null;
            try
            {
                main.lockInterface(true, true);
                main.addToConsole("---------------------------------------------------");

                main.addToConsole("search device...");
                device = Hardware.Device.searchDevice();
                main.addToConsole("OK: device detected");

                main.addToConsole("reset...");
                device.Control.reset();
                device.close();
                main.addToConsole("OK");
            }
            catch (Exception ex)
            {
                if (device != null)
                    device.close();

                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//resetDevice

        /// <summary>
        /// Loads the hex image, then looks for the bootloader. If none is found, the running device
        /// is reset (reset errors are ignored) and closed, and the bootloader is searched again; a
        /// second failure ends in the error catch. The bootloader then reports the application end
        /// and page size, enters program mode and erases. Pages are written from address 0, read
        /// back and compared.
        /// </summary>
        public void updateFirmware()
        {
            main.lockInterface(true, true);
            main.addToConsole("---------------------------------------------------");

            Hardware.Device device = null;
            try
            {
                Misc.HexFile firmware = Misc.HexFile.makeFromHexFile(main.openFileDialog_hex.FileName);

                main.addToConsole("search bootloader...");
                try
                {//try search bootloander
                    device = Hardware.Device.searchBootLoader();
                }
                catch (Exception)
                {
                    device = Hardware.Device.searchDevice();

                    try
                    {
                        device.Control.reset();
                    }
                    catch (Exception) { }
                    device.close();
                    device = null;
                }

                if (device == null)
                    device = Hardware.Device.searchBootLoader();

                main.addToConsole("OK: bootloader detected");
                main.addToConsole("bootloader version: " + device.Profile.FirmwareVersion);

                int app_end = device.Control.bootAppEnd();
                int page_size = device.Control.bootPageSize();
                main.addToConsole("app end: " + app_end);
                main.addToConsole("page size: " + page_size);

                main.addToConsole("enter program mode");
                device.Control.bootEnterProgMode();

                main.addToConsole("erase...");
                device.Control.bootErase();

                main.addToConsole("start programming...");

                byte[] rom_sourse = firmware.toBinary();
                int total_len = rom_sourse.Length;

                // Pads the image to whole pages with 0xFF. A 1000-byte image with 128-byte pages
                // gives 7 * 128 + 128 = 1024 bytes, with bytes 1000..1023 set to 0xFF. A length
                // that is already a multiple of the page size is kept unchanged.
                if (total_len % page_size != 0)
                {
                    rom_sourse = new byte[((total_len / page_size) * page_size) + page_size];
                    for (int i = 0; i < rom_sourse.Length; i++)
                        rom_sourse[i] = 0xff;
                    Array.Copy(firmware.toBinary(), 0, rom_sourse, 0, firmware.toBinary().Length);
                }

                device.Control.setAddr(0);

                int j;
                // Pages go out in order after setAddr(0). The loop stops at the first page whose
                // start reaches app_end, so with app_end 7168 and 128-byte pages at most 56 pages
                // are written.
                for (j = 0; j < rom_sourse.Length / page_size; j++)
                {
                    if (j * page_size >= app_end)
                        break;

                    device.Control.bootWritePage(rom_sourse, j * page_size, page_size);
                }

                main.addToConsole("verification...");

                device.Control.setAddr(0);
                byte[] read_back = new byte[rom_sourse.Length];

                // Reads back the same pages in the same order. Bytes of read_back that are not
                // read stay 0.
                for (int i = 0; i < rom_sourse.Length / page_size; i++)
                {
                    if (i * page_size >= app_end)
                        break;

                    device.Control.bootReadPage(read_back, i * page_size, page_size);
                }

                // Throws at the first differing byte. The catch below closes the port.
                for (int i = 0; i < rom_sourse.Length; i++)
                    if (rom_sourse[i] != read_back[i])
                        throw new Exception("verification failed: addr = " + i + ", real = 0x" + Misc.DataTool.byteToHex(rom_sourse[i])
                            + ", recived = 0x" + Misc.DataTool.byteToHex(read_back[i]));//for

                device.close();
                main.addToConsole("OK: programming done");
            }
            catch (Exception ex)
            {
                if (device != null)
                    device.close();

                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//updateFirmware

        /// <summary>
        /// Enters the bootloader the same way updateFirmware does. It reads pages from address 0,
        /// converts them to a HexFile, and writes the result to the save dialog's path.
        /// </summary>
        public void readFirmware()
        {
            main.lockInterface(true, true);
            main.addToConsole("---------------------------------------------------");

            Hardware.Device device = null;
            try
            {
                main.addToConsole("search bootloader...");
                try
                {//try search bootloander
                    device = Hardware.Device.searchBootLoader();
                }
                catch (Exception)
                {
                    device = Hardware.Device.searchDevice();

                    try
                    {
                        device.Control.reset();
                    }
                    catch (Exception) { }
                    device.close();
                    device = null;
                }

                if (device == null)
                    device = Hardware.Device.searchBootLoader();

                main.addToConsole("OK: bootloader detected");
                main.addToConsole("bootloader version: " + device.Profile.FirmwareVersion);

                int app_end = device.Control.bootAppEnd();
                int page_size = device.Control.bootPageSize();
                main.addToConsole("app end: " + app_end);
                main.addToConsole("page size: " + page_size);

                main.addToConsole("read firmware...");

                device.Control.setAddr(0);
                // Rounds app_end down to whole pages and adds one page. With 128-byte pages,
                // app_end 7000 gives 54 * 128 + 128 = 7040 bytes, and app_end 7168 gives 7296.
                byte[] data = new byte[(app_end / page_size * page_size) + page_size];
                for (int i = 0; i < data.Length / page_size; i++)
                    device.Control.bootReadPage(data, i * page_size, page_size);

                // The device is closed before saving, so the port is released even if writing the
                // file fails.
                device.close();

                main.addToConsole("read is done");
                main.addToConsole("save...");

                Misc.HexFile firmware = Misc.HexFile.makeFromBunary(data, 0, data.Length);
                FileStream f = File.Create(main.saveFileDialog_hex.FileName);
                // The file is closed in finally even when the write throws. The exception still
                // reaches the outer catch.
                try
                {
                    f.Write(firmware.toHex(), 0, firmware.toHex().Length);
                }
                finally
                {
                    f.Close();
                }

                main.addToConsole("done");
            }
            catch (Exception ex)
            {
                if (device != null)
                    device.close();

                main.addToConsole("ERROR: " + ex.Message);
            }

            main.lockInterface(false);
        }//readFirmware

        /// <summary>
        /// Computes a CRC16 locally over data[offset, offset+len) and asks the device for one over
        /// its area starting at address 0 with length len. A mismatch throws; this method has no
        /// catch. The data is therefore expected to have been written at device address 0. {0:X2}
        /// prints at least two hex digits and up to four for a ushort.
        /// </summary>
        public void checkCRC(Hardware.Device device, byte[] data, int offset, int len)
        {
            main.addToConsole("verification...");

            //calc local
            ushort local_crc = Misc.Crc16.calc(data, offset, len);
            main.addToConsole("ROM crc: " + string.Format("{0:X2}", local_crc));

            //calc on device
            main.addToConsole("calc crc on device...");
            ushort device_crc = device.Control.calcCrcForArea(0, len);

            if (local_crc != device_crc)
                throw new Exception("verification failed: device crc = " + string.Format("{0:X2}", device_crc));

            main.addToConsole("OK: verification done");
        }

    }//class ToolBox
}//everdrive3x
