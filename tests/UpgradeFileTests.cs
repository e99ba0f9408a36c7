/*
 * Runs CmdUpgradeFile on a folder that holds two Revit files written as version 2018, one of them
 * with an upper-case extension, and one text file. The dialog is driven through Revit.WhenShown:
 * the folder is typed in, upgrade is pressed, the result list is read and the dialog is closed.
 * Both Revit files must be listed as upgraded and rewritten as 2020, while the text file stays
 * unchanged.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Xunit;

namespace MelsaNor.Tests
{
    public class UpgradeFileTests
    {
        [Fact]
        public void UpgradesTheRevitFilesOfTheFolder()
        {
            string folder = Revit.NewFolder();
            ExternalCommandData data = Revit.Open(Path.Combine(folder, "a.rvt"), "1 View\n2 Element\n");
            File.WriteAllText(Path.Combine(folder, "b.RFA"), "Revit 2018\n1 ElementType\n");
            File.WriteAllText(Path.Combine(folder, "c.txt"), "Revit 2018\n");
            string[] lines = null;
            Revit.WhenShown<UpgradeFileForm>(form =>
            {
                form.Controls["textBox_folder"].Text = folder;
                Revit.Click(form, "button_upgrade");
                // The list is read before closing, while the form still exists.
                lines = ((ListBox) form.Controls["listBox_result"]).Items.Cast<string>().ToArray();
                Revit.Click(form, "button_close");
            });
            string msg = null;

            Assert.Equal(Result.Succeeded, new CmdUpgradeFile().Execute(data, ref msg, null));

            // Sorted because Directory.GetFiles gives no fixed order.
            Assert.Equal(new[] { "a.rvt 升级成功", "b.RFA 升级成功" }, lines.OrderBy(l => l));
            Assert.Equal("Revit 2020", File.ReadLines(Path.Combine(folder, "a.rvt")).First());
            Assert.Equal("Revit 2020", File.ReadLines(Path.Combine(folder, "b.RFA")).First());
            // The text file carries a valid first line, so it stays unchanged only because the
            // extension filter skips it.
            Assert.Equal("Revit 2018\n", File.ReadAllText(Path.Combine(folder, "c.txt")));
        }
    }
}
