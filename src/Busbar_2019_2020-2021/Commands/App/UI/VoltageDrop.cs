/*
 * Lets the user pick one busbar element and, when it passes the plugin's element check, builds an
 * Editor on it, switches the line's electrical direction and logs the click. Picking an element
 * that fails the check shows a notice and stops. Any exception, including the one Revit throws
 * when the user cancels the pick, is caught and shown as a notice. Nothing runs when the active
 * document is not a project, and every path returns Succeeded.
 */
using System;
using Autodesk.Revit.Attributes;

using Autodesk.Revit.DB;

using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class VoltageDrop : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;
                try
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please select the first Element of Busbar Line"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    // PickObject blocks until the user picks or cancels; on Escape Revit throws
                    // OperationCanceledException, which lands in the catch below.
                    Element element = doc.GetElement(uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element));
                    if (Helper.ElementControl(element))
                    {
                        Editor editor = new Editor(doc, element, true, 400);
                        // Runs only for elements that pass Helper.ElementControl, and the log call
                        // after it runs only if switching returns without throwing.
                        editor.SwitchElectricalDirection();
                        UsageCalculater uc = new UsageCalculater();
                        uc.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                             Language.Query("Information"),
                                             Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"),
                                             Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        return Result.Succeeded;
                    }
                }
                catch (Exception)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                             Language.Query("Information"),
                                             Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!"),
                                             Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            return Result.Succeeded;
        }
    }

}
