// Plays Revit's part on the stand-in for Revit's API: opens the document named by the argument,
// loads the add-in from MelsaNor.addin as Revit does, then runs what standard input asks for.
namespace RevitHost
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Xml.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Runs once per process: it builds one application around the document named by args[0], so
    /// starting it without an argument throws before any add-in is loaded.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms dialogs that commands show, such as a folder browser, need a
        /// single-threaded apartment on the calling thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Documents saved through this application get "Revit 2020" as their first line.
            UIApplication uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application("2020"));
            uiApp.ActiveUIDocument = new UIDocument(uiApp.Application.OpenDocumentFile(args[0]));
            // The same host object goes to every OnStartup, to each RaiseIdling and to every
            // OnShutdown, so Idling handlers an application subscribes at startup are the ones
            // "idle" wakes.
            UIControlledApplication host = new UIControlledApplication(uiApp);
            Dictionary<string, IExternalCommand> commands = new Dictionary<string, IExternalCommand>();
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // The manifest and each assembly it names are looked up in the program's own folder.
            foreach (XElement addIn in XDocument.Load(Path.Combine(folder, "MelsaNor.addin")).Root.Elements("AddIn"))
            {
                string className = (string) addIn.Element("FullClassName");
                object instance = Assembly.LoadFrom(Path.Combine(folder, (string) addIn.Element("Assembly"))).CreateInstance(className);
                // Only Type="Application" entries are started at once; an entry with any other
                // Type is cast to a command, and a class of the wrong kind throws
                // InvalidCastException here.
                if ((string) addIn.Attribute("Type") == "Application")
                {
                    IExternalApplication application = (IExternalApplication) instance;
                    Console.WriteLine(className + " OnStartup: " + application.OnStartup(host));
                    uiApp.LoadedApplications.Append(application);
                }
                else
                {
                    // Commands are keyed by the last part of the class name, so
                    // "MelsaNor.CmdAutoSave" is typed as "CmdAutoSave"; a later entry with the
                    // same short name replaces the earlier one.
                    commands[className.Split('.').Last()] = (IExternalCommand) instance;
                }
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "select")
                {
                    // "select 2 3" replaces the selection with ids 2 and 3, and a bare "select"
                    // clears it; a word that is not an integer throws FormatException and ends the
                    // program.
                    uiApp.ActiveUIDocument.Selection.SetElementIds(words.Skip(1).Select(w => new ElementId(int.Parse(w))).ToList());
                }
                else if (words[0] == "idle")
                {
                    // Ten ticks of 100 ms a second, compared as a double: "idle 1.5" raises Idling
                    // 15 times and "idle 0.25" raises it 3 times, for i = 0, 1, 2 < 2.5.
                    double ticks = double.Parse(words[1]) * 10;
                    for (int i = 0; i < ticks; i++)
                    {
                        host.RaiseIdling();
                        Thread.Sleep(100);
                    }
                }
                else if (commands.TryGetValue(words[0], out IExternalCommand command))
                {
                    string msg = "";
                    // Each run gets fresh command data around the same application, an empty
                    // message and an empty element set.
                    Result result = command.Execute(new ExternalCommandData { Application = uiApp }, ref msg, uiApp.Application.Create.NewElementSet());
                    Console.WriteLine(words[0] + ": " + result + " " + msg);
                }
                else
                {
                    Console.WriteLine("未知命令: " + words[0]);
                }
                // Printed after every non-blank line, known command or not.
                Console.WriteLine("选择集: " + string.Join(" ", uiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue)));
            }
            // Runs when standard input ends, shutting applications down in load order.
            for (int i = 0; i < uiApp.LoadedApplications.Size; i++)
            {
                uiApp.LoadedApplications[i].OnShutdown(host);
            }
        }
    }
}
