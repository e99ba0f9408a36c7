using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Xunit;

// The dialogs and the settings file beside the dll are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelsaNor.Tests
{
    /// <summary>
    /// Plays Revit's part on the stand-in: a running application with one open document.
    /// </summary>
    internal static class Revit
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static ExternalCommandData Open(string path, string elements)
        {
            File.WriteAllText(path, "Revit 2018\n" + elements);
            UIApplication application = new UIApplication(new Autodesk.Revit.ApplicationServices.Application("2020"));
            application.ActiveUIDocument = new UIDocument(application.Application.OpenDocumentFile(path));
            return new ExternalCommandData { Application = application };
        }

        /// <summary>
        /// Acts on the dialog once it is shown, as a user would.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form != null && form.Visible)
                {
                    timer.Stop();
                    act(form);
                }
            };
            timer.Start();
        }

        public static void Click(Form form, string button) => ((Button) form.Controls[button]).PerformClick();
    }
}
