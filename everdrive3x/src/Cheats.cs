using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using everdrive3x.GG;

namespace everdrive3x
{
    /// <summary>
    /// The game code list that Prog applies on every write. Each code is kept in its GG form and
    /// shown in both forms; GGEngine is typed object because GGInterface is internal.
    /// </summary>
    public class Cheats : Form
    {
        /// <summary>
        /// button_add_Click casts this to GGInterface, so whatever is assigned here must implement
        /// it.
        /// </summary>
        public object GGEngine = new GenesisGG();

        /// <summary>
        /// Kept in step with listBox_codes, so entry i of each is the same code. The remove handler
        /// relies on this.
        /// </summary>
        private List<string> codes = new List<string>();

        private delegate void cleanIfNeedDlg();

        private System.ComponentModel.IContainer components = null;
        private TextBox textBox_code;
        private Button button_add;
        private ListBox listBox_codes;
        private Button button_remove;
        private CheckBox checkBox_clean;

        public Cheats()
        {
            InitializeComponent();
        }

        public string[] getCods()
        {
            return codes.ToArray();
        }

        /// <summary>
        /// Called by the write thread after programming; empties the list when "clean after write"
        /// is checked.
        /// </summary>
        public void cleanIfNeed()
        {
            // A dialog that was closed has no window left to invoke on.
            if (this.IsHandleCreated && listBox_codes.InvokeRequired)
            {
                // Invoke waits, so the write thread continues only after the list has been handled
                // on the UI thread.
                this.Invoke(new cleanIfNeedDlg(cleanIfNeed));
                return;
            }
            if (!checkBox_clean.Checked) return;

            codes.Clear();
            listBox_codes.Items.Clear();
        }

        /// <summary>
        /// The typed code is read as a GG code first, then as a raw one; a code that is neither is
        /// refused and nothing is added.
        /// </summary>
        private void button_add_Click(object sender, EventArgs e)
        {
            GGInterface engine = (GGInterface)GGEngine;
            string gg_code;

            try
            {
                try
                {
                    gg_code = engine.fixGGString(textBox_code.Text);
                }
                catch (Exception)
                {
                    gg_code = engine.hexToGGStr(textBox_code.Text);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("bad code, neither XXXX-XXXX nor AAAAAA:VVVV: " + textBox_code.Text);
                return;
            }

            // Stored in GG form whichever form was typed, and the list shows the GG form, then the
            // raw form.
            codes.Add(gg_code);
            listBox_codes.Items.Add(gg_code + "   " + engine.GGToHexStr(gg_code));
            // Cleared only after a successful add, so refused text stays in the box for editing.
            textBox_code.Text = "";
        }

        private void button_remove_Click(object sender, EventArgs e)
        {
            if (listBox_codes.SelectedIndex < 0)
            {
                return;
            }

            // Both removals use SelectedIndex, so codes goes first, because removing the list item
            // changes the selection.
            codes.RemoveAt(listBox_codes.SelectedIndex);
            listBox_codes.Items.RemoveAt(listBox_codes.SelectedIndex);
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
            this.textBox_code = new TextBox();
            this.button_add = new Button();
            this.listBox_codes = new ListBox();
            this.button_remove = new Button();
            this.checkBox_clean = new CheckBox();
            this.SuspendLayout();
            // 
            // textBox_code
            // 
            this.textBox_code.Location = new Point(12, 12);
            this.textBox_code.Name = "textBox_code";
            this.textBox_code.Size = new Size(196, 20);
            this.textBox_code.TabIndex = 0;
            // 
            // button_add
            // 
            this.button_add.Location = new Point(214, 10);
            this.button_add.Name = "button_add";
            this.button_add.Size = new Size(114, 23);
            this.button_add.TabIndex = 1;
            this.button_add.Text = "add";
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new EventHandler(this.button_add_Click);
            // 
            // listBox_codes
            // 
            this.listBox_codes.FormattingEnabled = true;
            this.listBox_codes.Location = new Point(12, 39);
            this.listBox_codes.Name = "listBox_codes";
            this.listBox_codes.Size = new Size(316, 199);
            this.listBox_codes.TabIndex = 2;
            // 
            // button_remove
            // 
            this.button_remove.Location = new Point(214, 244);
            this.button_remove.Name = "button_remove";
            this.button_remove.Size = new Size(114, 23);
            this.button_remove.TabIndex = 3;
            this.button_remove.Text = "remove";
            this.button_remove.UseVisualStyleBackColor = true;
            this.button_remove.Click += new EventHandler(this.button_remove_Click);
            // 
            // checkBox_clean
            // 
            this.checkBox_clean.AutoSize = true;
            this.checkBox_clean.Location = new Point(12, 248);
            this.checkBox_clean.Name = "checkBox_clean";
            this.checkBox_clean.Size = new Size(107, 17);
            this.checkBox_clean.TabIndex = 4;
            this.checkBox_clean.Text = "clean after write";
            this.checkBox_clean.UseVisualStyleBackColor = true;
            // 
            // Cheats
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(340, 279);
            this.Controls.Add(this.checkBox_clean);
            this.Controls.Add(this.button_remove);
            this.Controls.Add(this.listBox_codes);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.textBox_code);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Cheats";
            this.Text = "codes";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
