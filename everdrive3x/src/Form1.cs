/*
 * The main window: it creates the dump, programming and tool-box workers, each given a reference
 * to this form, and routes button clicks to them. Reads and writes go through dump.start and
 * prog.start, and each tool-box action runs on a new thread. Workers report back through
 * addToConsole, lockInterface and stateUpdate. Each of these re-invokes itself on the UI thread
 * when called from another thread, and returns at once after the form is disposed. Stop and form
 * closing both call stop on dump and prog.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using everdrive3x.Fusion;

namespace everdrive3x
{
    public partial class Form1 : Form
    {
        private ToolBox tool_box;
        private Dump dump;
        private Prog prog;
        public Cheats cheats;
        private FusionForm fusion;

        /// <summary>
        /// Delegate types matching the three callback methods, so each callback can pass itself to
        /// Control.Invoke with the same arguments.
        /// </summary>
        private delegate void consoleDlg(string str);
        private delegate void lockInterfaceDlg(bool state, bool lock_stop);
        private delegate void stateUpdateDlg(int percent, string speed, string time, string traffic);

        /// <summary>
        /// The workers are built after InitializeComponent because they receive this form and its
        /// public controls. The trailing lockInterface(false) enables every control except the stop
        /// button.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            fusion = new FusionForm();
            dump = new Dump(this);
            prog = new Prog(this);
            tool_box = new ToolBox(this);
            this.Text = "everdrie v" + Application.ProductVersion;
            comboBox_dump_size.SelectedItem = "auto";
            addToConsole("everdrive program tool v" + Application.ProductVersion + " (c)2009 Example Author");
            addToConsole("homepage: http://vendor.example");
            comboBox_region_sega.SelectedItem = "default";
            openFileDialog_hex.Filter = "hex files (*.hex)|*.hex|All files (*.*)|*.*";
            saveFileDialog_hex.Filter = "hex files (*.hex)|*.hex";
            openFileDialog1.Filter = "All files (*.*)|*.*|SEGA (*.bin;*.smd;*.gen)|*.bin;*.smd;*.gen|N64 (*.v64;*.z64;*.rom)|*.v64;*.z64;*.rom|SNES (*.smc)|*.smc";
            lockInterface(false);
            cheats = new Cheats();
        }

        /// <summary>
        /// Appends one line to the console. Text longer than 64 characters keeps only its first 64;
        /// for example, an "ERROR: " message with a stack trace shows just its opening. CRLF is
        /// added after each line.
        /// </summary>
        public void addToConsole(string str)
        {
            if (this.IsDisposed) return;
            // Invoke is synchronous, so a worker thread waits here until the line has been
            // appended on the UI thread.
            if (richTextBox_console.InvokeRequired)
            {
                consoleDlg dlg = new consoleDlg(addToConsole);
                this.Invoke(dlg, new object[] { str });
                return;
            }
            if (str.Length > 64) str = str.Substring(0, 64);
            richTextBox_console.AppendText(str + "\r\n");
        }

        /// <summary>
        /// Scrolls to the caret after every change, including the clear done by the clean console
        /// button.
        /// </summary>
        private void richTextBox_console_TextChanged(object sender, EventArgs e)
        {
            richTextBox_console.ScrollToCaret();
        }

        /// <summary>
        /// The stop button always gets the opposite state: true disables the controls and enables
        /// stop, and false does the reverse.
        /// </summary>
        public void lockInterface(bool state)
        {
            lockInterface(state, !state);
        }

        /// <summary>
        /// Both arguments mean "locked" and are inverted into Enabled values. The clean port, reset
        /// device and clean console buttons are not in this list, so this method never changes
        /// them.
        /// </summary>
        public void lockInterface(bool state, bool stop_state)
        {
            if (this.IsDisposed) return;
            if (comboBox_region_sega.InvokeRequired)
            {
                lockInterfaceDlg dlg = new lockInterfaceDlg(lockInterface);
                this.Invoke(dlg, new object[] { state, stop_state });
                return;
            }
            state = !state;
            stop_state = !stop_state;
            button_detect.Enabled = state;
            button_dump.Enabled = state;
            button_prog.Enabled = state;
            button_stop.Enabled = stop_state;
            comboBox_region_sega.Enabled = state;
            comboBox_dump_size.Enabled = state;
            button_read_header.Enabled = state;
            button_read_eeprom.Enabled = state;
            button_erase_flash.Enabled = state;
            button_read_firmware.Enabled = state;
            button_update_firmware.Enabled = state;
            button_cheats.Enabled = state;
            button_make_game_pack.Enabled = state;
        }

        /// <summary>
        /// Both workers are stopped because either one may be the active job. The interface is then
        /// unlocked and the bar cleared.
        /// </summary>
        private void button_stop_Click(object sender, EventArgs e)
        {
            dump.stop();
            prog.stop();
            lockInterface(false);
            progressBar1.Value = 0;
        }

        /// <summary>
        /// The progress value is assigned straight to the bar. It must lie in the bar's range,
        /// which the designer leaves at the default 0 to 100, or the assignment throws.
        /// </summary>
        public void stateUpdate(int progress, string speed, string time, string traffic)
        {
            if (this.IsDisposed) return;
            if (progressBar1.InvokeRequired)
            {
                stateUpdateDlg dlg = new stateUpdateDlg(stateUpdate);
                this.Invoke(dlg, new object[] { progress, speed, time, traffic });
                return;
            }
            progressBar1.Value = progress;
            textBox_speed.Text = speed;
            textBox_time.Text = time;
            textBox_traf.Text = traffic;
        }

        /// <summary>
        /// Stops any running job before the window goes away, then drops both worker references.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            dump.stop();
            prog.stop();
            dump = null;
            prog = null;
        }

        /// <summary>
        /// Any exception from the dialog or from starting the dump is written to the console
        /// instead of propagating.
        /// </summary>
        private void button_dump_Click(object sender, EventArgs e)
        {
            try
            {
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string size = (string)comboBox_dump_size.SelectedItem;
                    // SelectedItem is null when the user typed a value into the editable combo
                    // box, so the typed text is used as the size.
                    if (size == null) size = comboBox_dump_size.Text;
                    dump.start(saveFileDialog1.FileName, size);
                }
            }
            catch (Exception ex)
            {
                addToConsole("ERROR: " + ex);
            }
        }

        /// <summary>
        /// Loads the chosen file through prog.start; exceptions go to the console, as in the dump
        /// handler.
        /// </summary>
        private void button_prog_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    prog.start(openFileDialog1.FileName);
                }
            }
            catch (Exception ex)
            {
                addToConsole("ERROR: " + ex);
            }
        }

        /// <summary>
        /// Each tool-box action runs on a new thread so the device work does not block the window.
        /// These handlers do not lock the interface themselves.
        /// </summary>
        private void button_clean_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(tool_box.cleadPort));
            thread.Start();
        }

        private void button_read_header_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(tool_box.readHeader));
            thread.Start();
        }

        private void button_detect_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(tool_box.detectDevice));
            thread.Start();
        }

        private void button_clean_console_Click(object sender, EventArgs e)
        {
            richTextBox_console.Text = "";
        }

        private void button_read_eeprom_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(tool_box.readEeprom));
            thread.Start();
        }

        private void button_erase_flash_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(tool_box.eraseFlash));
            thread.Start();
        }

        private void button_reset_device_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(tool_box.resetDevice));
            thread.Start();
        }

        /// <summary>
        /// No file name is passed to the thread; the selection stays in the public
        /// openFileDialog_hex field. The thread starts only if the user confirms the dialog.
        /// </summary>
        private void button_update_firmware_Click(object sender, EventArgs e)
        {
            if (openFileDialog_hex.ShowDialog() == DialogResult.OK)
            {
                Thread thread = new Thread(new ThreadStart(tool_box.updateFirmware));
                thread.Start();
            }
        }

        /// <summary>
        /// As with the firmware update, the target path stays in the public saveFileDialog_hex
        /// field.
        /// </summary>
        private void button_read_firmware_Click(object sender, EventArgs e)
        {
            if (saveFileDialog_hex.ShowDialog() == DialogResult.OK)
            {
                Thread thread = new Thread(new ThreadStart(tool_box.readFirmware));
                thread.Start();
            }
        }

        /// <summary>
        /// The same Cheats instance, created once in the constructor, is shown modally each time.
        /// </summary>
        private void button_cheats_Click(object sender, EventArgs e)
        {
            cheats.ShowDialog();
        }

        private void button_make_game_pack_Click(object sender, EventArgs e)
        {
            fusion.ShowDialog();
        }
    }
}
