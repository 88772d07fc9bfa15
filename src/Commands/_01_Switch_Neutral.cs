/*
 * Changes a busbar direction for a Revit project once the user query returns "1". Switch.Case
 * compares the clicked button's localized name with the localized "Neutral". That choice decides
 * whether BusbarDirectionManager changes the neutral or the electrical direction, and the click is
 * logged afterwards. Any exception ends in a dialog asking for a duct, followed by the exception
 * text.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class SwitchNeutral : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Document doc = uidoc.Document;
                UsageCalculater calculater = new();
                if (Helper.Query_of_User() == "1")
                {
                    try
                    {

                        // Case returns 0 only for the Neutral button; any other name, including an
                        // unmatched one, takes the electrical branch.
                        if (Switch.Case().Equals(0))
                        {
                            BusbarDirectionManager _manager = new(doc, uidoc, DirectionModifyWorkingFor.Neutral_Direction);
                            _manager.ChangeDirection();
                            calculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);


                        }
                        else
                        {
                            BusbarDirectionManager _manager = new(doc, uidoc, DirectionModifyWorkingFor.Electrical_Direction);
                            _manager.ChangeDirection();
                            calculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);

                        }

                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Pick a Duct!") + Environment.NewLine + ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    UserForms.LoginForm lf = new();
                    lf.Show();
                }


            }

            return Result.Succeeded;
        }
    }
    class Switch
    {
        public static int Case()
        {
            // Both sides go through Language.Query, so the match holds in whichever language is
            // active.
            if (Language.Query(InterfaceItems.ClickedButtonsName).Equals(Language.Query("Neutral")))
            {
                return 0;
            }

            return 1;

        }


        public static string ParameterName()
        {
            // When both queried names come back as "Switch\r\nNeutral", ChangeItem turns each into
            // "Switch Neutral", they match, and the result is "Neutral inside".
            if (ChangeItem(Language.Query(InterfaceItems.ClickedButtonsName)).Equals(ChangeItem(Language.Query("Switch\r\nNeutral"))))
            {
                return "Neutral inside";
            }
            else
            {
                return "Electric current direction";
            }
        }
        /// <summary>
        /// Replaces Environment.NewLine with a space. An input without a newline returns the empty
        /// string rather than the input, and a null input throws at Contains.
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
