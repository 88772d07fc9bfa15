/*
 * A Revit external command that, in a project document, logs the button click and then passes
 * "Transformer" and "Standard" to Helper.InsertElement. Before any check, the active document is
 * copied into the static Busbar_2025.App.doc. When Helper.Query_of_User does not return "1",
 * nothing is logged or inserted. Instead an information dialog asks the user to create an account
 * or log in, and a LoginForm is opened.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using System;
using System.Collections.Generic;
using Document = Autodesk.Revit.DB.Document;

namespace Busbar_2025.Commands.App.UI;

/// <summary>
/// Manual transaction mode means Revit opens no transaction for this command, so any model change
/// must open its own.
/// </summary>
[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
internal class TransformerOpener : IExternalCommand
{
    /// <summary>
    /// These are reassigned on every Execute and hold the application, UI document and document of
    /// the latest run.
    /// </summary>
    private UIApplication uiapp;
    private UIDocument uidoc;
    private Document doc;
    public List<ElementId> _addedElementIds = new();

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        uiapp = commandData.Application;
        uidoc = uiapp.ActiveUIDocument;
        doc = uidoc.Document;
        Busbar_2025.App.doc = doc;
        if (Helper.DocumentIsRevitProject(commandData))
        {
            if (Helper.Query_of_User() == "1")
            {
                UsageCalculater Calculater = new UsageCalculater();
                // Line breaks in the clicked button's name become spaces before logging.
                // ClickLog_R2 is async void, so Execute does not wait for the post.
                Calculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                Helper.InsertElement(commandData, "Transformer", "Standard", true);
            }
            else
            {

                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login")
                    , Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                Busbar_2025.UserForms.LoginForm loginForm = new Busbar_2025.UserForms.LoginForm();
                loginForm.Show();
            }
        }
        // Succeeded is returned on every path, including a non-project document and the login
        // branch.
        return Result.Succeeded;
    }
}
