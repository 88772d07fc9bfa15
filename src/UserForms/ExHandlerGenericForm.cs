/*
 * Runs when Revit raises this external event and branches on the shared CombData.WhichOne value.
 * With 0 it opens a modeless element-insert form that is handed three more external events. With 1
 * it asks a web endpoint which family and type match the clicked button and the selected product,
 * then inserts that element. With 2 it stores the clicked caption as the selected product and
 * refreshes the UI, and branch 1 later sends that value as main_group. Any other value does
 * nothing.
 */
using System.Collections.Generic;
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Busbar_2025.Commands;

using Newtonsoft.Json.Linq;
using static Busbar_2025.Commands.Buttons;
using Busbar_2025.Commands.App.UI;

namespace Busbar_2025.UserForms
{
    public class ExHandlerGenericForm : IExternalEventHandler
    {
        private readonly List<ElementId> _addedElementIds = new List<ElementId>();
        List<Element> newducts = new List<Element>();
        private UIDocument uiDoc;
        private Document doc;
        private Autodesk.Revit.ApplicationServices.Application app;
        /// <summary>
        /// These are instance fields, so a response with an empty Insertion array reuses the names
        /// from the previous run, which start out empty.
        /// </summary>
        private string family_name = string.Empty;
        private string family_symbol_name = string.Empty;
        public void Execute(UIApplication ap)
        {
            if (CombData.WhichOne.Equals(0)) {
                try
                {

                    var uiDoc = ap.ActiveUIDocument;
                    var doc = ap.ActiveUIDocument.Document;

                    UIApplication uIApplication = ap;
                    // The form receives these events to raise later, and Execute runs in a Revit
                    // API context, where creating external events is allowed.
                    var exEvent = ExternalEvent.Create(new ExHandler5());
                    var exEvent2 = ExternalEvent.Create(new ExHandler6());
                    var exEvent3 = ExternalEvent.Create(new ExHandler7());
                    ElementInsertForm frm = new ElementInsertForm("GenericFormItems", CombData.commandData_2, exEvent, exEvent2, exEvent3, uIApplication);
                    frm.Show();
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2025 All Rights Reserved by VELVEREN Inc."));
                }
            }
            else if (CombData.WhichOne.Equals(1))
            {
                try
                {
                    // Newlines in the button caption are replaced with spaces before translation,
                    // so a two-line caption is sent as one line.
                    string responseString = Helper.Sorgu("https://plugin-portal.example/busbar/structures/plugin/busbar_plugin_insert_element.php",
                    "key=API_KEY_PLACEHOLDER" + "&" + "button_name=" + Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0)
                    + "&" + "main_group=" + App.selectedproduct);

                    JObject jObj = JObject.Parse(responseString);

                    // Each entry overwrites both names, so with two entries the second one wins. A
                    // missing Insertion key throws and lands in the catch below.
                    foreach (JToken jItem in jObj["Insertion"])
                    {
                        family_name = jItem["product_name"].ToString();
                        family_symbol_name = jItem["product_symbol_name"].ToString();
                    }

                    Helper.InsertElement(CombData.commandData_2, family_name, family_symbol_name, true);
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }


            }
            else if (CombData.WhichOne.Equals(2))
            {
                // This caption becomes the main_group that branch 1 sends on a later insert.
                App.selectedproduct = InterfaceItems.ClickedButtonsName;
                Helper.OpenInterface();
                UI_Manager.EnableButtonsRegardingClickCount();
                Buttons.RefreshTextBoxes(true);
            }
        }

        /// <summary>
        /// Name that Revit reports for this external event handler.
        /// </summary>
        public string GetName()
        {
            return "Form1";
        }
    }
}
