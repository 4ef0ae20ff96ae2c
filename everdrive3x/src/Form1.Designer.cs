using everdrive3x.Fusion;
namespace everdrive3x
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.richTextBox_console = new System.Windows.Forms.RichTextBox();
            this.button_dump = new System.Windows.Forms.Button();
            this.button_prog = new System.Windows.Forms.Button();
            this.button_detect = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button_stop = new System.Windows.Forms.Button();
            this.groupBox_info = new System.Windows.Forms.GroupBox();
            this.textBox_traf = new System.Windows.Forms.TextBox();
            this.textBox_time = new System.Windows.Forms.TextBox();
            this.textBox_speed = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBox_verification = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_region_sega = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_dump_size = new System.Windows.Forms.ComboBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button_make_game_pack = new System.Windows.Forms.Button();
            this.button_cheats = new System.Windows.Forms.Button();
            this.button_read_firmware = new System.Windows.Forms.Button();
            this.button_update_firmware = new System.Windows.Forms.Button();
            this.button_erase_flash = new System.Windows.Forms.Button();
            this.button_read_eeprom = new System.Windows.Forms.Button();
            this.button_read_header = new System.Windows.Forms.Button();
            this.button_clean = new System.Windows.Forms.Button();
            this.button_reset_device = new System.Windows.Forms.Button();
            this.button_clean_console = new System.Windows.Forms.Button();
            this.openFileDialog_hex = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog_hex = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox_info.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox_console
            // 
            this.richTextBox_console.Font = new System.Drawing.Font("Lucida Sans Typewriter", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox_console.Location = new System.Drawing.Point(6, 19);
            this.richTextBox_console.Name = "richTextBox_console";
            this.richTextBox_console.ReadOnly = true;
            this.richTextBox_console.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.richTextBox_console.Size = new System.Drawing.Size(423, 282);
            this.richTextBox_console.TabIndex = 1;
            this.richTextBox_console.Text = "";
            this.richTextBox_console.TextChanged += new System.EventHandler(this.richTextBox_console_TextChanged);
            // 
            // button_dump
            // 
            this.button_dump.Location = new System.Drawing.Point(6, 71);
            this.button_dump.Name = "button_dump";
            this.button_dump.Size = new System.Drawing.Size(149, 46);
            this.button_dump.TabIndex = 3;
            this.button_dump.Text = "read";
            this.button_dump.UseVisualStyleBackColor = true;
            this.button_dump.Click += new System.EventHandler(this.button_dump_Click);
            // 
            // button_prog
            // 
            this.button_prog.Location = new System.Drawing.Point(6, 19);
            this.button_prog.Name = "button_prog";
            this.button_prog.Size = new System.Drawing.Size(149, 46);
            this.button_prog.TabIndex = 4;
            this.button_prog.Text = "write";
            this.button_prog.UseVisualStyleBackColor = true;
            this.button_prog.Click += new System.EventHandler(this.button_prog_Click);
            // 
            // button_detect
            // 
            this.button_detect.Location = new System.Drawing.Point(6, 19);
            this.button_detect.Name = "button_detect";
            this.button_detect.Size = new System.Drawing.Size(113, 23);
            this.button_detect.TabIndex = 5;
            this.button_detect.Text = "detect device";
            this.button_detect.UseVisualStyleBackColor = true;
            this.button_detect.Click += new System.EventHandler(this.button_detect_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button_stop);
            this.groupBox1.Controls.Add(this.button_dump);
            this.groupBox1.Controls.Add(this.button_prog);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(161, 182);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "control";
            // 
            // button_stop
            // 
            this.button_stop.Location = new System.Drawing.Point(6, 123);
            this.button_stop.Name = "button_stop";
            this.button_stop.Size = new System.Drawing.Size(149, 46);
            this.button_stop.TabIndex = 6;
            this.button_stop.Text = "stop";
            this.button_stop.UseVisualStyleBackColor = true;
            this.button_stop.Click += new System.EventHandler(this.button_stop_Click);
            // 
            // groupBox_info
            // 
            this.groupBox_info.Controls.Add(this.button_clean_console);
            this.groupBox_info.Controls.Add(this.textBox_traf);
            this.groupBox_info.Controls.Add(this.textBox_time);
            this.groupBox_info.Controls.Add(this.textBox_speed);
            this.groupBox_info.Controls.Add(this.richTextBox_console);
            this.groupBox_info.Location = new System.Drawing.Point(179, 12);
            this.groupBox_info.Name = "groupBox_info";
            this.groupBox_info.Size = new System.Drawing.Size(435, 336);
            this.groupBox_info.TabIndex = 7;
            this.groupBox_info.TabStop = false;
            this.groupBox_info.Text = "info";
            // 
            // textBox_traf
            // 
            this.textBox_traf.Location = new System.Drawing.Point(218, 307);
            this.textBox_traf.Name = "textBox_traf";
            this.textBox_traf.ReadOnly = true;
            this.textBox_traf.Size = new System.Drawing.Size(100, 20);
            this.textBox_traf.TabIndex = 4;
            this.textBox_traf.Tag = "";
            this.textBox_traf.Text = "traffic";
            this.textBox_traf.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // button_clean_console
            // 
            this.button_clean_console.Location = new System.Drawing.Point(324, 305);
            this.button_clean_console.Name = "button_clean_console";
            this.button_clean_console.Size = new System.Drawing.Size(105, 23);
            this.button_clean_console.TabIndex = 5;
            this.button_clean_console.Text = "clean console";
            this.button_clean_console.UseVisualStyleBackColor = true;
            this.button_clean_console.Click += new System.EventHandler(this.button_clean_console_Click);
            // 
            // textBox_time
            // 
            this.textBox_time.Location = new System.Drawing.Point(112, 307);
            this.textBox_time.Name = "textBox_time";
            this.textBox_time.ReadOnly = true;
            this.textBox_time.Size = new System.Drawing.Size(100, 20);
            this.textBox_time.TabIndex = 3;
            this.textBox_time.Text = "elapsed  time";
            this.textBox_time.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_speed
            // 
            this.textBox_speed.Location = new System.Drawing.Point(6, 307);
            this.textBox_speed.Name = "textBox_speed";
            this.textBox_speed.ReadOnly = true;
            this.textBox_speed.Size = new System.Drawing.Size(100, 20);
            this.textBox_speed.TabIndex = 2;
            this.textBox_speed.Text = "transfer speed";
            this.textBox_speed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Title = "open rom";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Title = "save rom";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBox_verification);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.comboBox_region_sega);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.comboBox_dump_size);
            this.groupBox3.Location = new System.Drawing.Point(12, 200);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(161, 193);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "settings";
            // 
            // checkBox_verification
            // 
            this.checkBox_verification.AutoSize = true;
            this.checkBox_verification.Location = new System.Drawing.Point(6, 170);
            this.checkBox_verification.Name = "checkBox_verification";
            this.checkBox_verification.Size = new System.Drawing.Size(105, 17);
            this.checkBox_verification.TabIndex = 4;
            this.checkBox_verification.Text = "ROM verification";
            this.checkBox_verification.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "region(SEGA):";
            // 
            // comboBox_region_sega
            // 
            this.comboBox_region_sega.FormattingEnabled = true;
            this.comboBox_region_sega.Items.AddRange(new object[] {
            "default",
            "E",
            "U",
            "J"});
            this.comboBox_region_sega.Location = new System.Drawing.Point(83, 46);
            this.comboBox_region_sega.Name = "comboBox_region_sega";
            this.comboBox_region_sega.Size = new System.Drawing.Size(72, 21);
            this.comboBox_region_sega.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "dump size:";
            // 
            // comboBox_dump_size
            // 
            this.comboBox_dump_size.FormattingEnabled = true;
            this.comboBox_dump_size.ItemHeight = 13;
            this.comboBox_dump_size.Items.AddRange(new object[] {
            "auto",
            "max",
            "256k",
            "512k",
            "1m",
            "2m",
            "4m",
            "8m",
            "16m"});
            this.comboBox_dump_size.Location = new System.Drawing.Point(83, 19);
            this.comboBox_dump_size.MaxDropDownItems = 15;
            this.comboBox_dump_size.Name = "comboBox_dump_size";
            this.comboBox_dump_size.Size = new System.Drawing.Size(72, 21);
            this.comboBox_dump_size.TabIndex = 0;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(179, 354);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(429, 39);
            this.progressBar1.TabIndex = 9;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.button_reset_device);
            this.groupBox2.Controls.Add(this.button_clean);
            this.groupBox2.Controls.Add(this.button_make_game_pack);
            this.groupBox2.Controls.Add(this.button_cheats);
            this.groupBox2.Controls.Add(this.button_read_firmware);
            this.groupBox2.Controls.Add(this.button_update_firmware);
            this.groupBox2.Controls.Add(this.button_erase_flash);
            this.groupBox2.Controls.Add(this.button_read_eeprom);
            this.groupBox2.Controls.Add(this.button_read_header);
            this.groupBox2.Controls.Add(this.button_detect);
            this.groupBox2.Location = new System.Drawing.Point(620, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(125, 381);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "tools";
            // 
            // button_make_game_pack
            // 
            this.button_make_game_pack.Location = new System.Drawing.Point(6, 164);
            this.button_make_game_pack.Name = "button_make_game_pack";
            this.button_make_game_pack.Size = new System.Drawing.Size(113, 23);
            this.button_make_game_pack.TabIndex = 19;
            this.button_make_game_pack.Text = "make game pack";
            this.button_make_game_pack.UseVisualStyleBackColor = true;
            this.button_make_game_pack.Click += new System.EventHandler(this.button_make_game_pack_Click);
            // 
            // button_clean
            // 
            this.button_clean.Location = new System.Drawing.Point(6, 193);
            this.button_clean.Name = "button_clean";
            this.button_clean.Size = new System.Drawing.Size(113, 23);
            this.button_clean.TabIndex = 20;
            this.button_clean.Text = "clean port";
            this.button_clean.UseVisualStyleBackColor = true;
            this.button_clean.Click += new System.EventHandler(this.button_clean_Click);
            // 
            // button_reset_device
            // 
            this.button_reset_device.Location = new System.Drawing.Point(6, 222);
            this.button_reset_device.Name = "button_reset_device";
            this.button_reset_device.Size = new System.Drawing.Size(113, 23);
            this.button_reset_device.TabIndex = 21;
            this.button_reset_device.Text = "reset device";
            this.button_reset_device.UseVisualStyleBackColor = true;
            this.button_reset_device.Click += new System.EventHandler(this.button_reset_device_Click);
            // 
            // button_cheats
            // 
            this.button_cheats.Location = new System.Drawing.Point(6, 135);
            this.button_cheats.Name = "button_cheats";
            this.button_cheats.Size = new System.Drawing.Size(113, 23);
            this.button_cheats.TabIndex = 18;
            this.button_cheats.Text = "codes";
            this.button_cheats.UseVisualStyleBackColor = true;
            this.button_cheats.Click += new System.EventHandler(this.button_cheats_Click);
            // 
            // button_read_firmware
            // 
            this.button_read_firmware.Location = new System.Drawing.Point(6, 323);
            this.button_read_firmware.Name = "button_read_firmware";
            this.button_read_firmware.Size = new System.Drawing.Size(113, 23);
            this.button_read_firmware.TabIndex = 17;
            this.button_read_firmware.Text = "read firmware";
            this.button_read_firmware.UseVisualStyleBackColor = true;
            this.button_read_firmware.Click += new System.EventHandler(this.button_read_firmware_Click);
            // 
            // button_update_firmware
            // 
            this.button_update_firmware.ForeColor = System.Drawing.Color.Crimson;
            this.button_update_firmware.Location = new System.Drawing.Point(6, 352);
            this.button_update_firmware.Name = "button_update_firmware";
            this.button_update_firmware.Size = new System.Drawing.Size(113, 23);
            this.button_update_firmware.TabIndex = 16;
            this.button_update_firmware.Text = "update firmware";
            this.button_update_firmware.UseVisualStyleBackColor = true;
            this.button_update_firmware.Click += new System.EventHandler(this.button_update_firmware_Click);
            // 
            // button_erase_flash
            // 
            this.button_erase_flash.Location = new System.Drawing.Point(6, 106);
            this.button_erase_flash.Name = "button_erase_flash";
            this.button_erase_flash.Size = new System.Drawing.Size(113, 23);
            this.button_erase_flash.TabIndex = 14;
            this.button_erase_flash.Text = "erase flah";
            this.button_erase_flash.UseVisualStyleBackColor = true;
            this.button_erase_flash.Click += new System.EventHandler(this.button_erase_flash_Click);
            // 
            // button_read_eeprom
            // 
            this.button_read_eeprom.Location = new System.Drawing.Point(6, 77);
            this.button_read_eeprom.Name = "button_read_eeprom";
            this.button_read_eeprom.Size = new System.Drawing.Size(113, 23);
            this.button_read_eeprom.TabIndex = 13;
            this.button_read_eeprom.Text = "read eeprom";
            this.button_read_eeprom.UseVisualStyleBackColor = true;
            this.button_read_eeprom.Click += new System.EventHandler(this.button_read_eeprom_Click);
            // 
            // button_read_header
            // 
            this.button_read_header.Location = new System.Drawing.Point(6, 48);
            this.button_read_header.Name = "button_read_header";
            this.button_read_header.Size = new System.Drawing.Size(113, 23);
            this.button_read_header.TabIndex = 11;
            this.button_read_header.Text = "read ROM header";
            this.button_read_header.UseVisualStyleBackColor = true;
            this.button_read_header.Click += new System.EventHandler(this.button_read_header_Click);
            // 
            // openFileDialog_hex
            // 
            this.openFileDialog_hex.Title = "open hex";
            // 
            // saveFileDialog_hex
            // 
            this.saveFileDialog_hex.FileName = "readed.hex";
            this.saveFileDialog_hex.Title = "save hex";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(757, 404);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox_info);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox_info.ResumeLayout(false);
            this.groupBox_info.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox richTextBox_console;
        private System.Windows.Forms.Button button_dump;
        private System.Windows.Forms.Button button_prog;
        private System.Windows.Forms.Button button_detect;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox_info;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button button_stop;
        private System.Windows.Forms.TextBox textBox_speed;
        private System.Windows.Forms.TextBox textBox_traf;
        private System.Windows.Forms.TextBox textBox_time;
        public System.Windows.Forms.ComboBox comboBox_dump_size;
        public System.Windows.Forms.ComboBox comboBox_region_sega;
        public System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button button_read_header;
        private System.Windows.Forms.Button button_read_eeprom;
        private System.Windows.Forms.Button button_erase_flash;
        private System.Windows.Forms.Button button_update_firmware;
        public System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button button_read_firmware;
        private System.Windows.Forms.Button button_cheats;
        private System.Windows.Forms.Button button_make_game_pack;
        public System.Windows.Forms.CheckBox checkBox_verification;
        public System.Windows.Forms.OpenFileDialog openFileDialog_hex;
        public System.Windows.Forms.SaveFileDialog saveFileDialog_hex;
        private System.Windows.Forms.Button button_clean;
        private System.Windows.Forms.Button button_reset_device;
        private System.Windows.Forms.Button button_clean_console;


    }
}
