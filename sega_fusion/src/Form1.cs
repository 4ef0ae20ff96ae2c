/*
 * A window that collects ROM images into a Romset, shows the pack size, and writes everything out
 * as one pack file. The add and remove buttons and the loader checkbox each change the shared
 * romset, then refill the list box and size box from GetRomset, so list position i is romset
 * position i. The "make" button builds a Fusion from the romset and writes eight bytes (five ASCII
 * letters, a length byte, a select mode and a ROM count), then Fusion's 64-byte table and the
 * joined image data. The loader is read once, at startup, from loader.bin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace sega_fusion
{
	public class Form1 : Form
	{
		/// <summary>
		/// Select-mode byte in the output: reset when the loader box is clear, loader when it is
		/// ticked.
		/// </summary>
		const byte SELECT_MODE_RESET = 1;
		const byte SELECT_MODE_LOADER = 2;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox listBox_rom_list;
		private System.Windows.Forms.Button button_add;
		private System.Windows.Forms.Button button_remove;
		private System.Windows.Forms.CheckBox checkBox_game_loader;
		private System.Windows.Forms.TextBox textBox_pack_size;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button button_make_fusion;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		private Romset romset;
		/// <summary>
		/// Stays null if loader.bin could not be loaded in the constructor.
		/// </summary>
		private Rom loader;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.listBox_rom_list = new System.Windows.Forms.ListBox();
			this.button_add = new System.Windows.Forms.Button();
			this.button_remove = new System.Windows.Forms.Button();
			this.checkBox_game_loader = new System.Windows.Forms.CheckBox();
			this.textBox_pack_size = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.button_make_fusion = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// listBox_rom_list
			// 
			this.listBox_rom_list.FormattingEnabled = true;
			this.listBox_rom_list.Location = new System.Drawing.Point(156, 12);
			this.listBox_rom_list.Name = "listBox_rom_list";
			this.listBox_rom_list.Size = new System.Drawing.Size(344, 251);
			this.listBox_rom_list.TabIndex = 0;
			// 
			// button_add
			// 
			this.button_add.Location = new System.Drawing.Point(12, 12);
			this.button_add.Name = "button_add";
			this.button_add.Size = new System.Drawing.Size(138, 44);
			this.button_add.TabIndex = 1;
			this.button_add.Text = "add";
			this.button_add.UseVisualStyleBackColor = true;
			this.button_add.Click += new System.EventHandler(this.button_add_Click);
			// 
			// button_remove
			// 
			this.button_remove.Location = new System.Drawing.Point(12, 62);
			this.button_remove.Name = "button_remove";
			this.button_remove.Size = new System.Drawing.Size(138, 44);
			this.button_remove.TabIndex = 2;
			this.button_remove.Text = "remove";
			this.button_remove.UseVisualStyleBackColor = true;
			this.button_remove.Click += new System.EventHandler(this.button_remove_Click);
			// 
			// checkBox_game_loader
			// 
			this.checkBox_game_loader.AutoSize = true;
			this.checkBox_game_loader.Location = new System.Drawing.Point(12, 240);
			this.checkBox_game_loader.Name = "checkBox_game_loader";
			this.checkBox_game_loader.Size = new System.Drawing.Size(84, 17);
			this.checkBox_game_loader.TabIndex = 3;
			this.checkBox_game_loader.Text = "game loader";
			this.checkBox_game_loader.UseVisualStyleBackColor = true;
			this.checkBox_game_loader.CheckedChanged += new System.EventHandler(this.checkBox_game_loader_CheckedChanged);
			// 
			// textBox_pack_size
			// 
			this.textBox_pack_size.Location = new System.Drawing.Point(12, 214);
			this.textBox_pack_size.Name = "textBox_pack_size";
			this.textBox_pack_size.ReadOnly = true;
			this.textBox_pack_size.Size = new System.Drawing.Size(138, 20);
			this.textBox_pack_size.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 198);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(52, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "pack size";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// button_make_fusion
			// 
			this.button_make_fusion.Location = new System.Drawing.Point(12, 112);
			this.button_make_fusion.Name = "button_make_fusion";
			this.button_make_fusion.Size = new System.Drawing.Size(138, 44);
			this.button_make_fusion.TabIndex = 6;
			this.button_make_fusion.Text = "make";
			this.button_make_fusion.UseVisualStyleBackColor = true;
			this.button_make_fusion.Click += new System.EventHandler(this.button_make_fusion_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(512, 269);
			this.Controls.Add(this.button_make_fusion);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox_pack_size);
			this.Controls.Add(this.checkBox_game_loader);
			this.Controls.Add(this.button_remove);
			this.Controls.Add(this.button_add);
			this.Controls.Add(this.listBox_rom_list);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "SEGA-fusion";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public Form1()
		{
			InitializeComponent();
			romset = new Romset();
			try
			{
				// The path is relative to the working directory, and any failure is swallowed,
				// leaving loader null.
				loader = new Rom("loader.bin", "default");
				loader.IsLoader = true;
			}
			catch (Exception)
			{
			}
		}

		private void button_add_Click(object sender, EventArgs e)
		{
			openFileDialog1 = new OpenFileDialog();
			openFileDialog1.ShowDialog();
			// The dialog is new each time, so on cancel FileName is empty and nothing is added.
			if (openFileDialog1.FileName.Length > 0)
			{
				try
				{
					// Rom throws when the file can't be read or parsed, and addRom throws once 32
					// ROMs are held; the catch drops both without a message.
					Rom new_rom = new Rom(openFileDialog1.FileName, "default");
					romset.addRom(new_rom);
					listBox_rom_list.Items.Clear();
					listBox_rom_list.Items.AddRange(romset.GetRomset);
					// Shown in whole kilobytes: images of 0x40000 and 0x80000 bytes sum to 786432,
					// shown as "768kb".
					textBox_pack_size.Text = (romset.RomsetBinLen/1024) + "kb";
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
			// Rom has no Equals override here, so this is a reference match. Unticking the box
			// fires CheckedChanged, which removes the loader.
			if (listBox_rom_list.SelectedItem.Equals(loader))
			{
				checkBox_game_loader.Checked = false;
				return;
			}
			try
			{
				// Valid because the list was last filled from GetRomset in the same order.
				romset.removeRom(listBox_rom_list.SelectedIndex);
				listBox_rom_list.Items.Clear();
				listBox_rom_list.Items.AddRange(romset.GetRomset);
				textBox_pack_size.Text = (romset.RomsetBinLen/1024) + "kb";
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
					// addRom puts the loader at position 0 and shifts the others down one place.
					romset.addRom(loader);
					listBox_rom_list.Items.Clear();
					listBox_rom_list.Items.AddRange(romset.GetRomset);
					textBox_pack_size.Text = (romset.RomsetBinLen/1024) + "kb";
				}
				catch (Exception)
				{
					// This re-enters the handler through the else branch, where removeRom finds no
					// match and returns.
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
					textBox_pack_size.Text = (romset.RomsetBinLen/1024) + "kb";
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
			// FileMode.Create truncates any existing file of that name.
			FileStream out_file = new FileStream(saveFileDialog1.FileName, FileMode.Create);

			try
			{
				Fusion fusion = new Fusion(romset);

				/* write header */
				out_file.WriteByte((byte)'M');
				out_file.WriteByte((byte)'D');
				out_file.WriteByte((byte)'F');
				out_file.WriteByte((byte)'U');
				out_file.WriteByte((byte)'S');
				// Counts the mode byte, the count byte and the 64-byte table, so it is 66.
				out_file.WriteByte((byte)(2 + fusion.Header.Length));
				if (checkBox_game_loader.Checked)
				{
					out_file.WriteByte(SELECT_MODE_LOADER);
				}
				else
				{
					out_file.WriteByte(SELECT_MODE_RESET);
				}
				// The count includes the loader when it is ticked.
				out_file.WriteByte((byte)(romset.GetRomset.Length));
				out_file.Write(fusion.Header, 0, fusion.Header.Length);
				out_file.Write(fusion.RomData, 0, fusion.RomData.Length);
			}
			finally
			{
				// Runs even if Fusion throws, keeping whatever bytes were already written.
				out_file.Close();
			}
		}
	}
}
