/*
 * Writes one ROM image to the device on a background thread, while a second thread reports
 * progress to Form1. start loads the file and launches both threads. initProg logs the ROM
 * details, applies cheat codes to the image, finds the device and erases it, then writes the
 * config bytes and streams the data through programming. It can also check the CRC afterwards.
 * thread_state is the shared run flag: both loops watch it and stop clears it.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using everdrive3x.Rom;
using everdrive3x.Hardware;
using everdrive3x.GG;

namespace everdrive3x
{
    class Prog
    {
        private Form1 main_form;
        private Thread prog_thread = null;
        private Thread state_control_thread = null;
        /// <summary>
        /// Cleared by stop; a cleared flag also silences error messages from the worker thread.
        /// </summary>
        private bool thread_state = false;
        private Device device = null;
        private string speed = "";
        private long bytes_transmit = 0;
        private RomInterface rom = null;
        private DateTime start_prog_time;
        private DateTime last_prog_time;

        public Prog(Form1 main)
        {
            main_form = main;
        }

        public void start(string file)
        {
            last_prog_time = DateTime.Now;
            start_prog_time = DateTime.Now;
            bytes_transmit = 0;

            rom = RomTools.loadrRom(file);
            rom.Region = main_form.comboBox_region_sega.Text;
            
            // Set before either thread starts, because both loops end at once while it is false.
            thread_state = true;
            prog_thread = new Thread(initProg);
            prog_thread.Start();

            state_control_thread = new Thread(stateUpdate);
            state_control_thread.Start();
        }

        public void stop()
        {
            if (!thread_state)
            {
                return;
            }
            try
            {
                // If no device has been found yet, device.close throws and the exception is
                // swallowed; thread_state is already false by then.
                Thread.Sleep(50);
                thread_state = false;
                device.close();
                device = null;
            }
            catch (Exception) { };
        }

        private void initProg()
        {
            try
            {
                main_form.lockInterface(true);

                main_form.addToConsole("---------------------------------------------------");
                main_form.addToConsole("ROM platform: " + rom.Platform);
                main_form.addToConsole("ROM name: " + rom.Name);
                main_form.addToConsole("ROM type: " + rom.RomType);
                main_form.addToConsole("ROM region: " + rom.Region);
                main_form.addToConsole("ROM size: " + rom.BinData.Length / 1024 + "kb");

                // Cheat codes change rom.BinData in place, before the erase size and the written
                // data are taken from it.
                applyGGCodes();

                main_form.addToConsole("search device...");
                device = Device.searchDevice();
                main_form.addToConsole("OK: device detected");
                main_form.addToConsole("DEVICE name: " + device.Profile.Name);

                device.Control.resetByPass();
                main_form.addToConsole("erase...");
                // The erase covers the image length. Bypass reset, erase, bypass unlock and
                // address 0 follow in this order before any block is written.
                device.Control.eraseAuto(rom.BinData.Length);
                    
                device.Control.unlockByPass();
                device.Control.setAddr(0);

                main_form.addToConsole("start programming...");

                try
                {
                    // Config byte i goes to EEPROM address i + 1. A failure only logs a warning,
                    // and programming goes on.
                    for (int i = 0; i < rom.Config.Length; i++)
                    {
                        device.Control.writeEeprom(i + 1, rom.Config[i]);
                    }
                }
                catch (Exception ex)
                {
                    main_form.addToConsole("WARNING: " + ex.Message);
                }
                
                programming();
                // A stopped run ends here, silently, instead of reporting itself done.
                if (!thread_state) return;

                main_form.addToConsole("OK: programming done");

                main_form.cheats.cleanIfNeed();

                if (main_form.checkBox_verification.Checked)
                {
                    ToolBox tb = new ToolBox(main_form);
                    tb.checkCRC(device, rom.BinData, 0, rom.BinData.Length);
                }
            }
            catch (Exception ex)
            {
                if (thread_state == true)
                {
                    main_form.addToConsole("ERROR: " + ex.Message);
                }
            }
            // Only a run that is still active cleans up after itself; after an external stop this
            // thread leaves the interface as it is.
            if (thread_state == true)
            {
                Thread.Sleep(600);
                stop();
                main_form.lockInterface(false);
            }
        }

        private void programming()
        {
            start_prog_time = DateTime.Now;
            // Writes BUFF_SIZE chunks with a shorter last one; for 2.5 times BUFF_SIZE the chunks
            // are full, full and half. A timeout leaves bytes_transmit unchanged, so the same
            // chunk is sent again. Other exceptions end the run in initProg.
            while (thread_state && bytes_transmit < rom.BinData.Length)
            {
                try
                {
                    int size = Math.Min(Communication.BUFF_SIZE, rom.BinData.Length - (int)bytes_transmit);
                    device.Control.writeBlock(rom.BinData, (int)bytes_transmit, size);
                    bytes_transmit += size;
                    last_prog_time = DateTime.Now;
                }
                catch (TimeoutException) 
                {
                    main_form.addToConsole("WARNING: timeout");
                };
            }
        }

        private void stateUpdate()
        {
            DateTime start = DateTime.Now;
            string timer = "";
            string trans_bytes = "";
            long time_previous = 1;
            int procent = 0;

            while (thread_state)
            {
                try
                {
                    // The +1 in the divisor avoids division by zero and keeps a full transfer just
                    // under 100, which the +1 passed below lifts to 100. For example, 1,048,576 of
                    // 1,048,576 bytes gives 99, shown as 100.
                    procent = (int)(bytes_transmit * 100 / (rom.BinData.Length + 1));

                    // Milliseconds from programming start to the last finished block, with a floor
                    // of 1. Example: 524,288 bytes in 2000 ms gives 262,144 bytes/s, shown as 256
                    // KiB/s.
                    time_previous = (last_prog_time - start_prog_time).Ticks / 10000;
                    if (time_previous < 1)
                    {
                        time_previous = 1;
                    }
                    speed = "" + ((bytes_transmit * 1000) / time_previous) / 1024;
                    // Minutes and seconds are not zero-padded, so 65 seconds shows as 1:5.
                    timer = "" + (DateTime.Now - start).Minutes + ":" + (DateTime.Now - start).Seconds;
                    trans_bytes = "" + bytes_transmit / 1024 + "kb";

                    if (thread_state)
                    {
                        main_form.stateUpdate(procent + 1, speed, timer, trans_bytes);
                    }
                    Thread.Sleep(200);
                }
                catch (Exception) { };
            }
        }

        private void applyGGCodes()
        {
            string[] gg_codes = main_form.cheats.getCods();
            if (gg_codes.Length > 0)
            {
                main_form.addToConsole("add gg codes...");
            }
            // Each code is tried on its own; one that fails is reported and the rest still apply.
            for (int i = 0; i < gg_codes.Length; i++)
            {
                try
                {
                    ((GGInterface)main_form.cheats.GGEngine).applyGGCode(gg_codes[i], rom.BinData);
                    main_form.addToConsole("gg code apply: " + gg_codes[i]);
                }
                catch (Exception ex)
                {
                    main_form.addToConsole("WARNING: gg code not apply: " + ex.Message);
                }
            }
        }
    }
}
