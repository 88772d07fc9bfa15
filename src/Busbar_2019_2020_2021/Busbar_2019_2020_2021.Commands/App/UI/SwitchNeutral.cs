/*
 * Changes either the neutral direction or the electric current direction of busbars, depending on
 * which ribbon button was clicked. For a logged-in user, Execute asks Switch.Case, which compares
 * the translated InterfaceItems.ClickedButtonsName with the translated "Neutral" label. On 0 it
 * builds a BusbarDirectionManager for Neutral_Direction, otherwise for Electrical_Direction, then
 * runs ChangeDirection and logs the click. Switch.ParameterName uses the same clicked-button name
 * to choose between the "Neutral inside" and "Electric current direction" parameter names.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using static Busbar_2019_2020_2021.App;
using Busbar_2019_2020_2021.ScheduleSettingWorks;
using System;
using System.Windows.Forms;

#endregion

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SwitchNeutral : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;
                UsageCalculater clcal = new UsageCalculater();



                if (Helper.Query_of_User() == "1")
                {
                    try
                    {
                        // The result is 0 only when the clicked button's translated name equals
                        // the translated "Neutral"; every other button name takes the electrical
                        // branch.
                        if (Switch.Case().Equals(0))
                        {
                            BusbarDirectionManager directionManager = new BusbarDirectionManager(doc, uidoc, DirectionModifyWorkingFor.Neutral_Direction);
                            directionManager.ChangeDirection();
                            // The click is logged only after ChangeDirection returns; if it
                            // throws, the catch reports the error and no click is recorded.
                            clcal.ClickLog_R2(user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                        }
                        else
                        {
                            BusbarDirectionManager directionManager = new BusbarDirectionManager(doc, uidoc, DirectionModifyWorkingFor.Electrical_Direction);
                            directionManager.ChangeDirection();
                            clcal.ClickLog_R2(user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                        }

                    }

                    catch (Exception ex)
                    {

                        // Any exception, not only a missing pick, lands here, and the full
                        // exception text is appended under the pick prompt.
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                       Language.Query("Information"),
                       Language.Query("Please Pick a Duct!") + Environment.NewLine + ex.ToString(),
                       Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                            Language.Query("Information"),
                            Language.Query("Please create account or Login"),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    Busbar_2019_2020_2021.UserForms.LoginForm loginform = new Busbar_2019_2020_2021.UserForms.LoginForm();
                    loginform.Show();
                }
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Static helpers that turn the clicked ribbon button's name into a direction case and a
    /// parameter name.
    /// </summary>
    internal class Switch
    {
        public static int Case()
        {

            if (Language.Query(InterfaceItems.ClickedButtonsName).Equals(Language.Query("Neutral")))
            {
                return 0;
            }

            else
                return 1;
        }

        public static string ParameterName()
        {

            // Both sides pass through Language.Query and then ChangeItem, so the label and the
            // button name are compared with their line breaks turned into spaces. On Windows
            // Environment.NewLine is "\r\n", so the break in the literal is replaced as well.
            if (ChangeItem(Language.Query(InterfaceItems.ClickedButtonsName)).Equals(ChangeItem(Language.Query("Switch\r\nNeutral"))))
            {
                return "Neutral inside";
            }

            else
                return "Electric current direction";
        }

        /// <summary>
        /// Replaces each Environment.NewLine in the input with a single space; for example
        /// "Switch\r\nNeutral" becomes "Switch Neutral".
        /// </summary>
        private static string ChangeItem(string input)
        {
            string output = string.Empty;

            if (input.Contains(Environment.NewLine))
            {
                output = input.Replace(Environment.NewLine, " ");
            }

            return output;
        }
    }
}
