/*
 * Drives the cartridge device over a serial link. Each public method sets the read timeout it
 * needs on the shared Communication port, sends one CmdTable command and waits for the device's
 * reply. Commands with arguments write them through com first and then send with txData; commands
 * without arguments use txCmd. Instances come only from the two static factories, which open the
 * port and ping the device before returning it, so every later call expects an open, answering
 * port. The erase and CRC calls poll many times because one read timeout can be shorter than the
 * device's work.
 */
using System;

namespace everdrive3x.Hardware
{
    class DeviceControl
    {
        /// <summary>
        /// The one link every command uses. The constructor is private, so only the factories set
        /// it.
        /// </summary>
        Communication com;

        private DeviceControl() { }

        /// <summary>
        /// Errors from closing are swallowed, so close can run in cleanup paths without throwing
        /// over the original error.
        /// </summary>
        public void close()
        {
            try
            {
                com.close();
            }
            catch (Exception) { }
        }

        public static DeviceControl getDeviceControl(String port_name)
        {
            DeviceControl dc = new DeviceControl();
            dc.com = new Communication(port_name);

            // Sends the exit command at the bootloader rate and ignores its outcome. It then
            // closes the port and reopens it at the working rate before the ping.
            dc.com.Port.BaudRate = Communication.BAUDRATE_BOOTLOADER;
            dc.com.Port.Open();
            dc.exitBootLoader();
            dc.com.Port.Close();

            dc.com.Port.BaudRate = Communication.BAUDRATE_WORK;
            dc.com.Port.Open();

            try
            {
                dc.test(); // try ping
            }
            catch (Exception ec)
            {
                // On a failed ping the port is closed before the exception goes on, so no open
                // port is left behind.
                dc.close();
                throw ec;
            }

            return dc;
        }

        /// <summary>
        /// Stays at the bootloader rate and sends no exit command, so the boot* commands below can
        /// be used on this instance.
        /// </summary>
        public static DeviceControl getBootLoaderControl(String port_name)
        {
            DeviceControl dc = new DeviceControl();
            dc.com = new Communication(port_name);
            dc.com.Port.BaudRate = Communication.BAUDRATE_BOOTLOADER;
            dc.com.Port.Open();
            try
            {
                dc.test(); // try ping
            }
            catch (Exception ec)
            {
                dc.close();
                throw ec;
            }
            return dc;
        }

        void exitBootLoader()
        {
            try
            {
                // With a 10 ms timeout and every exception swallowed, a missing or bad reply never
                // stops getDeviceControl. The ping that follows decides whether the device is
                // usable.
                com.Port.ReadTimeout = 10;
                com.txCmd(CmdTable.CMD_BOOT_EXIT_BOOT);
                com.rxCmd();
            }
            catch (Exception) { }
        }

        public void test()
        {
            // Any exception from this ping makes both factories close the port and rethrow.
            com.Port.ReadTimeout = 50;
            com.txCmd(CmdTable.CMD_TEST_DEVICE);
            com.rxOkInf("test");
        }

