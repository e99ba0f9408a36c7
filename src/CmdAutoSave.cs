/*
 * Opens the auto-save settings dialog and applies its result to the running AutoSaveApp instance.
 * It first searches Revit's loaded external applications for that instance. If none is found it
 * fails with a message, so the dialog opens only when there is an app to update. After OK it
 * passes the flag, the interval in milliseconds and the file count to the app. Any exception
 * becomes a Failed result carrying its message.
 */
namespace MelsaNor
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System;
    using System.Windows.Forms;

    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class CmdAutoSave : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                if (cmdData == null)
                {
                    throw new ArgumentNullException("cmdData");
                }
                AutoSaveApp app = null;
                ExternalApplicationArray loadedApplications = cmdData.Application.LoadedApplications;
                for (int i = 0; i < loadedApplications.Size; i++)
                {
                    IExternalApplication application = loadedApplications[i];
                    try
                    {
                        // Casting any other application throws InvalidCastException, which the
                        // empty catch swallows so the loop moves on to the next entry.
                        AutoSaveApp autoSaveApp = (AutoSaveApp) application;
                        if (autoSaveApp != null)
                        {
                            app = autoSaveApp;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                if (app == null)
                {
                    msg = "插件【AutoSaveApp】 未启动，请先启动该插件！";
                    return Result.Failed;
                }
                AutoSaveForm form = new AutoSaveForm();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    app.SetAutoSaveMark(form.AutoSave);
                    app.SetTimerInterval(form.Interval);
                    app.SetFileCount(form.FileCount);
                }
                // Disposed only after its properties are read, because they read the form's
                // controls.
                form.Dispose();
                return Result.Succeeded;
            }
            catch (Exception exception)
            {
                msg = exception.Message;
                return Result.Failed;
            }
        }
    }
}
