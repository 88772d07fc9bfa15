/*
 * Lets the user pick a duct made by this plug-in, copies its line and product parameters into the
 * static ReducerLineProperties, then opens the modeless ReducerInsertForm with an ExternalEvent
 * for ExHandlerReducer. Execute checks the project, the login and that no form is already open,
 * then the picked element's ownership and class. Inside a transaction it builds unitType,
 * regenerates and runs Get_Element_Properties, which needs unitType set first. The static
 * properties keep their values after Execute returns, while the form stays open.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Busbar_2025.UserForms;
using System.Windows.Forms;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Manual transaction mode means the command opens its own Transaction, as it does around the
    /// property read below.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class Reducer : IExternalCommand
    {
        /// <summary>
        /// Assigned inside the transaction on each run; Get_Element_Properties multiplies the
        /// current by its UnitFactor, so it must be set before that call.
        /// </summary>
        UnitType unitType;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Document doc = uidoc.Document;

                // A non-zero count skips picking entirely and brings the existing form forward
                // instead.
                int formopened = Application.OpenForms.OfType<ReducerInsertForm>().Count();

                if (Helper.Query_of_User() != "1")
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm logingform = new LoginForm();
                    logingform.Show();
                }
                else
                {
                    if (formopened == 0)
                    {
                        try
                        {
                            // PickObject throws when the user cancels the pick, and the catch
                            // turns that or any other failure into a null sample_element, so the
                            // command ends with no message and still returns Succeeded.
                            ReducerLineProperties.sample_element = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                        }
                        catch
                        {
                            ReducerLineProperties.sample_element = null;
                        }
                       
                        if (ReducerLineProperties.sample_element != null)
                        {
                            if (Helper.IsElementOurs(ReducerLineProperties.sample_element))
                            {
                                // Compares the runtime class name only, so just an element whose
                                // class is named exactly Duct passes; any other element gets the
                                // pick-a-duct message.
                                if (ReducerLineProperties.sample_element.GetType().Name.Equals("Duct"))
                                {
                                    // The transaction wraps the regenerate and the parameter
                                    // reads; form.Show returns at once for a modeless form, so the
                                    // commit follows immediately after the form appears.
                                    Transaction transaction = new Transaction(doc, "Reducer");
                                    transaction.Start();

                                    unitType = new UnitType(doc);

                                    doc.Regenerate();
                                    Get_Element_Properties(doc, ReducerLineProperties.sample_element);
                                    // commandData is kept in a static field so it is still
                                    // reachable after Execute returns.
                                    ReducerLineProperties.reducercommanddata = commandData;

                                    UIApplication uiapp = commandData.Application;

                                    ReducerInsertForm form = new ReducerInsertForm(ExternalEvent.Create(new ExHandlerReducer()), uiapp);
                                    form.Show();

                                    transaction.Commit();
                                }
                                else
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please pick a duct !"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please pick a duct which created with VELVEREN Busbar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }

                        }
                    }
                    else
                    {
                        Application.OpenForms.OfType<ReducerInsertForm>().First().BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Copies seven parameters of the picked element into ReducerLineProperties. Each block
        /// takes the first parameter of that name whose value passes its test (non-empty text or a
        /// positive number) and stops there; any exception in a block resets only that property to
        /// empty or zero. When no parameter passes, the property keeps whatever value it held from
        /// an earlier run, because it is assigned only on a match or in the catch.
        /// </summary>
        private void Get_Element_Properties(Document doc, Element element)
        {
            try
            {
                IList<Parameter> lineNameParameters = element.GetParameters("Line Name");
                foreach (Parameter parameter in lineNameParameters)
                {
                    // The test uses AsString but the stored text comes from AsValueString; if
                    // AsString yields null, calling ToString on it throws, which lands in the
                    // catch and leaves LineName empty.
                    if (parameter.AsString().ToString().Length > 0)
                    {
                        ReducerLineProperties.LineName = parameter.AsValueString().ToString();
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.LineName = string.Empty;
            }

            try
            {
                IList<Parameter> amperParameters = element.GetParameters("EL_NominalCurrent");
                foreach (Parameter parameter in amperParameters)
                {
                    if (parameter.AsDouble() > 0)
                    {
                        // The internal value is scaled by UnitFactor and rounded to a whole number
                        // away from zero, so a scaled 402.5 gives 403 rather than the 402 that
                        // default banker's rounding would give.
                        ReducerLineProperties.ProductAmper = Math.Round(parameter.AsDouble() * unitType.UnitFactor, MidpointRounding.AwayFromZero);
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.ProductAmper = 0;
            }

            try
            {
                IList<Parameter> productConfigurationParameters = element.GetParameters("EL_BarCount");
                foreach (Parameter parameter in productConfigurationParameters)
                {
                    if (parameter.AsValueString().Length > 0)
                    {
                        // The displayed text must parse as an integer: "4" gives 4, while text
                        // with extra characters such as units makes int.Parse throw and the catch
                        // sets 0.
                        ReducerLineProperties.ProductConfuguration = int.Parse(parameter.AsValueString());
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.ProductConfuguration = 0;
            }

            try
            {
                IList<Parameter> materialParameters = element.GetParameters("EL_BusbarMaterial");
                foreach (Parameter parameter in materialParameters)
                {
                    // Material, IP rate and busbar code are taken only when above zero, so a
                    // stored 0 or a negative value is skipped just like an absent parameter.
                    if (parameter.AsInteger() > 0)
                    {
                        ReducerLineProperties.ProductMaterial = parameter.AsInteger();
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.ProductMaterial = 0;
            }

            try
            {
                IList<Parameter> degreeParameters = element.GetParameters("EL_IPRate");
                foreach (Parameter parameter in degreeParameters)
                {
                    if (parameter.AsInteger() > 0)
                    {
                        ReducerLineProperties.ProductDegree = parameter.AsInteger();
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.ProductDegree = 0;
            }

            try
            {
                IList<Parameter> busbarCodeParameters = element.GetParameters("EL_NominalCurrentCode");
                foreach (Parameter parameter in busbarCodeParameters)
                {
                    if (parameter.AsInteger() > 0)
                    {
                        ReducerLineProperties.ProductBusbarCode = parameter.AsInteger();
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.ProductBusbarCode = 0;
            }

            try
            {
                IList<Parameter> lineIdParameters = element.GetParameters("LineId");
                foreach (Parameter parameter in lineIdParameters)
                {
                    if (parameter.AsString().ToString().Length > 0)
                    {
                        ReducerLineProperties.LineId = parameter.AsValueString().ToString();
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                ReducerLineProperties.LineId = string.Empty;
            }
        }
    }

    /// <summary>
    /// Holder for the picked duct's data; every member is static and process-wide, so values from
    /// one run carry into the next until overwritten, and only one duct's data is held at a time.
    /// </summary>
    public  class ReducerLineProperties
    {
        public static double ProductAmper { get; set; }
        public static string Product_Output_Amper { get; set; }
        public static string Product_Output_Code { get; set; }

        public static int ProductBusbarCode { get; set; }
        public static int ProductConfuguration { get; set; }
        public static int ProductDegree { get; set; }

        public static bool ProductPosition { get; set; }
        public static double ProductWidth { get; set; }
        /// <summary>
        /// Height is fixed at 150 and has no setter, unlike ProductWidth.
        /// </summary>
        public static double ProductHeight { get { return 150; } }

        public static string LineName { get; set; }
        public static string LineId { get; set; }
        public static int ProductMaterial { get; set; }

        /// <summary>
        /// The picked element, or null after a cancelled or failed pick; Execute tests it before
        /// any parameter is read.
        /// </summary>
        public static Element sample_element;
        public static ExternalCommandData reducercommanddata;

    }
}