        public void eraseAuto(int data_len)
        {
            com.Port.ReadTimeout = 1000;
            com.write32(data_len);
            com.txData(CmdTable.CMD_ERASE_AUTO);
            int i;
            // Only timeouts are retried, up to 80 reads of 1 s each, so the erase may take about
            // 80 s before TimeoutException. Other exceptions escape at once. erase and eraseBlocks
            // poll the same way.
            for (i = 0; i < 80; i++)
            {
                try
                {
                    com.rxOk();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                break;
            }
            if (i == 80) throw new TimeoutException();
        }

        public void erase()
        {
            com.Port.ReadTimeout = 1000;
            com.txCmd(CmdTable.CMD_ERASE);
            int i;
            for (i = 0; i < 80; i++)
            {
                try
                {
                    com.rxOk();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                break;
            }
            if (i == 80) throw new TimeoutException();
        }

        public void eraseBlocks(int data_len)
        {
            com.Port.ReadTimeout = 1000;
            com.write32(data_len);
            com.txData(CmdTable.CMD_ERASE_BLOCKS);
            int i;
            for (i = 0; i < 80; i++)
            {
                try
                {
                    com.rxOk();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                break;
            }
            if (i == 80) throw new TimeoutException();
        }

        public byte[] readBlock(int len)
        {
            com.Port.ReadTimeout = 2000;
            // The length goes out through write16 before the command. rxData then waits for len
            // bytes and read returns them, all within the 2 s timeout.
            com.write16(len);
            com.txData(CmdTable.CMD_DUMP_BLOCK);

            com.rxData(len);
            return com.read(len);
        }

        public void writeBlock(byte[] src, int offset, int len)
        {
            com.Port.ReadTimeout = 2000;
            // Sends the length, then len bytes of src from offset, then the command, and waits for
            // OK.
            com.write16(len);
            com.write(src, offset, len);
            com.txData(CmdTable.CMD_PROG_BLOCK);
            com.rxOkInf("writeBlock");
        }

        public void unlockByPass()
        {
            com.Port.ReadTimeout = 100;
            com.txCmd(CmdTable.CMD_UNLOCK_BYPASS);
            com.rxOkInf("unlockByPass");
        }

        public void resetByPass()
        {
            com.Port.ReadTimeout = 100;
            com.txCmd(CmdTable.CMD_RESET_BYPASS);
            com.rxOkInf("resetByPass");
        }

        public void setAddr(int addr)
        {
            com.Port.ReadTimeout = 100;
            com.write32(addr);
            com.txData(CmdTable.CMD_SET_ADDR);
            com.rxOkInf("setAddr");
        }

        public void writeEeprom(int addr, int val)
        {
            com.Port.ReadTimeout = 100;
            // Address and value each go out through write8, address first.
            com.write8(addr);
            com.write8(val);
            com.txData(CmdTable.CMD_WRITE_EEPROM);
            com.rxOkInf("writeEeprom");
        }

        public int readEeprom(int addr)
        {
            com.Port.ReadTimeout = 100;
            com.write8(addr);
            com.txData(CmdTable.CMD_READ_EEPROM);
            // The device answers OK first, then one data byte that is read only after rxData(1).
            com.rxOkInf("readEeprom");
            com.rxData(1);
            return com.read8();
        }

        public void reset()
        {
            // No timeout is set here, so the wait for OK uses whatever ReadTimeout the previous
            // command left.
            com.txCmd(CmdTable.CMD_RESET);
            com.rxOkInf("reset");
        }

        public int getDeviceID()
        {
            com.Port.ReadTimeout = 100;
            com.txCmd(CmdTable.CMD_DEVICE_ID);
            com.rxOkInf("getDeviceID");
            // OK is followed by two data bytes that read16 returns as one int. getFirmwareVersion,
            // bootPageSize and bootAppEnd follow the same pattern.
            com.rxData(2);
            return com.read16();
        }

        public int getFirmwareVersion()
        {
            com.Port.ReadTimeout = 100;
            com.txCmd(CmdTable.CMD_FIRM_VERSION);
            com.rxOkInf("getFirmwareVersion");
            com.rxData(2);
            return com.read16();
        }

        /// <summary>
        /// Exposes the underlying link for commands this class does not wrap.
        /// </summary>
        public Communication DirectCommunication { get { return com; } }

        public void bootEnterProgMode()
        {
            com.Port.ReadTimeout = 100;
            com.txCmd(CmdTable.CMD_BOOT_ENTER_PROG_MODE);
            com.rxOkInf("bootEnterProgMode");
        }

        public void bootErase()
        {
            // One reply with a 6 s timeout and no retries.
            com.Port.ReadTimeout = 6000;
            com.txCmd(CmdTable.CMD_BOOT_ERASE);
            com.rxOkInf("bootErase");
        }

        public void bootReadPage(byte[] buff, int offset, int page_len)
        {
            com.Port.ReadTimeout = 5000;
            com.txCmd(CmdTable.CMD_BOOT_READ);
            com.rxOkInf("bootReadPage");
            // buff must have room for page_len bytes from offset.
            com.rxData(page_len);
            com.read(buff, offset, page_len);
        }

        public void bootWritePage(byte[] bin, int offset, int page_len)
        {
            com.Port.ReadTimeout = 2000;
            // The page bytes are written before the command, unlike bootReadPage, which sends only
            // the command.
            com.write(bin, offset, page_len);
            com.txData(CmdTable.CMD_BOOT_WRITE_PAGE);
            com.rxOkInf("bootWritePage");
        }

        public int bootPageSize()
        {
            com.Port.ReadTimeout = 500;
            com.txCmd(CmdTable.CMD_BOOT_PAGE_SIZE);
            com.rxOkInf("bootPageSize");
            com.rxData(2);
            return com.read16();
        }

        public int bootAppEnd()
        {
            com.Port.ReadTimeout = 500;
            com.txCmd(CmdTable.CMD_BOOT_APP_END);
            com.rxOkInf("bootAppEnd");
            com.rxData(2);
            return com.read16();
        }

        public ushort calcCrcForArea(int offset, int len)
        {
            ushort ret = 0;
            com.Port.ReadTimeout = 100;
            // Offset and length go out as 32 bits each, and OK must come within 100 ms. The CRC
            // then gets up to 60 reads of 2 s, about two minutes. Any exception is retried, and 60
            // failures raise TimeoutException.
            com.write32(offset);
            com.write32(len);
            com.txData(CmdTable.CMD_CRC_FOR_AREA);
            com.rxOkInf("calcCrcForArea");
            com.Port.ReadTimeout = 2000;
            int i;
            for (i = 0; i < 60; i++)
            {
                try
                {
                    com.rxData(2);
                    ret = (ushort)com.read16();
                }
                catch (Exception)
                {
                    continue;
                }
                break;
            }
            if (i == 60) throw new TimeoutException();
            return ret;
        }
    }
}
