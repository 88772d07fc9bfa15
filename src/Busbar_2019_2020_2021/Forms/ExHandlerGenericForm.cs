/*
 * Revit runs this handler when its external event is raised, and it chooses one of three actions
 * from the shared CombData.WhichOne value. A value of 0 opens the element-insert window. A value
 * of 1 asks a web service which family and type belong to the clicked button, then inserts that
 * element. A value of 2 makes the clicked button the selected product and refreshes the plugin
 * interface. Callers set WhichOne and InterfaceItems.ClickedButtonsName before raising the event;
 * any other WhichOne value does nothing.
 */
using System;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
using Autodesk.Revit.DB;
using Transaction = Autodesk.Revit.DB.Transaction;
using Busbar_2019_2020_2021.UserForms;
using System.Collections.Generic;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Newtonsoft.Json.Linq;
using Busbar_2019_2020_2021;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Forms
{
    public class ExHandlerGenericForm : IExternalEventHandler
    {

        private readonly List<ElementId> _addedElementIds = new List<ElementId>();
        private List<Element> newducts = new List<Element>();

        UIDocument uiDoc;
        Document doc;
        Application app;

        private string family_name = string.Empty;
        private string family_symbol_name = string.Empty;
        public void Execute(UIApplication ap)
        {
            if (CombData.WhichOne.Equals(0))
            {

                try
                {

                    UIDocument udoc = ap.ActiveUIDocument;
                    Document doc = ap.ActiveUIDocument.Document;

                    UIApplication uiapp = ap;

                    // The three events are created here, while Revit is running this handler, and
                    // are handed to the form so it can later have Revit run ExHandler5, ExHandler6
                    // and ExHandler7.
                    ExternalEvent extEvtKeyword = ExternalEvent.Create(new ExHandler5());
                    ExternalEvent extEvtKeyword2 = ExternalEvent.Create(new ExHandler6());
                    ExternalEvent extEvtKeyword3 = ExternalEvent.Create(new ExHandler7());

                    ElementInsertForm elementInsertForm = new ElementInsertForm("GenericFormItems", CombData.commandData_2, extEvtKeyword, extEvtKeyword2, extEvtKeyword3, uiapp);

                    // Show is modeless, so Execute returns at once and the window stays open after
                    // the handler ends.
                    elementInsertForm.Show();
                }
                catch (Exception e)
                {
                    // In cases 0 and 1 a failure is shown in a dialog with the full exception text
                    // and does not propagate out of Execute.
                    Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                  e.ToString(), Language.Query("Copyrights © 2025 All Rights Reserved by VELVEREN Inc."));
                }
                return;
            }

            else if (CombData.WhichOne.Equals(1))
            {
                try
                {
                    // Line breaks in the button caption become spaces before it goes through
                    // Language.Query, so a two-line caption is sent as one line.
                    JObject _response = JObject.Parse(Commands.Helper.Sorgu("https://busbar-portal.example/busbar/structures/plugin/busbar_plugin_insert_element.php",
                        "key=YOUR_API_KEY" + "&button_name=" + Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0) + "&main_group=" + Busbar_2019_2020_2021.App.selectedproduct));

                    // Each entry overwrites both names, so only the last entry in "Insertion" is
                    // used; if there are no entries, the names keep the values from an earlier run
                    // of this handler instance.
                    foreach (var item in _response["Insertion"])
                    {
                        family_name = item["product_name"].ToString();
                        family_symbol_name = item["product_symbol_name"].ToString();
                    }


                    Commands.Helper.InsertElement(CombData.commandData_2, family_name, family_symbol_name, true);
                }

                catch (Exception e)
                {
                    Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                   e.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }

                return;
            }

            else if (CombData.WhichOne.Equals(2))
            {

                // The caption is stored as is, line breaks included, unlike case 1, which replaces
                // them before the query.
                Busbar_2019_2020_2021.App.selectedproduct = InterfaceItems.ClickedButtonsName;

                Commands.Helper.OpenInterface();

                UI_Manager.EnableButtonsRegardingClickCount();

                Buttons.RefreshTextBoxes(true);

            }

        }


        public string GetName()
        {
            return "Form1";
        }
    }
}
