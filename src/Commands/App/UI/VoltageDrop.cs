/*
 * A Revit external command that asks the user to pick the first element of a busbar line. If
 * Helper.ElementControl accepts the element, it builds an Editor on it, calls
 * SwitchElectricalDirection, and then logs the click. A rejected element gets an information
 * dialog and an early return. Any exception inside the try block, including a cancelled pick, is
 * caught and answered with a dialog asking for a line made by the plugin. Every path returns
 * Succeeded.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;



namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class VoltageDrop : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Document doc = uidoc.Document;
                try
                {
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                            Language.Query("Please select the first Element of Busbar Line"),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    // PickObject waits for the user, and pressing Escape makes it throw, so a
                    // cancelled pick ends in the catch below rather than as a failed command.
                    Element element = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                    if (Helper.ElementControl(element))
                    {
                        // The Editor receives the document, the picked element, true and 400; only
                        // SwitchElectricalDirection is called on it here.
                        Editor editor = new Editor(doc, element, true, 400);
                        editor.SwitchElectricalDirection();
                        // The click is logged only after SwitchElectricalDirection returns, so an
                        // exception inside it skips the log.
                        UsageCalculater calculater = new UsageCalculater();
                        calculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                        
                    }
                    else
                    {
                        LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        return Result.Succeeded;
                    }

                }
                catch (System.Exception)
                {
                    // This catches a cancelled pick as well as failures inside the Editor, and
                    // reports both as a wrong selection.
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
                
            }
            return Result.Succeeded;
        }
    }
}
