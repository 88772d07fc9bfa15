/*
 * Inserts a transformer element through Helper.InsertElement after checking the document and the
 * user query. A non-project document ends with Succeeded and no message. A user query other than
 * "1" shows the login prompt and a LoginForm; otherwise the click is logged through
 * UsageCalculater before insertion.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Busbar_2019_2020_2021.UserForms.FormLoad;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
        internal class TransformerOpener : IExternalCommand
        {
            /// <summary>
            /// These fields hold the application, UI document and document of the latest run.
            /// Execute also copies the document into App.doc before the project check, so App.doc
            /// is set even when the command ends early.
            /// </summary>
            UIApplication uiapp;
            UIDocument uidoc;
            Document doc;
            public List<ElementId> _addedElementIds = new List<ElementId>();
            public Result Execute(ExternalCommandData commandData, ref string message,
                                    ElementSet elements)
            {

                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                Busbar_2019_2020_2021.App.doc = doc;

                // A non-project document returns Succeeded here, so Revit reports no failure and
                // the user sees no message.
                if (!Helper.DocumentIsRevitProject(commandData)) return Result.Succeeded;

                if (Helper.Query_of_User() != "1")
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please create account or Login"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm form = new LoginForm();
                    form.Show();
                    return Result.Succeeded;
                }
                UsageCalculater usageCalculater = new UsageCalculater();
                usageCalculater.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, Busbar_2019_2020_2021.Utils.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), Busbar_2019_2020_2021.Utils.ProductStandarts.Main_Group, Busbar_2019_2020_2021.Utils.ActiveProject.Id, Busbar_2019_2020_2021.Utils.PlugIn_Info.Panel_Name);
                // Logging happens before insertion, so a click is recorded whatever InsertElement
                // then does.
                Helper.InsertElement(commandData, "Transformer", "Standard", true);


                return Result.Succeeded;
            }
    }
}
