/*
 * Rotates a picked busbar line by a quarter turn. After a login check, the user picks one element,
 * and if Helper.ElementControl accepts it, every element from LineProps.GetAllConnectedElements
 * has its width and height swapped inside one "Rotate Line" transaction. Family instances swap
 * D_Width and D_Height instead. Those whose Spart is "10" and whose G-ProductTypeId is not "2" are
 * also turned 90 degrees about the line through their first two connectors. A T module anywhere in
 * the set rolls the whole transaction back. Otherwise the click is logged, the transaction is
 * committed and LineProps.MoveForwardAndBack runs on the picked element.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using static Busbar_2019_2020_2021.App;
using Busbar_2019_2020_2021.Forms.Worker2023_2024;
using Busbar_2019_2020_2021.ScheduleSettingWorks;
using Busbar_2019_2020_2021.Settings;
using System;
using System.Collections.Generic;


#endregion

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RotateLine : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;




                if (Helper.Query_of_User() == "1")
                {
                    try
                    {
                        // PickObject throws when the user cancels the pick with Esc; the outer
                        // catch ends the command quietly with Succeeded.
                        Reference r = uidoc.Selection.PickObject(ObjectType.Element);
                        Element line = doc.GetElement(r);

                        if (Helper.ElementControl(line))
                        {
                            
                            // One transaction covers the whole connected set, so a rollback undoes
                            // every swap made so far and a commit applies them all together.
                            Transaction trans = new Transaction(doc, "Rotate Line");
                            trans.Start();
                            List<ElementId> elements_list = LineProps.GetAllConnectedElements(line, true);
                            UsageCalculater clcal ;


                            foreach (ElementId ids in elements_list)
                            {
                                Parameter par = null;
                                Element duct2 = doc.GetElement(ids);
                                // The check runs for each element inside the loop, so elements
                                // handled before the T module was reached are already changed.
                                // RollBack discards those changes, and the method returns before
                                // logging or committing.
                                if (LineProps.ElementIsTModule(duct2))
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                    Language.Query("Information"),
                                    Language.Query("Line Has a T Module so , you cannot rotate succesfully!"),
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    trans.RollBack();
                                    return Result.Succeeded;
                                }

                                try
                                {
                                    // LookupParameter returns null when the element has no LineId
                                    // parameter; the null access throws and the inner catch skips
                                    // that element. An element whose LineId has no value instead
                                    // shows the pick message, once for each such element.
                                    if (duct2.LookupParameter("LineId").HasValue)
                                    {
                                        // Elements other than FamilyInstance, such as duct
                                        // segments, keep their size under the CommonParameters
                                        // width and height names.
                                        if (!duct2.GetType().Name.Equals("FamilyInstance"))
                                        {
                                            // Both values are read before either Set, so the
                                            // second Set still receives the old width. Example:
                                            // width 0.5 and height 0.2 become width 0.2 and height
                                            // 0.5.
                                            double width = duct2.LookupParameter(CommonParameters.Width).AsDouble();
                                            double radious = duct2.LookupParameter(CommonParameters.Height).AsDouble();
                                            par = duct2.LookupParameter(CommonParameters.Width);
                                            par.Set(radious);
                                            par = duct2.LookupParameter(CommonParameters.Height);
                                            par.Set(width);

                                        }
                                        else
                                        {
                                            double width = duct2.LookupParameter("D_Width").AsDouble();
                                            double radious = duct2.LookupParameter("D_Height").AsDouble();
                                            par = duct2.LookupParameter("D_Width");
                                            par.Set(radious);
                                            par = duct2.LookupParameter("D_Height");
                                            par.Set(width);

                                            // Only Spart "10" instances whose product type is not
                                            // "2" are physically turned; every other family
                                            // instance gets the size swap alone.
                                            if (duct2.LookupParameter("Spart").AsString() == "10")
                                            {
                                                if(duct2.LookupParameter("G-ProductTypeId").AsString() != "2")
                                                {
                                                    // Connectors are copied into a list so they can be
                                                    // indexed; the first two give the rotation axis.
                                                    List<Connector> conns = new List<Connector>();
                                                    ConnectorSet connectors = Helper.GetConnectors(duct2);
                                                    foreach (Connector connector in connectors)
                                                    {
                                                        conns.Add(connector);
                                                    }

                                                    // With fewer than two connectors, conns[1] throws
                                                    // and the inner catch leaves this element with its
                                                    // sizes swapped but not rotated.
                                                    Line axis = Line.CreateBound(conns[0].Origin, conns[1].Origin); // Dönüş ekseni
                                                    ElementTransformUtils.RotateElement(doc, duct2.Id, axis, (90 * (Math.PI / 180.0))); // Derece->radyan: 90°×π/180°

                                                }
                                                

                                            }

                                        }

                                        

                                    }
                                    else
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                       Language.Query("Information"),
                                       Language.Query("Please pick a duct which created with VELVEREN Busbar PlugIn!"),
                                       Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    }
                                }

                                catch (Exception)
                                {

                                }
                            }
                            
                             // The click is logged once per run, after the loop and before Commit.
                             clcal = new UsageCalculater();
                            clcal.ClickLog_R2(user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);


                            trans.Commit();
                            // Called after Commit, so no transaction from this method is still
                            // open.
                            LineProps.MoveForwardAndBack(doc, line);
                        }
                        else
                        {
                            // Reached when Helper.ElementControl rejects the picked element;
                            // nothing in the model is changed.
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                    Language.Query("Information"),
                                    Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"),
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }

                    }

                    catch (Exception)
                    {

                    }

                }
                else
                {
                    // Query_of_User returned something other than "1", so the login form is
                    // offered instead of a pick.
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
}
