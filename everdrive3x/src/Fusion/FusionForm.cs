/*
 * Window for putting together the romset of a multi-ROM image. ROMs are added from files, removed
 * and renamed, and an optional shared loader ROM is toggled by a check box. Every change refills
 * the list box from romset.GetRomset and shows the packed size in KiB. Saving builds a FusionApp
 * and writes a short header, its bank table and the joined ROM data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace everdrive3x.Fusion
{
    public class FusionForm : Form
    {
        private const byte SELECT_MODE_RESET = 1;
        private const byte SELECT_MODE_LOADER = 2;

        private FusionRomset romset;
        /// <summary>
        /// Static, so the loader read from game_menu.bin in the current directory is loaded once
        /// and shared by every FusionForm. The remove handler and the check box compare against
        /// this same instance.
        /// </summary>
        private static FusionRom loader;

        private System.ComponentModel.IContainer components = null;
        private ListBox listBox_rom_list;
        private Button button_add;
        private Button button_remove;
        private CheckBox checkBox_game_loader;
        private TextBox textBox_pack_size;
        private Label label1;
        private OpenFileDialog openFileDialog1;
        private Button button_make_fusion;
        private SaveFileDialog saveFileDialog1;
        private Button button_rename;
        
        public FusionForm()
        {
            InitializeComponent();

            romset = new FusionRomset();

            try
            {
                // A failed load is swallowed and leaves loader null, so the next form created
                // tries again.
                if (loader == null)
                {
                    loader = new FusionRom("game_menu.bin", "default");
                    loader.IsLoader = true;
                }
            }
            catch (Exception) 
            {
            }
        }

        private void button_add_Click(object sender, EventArgs e)
        {
            // A fresh dialog starts with an empty FileName, so cancelling leaves length 0 and
            // nothing is added. A ROM that fails to load is dropped without a message.
            openFileDialog1 = new OpenFileDialog();
            openFileDialog1.ShowDialog();

            if (openFileDialog1.FileName.Length > 0)
            {
                try
                {
                    FusionRom rom = new FusionRom(openFileDialog1.FileName, "default");
                    romset.addRom(rom);
                    listBox_rom_list.Items.Clear();
                    listBox_rom_list.Items.AddRange(romset.GetRomset);
                    textBox_pack_size.Text = "" + (romset.RomsetBinLen / 1024) + "kb";
                    listBox_rom_list.SelectedIndex = listBox_rom_list.Items.Count - 1;
                }
                catch (Exception)
                {
                }
            }
        }

        private void button_remove_Click(object sender, EventArgs e)
        {
            if (listBox_rom_list.SelectedItem == null)
            {
                return;
            }

            // The loader is removed only through the check box. Unchecking it fires
            // CheckedChanged, which calls romset.removeRom(loader).
            if (listBox_rom_list.SelectedItem.Equals(loader))
            {
                checkBox_game_loader.Checked = false;
                return;
            }

            try
            {
                // Removes by SelectedIndex, which matches the romset position because the list box
                // is always refilled from GetRomset in romset order.
                romset.removeRom(listBox_rom_list.SelectedIndex);
                listBox_rom_list.Items.Clear();
                listBox_rom_list.Items.AddRange(romset.GetRomset);
                textBox_pack_size.Text = "" + (romset.RomsetBinLen / 1024) + "kb";
            }
            catch (Exception)
            {
            }
        }

        private void checkBox_game_loader_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_game_loader.Checked)
            {
                try
                {
                    romset.addRom(loader);
                    listBox_rom_list.Items.Clear();
                    listBox_rom_list.Items.AddRange(romset.GetRomset);
                    textBox_pack_size.Text = "" + (romset.RomsetBinLen / 1024) + "kb";
                }
                catch (Exception)
                {
                    // Unchecking here re-enters this handler through the else branch, which then
                    // calls romset.removeRom(loader).
                    checkBox_game_loader.Checked = false;
                }
            }
            else
            {
                try
                {
                    romset.removeRom(loader);
                    listBox_rom_list.Items.Clear();
                    listBox_rom_list.Items.AddRange(romset.GetRomset); 
                    textBox_pack_size.Text = "" + (romset.RomsetBinLen / 1024) + "kb";
                }
                catch (Exception)
                {
                }
            }
        }

        private void button_make_fusion_Click(object sender, EventArgs e)
        {
            saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.ShowDialog();
            if (saveFileDialog1.FileName.Length < 1)
            {
                return;
            }

            // FileMode.Create truncates an existing file. If FusionApp throws, the file is closed
            // by the finally and left empty.
            FileStream sw = new FileStream(saveFileDialog1.FileName, FileMode.Create);

            try
            {
                FusionApp fusion_app = new FusionApp(romset);

                // fusion header
                sw.WriteByte((byte)'M');
                sw.WriteByte((byte)'D');
                sw.WriteByte((byte)'F');
                sw.WriteByte((byte)'U');
                sw.WriteByte((byte)'S');
                // Counts the mode byte, the count byte and the table: 2 + 64 = 66.
                sw.WriteByte((byte)(0x02 + fusion_app.Header.Length));

                if(checkBox_game_loader.Checked)
                {
                    sw.WriteByte(SELECT_MODE_LOADER);
                }
                else
                {
                    sw.WriteByte(SELECT_MODE_RESET);
                }

                // The count includes the loader when it is in the romset.
                sw.WriteByte((byte)romset.GetRomset.Length);

                sw.Write(fusion_app.Header, 0, fusion_app.Header.Length);
                sw.Write(fusion_app.RomData, 0, fusion_app.RomData.Length);
            }
            finally
            {
                sw.Close();
            }
        }

        private void button_rename_Click(object sender, EventArgs e)
        {
            if (listBox_rom_list.SelectedItem == null)
            {
                return;
            }

            // Setting NewName does not fill the text box. Closing the window without OK or Enter
            // leaves NewName at the current name.
            RenameForm form = new RenameForm();
            form.NewName = listBox_rom_list.SelectedItem.ToString();
            form.ShowDialog();

            ((FusionRom)listBox_rom_list.SelectedItem).Name = form.NewName;
            // The assignment above goes through the Name setter, which trims the name and shortens
            // one of 32 or more characters to 28 plus "...". The selection then moves to the last
            // item, not the renamed one.
            listBox_rom_list.Items.Clear();
            listBox_rom_list.Items.AddRange(romset.GetRomset);
            listBox_rom_list.SelectedIndex = listBox_rom_list.Items.Count - 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBox_rom_list = new ListBox();
            this.button_add = new Button();
            this.button_remove = new Button();
            this.checkBox_game_loader = new CheckBox();
            this.textBox_pack_size = new TextBox();
            this.label1 = new Label();
            this.openFileDialog1 = new OpenFileDialog();
            this.button_make_fusion = new Button();
            this.saveFileDialog1 = new SaveFileDialog();
            this.button_rename = new Button();
            this.SuspendLayout();
            // 
            // listBox_rom_list
            // 
            this.listBox_rom_list.FormattingEnabled = true;
            this.listBox_rom_list.Location = new Point(156, 12);
            this.listBox_rom_list.Name = "listBox_rom_list";
            this.listBox_rom_list.Size = new Size(344, 290);
            this.listBox_rom_list.TabIndex = 0;
            // 
            // button_add
            // 
            this.button_add.Location = new Point(12, 12);
            this.button_add.Name = "button_add";
            this.button_add.Size = new Size(138, 44);
            this.button_add.TabIndex = 1;
            this.button_add.Text = "add";
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new EventHandler(this.button_add_Click);
            // 
            // button_remove
            // 
            this.button_remove.Location = new Point(12, 62);
            this.button_remove.Name = "button_remove";
            this.button_remove.Size = new Size(138, 44);
            this.button_remove.TabIndex = 2;
            this.button_remove.Text = "remove";
            this.button_remove.UseVisualStyleBackColor = true;
            this.button_remove.Click += new EventHandler(this.button_remove_Click);
            // 
            // checkBox_game_loader
            // 
            this.checkBox_game_loader.AutoSize = true;
            this.checkBox_game_loader.Location = new Point(12, 285);
            this.checkBox_game_loader.Name = "checkBox_game_loader";
            this.checkBox_game_loader.Size = new Size(84, 17);
            this.checkBox_game_loader.TabIndex = 3;
            this.checkBox_game_loader.Text = "game loader";
            this.checkBox_game_loader.UseVisualStyleBackColor = true;
            this.checkBox_game_loader.CheckedChanged += new EventHandler(this.checkBox_game_loader_CheckedChanged);
            // 
            // textBox_pack_size
            // 
            this.textBox_pack_size.Location = new Point(12, 259);
            this.textBox_pack_size.Name = "textBox_pack_size";
            this.textBox_pack_size.ReadOnly = true;
            this.textBox_pack_size.Size = new Size(138, 20);
            this.textBox_pack_size.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 243);
            this.label1.Name = "label1";
            this.label1.Size = new Size(52, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "pack size";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // button_make_fusion
            // 
            this.button_make_fusion.Location = new Point(12, 162);
            this.button_make_fusion.Name = "button_make_fusion";
            this.button_make_fusion.Size = new Size(138, 44);
            this.button_make_fusion.TabIndex = 6;
            this.button_make_fusion.Text = "save";
            this.button_make_fusion.UseVisualStyleBackColor = true;
            this.button_make_fusion.Click += new EventHandler(this.button_make_fusion_Click);
            // 
            // button_rename
            // 
            this.button_rename.Location = new Point(12, 112);
            this.button_rename.Name = "button_rename";
            this.button_rename.Size = new Size(138, 44);
            this.button_rename.TabIndex = 7;
            this.button_rename.Text = "change name";
            this.button_rename.UseVisualStyleBackColor = true;
            this.button_rename.Click += new EventHandler(this.button_rename_Click);
            // 
            // FusionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(512, 314);
            this.Controls.Add(this.button_rename);
            this.Controls.Add(this.button_make_fusion);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_pack_size);
            this.Controls.Add(this.checkBox_game_loader);
            this.Controls.Add(this.button_remove);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.listBox_rom_list);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "SEGA-fusion";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
