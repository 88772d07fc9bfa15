/*
 * Starts drawing a busbar line from the product combination picked in the ribbon. When the user
 * query returns "1", Helper.IsElementOurs accepts the chosen group and all five button values are
 * filled, groups containing "KD" go to ElineKdDesigner. Any other group gets a duct type named
 * after the group, a short reference duct sized from the product tables, and its picked values
 * copied into ProductFormSelectedValues. The transaction is committed before the linear-duct
 * command is posted, and the reference duct and the posted command's id are kept in static fields.
 * Other cases show an information dialog, plus the login form when the user query is not "1".
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.Utils;
using static Busbar_2019_2020_2021.UserForms.FormLoad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Busbar_2019_2020_2021.Class;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Manual transaction mode means the command must open its own Transaction before changing the
    /// model, as the non-KD branch does.
    /// </summary>
    [Transaction(TransactionMode.Manual),Regeneration(RegenerationOption.Manual)]
    public class Continue : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This is the only path that returns Failed; every other outcome, the information
            // dialogs included, returns Succeeded.
            if(!Helper.DocumentIsRevitProject(commandData)) return Result.Failed;


            UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc.Document;

            if (Helper.Query_of_User() == "1")
            {
                if (Helper.IsElementOurs(Buttons.MaingGroupName))
                {
                    // An empty value here shows the "Please Select Combination" dialog.
                    // ProductConductor is not part of this check, yet it is later parsed with
                    // int.Parse and passed to FindHeightByConductor.
                    if (Buttons.MaingGroupName.Length > 0 && Buttons.ProductMaterial.Length > 0 && Buttons.ProductIPRate.Length > 0 && Buttons.ProductAmpere.Length > 0 && Buttons.ProductCode.Length > 0)
                    {
                        // KD groups are handed wholly to ElineKdDesigner, so the transaction,
                        // reference duct and posted command below never run for them.
                        if (Buttons.MaingGroupName.Contains("KD"))
                        {
                            ElineKdDesigner eld = new ElineKdDesigner(doc, uidoc, commandData);
                            eld.StartDesign();

                        }
                        else
                        {
                            // The transaction is opened before DublicatePrivate because that
                            // method may duplicate a duct type, and Duct.Create and the parameter
                            // sets below also need an open transaction.
                            Transaction tr = new Transaction(doc, "Continue");
                            tr.Start();
                            ProductFormSelectedValues.ProductType = DublicatePrivate(Buttons.MaingGroupName, doc);

                            Busbar_2019_2020_2021.UserForms.UsageCalculater usageCalculater = new Busbar_2019_2020_2021.UserForms.UsageCalculater();
                            usageCalculater.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, Busbar_2019_2020_2021.Utils.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), Busbar_2019_2020_2021.Utils.ProductStandarts.Main_Group, Busbar_2019_2020_2021.Utils.ActiveProject.Id, Busbar_2019_2020_2021.Utils.PlugIn_Info.Panel_Name);

                            UnitType unitType = new UnitType(doc);
                            List<ElementId> ducpipetypeids = new FilteredElementCollector(doc).OfClass(typeof(MechanicalSystemType)).ToElementIds().ToList();

                            ElementId elementId = ducpipetypeids.FirstOrDefault();
                            // The first level the collector returns hosts the duct; First throws
                            // when the project has no levels, so at least one level is required.
                            Level l = new FilteredElementCollector(doc).OfClass(typeof(Level)).First() as Level;
                            // A half-foot stub along X from the origin (Revit's internal length
                            // unit is the foot), typed with the group's duct type; it is selected
                            // below and stored in ReferanceDuct.refDuct.
                            Duct duct = Duct.Create(doc, elementId, ProductFormSelectedValues.ProductType.Id, l.Id, new XYZ(0, 0, 0), new XYZ(.5, 0, 0));
                            ReferanceDuct.refDuct = duct;
                            double width = 0;
                            double height = 0;

                            // Rows match on columns 1 to 4 (group, material, ampere, code), and
                            // column 5 holds "width-height". For "100-150" width becomes 100 and
                            // height 150, unless FindHeightByConductor returns a
                            // conductor-specific height. Only the first matching row is used, and
                            // when no row matches both stay 0.
                            foreach (var value in ProductStandarts.ProductValues)
                            {
                                if (value[1].Equals(Buttons.MaingGroupName) && Buttons.ProductMaterial.Equals(value[2]) && value[3].Equals(Buttons.ProductAmpere) && value[4].Equals(Buttons.ProductCode))
                                {
                                    string[] dimension = value[5].Split('-');
                                    width = Convert.ToDouble(dimension[0]);

                                    string _localHeightConductor = FindHeightByConductor(Buttons.MaingGroupName, Buttons.ProductConductor);
                                    if (string.IsNullOrEmpty(_localHeightConductor))
                                    {
                                        height = Convert.ToDouble(dimension[1]);
                                    }
                                    else
                                    {
                                        height = Convert.ToDouble(_localHeightConductor);
                                    }
                                    break;
                                }
                            }

                            // Table sizes are divided by UnitType.UnitFactor before being written
                            // to the built-in width and height parameters.
                            duct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).Set(width / unitType.UnitFactor);
                            duct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).Set(height / unitType.UnitFactor);


                            ProductFormSelectedValues.LineName = Buttons.ProductLineName;
                            // These parses need numeric strings. Material maps the name to "1" or
                            // "2", and IpRateParse strips non-digits, so "IP55" is stored as 55.
                            ProductFormSelectedValues.ProductAmper = double.Parse(Buttons.ProductAmpere);
                            ProductFormSelectedValues.ProductConfuguration = int.Parse(Buttons.ProductConductor);
                            ProductFormSelectedValues.ProductMaterial = int.Parse(Material(Buttons.ProductMaterial));
                            ProductFormSelectedValues.ProductDegree = int.Parse(IpRateParse(Buttons.ProductIPRate));
                            ProductFormSelectedValues.ProductBusbarCode = int.Parse(Buttons.ProductCode);
                            duct.CanBeHidden(doc.ActiveView);

                            Selection selection = uidoc.Selection;
                            // Selecting the new duct leaves it as the current selection when the
                            // posted command starts.
                            selection.SetElementIds(new List<ElementId>() { duct.Id });

                            // The commit must come before PostCommand: a posted command runs only
                            // after this Execute returns, so the duct and its type have to be in
                            // the model by then.
                            tr.Commit();
                            RevitCommandId sketchLine = RevitCommandId.LookupPostableCommandId(PostableCommand.LinearDuct);
                            DrawController.drawId = sketchLine.Id;
                            uiapp.PostCommand(sketchLine);

                        }
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please Select Combination") + Environment.NewLine + Busbar_2019_2020_2021.Utils.Language.Query("If you dont have any combination please select Build and create one."), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please select a valid combination!"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Please create account or Login"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                // Show opens the login form modeless, so Execute returns right away.
                LoginForm form = new LoginForm();
                form.Show();
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// Looks up a height string for the group and conductor in
        /// App.busbarProductsConductorSpesifications. It returns an empty string when nothing
        /// matches, and the caller then falls back to the table height. A conductor value without
        /// any "0" gets a leading one, so "4" is compared as "04" while "10" stays "10".
        /// </summary>
        private string FindHeightByConductor(string productGroupName, string conductorType)
        {
            string productConductorHeight = string.Empty;
            if (!conductorType.Contains("0"))
            {
                conductorType = "0" + conductorType;
            }

            foreach (Busbar_PlugIn_Product_Heights_By_Conductors busbar_PlugIn_Product_Heights_By_Conductors in App.busbarProductsConductorSpesifications)
            {
                if (busbar_PlugIn_Product_Heights_By_Conductors.productGroupName == productGroupName && busbar_PlugIn_Product_Heights_By_Conductors.conductor == conductorType)
                {
                    productConductorHeight = busbar_PlugIn_Product_Heights_By_Conductors.busbarHeight;
                    break;
                }
            }
            return productConductorHeight;
        }
        /// <summary>
        /// Only the exact, case-sensitive name "Aluminium" maps to "1"; every other name maps to
        /// "2".
        /// </summary>
        private string Material(string material_name)
        {
            if (material_name.ToString().Equals("Aluminium"))
            {
                return "1";
            }
            return "2";

        }
        /// <summary>
        /// Keeps the digit characters in their order, so "IP 54" gives "54". A value without digits
        /// gives an empty string, on which the caller's int.Parse throws.
        /// </summary>
        private static string IpRateParse(string value)
        {
            string result = string.Empty;
            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsDigit(value[i]))
                {
                    result += value[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the rectangular duct type named productName, creating it when absent. Candidates
        /// are duct types whose FamilyName contains the localized "Rectangular" text. The first
        /// candidate is both the fallback and the template for Duplicate, so at least one must
        /// exist or ElementAt(0) throws. An open transaction is required because Duplicate changes
        /// the document.
        /// </summary>
        private DuctType DublicatePrivate(string productName, Document doc)
        {
            DuctType currentDuctType = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Busbar_2019_2020_2021.Utils.Language.Query("Rectangular"))).ElementAt(0);
            int ductTypeCounter = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Busbar_2019_2020_2021.Utils.Language.Query("Rectangular"))).Count();
            bool isDuplicated = false;

            for (int i = 0; i < ductTypeCounter; i++)
            {
                DuctType ductType = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Busbar_2019_2020_2021.Utils.Language.Query("Rectangular"))).ElementAt(i);

                if (ductType.Name == productName)
                {
                    currentDuctType = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Busbar_2019_2020_2021.Utils.Language.Query("Rectangular"))).ElementAt(i);
                    isDuplicated = true;
                    break;
                }
            }

            // Duplication happens only when no candidate already has the name. The first run for
            // group G creates type G, and later runs find and reuse it.
            if (isDuplicated == false)
            {
                string typeName = productName;
                currentDuctType = currentDuctType.Duplicate(typeName) as DuctType;
            }

            return currentDuctType;

        }


    }
}
