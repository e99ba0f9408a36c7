// Stand-in for Revit's API (RevitAPI.dll): Revit is a host program that can't run here, so this
// holds documents in memory and reads and writes them in a small text format: first line
// "Revit <version>", then "<id> <kind>" a line. Only the members the add-in calls are here.
namespace Autodesk.Revit.Attributes
{
    using System;

    public enum TransactionMode { Manual }

    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// The mode is dropped in this stub; Revit's attribute keeps it in its Mode property.
        /// </summary>
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.DB
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class ElementId
    {
        public ElementId(int id) { this.IntegerValue = id; }

        public int IntegerValue { get; }

        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == this.IntegerValue;

        public override int GetHashCode() => this.IntegerValue;
    }

    public class Element
    {
        public ElementId Id { get; internal set; }
    }

    public class View : Element { }

    public class ElementType : Element { }

    public class ElementSet : IEnumerable
    {
        private readonly List<Element> elements = new List<Element>();

        public bool Insert(Element element)
        {
            if (this.Contains(element)) return false;
            this.elements.Add(element);
            return true;
        }

        public bool Erase(Element element) => this.elements.Remove(element);

        public bool Contains(Element element) => this.elements.Contains(element);

        public IEnumerator GetEnumerator() => this.elements.GetEnumerator();
    }

    public class Document
    {
        private readonly ApplicationServices.Application application;
        internal readonly List<Element> Elements = new List<Element>();

        internal Document(ApplicationServices.Application application, string pathName)
        {
            this.application = application;
            this.PathName = pathName;
            string[] lines = File.ReadAllLines(pathName);
            // This stub accepts any version on the first line, even one later than the
            // application's, while Revit refuses to open files saved by a later version.
            if (lines.Length == 0 || !lines[0].StartsWith("Revit "))
            {
                throw new FormatException("不是 Revit 文件: " + pathName);
            }
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Type type = parts.Length == 2 ? Kinds.FirstOrDefault(t => t.Name == parts[1]) : null;
                if (type == null)
                {
                    throw new FormatException("无法识别的图元: " + line);
                }
                Element element = (Element) Activator.CreateInstance(type);
                element.Id = new ElementId(int.Parse(parts[0]));
                this.Elements.Add(element);
            }
        }

        private static readonly Type[] Kinds =
        {
            typeof(View), typeof(ElementType), typeof(Element), typeof(Electrical.ElectricalSystem),
            typeof(Mechanical.MechanicalSystem), typeof(Plumbing.PipingSystem),
        };

        public string PathName { get; }

        public bool IsModified { get; internal set; }

        public Element GetElementById(ElementId id) => this.Elements.FirstOrDefault(e => e.Id.Equals(id));

        public void Save()
        {
            File.WriteAllLines(this.PathName, new[] { "Revit " + this.application.VersionNumber }
                .Concat(this.Elements.Select(e => e.Id.IntegerValue + " " + e.GetType().Name)));
            this.IsModified = false;
        }

        // Nothing is held open but memory, so closing only lets the document go.
        public bool Close(bool saveModified)
        {
            if (saveModified && this.IsModified) this.Save();
            return true;
        }
    }

    public class Transaction
    {
        private readonly Document document;
        private bool started;
        private bool ended;

        public Transaction(Document document) { this.document = document; }

        /// <summary>
        /// Here Start and Commit return nothing and Start ignores its name; Revit's Start and
        /// Commit return a TransactionStatus.
        /// </summary>
        public void Start(string name) { this.started = true; }

        public void Commit()
        {
            this.ended = true;
            this.document.IsModified = true;
        }

        public void RollBack() { this.ended = true; }

        public bool HasStarted() => this.started;

        public bool HasEnded() => this.ended;
    }

    public class FilteredElementCollector
    {
        private IEnumerable<Element> elements;

        // Every element of the document but the views: the stand-in's documents have no geometry.
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            this.elements = document.Elements.Where(e => !(e is View));
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            this.elements = this.elements.Where(e => !(e is ElementType));
            return this;
        }

        public IList<Element> ToElements() => this.elements.ToList();
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalSystem : Element { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystem : Element { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystem : Element { }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Application
    {
        public ElementSet NewElementSet() => new ElementSet();
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB;

    public class Application
    {
        public Application(string versionNumber) { this.VersionNumber = versionNumber; }

        public Creation.Application Create { get; } = new Creation.Application();

        public string VersionNumber { get; }

        public Document OpenDocumentFile(string fileName) => new Document(this, fileName);
    }
}
