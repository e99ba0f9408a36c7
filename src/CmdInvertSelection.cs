/*
 * Inverts the selection in the active view. The new selection holds the non-type elements shown in
 * that view that were not selected, except electrical, mechanical and piping systems.
 * GetAllElement gathers the candidates, and Execute removes the selected ones and replaces the
 * selection with the rest. This runs inside a transaction that is rolled back if anything throws.
 * With A, B and C in the view and B selected, the result is A and C.
 */
namespace MelsaNor
{
    using Assist;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using WelviVio.Revit;
    using System;

    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class CmdInvertSelection : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Transaction transaction = null;
            try
            {
                if (cmdData == null)
                {
                    throw new ArgumentNullException("cmdData");
                }
                Document document = cmdData.Application.ActiveUIDocument.Document;
                transaction = new Transaction(document);
                transaction.Start("反选");
                ElementSet set = this.GetAllElement(cmdData);
                Selection selection = cmdData.Application.ActiveUIDocument.Selection;
                foreach (ElementId id in selection.GetElementIds())
                {
                    // A selected element that is not in the view's set is skipped, so it simply
                    // drops out of the selection.
                    if (set.Contains(document.GetElementById(id)))
                    {
                        set.Erase(document.GetElementById(id));
                    }
                }
                // Clearing first keeps the previously selected elements from staying selected
                // alongside the added ones.
                RevitVersionFuncs.ClearSelection(selection);
                foreach (Element element in set)
                {
                    RevitVersionFuncs.AddToSelection(selection, element);
                }
                transaction.Commit();
                return Result.Succeeded;
            }
            catch (Exception exception)
            {
                msg = exception.Message;
                if (((transaction != null) && transaction.HasStarted()) && !transaction.HasEnded())
                {
                    transaction.RollBack();
                }
                return Result.Failed;
            }
        }

        private ElementSet GetAllElement(ExternalCommandData cmdData)
        {
            ElementSet set = cmdData.Application.Application.Create.NewElementSet();
            foreach (Element element in new FilteredElementCollector(cmdData.Application.ActiveUIDocument.Document, cmdData.Application.ActiveUIDocument.ActiveView.Id).WhereElementIsNotElementType().ToElements())
            {
                // Compares exact runtime types, so only instances of exactly these three system
                // classes are left out.
                if (element.GetType() != typeof(ElectricalSystem) && element.GetType() != typeof(MechanicalSystem) && element.GetType() != typeof(PipingSystem))
                {
                    set.Insert(element);
                }
            }
            return set;
        }
    }
}
