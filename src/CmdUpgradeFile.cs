/*
 * Opens UpgradeFileForm as a modal dialog with the command data and disposes it once it closes.
 * The dialog's result is not checked, so the command returns Succeeded unless the null check or
 * the form throws. In that case it returns Failed with the exception message.
 */
namespace MelsaNor
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System;

    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class CmdUpgradeFile : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                if (cmdData == null)
                {
                    throw new ArgumentNullException("cmdData");
                }
                UpgradeFileForm form = new UpgradeFileForm(cmdData);
                form.ShowDialog();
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
