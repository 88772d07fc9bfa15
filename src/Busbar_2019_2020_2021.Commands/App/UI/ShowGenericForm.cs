/*
 * Opens the shared modeless empty_form for a Revit project document with CombData.WhichOne set to
 * 0, wired to an ExternalEvent on ExHandlerGenericForm. It records the click through one
 * UsageCalculater shared by all runs of this command.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static Busbar_2019_2020_2021.App;
using Busbar_2019_2020_2021.Forms;
using System;
#endregion

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class ShowGenericForm : IExternalCommand
    {
        /// <summary>
        /// Static, so every run of the command reuses the same instance.
        /// </summary>
        public static UsageCalculater click_calculator = new UsageCalculater();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                CombData.WhichOne = 0;
                UIApplication uiapp = commandData.Application;

                ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerGenericForm());
                empty_form form_run = new empty_form(exEvent, uiapp, commandData);
                form_run.Show();
                // Show returns at once for this modeless form, so the click is logged while the
                // form is still open.
                click_calculator.ClickLog_R2(user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group,
                    ActiveProject.Id, PlugIn_Info.Panel_Name);
            }

            return Result.Succeeded;
        }

    }
}
