using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace MelsaNor.Tests
{
    public class InvertSelectionTests
    {
        [Fact]
        public void SelectsTheOtherPlainElementsOfTheView()
        {
            ExternalCommandData data = Revit.Open(Path.Combine(Revit.NewFolder(), "a.rvt"),
                "1 View\n2 Element\n3 Element\n4 Element\n5 ElementType\n6 PipingSystem\n");
            // The piping system is left out of the view's set, so it only drops out of the selection.
            data.Application.ActiveUIDocument.Selection.SetElementIds(new[] { new ElementId(2), new ElementId(6) });
            string msg = null;

            Result result = new CmdInvertSelection().Execute(data, ref msg, null);

            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(new[] { 3, 4 }, data.Application.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue).OrderBy(i => i));
        }
    }
}
