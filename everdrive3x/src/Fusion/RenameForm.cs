/*
 * Small dialog that returns a new ROM name through NewName. OK or Enter copies the text box into
 * NewName and closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace everdrive3x.Fusion
{
    public class RenameForm : Form
    {
        private string name;

        private System.ComponentModel.IContainer components = null;
        private Button button_ok;
        private TextBox textBox_name;

        public RenameForm()
        {
            InitializeComponent();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            name = textBox_name.Text;
            this.Close();
        }

        /// <summary>
        /// Callers set NewName before ShowDialog and read it afterwards. Closing the window any
        /// other way keeps the value that was set before.
        /// </summary>
        public string NewName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private void textBox_name_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                name = textBox_name.Text;
                this.Close();
            }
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
            this.textBox_name = new TextBox();
            this.button_ok = new Button();
            this.SuspendLayout();
            // 
            // textBox_name
            // 
            this.textBox_name.Location = new Point(12, 12);
            this.textBox_name.Name = "textBox_name";
            this.textBox_name.Size = new Size(316, 20);
            this.textBox_name.TabIndex = 0;
            this.textBox_name.KeyUp += new KeyEventHandler(this.textBox_name_KeyUp);
            // 
            // button_ok
            // 
            this.button_ok.Location = new Point(12, 43);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(316, 36);
            this.button_ok.TabIndex = 1;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new EventHandler(this.button_ok_Click);
            // 
            // RenameForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(340, 91);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.textBox_name);
            this.Name = "RenameForm";
            this.Text = "rename";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
