/*
 * Starts drawing a busbar run from the product combination held in the static Buttons fields.
 * After the login and combination checks, groups containing "KD" are handed to ElineKdDesigner.
 * Other groups get a rectangular duct type named after the group, either reused or duplicated. The
 * method then creates a short seed duct sized from the matching ProductStandarts row, copies the
 * chosen values into ProductFormSelectedValues, and selects the seed. The transaction is committed
 * before Create Similar is posted, so that Revit command runs after this one returns and draws
 * ducts like the selected seed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Continue : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;

                // Only the value "1" lets the command go on. Any other result shows a login prompt
                // and opens LoginForm.
                if (Helper.Query_of_User() == "1")
                {
                    if (Helper.IsElementOurs(Buttons.MaingGroupName))
                    {
                        // All five selections must be non-empty. ProductConductor is not checked
                        // here, although it is parsed further down.
                        if (Buttons.MaingGroupName.Length > 0 &&
                            Buttons.ProductMaterial.Length > 0 &&
                            Buttons.ProductIPRate.Length > 0 &&
                            Buttons.ProductAmpere.Length > 0 &&
                            Buttons.ProductCode.Length > 0)
                        {
                            // The KD test is a case-sensitive substring match. That path returns
                            // straight away, without this method's transaction or usage log.
                            if (Buttons.MaingGroupName.Contains("KD"))
                            {
                                new ElineKdDesigner(doc, uidoc, commandData).StartDesign();
                                return Result.Succeeded;
                            }
                            else
                            {
                                Transaction trans = new Transaction(doc, "Continue");
                                trans.Start();
                                // The duct type's name equals the group name, so each group reuses
                                // one type across runs.
                                ProductFormSelectedValues.ProductType = DublicatePrivate(Buttons.MaingGroupName, doc);

                                #region ANALYTICS
                                var clickCalculater = new UsageCalculater();
                                clickCalculater.ClickLog_R2(
                                    Busbar_2025.App.user_Informations.Email,
                                    InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                                    ProductStandarts.Main_Group,
                                    ActiveProject.Id,
                                    PlugIn_Info.Panel_Name);
                                #endregion

                                UnitType Units = new UnitType(doc);

                                // The first duct system element found is used; FirstOrDefault
                                // gives null when there is none. First() on the levels throws if
                                // the project has no level. The seed runs 0.5 internal units
                                // (feet) along X from the origin.
                                ElementId DuctTypeIds = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_DuctSystem).ToElementIds().ToList().FirstOrDefault();
                                Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).First() as Level;
                                Autodesk.Revit.DB.Mechanical.Duct Busbar = Autodesk.Revit.DB.Mechanical.Duct.Create(doc, DuctTypeIds, ProductFormSelectedValues.ProductType.Id, level.Id, new XYZ(0, 0, 0), new XYZ(0.5, 0, 0));
                                // The seed duct is kept in the static ReferanceDuct.refDuct for
                                // use outside this command.
                                ReferanceDuct.refDuct = Busbar;

                                double width = 0, height = 0;

                                // Rows match on columns 1 to 4: group, material, ampere and code.
                                // The first match wins. Column 5 holds "width-height", so "120-85"
                                // gives width 120 and height 85 unless a conductor-specific height
                                // exists. Without a match, both sizes stay 0.
                                foreach(List<string> ls in ProductStandarts.ProductValues)
                                {
                                    if(ls[1].Equals(Buttons.MaingGroupName) &&
                                        Buttons.ProductMaterial.Equals(ls[2]) &&
                                        ls[3].Equals(Buttons.ProductAmpere) &&
                                        ls[4].Equals(Buttons.ProductCode))
                                    {
                                        string[] splits = ls[5].Split('-');
                                        
                                        width = Convert.ToDouble(splits[0]);

                                        string productSpecificHeight = FindHeightByConductor(Buttons.MaingGroupName, Buttons.ProductConductor);
                                        if (string.IsNullOrEmpty(productSpecificHeight))
                                        {
                                            height = Convert.ToDouble(splits[1]);
                                            break;
                                        }
                                        else
                                        {
                                            height = Convert.ToDouble(productSpecificHeight);
                                            break;
                                        }
                                    }
                                }

                                // Sizes are divided by Units.UnitFactor before they are written to
                                // the duct's width and height parameters.
                                Busbar.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).Set(width / Units.UnitFactor);
                                Busbar.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).Set(height / Units.UnitFactor);

                                ProductFormSelectedValues.LineName = Buttons.ProductLineName;
                                ProductFormSelectedValues.ProductAmper = double.Parse(Buttons.ProductAmpere);
                                ProductFormSelectedValues.ProductConfuguration=int.Parse(Buttons.ProductConductor);
                                // Material names become numeric codes, and IP ratings keep only
                                // their digits; for example "IP55" becomes 55.
                                ProductFormSelectedValues.ProductMaterial = int.Parse(Material(Buttons.ProductMaterial));
                                ProductFormSelectedValues.ProductDegree = int.Parse(IpRateParse(Buttons.ProductIPRate));
                                ProductFormSelectedValues.ProductBusbarCode = int.Parse(Buttons.ProductCode);

                                Busbar.CanBeHidden(doc.ActiveView);

                                // Selecting the seed gives the posted Create Similar command its
                                // source element.
                                uidoc.Selection.SetElementIds(new List<ElementId> { Busbar.Id });

                                trans.Commit();

                                RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.CreateSimilar);
                                // The posted command's numeric id is stored in
                                // DrawController.drawId before posting, so other code can
                                // recognise this command when it runs.
                                DrawController.drawId = (uint)commandId.Id;
                                uiapp.PostCommand(commandId);
                            }
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select Combination") + Environment.NewLine + Language.Query("If you dont have any combination please select Build and create one."), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please select a valid combination!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm form = new LoginForm();
                    form.Show();
                }
            }
            return Result.Succeeded;
        }
        private string FindHeightByConductor(string productGroupName, string conductorType)

        {
            string height = string.Empty;

            // A leading "0" is added only when the text has no '0' at all, so "4" becomes "04"
            // while "10" stays unchanged.
            if (!conductorType.Contains("0"))
            {
                conductorType = "0" + conductorType;
            }

            // The first spec matching both group and conductor gives the height. An empty result
            // makes the caller fall back to the standard height.
            foreach (var dd in Busbar_2025.App.busbarProductsConductorSpesifications)
            {
                if (dd.productGroupName == productGroupName && dd.conductor == conductorType)
                {
                    height = dd.busbarHeight;
                    break;
                }
            }

            return height;
        }
        #region METHODS
        private string Material(string material_name)
        {
            // "Aluminium" maps to "1". "Copper" and every other name map to "2".
            if(material_name.ToString().Equals("Aluminium"))
            {
                return "1";
            }
            else if(material_name.ToString().Equals("Copper"))
            {
                return "2";
            }

            else
            {
                return "2";
            }
        }

        private static string IpRateParse(string value)
        {
            string ipchr = string.Empty;

            // All digits are kept in order, so "IP 54" gives "54". A value with no digits gives an
            // empty string.
            for (int i = 0; i < value.Length; i++)
            {
                if (Char.IsDigit(value[i]))
                {
                    ipchr += value[i];
                }
            }
            return ipchr;

        }

        private DuctType DublicatePrivate(string productName, Document doc)
        {
            // The first duct type whose family name contains the localised "Rectangular" is the
            // fallback source for duplication. ElementAt(0) throws when there is no such type.
            DuctType dct_manuel = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().
                    Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(0);

            int rectangularTypeCount = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).Count();

            bool DublicateStringControl = false;

            for (int i = 0; i < rectangularTypeCount; i++)
            {
                // An existing rectangular type whose name equals productName is reused. If none
                // matches, the fallback is duplicated under that name.
                if (new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i).Name == productName)
                {
                    dct_manuel = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i);
                    DublicateStringControl = true;
                    break;
                }
                else
                {
                    DublicateStringControl = false;
                }
            }

            if(!DublicateStringControl)
            {
                var dubleDuct = dct_manuel.Duplicate(productName) as DuctType;
                dct_manuel = dubleDuct;
            }

            return dct_manuel;
        }
        #endregion
    }
}
