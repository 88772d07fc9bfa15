/*
 * Swaps the cross-section of a busbar line in a Revit project. After the user picks an element
 * that Helper.ElementControl accepts, one transaction walks every connected element. A T module
 * anywhere rolls everything back; otherwise each element with a LineId value has its width and
 * height swapped. Some fittings with Spart "10" are also rotated 90 degrees about their connector
 * axis. The click is then logged, the transaction committed, and LineProps.MoveForwardAndBack
 * called on the picked element.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class RotateLine : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Document doc = uidoc.Document;
                if (Helper.Query_of_User() == "1")
                {
                    try
                    {

                        // Pressing Esc during PickObject throws, and the outer catch ends the
                        // command quietly with Succeeded.
                        Reference r = uidoc.Selection.PickObject(ObjectType.Element);
                        Element element = doc.GetElement(r);
                        if (Helper.ElementControl(element))
                        {
                            Transaction RotateLine = new(doc, "Rotate Line");
                            // Opened before the loop so that the T-module check can roll back
                            // swaps already made on earlier elements.
                            RotateLine.Start();
                            
                            foreach (ElementId connectedid in LineProps.GetAllConnectedElements(element, true))
                            {
                                Element connectedelement = doc.GetElement(connectedid);
                                // Returning after RollBack leaves the model unchanged, and no
                                // click is logged in that case.
                                if (LineProps.ElementIsTModule(connectedelement))
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a T Module so , you cannot rotate succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    RotateLine.RollBack();
                                    return Result.Succeeded;
                                }
                                try
                                {
                                    // LookupParameter returns null when the parameter is missing,
                                    // so HasValue then throws and the inner catch skips that
                                    // element.
                                    if (connectedelement.LookupParameter("LineId").HasValue)
                                    {
                                        // Compares the runtime type name exactly. FamilyInstance
                                        // fittings keep their size in D_Width and D_Height, and
                                        // everything else uses the common Width and Height
                                        // parameters.
                                        if (!connectedelement.GetType().Name.Equals("FamilyInstance"))
                                        {
                                            // Both values are read before either is set, so the
                                            // swap is exact: width 0.5 and height 0.2 become width
                                            // 0.2 and height 0.5.
                                            double width = connectedelement.LookupParameter(CommonParameters.Width).AsDouble();
                                            double height = connectedelement.LookupParameter(CommonParameters.Height).AsDouble();
                                            connectedelement.LookupParameter(CommonParameters.Width).Set(height);
                                            connectedelement.LookupParameter(CommonParameters.Height).Set(width);
                                        }
                                        else
                                        {
                                            double width = connectedelement.LookupParameter("D_Width").AsDouble();
                                            double height = connectedelement.LookupParameter("D_Height").AsDouble();
                                            connectedelement.LookupParameter("D_Width").Set(height);
                                            connectedelement.LookupParameter("D_Height").Set(width);
                                            //We Should Rotate Elbow Up-Down because Centre of Rotation is not True.
                                            if (connectedelement.LookupParameter("Spart").AsString() == "10" && connectedelement.LookupParameter("G-ProductTypeId").AsString() != "2")
                                            {
                                                // Copies the connectors into a list so the first two
                                                // can be indexed. Fewer than two connectors makes
                                                // the indexing throw, which the inner catch absorbs.
                                                System.Collections.Generic.List<Connector> connectors = new();
                                                foreach (Connector connector in Helper.GetConnectors(connectedelement))
                                                {
                                                    connectors.Add(connector);
                                                }
                                                // The axis runs from the first connector origin to
                                                // the second. RotateElement turns the fitting about
                                                // it by PI/2 radians, which is 90 degrees.
                                                Line axis = Line.CreateBound(connectors[0].Origin, connectors[1].Origin); ;
                                                ElementTransformUtils.RotateElement(doc, connectedelement.Id, axis, (Math.PI / 2));

                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Each element in the line without a LineId value shows
                                        // this message once, but the loop continues.
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please pick a duct which created with VELVEREN Busbar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    }

                                }
                                catch (Exception)
                                {


                                }
                            }
                            UsageCalculater calculater = new();
                            calculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                            // The commit comes after logging. MoveForwardAndBack then runs outside
                            // this transaction on the originally picked element.
                            RotateLine.Commit();
                            LineProps.MoveForwardAndBack(doc, element);
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }
                    catch (Exception)
                    {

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
}
