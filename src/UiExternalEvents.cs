/*
 * Ribbon commands that open modeless tool windows, plus the static state the reducer tool shares.
 * RecolorOpener and Reducer allow one open form of their kind, found through
 * Application.OpenForms, and each form gets an ExternalEvent for requesting model changes later.
 * NotReady only reports that the clicked button is not available. Reducer has the user pick one of
 * the plug-in's ducts, reads its busbar parameters into ReducerLineProperties, stores the pick and
 * command data there, and opens ReducerInsertForm. Every command checks the user query for "1" and
 * shows the login form otherwise.
 */
using Busbar_2019_2020_2021.Calculation;
using Busbar_2019_2020_2021.Class;
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.Utils;
using SMaterialSkin = Busbar_2019_2020_2021.UserForms.SMaterialSkin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Transaction = Autodesk.Revit.DB.Transaction;
using Autodesk.Revit.Attributes;
using System.Drawing;
using Application = System.Windows.Forms.Application;
using Color = Autodesk.Revit.DB.Color;
using static Busbar_2019_2020_2021.UserForms.FormLoad;
using static Busbar_2019_2020_2021.Commands.App.UI.ReducerLineProperties;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    internal class RecolorOpener : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Helper.DocumentIsRevitProject(commandData))
                return Result.Succeeded;

            UIApplication uiapp = commandData.Application;

            // Counting open ColorChanger forms keeps a second instance from opening; when one
            // exists it is brought to the front and a dialog is shown instead.
            int openFormNumber = Application.OpenForms.OfType<ColorChanger>().Count();
            if (Helper.Query_of_User() == "1")
            {
                if (openFormNumber == 0)
                {
                    // The ExternalEvent wraps ColorEvent so the modeless form, which runs outside
                    // a Revit API call, can raise it to get document changes made in a valid API
                    // context.
                    ExternalEvent exevent = ExternalEvent.Create(new Busbar_2019_2020_2021.UserForms.ColorEvent());
                    ColorChanger frmColorChanger = new ColorChanger(exevent, uiapp);
                    frmColorChanger.Show();

                    // Usage is logged only when a new form opens, not when an existing one is
                    // brought forward.
                    Busbar_2019_2020_2021.UserForms.UsageCalculater usageCalculater = new Busbar_2019_2020_2021.UserForms.UsageCalculater();
                    usageCalculater.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, Busbar_2019_2020_2021.Utils.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), Busbar_2019_2020_2021.Utils.ProductStandarts.Main_Group, Busbar_2019_2020_2021.Utils.ActiveProject.Id, Busbar_2019_2020_2021.Utils.PlugIn_Info.Panel_Name);
                }
                else
                {
                    System.Windows.Forms.Form frmColorApp = Application.OpenForms.OfType<ColorChanger>().First();
                    frmColorApp.BringToFront();
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Form already opened!"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please create account or Login"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                LoginForm form = new LoginForm();
                form.Show();
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class NotReady : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The dialog text is the clicked button's name from InterfaceItems.ClickedButtonsName,
            // followed by the translated "is not ready!".
            if(Helper.Query_of_User() == "1")
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.InterfaceItems.ClickedButtonsName + " " + Busbar_2019_2020_2021.Utils.Language.Query("is not ready!"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }     
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please create account or Login"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                LoginForm form = new LoginForm();
                form.Show();
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual)]
    internal class Reducer : IExternalCommand
    {
        /// <summary>
        /// Must be assigned before Get_Element_Properties runs, because that method multiplies the
        /// nominal current by its UnitFactor.
        /// </summary>
        private UnitType unitType;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Helper.DocumentIsRevitProject(commandData))
                return Result.Succeeded;

            UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.DB.Document revitDoc = uidoc.Document;


            int openFormNumber = Application.OpenForms.OfType<ReducerInsertForm>().Count();
            if (Helper.Query_of_User() == "1")
            {
                if (openFormNumber == 0)
                {
                    // PickObject throws when the user cancels the pick. The catch turns that into
                    // a null sample_element, and the command then ends without any dialog.
                    try
                    {
                        // sample_element is ReducerLineProperties' static field, reached through
                        // the using static directive, so the picked element stays available after
                        // this command returns.
                        sample_element = revitDoc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                    }
                    catch (Exception)
                    {
                        sample_element = null;
                    }
                    if (sample_element != null)
                    {
                        if (Helper.IsElementOurs(sample_element))
                        {
                            // The element's runtime type name must be exactly "Duct"; other
                            // plug-in elements get the "Please pick a duct" dialog.
                            if (sample_element.GetType().Name.Equals("Duct"))
                            {
                            Transaction Tr = new Transaction(revitDoc, "Reducer Insert");
                            Tr.Start();
                            // unitType is created before the parameters are read, because the
                            // ampere conversion in Get_Element_Properties uses it.
                            unitType = new UnitType(revitDoc);
                            revitDoc.Regenerate();
                            Get_Element_Properties(revitDoc, sample_element);
                            // The command data joins the picked element and its properties in
                            // ReducerLineProperties' static fields, which outlive this command.
                            reducercommanddata = commandData;
                            UIApplication uiapp1 = commandData.Application;
                            // As with the color tool, the form receives an ExternalEvent wrapping
                            // ExHandlerReducer so that its later model changes can run in a valid
                            // API context.
                            ExternalEvent exevent = ExternalEvent.Create(new Busbar_2019_2020_2021.UserForms.ExHandlerReducer());
                            ReducerInsertForm frmReducer = new ReducerInsertForm(exevent, uiapp1);
                            frmReducer.Show();

                            Tr.Commit();
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please pick a duct !"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please pick a duct which created with VELVEREN Busbar PlugIn!"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }
                }
                else
                {
                    // An existing reducer form is brought to the front instead of opening a second
                    // one, and no pick is requested.
                    System.Windows.Forms.Form frmReducerApp = Application.OpenForms.OfType<ReducerInsertForm>().First();
                    frmReducerApp.BringToFront();
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Form already opened!"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please create account or Login"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                LoginForm form = new LoginForm();
                form.Show();
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Copies the picked element's busbar parameters into the static ReducerLineProperties
        /// fields. Each parameter name is read in its own try block, so a failure resets only that
        /// property, to an empty string or 0. Within a name, the first value that is non-empty or
        /// positive wins. If none qualifies and nothing throws, the property keeps its value from
        /// an earlier run.
        /// </summary>
        private void Get_Element_Properties(Document doc, Element element)
        {
            try
            {
                IList<Parameter> lineName = element.GetParameters("Line Name");
                foreach (Parameter parameter in lineName)
                {
                    // When AsString returns null, calling ToString on it throws, the catch runs
                    // and LineName is cleared.
                    if (parameter.AsString().ToString().Length > 0)
                    {
                        LineName = parameter.AsValueString().ToString();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                LineName = string.Empty;
            }

            try
            {
                IList<Parameter> ampValue = element.GetParameters("EL_NominalCurrent");
                foreach (Parameter parameter in ampValue)
                {
                    if (parameter.AsDouble() > 0)
                    {
                        // The raw value times UnitFactor is rounded half away from zero, so 250.5
                        // becomes 251, where banker's rounding would give 250.
                        ProductAmper = Math.Round(parameter.AsDouble() * unitType.UnitFactor, MidpointRounding.AwayFromZero);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                ProductAmper = 0;
            }

            try
            {
                IList<Parameter> ampValue = element.GetParameters("EL_BarCount");
                foreach (Parameter parameter in ampValue)
                {
                    if (parameter.AsValueString().Length > 0)
                    {
                        // The bar count comes from the display string and must parse as an int; a
                        // non-numeric string throws and sets ProductConfuguration to 0.
                        ProductConfuguration = int.Parse(parameter.AsValueString());
                        break;
                    }
                }
            }
            catch (Exception)
            {
                ProductConfuguration = 0;
            }

            try
            {
                IList<Parameter> ampValue = element.GetParameters("EL_BusbarMaterial");
                foreach (Parameter parameter in ampValue)
                {
                    // Material, IP rate and current code are stored as integers, and a value of 0
                    // or below is skipped as unset.
                    if (parameter.AsInteger() > 0)
                    {
                        ProductMaterial = parameter.AsInteger();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                ProductMaterial = 0;
            }

            try
            {
                IList<Parameter> ampValue = element.GetParameters("EL_IPRate");
                foreach (Parameter parameter in ampValue)
                {
                    if (parameter.AsInteger() > 0)
                    {
                        ProductDegree = parameter.AsInteger();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                ProductDegree = 0;
            }

            try
            {
                IList<Parameter> ampValue = element.GetParameters("EL_NominalCurrentCode");
                foreach (Parameter parameter in ampValue)
                {
                    if (parameter.AsInteger() > 0)
                    {
                        ProductBusbarCode = parameter.AsInteger();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                ProductBusbarCode = 0;
            }

            try
            {
                IList<Parameter> ampValue = element.GetParameters("LineId");
                foreach (Parameter parameter in ampValue)
                {
                    // As with the line name, a null AsString throws here and LineId is cleared in
                    // the catch.
                    if (parameter.AsString().ToString().Length > 0)
                    {
                        LineId = parameter.AsValueString().ToString();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                LineId = string.Empty;
            }

        }
    }

    /// <summary>
    /// Static store for the reducer tool. Values persist across command runs until
    /// Get_Element_Properties or other code overwrites them.
    /// </summary>
    public class ReducerLineProperties
    {
        public static Element sample_element;
        public static ExternalCommandData reducercommanddata;

        public static double ProductAmper { get; set; }

        public static string Product_Output_Amper { get; set; }
        public static string Product_Output_Code { get; set; }

        public static int ProductBusbarCode { get; set; }


        public static int ProductConfuguration { get; set; }


        public static int ProductDegree { get; set; }

        public static bool ProductPosition { get; set; }

        public static double ProductWidth { get; set; }

        /// <summary>
        /// The height is fixed at 150 whatever duct was picked, and the property has no setter.
        /// </summary>
        public static double ProductHeight
        {
            get
            {
                return 150;
            }
        }

        public static string LineName { get; set; }

        public static string LineId
        {
            get;
            set;
        }
        public static int ProductMaterial { get; set; }

    }



    }
