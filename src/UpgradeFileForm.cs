/*
 * Upgrades files by opening them through the command data's application, saving them and closing
 * them, which rewrites each one in that application's version. The browse button only fills the
 * folder box; the upgrade button reads that box, so typed text works the same way. Only the top
 * level of the folder is searched, and each file adds one line to the list, telling success or
 * carrying the exception's message. The close button is also the form's cancel button, so Escape
 * closes the dialog as well.
 */
namespace MelsaNor
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog that upgrades the Revit files of one folder to the running Revit's version by
    /// opening and saving each of them; the list shows how each file went.
    /// </summary>
    public class UpgradeFileForm : Form
    {
        /// <summary>
        /// Kept in lower case because each extension is lowered before the lookup, so "b.RFA"
        /// matches.
        /// </summary>
        private static readonly string[] Extensions = { ".rvt", ".rfa", ".rte", ".rft" };
        private IContainer components = null;
        private ExternalCommandData cmdData;
        private Label label1;
        private TextBox textBox_folder;
        private Button button_browse;
        private Button button_upgrade;
        private Button button_close;
        private ListBox listBox_result;

        public UpgradeFileForm(ExternalCommandData cmdData)
        {
            this.InitializeComponent();
            this.cmdData = cmdData;
        }

        private void button_browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.textBox_folder.Text = dialog.SelectedPath;
                }
            }
        }

        private void button_upgrade_Click(object sender, EventArgs e)
        {
            string folder = this.textBox_folder.Text;
            // A blank or whitespace-only box, or a folder that is gone, shows the warning and
            // lists nothing.
            if (folder.Trim().Length == 0 || !Directory.Exists(folder))
            {
                MessageBox.Show("请选择要升级的文件夹！", "警告");
                return;
            }
            foreach (string file in Directory.GetFiles(folder).Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
            {
                // One file that fails is listed and the others go on.
                try
                {
                    Document document = this.cmdData.Application.Application.OpenDocumentFile(file);
                    // Saving is the step that writes the newer version; Close(false) then closes
                    // without a second save.
                    document.Save();
                    document.Close(false);
                    this.listBox_result.Items.Add(Path.GetFileName(file) + " 升级成功");
                }
                catch (Exception exception)
                {
                    this.listBox_result.Items.Add(Path.GetFileName(file) + " 升级失败：" + exception.Message);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox_folder = new TextBox();
            this.button_browse = new Button();
            this.button_upgrade = new Button();
            this.button_close = new Button();
            this.listBox_result = new ListBox();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "文件夹";
            this.textBox_folder.Location = new System.Drawing.Point(59, 14);
            this.textBox_folder.Name = "textBox_folder";
            this.textBox_folder.Size = new System.Drawing.Size(260, 21);
            this.textBox_folder.TabIndex = 1;
            this.button_browse.Location = new System.Drawing.Point(325, 12);
            this.button_browse.Name = "button_browse";
            this.button_browse.Size = new System.Drawing.Size(75, 23);
            this.button_browse.TabIndex = 2;
            this.button_browse.Text = "浏览...";
            this.button_browse.UseVisualStyleBackColor = true;
            this.button_browse.Click += new EventHandler(this.button_browse_Click);
            this.listBox_result.ItemHeight = 12;
            this.listBox_result.Location = new System.Drawing.Point(14, 44);
            this.listBox_result.Name = "listBox_result";
            this.listBox_result.Size = new System.Drawing.Size(386, 196);
            this.listBox_result.TabIndex = 3;
            this.button_upgrade.Location = new System.Drawing.Point(244, 250);
            this.button_upgrade.Name = "button_upgrade";
            this.button_upgrade.Size = new System.Drawing.Size(75, 23);
            this.button_upgrade.TabIndex = 4;
            this.button_upgrade.Text = "升级";
            this.button_upgrade.UseVisualStyleBackColor = true;
            this.button_upgrade.Click += new EventHandler(this.button_upgrade_Click);
            this.button_close.DialogResult = DialogResult.Cancel;
            this.button_close.Location = new System.Drawing.Point(325, 250);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(75, 23);
            this.button_close.TabIndex = 5;
            this.button_close.Text = "关闭";
            this.button_close.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.button_close;
            base.ClientSize = new System.Drawing.Size(414, 285);
            base.Controls.Add(this.button_close);
            base.Controls.Add(this.button_upgrade);
            base.Controls.Add(this.listBox_result);
            base.Controls.Add(this.button_browse);
            base.Controls.Add(this.textBox_folder);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "UpgradeFileForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "文件升级";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
