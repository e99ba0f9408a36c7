/*
 * Tests the auto-save add-in against documents opened by the Revit helper class. The first two
 * tests check that the settings file reads back what was written, and that a missing file or one
 * with the wrong root element is refused and leaves the caller's values as they were. The third
 * test drives AutoSaveApp by hand: its timer marks a save as due, and a later RaiseIdling does the
 * save, makes the copy and prunes the older copies. The last test checks that CmdAutoSave fails
 * until an AutoSaveApp is loaded, and then writes the dialog's values to the settings file beside
 * the dll. The test restores that file afterwards.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace MelsaNor.Tests
{
    public class AutoSaveTests
    {
        [Fact]
        public void SettingsFileReadsBackWhatWasWritten()
        {
            string file = Path.Combine(Revit.NewFolder(), "setting.xml");
            bool autoSave = false;
            double interval = 0;
            int fileCount = 0;

            // A successful read replaces all three values, so the starting zeros only show that
            // the read changed them.
            Assert.True(AutoSaveSettingFileReadWriteKit.WriteMappingFile(file, true, 12, 3));
            Assert.True(AutoSaveSettingFileReadWriteKit.ReadMappingFile(file, ref autoSave, ref interval, ref fileCount));

            Assert.Equal((true, 12.0, 3), (autoSave, interval, fileCount));
        }

        [Fact]
        public void SettingsFileMissingOrForeignLeavesTheValues()
        {
            string file = Path.Combine(Revit.NewFolder(), "setting.xml");
            bool autoSave = true;
            double interval = 7;
            int fileCount = 2;

            // The file does not exist yet, so the read gives false.
            Assert.False(AutoSaveSettingFileReadWriteKit.ReadMappingFile(file, ref autoSave, ref interval, ref fileCount));
            File.WriteAllText(file, "<Other BackupFile=\"False\" Interval=\"30\" FileCount=\"5\" />");
            // The file now exists, but its root element is not the one the read expects, so it is
            // refused as well.
            Assert.False(AutoSaveSettingFileReadWriteKit.ReadMappingFile(file, ref autoSave, ref interval, ref fileCount));

            Assert.Equal((true, 7.0, 2), (autoSave, interval, fileCount));
        }

        [Fact]
        public void SavesTheModifiedDocumentAndKeepsTheNewestCopies()
        {
            string folder = Revit.NewFolder();
            string path = Path.Combine(folder, "house.rvt");
            // The helper writes the file as "Revit 2018" and opens it with a "2020" application,
            // so a save shows up as a changed first line.
            ExternalCommandData data = Revit.Open(path, "1 View\n2 Element\n");
            Document document = data.Application.ActiveUIDocument.Document;
            UIControlledApplication host = new UIControlledApplication(data.Application);
            AutoSaveApp app = new AutoSaveApp();
            app.OnStartup(host);
            // The startup values from the settings file are overridden here: the 20 ms interval
            // lets the timer mark a save as due well within each 100 ms sleep, and the count of 2
            // keeps two copies.
            app.SetTimerInterval(20);
            app.SetFileCount(2);
            app.SetAutoSaveMark(true);
            string[] made = new string[0];
            // Each pass marks the document modified by committing, waits for the timer, then
            // raises Idling, so it makes one save and one copy; the Union adds only the names not
            // seen before, in the order they first appear.
            for (int i = 0; i < 3; i++)
            {
                Transaction transaction = new Transaction(document);
                transaction.Start("改");
                transaction.Commit();
                Thread.Sleep(100);
                host.RaiseIdling();
                // The AutoSave folder is created by the first save, so this GetFiles throws if the
                // first pass did not save.
                made = made.Union(Directory.GetFiles(Path.Combine(folder, "AutoSave"))).ToArray();
            }

            Assert.False(document.IsModified);
            Assert.Equal("Revit 2020", File.ReadLines(path).First());
            // The passes are about 100 ms apart, so the millisecond time stamps give three
            // different names.
            Assert.Equal(3, made.Length);
            // The third copy pushes the oldest one out, so the folder holds the second and third
            // copies, and their names sort by time.
            Assert.Equal(made.Skip(1), Directory.GetFiles(Path.Combine(folder, "AutoSave")).OrderBy(f => f));

            // Not modified since: neither saved nor copied.
            File.WriteAllText(path, "Revit 2018\n1 View\n");
            // The document is still unmodified from its last save, so this Idling returns early
            // even though the timer has marked a save as due again; the hand-written 2018 file and
            // the two copies stay.
            Thread.Sleep(100);
            host.RaiseIdling();
            // Stops the timer and unsubscribes, so no later tick can touch the folder.
            app.OnShutdown(host);

            Assert.Equal("Revit 2018", File.ReadLines(path).First());
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "AutoSave")).Length);
        }

        [Fact]
        public void CommandHandsTheDialogValuesToTheApp()
        {
            ExternalCommandData data = Revit.Open(Path.Combine(Revit.NewFolder(), "a.rvt"), "1 View\n");
            // The real settings file beside the dll, which must exist because ReadAllText throws
            // otherwise; it is put back in the finally block.
            string file = AssistFunc.GetAppRootPath() + @"\Resources\AutoSaveSetting.xml";
            string before = File.ReadAllText(file);
            string msg = null;

            // No AutoSaveApp is among the loaded applications yet, so the command fails with its
            // not-started message and shows no dialog.
            Assert.Equal(Result.Failed, new CmdAutoSave().Execute(data, ref msg, null));
            Assert.Equal("插件【AutoSaveApp】 未启动，请先启动该插件！", msg);

            data.Application.LoadedApplications.Append(new AutoSaveApp());
            // The action runs from a Windows Forms timer, whose ticks arrive through a running
            // message loop such as the one a modal dialog runs, so it is registered before Execute
            // opens the dialog.
            Revit.WhenShown<AutoSaveForm>(form =>
            {
                ((CheckBox) form.Controls["checkBox1"]).Checked = true;
                form.Controls["textBox_interval"].Text = "12";
                Revit.Click(form, "button1");
            });
            try
            {
                Assert.Equal(Result.Succeeded, new CmdAutoSave().Execute(data, ref msg, null));
                bool autoSave = false;
                double interval = 0;
                int fileCount = 0;
                AutoSaveSettingFileReadWriteKit.ReadMappingFile(file, ref autoSave, ref interval, ref fileCount);
                // Only the two values set in the dialog are checked; the file count is left to
                // whatever the form held.
                Assert.Equal((true, 12.0), (autoSave, interval));
            }
            finally
            {
                // Restored even when an assertion fails, because every AutoSaveApp startup reads
                // this file.
                File.WriteAllText(file, before);
            }
        }
    }
}
