/*
 * Dialog for the auto-save settings: an on/off flag, an interval in minutes and how many recent
 * files to keep. On Load it reads the settings XML in the application root's Resources folder
 * through AutoSaveSettingFileReadWriteKit and fills the controls, using off, 30 minutes and 5
 * files when the read fails. Validating handlers hold the interval and the file count to positive
 * whole numbers. On an OK close, FormClosing writes the controls back to the same file. The caller
 * then reads AutoSave, Interval and FileCount, which read the live controls, before it disposes
 * the form.
 */
namespace MelsaNor
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class AutoSaveForm : Form
    {
        private IContainer components = null;
        private Label label1;
        private TextBox textBox_interval;
        private Button button1;
        private Button button2;
        private Label label2;
        private CheckBox checkBox1;
        private Label label3;
        private NumericUpDown numericUpDown_fileCount;

        public AutoSaveForm()
        {
            this.InitializeComponent();
            // Load runs after the constructor and replaces this text with the stored or default
            // interval.
            this.textBox_interval.Text = "5";
        }

        private void AutoSaveForm_Load(object sender, EventArgs e)
        {
            bool autoSave = false;
            double interval = 30.0;
            int fileCount = 5;
            string appRootPath = Assist.AssistFunc.GetAppRootPath();
            string fileName = appRootPath + @"\Resources\AutoSaveSetting.xml";
            if (!AutoSaveSettingFileReadWriteKit.ReadMappingFile(fileName, ref autoSave, ref interval, ref fileCount))
            {
                autoSave = false;
                interval = 30.0;
                fileCount = 5;
            }
            // Drops any fraction so the box shows a whole number that the int-based validation
            // accepts: 30.7 becomes 30.
            interval = (int) interval;
            this.checkBox1.Checked = autoSave;
            this.textBox_interval.Text = interval.ToString();
            // Minimum is 1 and Maximum stays at the NumericUpDown default of 100, so a stored
            // count outside 1..100 makes this assignment throw.
            this.numericUpDown_fileCount.Value = fileCount;
            // Setting Checked raises CheckedChanged only when the value changes, so the enable
            // state is set here for the case where the box stays unchecked.
            if (this.checkBox1.Checked)
            {
                this.textBox_interval.Enabled = true;
                this.numericUpDown_fileCount.Enabled = true;
            }
            else
            {
                this.textBox_interval.Enabled = false;
                this.numericUpDown_fileCount.Enabled = false;
            }
        }

        private void AutoSaveForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close with DialogResult.OK saves; Cancel, Esc or the close box leave the file
            // as it was.
            if (((Form) sender).DialogResult == DialogResult.OK)
            {
                string appRootPath = Assist.AssistFunc.GetAppRootPath();
                string fileName = appRootPath + @"\Resources\AutoSaveSetting.xml";
                bool autoSave = this.checkBox1.Checked;
                double interval = Convert.ToDouble(this.textBox_interval.Text);
                int fileCount = Convert.ToInt32(this.numericUpDown_fileCount.Value.ToString());
                // A failed write only warns; the dialog still closes with OK, so the caller still
                // applies these values for the current run.
                if (!AutoSaveSettingFileReadWriteKit.WriteMappingFile(fileName, autoSave, interval, fileCount))
                {
                    MessageBox.Show("自动保存设置写入文件失败，仅本次运行有效！", "警告");
                }
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.textBox_interval.Enabled = true;
                this.numericUpDown_fileCount.Enabled = true;
            }
            else
            {
                this.textBox_interval.Enabled = false;
                this.numericUpDown_fileCount.Enabled = false;
            }
        }

        private void numericUpDown_fileCount_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                double num = int.Parse(this.numericUpDown_fileCount.Value.ToString());
                // With the 1e-9 tolerance, 0 counts as not greater than 0 and is rejected, while 1
                // passes; e.Cancel keeps focus on the control.
                if (DoubleLessEqual(num, 0.0))
                {
                    MessageBox.Show("备份文件数量必须大于0\n请修改！", "警告");
                    e.Cancel = true;
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("备份文件数量输入格式有误！", "警告");
                e.Cancel = true;
            }
        }

        private void textBox_interval_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // int.Parse takes only whole numbers: "2.5" or an empty box gives FormatException,
                // and anything past 2147483647 gives OverflowException.
                double num = int.Parse(this.textBox_interval.Text);
                if (DoubleLessEqual(num, 0.0))
                {
                    MessageBox.Show("时间间隔必须大于0\n请修改！", "警告");
                    e.Cancel = true;
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("时间间隔输入格式有误！", "警告");
                e.Cancel = true;
            }
            catch (OverflowException)
            {
                MessageBox.Show("时间间隔数值过大\n请修改！", "警告");
                e.Cancel = true;
            }
        }

        public bool AutoSave=> this.checkBox1.Checked;

        /// <summary>
        /// Converts the minutes in the text box to milliseconds: 5 becomes 5 × 60 × 1000 = 300000.
        /// </summary>
        public double Interval=>(Convert.ToDouble(this.textBox_interval.Text) * 60.0) * 1000.0;

        public int FileCount=> Convert.ToInt32(this.numericUpDown_fileCount.Value.ToString());

        /// <summary>
        /// These helpers compare with an absolute tolerance of 1e-9, so values closer than that
        /// count as equal.
        /// </summary>
        private bool DoubleEqual(double src, double dest)
        {
            return (!DoubleLess(src, dest) && !DoubleLess(dest, src));
        }

        private bool DoubleLess(double src, double dest)
        {
            return ((src - dest) < -1E-9);
        }

        private bool DoubleGreater(double src, double dest)
        {
            return ((src - dest) > 1E-9);
        }

        private bool DoubleLessEqual(double src, double dest)
        {
            return !this.DoubleGreater(src, dest);
        }

        private bool DoubleGreaterEqual(double src, double dest)
        {
            return !this.DoubleLess(src, dest);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// button1 carries DialogResult.OK and button2 carries DialogResult.Cancel; button2 is also
        /// the CancelButton, so Esc cancels, and FormClosing tests that result.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(AutoSaveForm));
            this.label1 = new Label();
            this.textBox_interval = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.label2 = new Label();
            this.checkBox1 = new CheckBox();
            this.label3 = new Label();
            this.numericUpDown_fileCount = new NumericUpDown();
            this.numericUpDown_fileCount.BeginInit();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0x1d, 0x2b);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x35, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "保存时间";
            this.textBox_interval.Location = new System.Drawing.Point(0x58, 40);
            this.textBox_interval.Name = "textBox_interval";
            this.textBox_interval.Size = new System.Drawing.Size(100, 0x15);
            this.textBox_interval.TabIndex = 1;
            this.textBox_interval.Validating += new CancelEventHandler(this.textBox_interval_Validating);
            this.button1.DialogResult = DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(0x76, 0x68);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(0x4b, 0x17);
            this.button1.TabIndex = 2;
            this.button1.Text = "保存";
            this.button1.UseVisualStyleBackColor = true;
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(0xc7, 0x68);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(0x4b, 0x17);
            this.button2.TabIndex = 3;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0xc5, 0x2c);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x1d, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "分钟";
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(0x1f, 12);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(0x48, 0x10);
            this.checkBox1.TabIndex = 5;
            this.checkBox1.Text = "自动保存";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0x1d, 0x4c);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x65, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "保存最近文件数";
            this.numericUpDown_fileCount.Location = new System.Drawing.Point(0x8d, 0x47);
            this.numericUpDown_fileCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_fileCount.Name = "numericUpDown_fileCount";
            this.numericUpDown_fileCount.Size = new System.Drawing.Size(0x2e, 0x15);
            this.numericUpDown_fileCount.TabIndex = 7;
            this.numericUpDown_fileCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_fileCount.Validating += new CancelEventHandler(this.numericUpDown_fileCount_Validating);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.button2;
            base.ClientSize = new System.Drawing.Size(0x11c, 0x8b);
            base.Controls.Add(this.numericUpDown_fileCount);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.checkBox1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.textBox_interval);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (System.Drawing.Icon) manager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AutoSaveForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "自动保存设置";
            base.FormClosing += new FormClosingEventHandler(this.AutoSaveForm_FormClosing);
            base.Load += new EventHandler(this.AutoSaveForm_Load);
            this.numericUpDown_fileCount.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
