/*
 * Dumps a cartridge's memory from a serial-connected device to a file on one background thread,
 * while a second thread reports progress to the form every 200 ms. start resets the counters, sets
 * thread_state and launches both threads. initDump finds the device, reads the ROM header, chooses
 * the dump size, creates the output file and calls dumping, which reads blocks until dump_size
 * bytes are written or thread_state is cleared. stop clears that flag and closes the device and
 * file, and both loops exit when they see it. bytes_recive, dump_size and last_dump_time are
 * shared between the two threads without locking.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using everdrive3x.Hardware;
using System.IO;
using everdrive3x.Rom;

namespace everdrive3x
{
    class Dump
    {
        private Form1 main_form;
        private Thread dump_thread;
        private Thread state_cobtrol_thread;

        /// <summary>
        /// Run flag shared by both threads: start sets it and stop clears it. Once it is false the
        /// loops end, and errors and the done message are no longer reported.
        /// </summary>
        private bool thread_state;
        private Device device;
        private FileStream file;
        private string file_name_arg;
        private string dump_size_arg;
        private long bytes_recive;
        private long dump_size;
        private RomInterface rom_header;
        private DateTime last_dump_time;

        public Dump(Form1 main)
        {
            main_form = main;
        }

        /// <summary>
        /// The size text is kept for getDumpSize, which matches it by suffix. Both threads start at
        /// once, so stateUpdate can run while dump_size is still 0; its divisor adds 1 for that
        /// case.
        /// </summary>
        public void start(string file, string size)
        {
            last_dump_time = DateTime.Now;
            bytes_recive = 0;
            file_name_arg = file;
            dump_size_arg = size;
            thread_state = true;

            dump_thread = new Thread(new ThreadStart(initDump));
            dump_thread.Start();

            state_cobtrol_thread = new Thread(stateUpdate);
            state_cobtrol_thread.Start();
        }//start

        /// <summary>
        /// A second call returns immediately. Any exception from closing the device or file is
        /// swallowed, and file.Close is skipped if device.close throws.
        /// </summary>
        public void stop()
        {
            if (!thread_state)
                return;

            try
            {
                // The flag is cleared before the port and file close, so the loops stop polling
                // them.
                thread_state = false;
                device.close();
                device = null;
                file.Close();
            }
            catch (Exception)
            { }
        }//stop

        #region dump
        private void initDump()
        {
            try
            {
                main_form.lockInterface(true);
                main_form.addToConsole("---------------------------------------------------");

                main_form.addToConsole("search device...");
                device = Device.searchDevice();
                main_form.addToConsole("OK: device detected");
                main_form.addToConsole("DEVICE name: " + device.Profile.Name);

                rom_header = RomHeader.getHeader(device);
                dump_size = getDumpSize(device);

                main_form.addToConsole("DUMP platform: " + rom_header.Platform);
                main_form.addToConsole("DUMP name: " + rom_header.Name);
                main_form.addToConsole("DUMP size: " + (dump_size / 1024) + "kb");

                // Rewinds the device address to 0 so the read starts at the beginning of memory.
                device.Control.resetByPass();
                device.Control.setAddr(0);

                // The extension is appended only if ".ext" appears nowhere in the name. For
                // example, "game" becomes "game.<ext>", while a name already containing it is left
                // unchanged.
                if (!file_name_arg.Contains("." + RomTools.getRomExtension(device)))
                    file_name_arg = file_name_arg + "." + RomTools.getRomExtension(device);

                file = File.Create(file_name_arg);

                main_form.addToConsole("start dumping...");
                dumping();
                // A stopped run ends here, silently, instead of reporting itself done.
                if (!thread_state) return;
                main_form.addToConsole("OK: dumping done");
            }
            catch (Exception ex)
            {
                if (thread_state) //error will be ignored, if it becomes after working
                    main_form.addToConsole("ERROR: " + ex.Message);
            }

            // The flag is still true after a normal finish or a caught error, so this path pauses,
            // releases the device and file, and unlocks the form. A run ended by stop skips this
            // block, so the caller of stop is responsible for the interface.
            if (thread_state)
            {
                Thread.Sleep(600);
                stop();
                main_form.lockInterface(false);
            }
        }//initDump

        /// <summary>
        /// Reads chunks of at most BUFF_SIZE bytes. With dump_size 5000 and BUFF_SIZE 2048, the
        /// chunks are 2048, 2048 and 904. A timeout logs a warning and retries the same offset,
        /// because bytes_recive is not advanced. Any other exception propagates to initDump.
        /// </summary>
        private void dumping()
        {
            bytes_recive = 0;
            while (thread_state && (bytes_recive < dump_size))
                try
                {
                    int len = Math.Min(Communication.BUFF_SIZE, (int)(dump_size - bytes_recive));
                    byte[] buff = device.Control.readBlock(len);
                    file.Write(buff, 0, len);
                    bytes_recive += len;
                    // Time of the last completed block. stateUpdate measures speed up to this
                    // moment rather than to now.
                    last_dump_time = DateTime.Now;
                }//try
                catch (TimeoutException)
                {
                    main_form.addToConsole("WARNING: timeout:" + bytes_recive + ":" + dump_size);
                }
        }//dumping

        /// <summary>
        /// Options are checked in order by suffix. "max" returns the profile memory size when it is
        /// positive. "auto" returns the header size when it is positive and no bigger than memory;
        /// otherwise it falls through, matches no fixed size, and ends at 4 MB. Any unmatched text
        /// also gives 4 MB. rom_header must be set before this is called, which initDump does.
        /// </summary>
        private int getDumpSize(Device dev)
        {
            int size = 0;

            if (dump_size_arg.EndsWith("max")
                && (dev.Profile.MemorySize > 0))
                return dev.Profile.MemorySize;

            if (dump_size_arg.EndsWith("auto"))
            {
                size = rom_header.DeclaratedSize;
                if ((size > 0) && (size <= device.Profile.MemorySize))
                    return size;
            }

            if (dump_size_arg.EndsWith("256k"))
                return 256 * 1024;

            if (dump_size_arg.EndsWith("512k"))
                return 512 * 1024;

            if (dump_size_arg.EndsWith("1m"))
                return 1024 * 1024;

            if (dump_size_arg.EndsWith("2m"))
                return 2048 * 1024;

            if (dump_size_arg.EndsWith("4m"))
                return 4096 * 1024;

            if (dump_size_arg.EndsWith("8m"))
                return 8192 * 1024;

            if (dump_size_arg.EndsWith("16m"))
                return 16384 * 1024;

            return 4096 * 1024;
        }//getDumpSize
        #endregion dump

        /// <summary>
        /// Every 200 ms, computes percent done, speed, elapsed wall time and kilobytes received.
        /// For example, 1048576 of 4194304 bytes gives prc 104857600 / 4194305 = 24, reported as
        /// 25. If that took 2000 ms, speed is 1048576 * 1000 / 2000 / 1024 = 512. Exceptions inside
        /// the loop are swallowed and the loop continues.
        /// </summary>
        private void stateUpdate()
        {
            DateTime start_time = DateTime.Now;
            String speed = "";
            String time = "";
            String size = "";
            long elapsed_ms;
            long prc = 0;

            while (thread_state)
            {
                try
                {
                    prc = (bytes_recive * 100) / (dump_size + 1);
                    // Ticks are 100 ns each, so dividing by 10000 gives milliseconds. The value is
                    // clamped to 1 so the speed division never divides by zero.
                    elapsed_ms = (last_dump_time - start_time).Ticks / 10000;
                    if (elapsed_ms < 1)
                        elapsed_ms = 1;
                    speed = "" + (((bytes_recive * 1000) / elapsed_ms) / 1024);
                    // Shows minutes:seconds with no zero padding, so 65 s prints as "1:5". Minutes
                    // past the hour wrap.
                    time = (DateTime.Now - start_time).Minutes + ":" + (DateTime.Now - start_time).Seconds;
                    size = "" + (bytes_recive / 1024);
                    size = size + "kb";

                    if (thread_state)
                        main_form.stateUpdate((int)prc + 1, speed, time, size);

                    if (thread_state)
                        Thread.Sleep(200);
                }
                catch (Exception) { }
            }//while
        }//stateUpdate
    }//class Dump
}//everdrive3x
