namespace MelsaNor
{
    using Assist;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;
    using System;
    using System.IO;
    using System.Linq;
    using System.Timers;

    /// <summary>
    /// Saves the active document every interval while auto-save is on, and keeps the newest
    /// backup copies of it in a folder AutoSave beside it. CmdAutoSave hands it new settings.
    /// </summary>
    public class AutoSaveApp : IExternalApplication
    {
        private readonly Timer timer = new Timer();
        private int fileCount = 5;
        // Set by the timer's thread; Revit's API may be called from Idling on Revit's thread only.
        private volatile bool saveDue;

        public Result OnStartup(UIControlledApplication application)
        {
            bool autoSave = false;
            double interval = 30.0;
            int fileCount = 5;
            string fileName = AssistFunc.GetAppRootPath() + @"\Resources\AutoSaveSetting.xml";
            // Where the file can't be read the form's defaults hold: off, 30 minutes, 5 copies.
            AutoSaveSettingFileReadWriteKit.ReadMappingFile(fileName, ref autoSave, ref interval, ref fileCount);
            this.timer.Elapsed += (sender, e) => this.saveDue = true;
            this.SetTimerInterval((interval * 60.0) * 1000.0);
            this.SetFileCount(fileCount);
            this.SetAutoSaveMark(autoSave);
            application.Idling += this.Application_Idling;
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            this.timer.Stop();
            application.Idling -= this.Application_Idling;
            return Result.Succeeded;
        }

        public void SetAutoSaveMark(bool autoSave)
        {
            this.timer.Enabled = autoSave;
        }

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public void SetTimerInterval(double interval)
        {
            this.timer.Interval = interval;
        }

        public void SetFileCount(int fileCount)
        {
            this.fileCount = fileCount;
        }

        private void Application_Idling(object sender, IdlingEventArgs e)
        {
            if (!this.saveDue)
            {
                return;
            }
            this.saveDue = false;
            UIDocument uiDocument = ((UIApplication) sender).ActiveUIDocument;
            // A document that was never saved has no path to save to.
            if (uiDocument == null || string.IsNullOrEmpty(uiDocument.Document.PathName) || !uiDocument.Document.IsModified)
            {
                return;
            }
            string pathName = uiDocument.Document.PathName;
            uiDocument.Document.Save();
            string folder = Path.Combine(Path.GetDirectoryName(pathName), "AutoSave");
            string name = Path.GetFileNameWithoutExtension(pathName) + "_";
            string extension = Path.GetExtension(pathName);
            Directory.CreateDirectory(folder);
            File.Copy(pathName, Path.Combine(folder, name + DateTime.Now.ToString("yyyyMMddHHmmssfff") + extension));
            // The time stamps sort as text, so the oldest copies come last.
            foreach (string copy in Directory.GetFiles(folder, name + "*" + extension).OrderByDescending(f => f).Skip(this.fileCount))
            {
                File.Delete(copy);
            }
        }
    }
}
