// Stand-in for Revit's API (RevitAPIUI.dll): the user interface side that Revit hands to an
// add-in. A program playing Revit's part builds it and raises Idling with RaiseIdling.
namespace Autodesk.Revit.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Events;

    /// <summary>
    /// This stub's Result lacks Revit's Cancelled value.
    /// </summary>
    public enum Result { Succeeded, Failed }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class ExternalApplicationArray
    {
        private readonly List<IExternalApplication> applications = new List<IExternalApplication>();

        public int Size => this.applications.Count;

        public IExternalApplication this[int index] => this.applications[index];

        public void Append(IExternalApplication application) => this.applications.Add(application);
    }

    public class UIApplication
    {
        public UIApplication(ApplicationServices.Application application) { this.Application = application; }

        public ApplicationServices.Application Application { get; }

        public UIDocument ActiveUIDocument { get; set; }

        public ExternalApplicationArray LoadedApplications { get; } = new ExternalApplicationArray();
    }

    public class UIDocument
    {
        public UIDocument(Document document) { this.Document = document; }

        public Document Document { get; }

        public Selection.Selection Selection { get; } = new Selection.Selection();

        // The document's first view.
        public View ActiveView => this.Document.Elements.OfType<View>().FirstOrDefault();
    }

    public class UIControlledApplication
    {
        private readonly UIApplication application;

        public UIControlledApplication(UIApplication application) { this.application = application; }

        public event EventHandler<IdlingEventArgs> Idling;

        // Revit raises Idling when it waits for the user; its sender is the UIApplication.
        public void RaiseIdling() => this.Idling?.Invoke(this.application, new IdlingEventArgs());
    }
}

namespace Autodesk.Revit.UI.Events
{
    using System;

    public class IdlingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI.Selection
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;

    public class Selection
    {
        private List<ElementId> ids = new List<ElementId>();

        public ICollection<ElementId> GetElementIds() => new List<ElementId>(this.ids);

        public void SetElementIds(ICollection<ElementId> elementIds) { this.ids = new List<ElementId>(elementIds); }
    }
}
