/*
 * Opens the generic busbar form for a Revit project. It resets CombData.WhichOne to 0, shows the
 * modeless empty_form bound to an ExternalEvent with ExHandlerGenericForm, and logs the click.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Busbar_2025.UserForms;
using System;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    class ShowGenericForm : IExternalCommand
    {

        /// <summary>
        /// Static, so one UsageCalculater is created once and shared by every run of this command.
        /// </summary>
        public static UsageCalculater click_calculator = new();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // WhichOne is shared static state and is set to 0 before the form is created.
                CombData.WhichOne = 0;


                UIApplication uiapp = commandData.Application;
                empty_form main_form = new(ExternalEvent.Create(new UserForms.ExHandlerGenericForm()), uiapp, commandData);
                main_form.Show();
                
                click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment .NewLine," "),  ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);

            }
            return Result.Succeeded;
        }
    }
}
