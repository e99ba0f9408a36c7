/*
 * Both helpers change a selection only by writing a whole set of ids back through SetElementIds.
 */
namespace WelviVio.Revit
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Selection;
    using System.Collections.Generic;

    /// <summary>
    /// Selection helpers written against the element-id selection API.
    /// </summary>
    public static class RevitVersionFuncs
    {
        public static void ClearSelection(Selection selection)
        {
            selection.SetElementIds(new List<ElementId>());
        }

        public static void AddToSelection(Selection selection, Element element)
        {
            ICollection<ElementId> ids = selection.GetElementIds();
            // The returned collection is a separate set of ids, so adding to it changes nothing
            // until SetElementIds writes it back.
            ids.Add(element.Id);
            selection.SetElementIds(ids);
        }
    }
}
