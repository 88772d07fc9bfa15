/*
 * Replaces chosen busbar straight segments in a Revit document with instances of a plug-in feeder
 * family the user picks, all inside one transaction. Exchange runs Initialize, then
 * GeneratePlugInFeeder. GeneratePlugInFeeder picks the elements, filters them with
 * CanElementsChangable and asks for a feeder name taken from the product JSON. It then runs
 * InsertElectricalEquipmants, GetReferenceElementParameters, CreateFeeders and ConnectInstances in
 * that order. These steps share choosedElements, selectedFeederName, exchangeElementsProperties
 * and NewElement. Its exit paths register the two updaters again and reset Split.SplitUsingNow,
 * undoing what Initialize switched off.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Element = Autodesk.Revit.DB.Element;
using Line = Autodesk.Revit.DB.Line;

namespace Busbar_2025.Commands.App.UI
{
    public class ExchangeToPlugInFeeder
    {
        Autodesk.Revit.DB.Document doc;
        Autodesk.Revit.UI.UIDocument uidoc;
        /// <summary>
        /// The user's picked elements. CanElementsChangable replaces this list with the subset that
        /// passes its checks.
        /// </summary>
        List<Element> choosedElements = new List<Element>();
        /// <summary>
        /// One snapshot per reference element. GetReferenceElementParameters fills it before the
        /// element is deleted, and CreateFeeders later stores the loaded familySymbol into each
        /// entry.
        /// </summary>
        List<ExchangeElementProperties> exchangeElementsProperties = new List<ExchangeElementProperties>();
        string selectedFeederName = string.Empty;
        private UnitType UnitType;
        /// <summary>
        /// Set only when PickObjects throws, for example when the user cancels picking. It makes
        /// GeneratePlugInFeeder commit the still-empty transaction and do nothing else.
        /// </summary>
        private bool needToStop = false;
        TaskDialogResult taskDialogResult;
        /// <summary>
        /// The last feeder instance created by CreateFeeders. After the commit it is handed to
        /// TransitionAngleController.
        /// </summary>
        Element NewElement;
        public ExchangeToPlugInFeeder(Autodesk.Revit.DB.Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
        }

        /// <summary>
        /// Initialize must run first: it loads the JSON read by GetPlugInFeederNames and builds the
        /// UnitType used by the length check in CanElementsChangable.
        /// </summary>
        public void Exchange()
        {
            Initialize();
            GeneratePlugInFeeder();
        }

        private void Initialize()
        {
            ProductStandarts.Main_Group = Helper.GetSelectedProductName();
            ImportantJsons.GetInformations();
            // The two updaters stay unregistered for the whole exchange. GeneratePlugInFeeder
            // registers them again on each of its exit branches.
            DuctUpdater.Unregister();
            Busbar_2025.UserForms.InstanceUpdater.Unregister();
            // UnitType is built per document. Its UnitFactor scales the minimum segment length
            // used in CanElementsChangable.
            UnitType = new UnitType(doc);
            Split.SplitUsingNow = true;
            UsageCalculater usageCalculater = new UsageCalculater();
            usageCalculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
        }

        private void GeneratePlugInFeeder()
        {
            //Add transactions
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc, "Change to PlugIn Feeder");
            // The transaction is already open while the user picks. Because of this, each early
            // exit must either commit or roll it back.
            transaction.Start();

            #region Pick Busbar Elements
            try
            {
                // Every picked reference is resolved to its Element. The list is filtered in the
                // next step, not here.
                choosedElements = (from reference in uidoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, "Please choose Busbar Elements")
                                   select doc.GetElement(reference)).ToList();
            }
            catch (Exception e) { needToStop = true; }
            #endregion


            #region Get Elements' Properties
            if (!needToStop)
            {
                // Filtering can leave the list empty. The else branch then commits a transaction
                // that contains no changes.
                CanElementsChangable();
                if (choosedElements.Count > 0)
                {
                    List<string> plugInFeederNames = GetPlugInFeederNames();
                    // With no feeder product in the current group, nothing has been changed yet,
                    // so the transaction is rolled back.
                    if (plugInFeederNames.Count == 0)
                    {
                        Autodesk.Revit.UI.TaskDialog.Show("Error", "No Plug-In Feeder found for this product group.");
                        Split.SplitUsingNow = false;
                        DuctUpdater.Register();
                        Busbar_2025.UserForms.InstanceUpdater.Register();
                        transaction.RollBack();
                        return;
                    }

                    selectedFeederName = CustomSelectionDialog.Show(plugInFeederNames, "Selection Of Plug-In Feeder", "Selection of the product (VELVEREN Elektrik A.S.)");
                    // An empty result means the dialog closed without a choice. The
                    // still-unchanged transaction is committed and the command ends.
                    if (string.IsNullOrEmpty(selectedFeederName))
                    {
                        Split.SplitUsingNow = false;
                        DuctUpdater.Register();
                        Busbar_2025.UserForms.InstanceUpdater.Register();
                        transaction.Commit();
                        return;
                    }


                    // The order matters. Equipment families are loaded first, and reference data
                    // is captured before CreateFeeders deletes the reference elements.
                    // ConnectInstances relies on the LineId values captured in the snapshots.
                    try
                    {
                        InsertElectricalEquipmants();
                        GetReferenceElementParameters();
                        CreateFeeders();
                        ConnectInstances();
                    }
                    catch
                    {
                        // The transaction is rolled back only while it is still started. The
                        // updaters and the split flag are restored before the exception is
                        // rethrown.
                        if (transaction.GetStatus() == TransactionStatus.Started)
                        {
                            transaction.RollBack();
                        }
                        transaction.Dispose();
                        Split.SplitUsingNow = false;
                        DuctUpdater.Register();
                        Busbar_2025.UserForms.InstanceUpdater.Register();
                        throw;
                    }
                    DuctUpdater.Register();
                    Busbar_2025.UserForms.InstanceUpdater.Register();
                    transaction.Commit();

                    // The first snapshot whose familySymbol has a name supplies the symbol for
                    // DuctFittingController. This runs after the commit, outside the transaction.
                    Autodesk.Revit.DB.FamilySymbol familySymbol = exchangeElementsProperties.Select(s => s.familySymbol).FirstOrDefault(f => f != null && !string.IsNullOrEmpty(f.Name));
                    DuctFittingController ductFittingController = new DuctFittingController(doc, familySymbol, Autodesk.Revit.DB.BuiltInCategory.OST_DuctFitting);
                    ductFittingController.SetCategory();

                    TransitionAngleController transitionAngleController = new TransitionAngleController(doc, uidoc, NewElement, false);
                    transitionAngleController.RemoveTransitions();

                    Split.SplitUsingNow = false;
                }
                else
                {
                    Split.SplitUsingNow = false;
                    DuctUpdater.Register();
                    Busbar_2025.UserForms.InstanceUpdater.Register();
                    transaction.Commit();
                }
            }
            else
            {
                Split.SplitUsingNow = false;
                DuctUpdater.Register();
                Busbar_2025.UserForms.InstanceUpdater.Register();
                transaction.Commit();
            }
            #endregion
        }

        /// <summary>
        /// For each snapshot, the new feeder is placed at the reference midpoint and the reference
        /// is deleted. The feeder is then turned in three stages: connector axis, then neutral
        /// direction, then electrical direction. Finally the captured parameters are copied onto
        /// it. An unloadable symbol throws, which makes GeneratePlugInFeeder roll back the whole
        /// exchange.
        /// </summary>
        private void CreateFeeders()
        {
            for (int i = 0; i < exchangeElementsProperties.Count(); i++)
            {
                exchangeElementsProperties[i].familySymbol = InsertElement(doc, exchangeElementsProperties[i].newFeederName, exchangeElementsProperties[i].newFeederSymbolName, exchangeElementsProperties[i].productGroupName);
                if (exchangeElementsProperties[i].familySymbol == null)
                {
                    throw new InvalidOperationException("Family symbol could not be loaded: " + exchangeElementsProperties[i].newFeederName);
                }
                if (!exchangeElementsProperties[i].familySymbol.IsActive)
                {
                    exchangeElementsProperties[i].familySymbol.Activate();
                }

                doc.Regenerate();
                Autodesk.Revit.DB.FamilyInstance newFeederInstance = (Autodesk.Revit.DB.FamilyInstance)doc.Create.NewFamilyInstance(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].familySymbol, exchangeElementsProperties[i].refElementLevel, StructuralType.NonStructural);
                NewElement = newFeederInstance;
                doc.Regenerate();
                doc.Delete(exchangeElementsProperties[i].refelement.Id);
                doc.Regenerate();

                List<Autodesk.Revit.DB.XYZ> feederfamilyDirections = ElementDirections(newFeederInstance);
                Autodesk.Revit.DB.XYZ firstDirection = Autodesk.Revit.DB.Line.CreateBound(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()).Direction;
                Autodesk.Revit.DB.Line rotationLine = null;

                // For a rising segment the axis of the first turn runs along Y through the
                // midpoint; otherwise it is vertical along Z. The length of 2 only gives the bound
                // line a nonzero length.
                if (LineProps.IsGoingUp(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()))
                {
                    rotationLine = Autodesk.Revit.DB.Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new Autodesk.Revit.DB.XYZ(0, 2, 0)));
                }
                else
                {
                    rotationLine = Autodesk.Revit.DB.Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new Autodesk.Revit.DB.XYZ(0, 0, 2)));

                }

                // The angle is unsigned, between 0 and π, so the first rotation may turn the wrong
                // way. The check below corrects this.
                double angle = CalculateAngleBetweenDirections(firstDirection, feederfamilyDirections.FirstOrDefault());
                ElementTransformUtils.RotateElement(doc, newFeederInstance.Id, rotationLine, angle);
                doc.Regenerate();

                // ElementDirections returns both senses of the connector axis, so a match in
                // either sense is accepted.
                feederfamilyDirections = ElementDirections(newFeederInstance);
                bool getInAngle = false;
                foreach (var dir in feederfamilyDirections)
                {
                    if (dir.IsAlmostEqualTo(firstDirection))
                    {
                        getInAngle = true;
                        break;
                    }
                }
                if (!getInAngle)
                {
                    // Rotating by −2·angle reverses a wrong-signed turn. For example, with angle
                    // π/2 the first turn is +π/2; adding −π gives a net −π/2.
                    ElementTransformUtils.RotateElement(doc, newFeederInstance.Id, rotationLine, -2 * angle);
                }


                doc.Regenerate();
                feederfamilyDirections.Clear();
                feederfamilyDirections.Add(LineProps.NoutralDirection(newFeederInstance));
                // The axis is now the reference segment's own connector line. Spinning about it
                // keeps the connector alignment from the first stage and changes only the neutral
                // orientation.
                rotationLine = Autodesk.Revit.DB.Line.CreateBound(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last());
                angle = CalculateAngleBetweenDirections(exchangeElementsProperties[i].refElementNeutralDirection, feederfamilyDirections.FirstOrDefault());
                ElementTransformUtils.RotateElement(doc, newFeederInstance.Id, rotationLine, angle);

                doc.Regenerate();
                feederfamilyDirections.Clear();
                feederfamilyDirections.Add(LineProps.NoutralDirection(newFeederInstance));
                // If the neutral direction still misses, the same sign correction as above is
                // applied.
                if (!feederfamilyDirections.FirstOrDefault().IsAlmostEqualTo(exchangeElementsProperties[i].refElementNeutralDirection))
                {
                    ElementTransformUtils.RotateElement(doc, newFeederInstance.Id, rotationLine, -2 * angle);
                }

                doc.Regenerate();
                feederfamilyDirections.Clear();
                feederfamilyDirections = LineProps.ElectricalDirections(newFeederInstance);
                getInAngle = false;
                foreach (var dir in feederfamilyDirections)
                {
                    if (dir.IsAlmostEqualTo(exchangeElementsProperties[i].refElementElectricalDirection))
                    {
                        getInAngle = true;
                        break;
                    }
                }
                // The electrical direction is checked against every direction
                // LineProps.ElectricalDirections returns. If none matches, the feeder is turned
                // half a turn about the same Y or Z axis used in the first stage.
                if (LineProps.IsGoingUp(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()))
                {
                    rotationLine = Autodesk.Revit.DB.Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new Autodesk.Revit.DB.XYZ(0, 2, 0)));
                }
                else
                {
                    rotationLine = Autodesk.Revit.DB.Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new Autodesk.Revit.DB.XYZ(0, 0, 2)));
                }

                if (!getInAngle)
                {
                    angle = Math.PI;
                    ElementTransformUtils.RotateElement(doc, newFeederInstance.Id, rotationLine, angle);
                }

                doc.Regenerate();
                Parameter param = null;
                // Each parameter is written only when the instance has it and it is writable.
                // Integer values are parsed with int.Parse and doubles with double.Parse, from
                // their string form. A failure on one parameter is swallowed so the rest are still
                // copied.
                foreach (var parameter in exchangeElementsProperties[i].refElementParameters)
                {
                    try
                    {
                        param = newFeederInstance.LookupParameter(parameter.Name);
                        if (param != null && !param.IsReadOnly)
                        {
                            if (parameter.StorageType == StorageType.String) { param.Set(parameter.Value.ToString()); }
                            else if (parameter.StorageType == StorageType.Integer) { param.Set(int.Parse(parameter.Value.ToString())); }
                            else if (parameter.StorageType == StorageType.Double)
                            {
                                // "A custom" gets the straight distance between the reference's
                                // first and last connector points, not the stored value. For
                                // example, points 3.0 apart set it to 3.0.
                                if (parameter.Name.Equals("A custom"))
                                {
                                    param.Set(Line.CreateBound(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()).Length);
                                }
                                else
                                {
                                    param.Set(double.Parse(parameter.Value.ToString()));
                                }
                            }
                        }
                    }
                    catch { }
                }
                doc.Regenerate();
            }
        }

        /// <summary>
        /// Gathers the distinct LineId values from the snapshots. For each value, every "ours"
        /// family instance in the document carrying that LineId is collected. Each instance is then
        /// connected to at most one other instance: the first pair of free connectors whose origins
        /// coincide.
        /// </summary>
        private void ConnectInstances()
        {
            doc.Regenerate();
            List<string> lineIds = new List<string>();
            foreach (var item in exchangeElementsProperties)
            {
                foreach (var param in item.refElementParameters)
                {
                    if (param.Name.Equals("LineId") && param.Value != null)
                    {
                        if (!lineIds.Contains(param.Value.ToString()))
                            lineIds.Add(param.Value.ToString());
                    }
                }
            }

            foreach (var lineId in lineIds)
            {
                List<Autodesk.Revit.DB.FamilyInstance> pairInstances = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).Cast<Autodesk.Revit.DB.FamilyInstance>().Where(xx =>
                {
                    string lineid = LineProps.GetParmeterValue<string>(doc, xx, "LineId");
                    bool isOurs = Busbar_2025.Commands.Helper.IsElementOurs(LineProps.GetParmeterValue<string>(doc, xx, "G_ProductGroup"));
                    return (!string.IsNullOrEmpty(lineid)) && lineid == lineId && isOurs;
                }).ToList();
                doc.Regenerate();

                foreach (var instance in pairInstances)
                {
                    bool isConnected = false;
                    List<Autodesk.Revit.DB.Connector> instanceConnectors = new List<Autodesk.Revit.DB.Connector>();
                    List<Autodesk.Revit.DB.Connector> insancesConnectors = LineProps.ElementConnectors(instance);

                    foreach (var otherInstance in pairInstances)
                    {
                        if (otherInstance != instance)
                        {
                            List<Autodesk.Revit.DB.Connector> otherInstanceConnectors = LineProps.ElementConnectors(otherInstance);
                            for (int i = 0; i < insancesConnectors.Count(); i++)
                            {
                                for (int j = 0; j < otherInstanceConnectors.Count(); j++)
                                {
                                    // Coincidence means ModifyLength turns the distance into 0. A
                                    // pair is connected only when neither connector is already
                                    // connected.
                                    if (ModifyLength(LineProps.Distance(insancesConnectors[i].Origin, otherInstanceConnectors[j].Origin)).Equals(0) && !insancesConnectors[i].IsConnected && !otherInstanceConnectors[j].IsConnected)
                                    {
                                        insancesConnectors[i].ConnectTo(otherInstanceConnectors[j]);
                                        isConnected = true;
                                        break;
                                    }
                                }
                                // After one connection the instance is done. Its other free
                                // connectors are considered only when other instances in the loop
                                // reach them.
                                if (isConnected) break;
                            }

                            if (isConnected) break;
                        }
                    }
                    doc.Regenerate();
                }
            }
        }

        /// <summary>
        /// Any value whose default string form contains "E" is returned as 0. For example, 3.5E-10
        /// becomes 0, while 0.001 has no exponent in its string and stays nonzero.
        /// </summary>
        private double ModifyLength(double input)
        {
            if (input.ToString().Contains("E"))
            {
                return 0;
            }
            return input;
        }

        /// <summary>
        /// Refreshes the family file on disk with DownladFile, then loads the requested symbol from
        /// the .rfa only when Helper.GetSymbol finds none in the document. Otherwise the existing
        /// symbol is reused. The result passes through the shared ElbowElements.family slot, which
        /// ClearAll resets first. Each call also logs the insertion.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol InsertElement(Autodesk.Revit.DB.Document doc, string familyname, string family_symbolname, string productGroupName)
        {
            DownladFile(familyname, productGroupName);
            ElbowElements.ClearAll();

            // This folder is the same one DownladFile writes the extracted family into.
            string path = $"C:\\Users\\{Busbar_2025.App.userName_}\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\{Busbar_2025.App.revitversion}\\VELVEREN Busbar\\{productGroupName}\\Families\\" + familyname + ".rfa";

            try
            {
                if (Busbar_2025.Commands.Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                {
                    doc.LoadFamilySymbol(path, family_symbolname, out ElbowElements.family);
                }
                else
                {
                    ElbowElements.family = Busbar_2025.Commands.Helper.GetSymbol(doc, familyname, family_symbolname);
                }
            }
            catch (Exception) { throw; }

            UsageCalculater usageCalculater = new UsageCalculater();
            usageCalculater.InsertElementLog_R2(Busbar_2025.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name, familyname);

            if (ElbowElements.family != null) { return ElbowElements.family; }
            else { return null; }
        }

        /// <summary>
        /// Downloads and extracts a family zip into the product-group folder under the user's Revit
        /// add-in data. Any exception is shown in a dialog and swallowed, so InsertElement still
        /// tries to load from whatever is already on disk.
        /// </summary>
        private void DownladFile(string filename, string productGroupName)
        {
            try
            {
                string head_url = $"https://files.example/busbar/structures/families/all_families/{filename}.zip";
                string downloadPath = $"C:\\Users\\{Busbar_2025.App.userName_}\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\{Busbar_2025.App.revitversion}\\VELVEREN Busbar\\{productGroupName}\\Families\\";

                #region - Check  if the family is older
                if (File.Exists($"{downloadPath}" + filename + ".zip") || File.Exists($"{downloadPath}" + filename + ".rfa"))
                {
                    // When ModifiedTimeControl returns 2 for an existing local copy, both the
                    // local zip and .rfa are deleted. A failed delete is ignored.
                    if (Busbar_2025.Commands.Helper.ModifiedTimeControl(head_url, $"{downloadPath}" + filename + ".zip").Equals(2))
                    {
                        try
                        {
                            File.Delete($"{downloadPath}" + filename + ".zip");
                        }
                        catch (Exception) { }
                        try
                        {
                            File.Delete($"{downloadPath}" + filename + ".rfa");
                        }
                        catch (Exception) { }
                    }
                }
                #endregion

                #region - Do not download if the family already loaded into project
                // A download happens only when no zip is present and Busbar_2025.App.doc does not
                // already contain the family.
                if (!File.Exists($"{downloadPath}" + filename + ".zip") && !Helper.IsFamilyExist(Busbar_2025.App.doc, filename))
                {
                    System.Net.WebClient client = new System.Net.WebClient();
                    client.DownloadFile(Busbar_2025.Commands.Helper.ServerUrl(head_url), $"{downloadPath}" + filename + ".zip");
                    client.Dispose();
                    // The old .rfa is removed before extraction, so the extracted file of the same
                    // name does not collide with it.
                    File.Delete($"{downloadPath}" + filename + ".rfa");
                    System.IO.Compression.ZipFile.ExtractToDirectory($"{downloadPath}" + filename + ".zip", $"{downloadPath}");
                }
                #endregion
            }
            catch (Exception e)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), e.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        /// <summary>
        /// Both vectors are normalized, then AngleTo gives an unsigned angle from 0 to π. For
        /// example, (1,0,0) against either (0,1,0) or (0,−1,0) gives π/2.
        /// </summary>
        private double CalculateAngleBetweenDirections(Autodesk.Revit.DB.XYZ direction1, Autodesk.Revit.DB.XYZ direction2)
        {
            Autodesk.Revit.DB.XYZ dir1 = direction1.Normalize();
            Autodesk.Revit.DB.XYZ dir2 = direction2.Normalize();
            return dir1.AngleTo(dir2);
        }

        /// <summary>
        /// Returns the axis between the first and last connector origins in both senses,
        /// first-to-last and then last-to-first.
        /// </summary>
        private List<Autodesk.Revit.DB.XYZ> ElementDirections(Autodesk.Revit.DB.FamilyInstance familyInstance)
        {
            List<Autodesk.Revit.DB.Connector> connectors = LineProps.ElementConnectors(familyInstance);
            return new List<Autodesk.Revit.DB.XYZ> { Autodesk.Revit.DB.Line.CreateBound(connectors.First().Origin, connectors.Last().Origin).Direction, Autodesk.Revit.DB.Line.CreateBound(connectors.Last().Origin, connectors.First().Origin).Direction };
        }

        /// <summary>
        /// Maps command links 1 to 3 to "1" to "3". Any other result maps to an empty string.
        /// </summary>
        private string taskdialogSelection(TaskDialogResult tdRes)
        {
            switch (tdRes)
            {
                case TaskDialogResult.CommandLink1:
                    return "1";

                case TaskDialogResult.CommandLink2:
                    return "2";

                case TaskDialogResult.CommandLink3:
                    return "3";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Finds the id of the product group named ProductStandarts.Main_Group, then lists every
        /// product in that group whose button_text contains "PlugIn Feeder". If no group matches,
        /// groupId stays empty and only products with an empty group id qualify.
        /// </summary>
        private List<string> GetPlugInFeederNames()
        {
            List<string> namesList = new List<string>();
            string groupId = @"";
            foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (token["product_group_name"].ToString() == ProductStandarts.Main_Group)
                {
                    groupId = groupId = token["id"].ToString();
                    break;
                }
            }

            foreach (JToken token in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {

                if (token["products_group_id"].ToString() == groupId && token["button_text"].ToString().Contains("PlugIn Feeder"))
                {
                    namesList.Add(token["product_name"].ToString());
                }
            }
            return namesList;
        }
        /// <summary>
        /// Returns the first product in the named group whose button_text is exactly "PlugIn
        /// Feeder" and whose name contains windowCount, a plus sign and windowCount again. For
        /// example, windowCount "2" needs "2+2" in the name. Returns an empty string when nothing
        /// matches.
        /// </summary>
        private string GetPluginFeederName(string windowCount, string productGroupName)
        {
            string selectedFeederName = string.Empty;
            string groupId = @"";
            foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (token["product_group_name"].ToString() == productGroupName)
                {
                    groupId = groupId = token["id"].ToString();
                    break;
                }
            }

            foreach (JToken token in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {

                if (token["products_group_id"].ToString() == groupId && token["product_name"].ToString().Contains($"{windowCount}") && token["button_text"].ToString().Equals("PlugIn Feeder") && token["product_name"].ToString().Contains($"{windowCount}+{windowCount}"))
                {
                    selectedFeederName = token["product_name"].ToString();
                    break;
                }
            }

            return selectedFeederName;
        }
        /// <summary>
        /// Keeps an element only if it passes four checks in turn. It must be exactly of runtime
        /// type FamilyInstance. Its first-to-last connector span must exceed 1000 /
        /// UnitType.UnitFactor. Its family name must contain none of the excluded patterns.
        /// Finally, Helper.ElementControl must accept it.
        /// </summary>
        private void CanElementsChangable()
        {
            List<Element> temp = new List<Element>();
            for (int i = 0; i < choosedElements.Count(); i++)
            {
                bool measure = true;
                if (choosedElements[i].GetType().Name != "FamilyInstance")
                {
                    measure = false;
                }

                if (measure)
                {
                    //Measure Length
                    var connectorPoints = LineProps.ElementConnectorPoints(choosedElements[i]);
                    // An element with fewer than two connector points has no measurable span and
                    // is dropped.
                    if (connectorPoints.Count > 1)
                    {
                        Line line = Line.CreateBound(connectorPoints.First(), connectorPoints.Last());
                        if (line.Length > 1000 / UnitType.UnitFactor)
                        {
                            measure = true;
                        }
                        else
                        {
                            measure = false;
                        }
                    }
                    else
                    {
                        measure = false;
                    }
                }

                if (measure)
                {
                    // Matching is a case-sensitive substring test, and "Vertical " includes its
                    // trailing space.
                    string[] excludedPatterns = { "Feeder T", "Panel", "Connection", "Elbow", "Vertical ", "Offset", "Horizontal", "Combined" };
                    for (int j = 0; j < excludedPatterns.Count(); j++)
                    {
                        if (((choosedElements[i] as FamilyInstance).Symbol).FamilyName.Contains(excludedPatterns[j]))
                        {
                            measure = false;
                            break;
                        }
                    }
                }

                if (measure)
                {
                    if (Helper.ElementControl(choosedElements[i]))
                    {
                        measure = true;
                    }
                    else
                    {
                        measure = false;
                    }
                }

                if (measure) { temp.Add(choosedElements[i]); }
            }
            choosedElements.Clear();
            choosedElements = temp;
        }
        /// <summary>
        /// Collects every product in the current group flagged is_electrical_equipment "1" whose
        /// name does not contain "Bolt". Each one is downloaded and inserted with the "Standard"
        /// symbol through Helper's own download and insert methods, not this class's.
        /// </summary>
        private void InsertElectricalEquipmants()
        {
            string GetProductGroupId()
            {
                string mainGroup = string.Empty;
                string groupId = string.Empty;

                foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    if (token["product_group_name"].ToString() == ProductStandarts.Main_Group)
                    {
                        groupId = groupId = token["id"].ToString();
                        break;
                    }
                }

                return groupId;
            }

            List<string> electricalEquipmentElements = new List<string>();
            foreach (JToken token in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                // The local GetProductGroupId rescans the group list for each product token. It
                // resolves the same id that GetPlugInFeederNames uses.
                if (token["is_electrical_equipment"].ToString().Equals("1") && GetProductGroupId() == token["products_group_id"].ToString() && !token["product_name"].ToString().Contains("Bolt"))
                {
                    electricalEquipmentElements.Add(token["product_name"].ToString());
                }
            }

            for (int i = 0; i < electricalEquipmentElements.Count(); i++)
            {
                Helper.DownladFile(electricalEquipmentElements[i]);
                Helper.InsertElement(doc, electricalEquipmentElements[i], @"Standard");
            }
        }
        /// <summary>
        /// Captures, before deletion, all that CreateFeeders and ConnectInstances need from each
        /// reference element. This includes its midpoint, level, connector points, neutral and
        /// electrical directions, connected elements and selected parameter values. Every entry
        /// gets the same selectedFeederName and the "Standard" symbol.
        /// </summary>
        private void GetReferenceElementParameters()
        {
            for (int i = 0; i < choosedElements.Count(); i++)
            {
                ExchangeElementProperties element_properties = new ExchangeElementProperties()
                {
                    productGroupName = LineProps.GetParmeterValue<string>(doc, choosedElements[i], "G_ProductGroup"),
                    refElementNeutralDirection = LineProps.NoutralDirection(choosedElements[i]),
                    refElementElectricalDirection = LineProps.ElectricalDirection(choosedElements[i]),
                    refElementLocation = LineProps.MidPoint(choosedElements[i]),
                    newFeederName = selectedFeederName,
                    newFeederSymbolName = "Standard",
                    connectedElements = LineProps.ConnectedElements(choosedElements[i]),
                    refElementLevel = doc.GetElement(choosedElements[i].LevelId) as Autodesk.Revit.DB.Level,
                    refelement = choosedElements[i],
                    refElementConnectorPoints = LineProps.ElementConnectorPoints(choosedElements[i]),
                    refElementParameters = new List<ParameterStructure>
                    {
                        new ParameterStructure() {Name = @"LineId", StorageType = StorageType.String, Value = LineProps.GetParmeterValue<string>(doc,choosedElements[i],@"LineId") },
                        new ParameterStructure() {Name = @"EL_NominalCurrentCode", StorageType = StorageType.Integer, Value = LineProps.GetParmeterValue<int>(doc,choosedElements[i],@"EL_NominalCurrentCode") },
                        new ParameterStructure() {Name = @"EL_BusbarMaterial", StorageType = StorageType.Integer, Value = LineProps.GetParmeterValue<int>(doc,choosedElements[i],@"EL_BusbarMaterial") },
                        new ParameterStructure() {Name = @"EL_IPRate", StorageType = StorageType.Integer, Value = LineProps.GetParmeterValue<int>(doc,choosedElements[i],@"EL_IPRate") },
                        new ParameterStructure() {Name = @"EL_NominalCurrent", StorageType = StorageType.Double, Value = LineProps.GetParmeterValue<double>(doc,choosedElements[i],@"EL_NominalCurrent") },
                        new ParameterStructure() {Name = @"EL_BarCount", StorageType = StorageType.Double, Value = LineProps.GetParmeterValue<double>(doc,choosedElements[i],@"EL_BarCount") },
                        new ParameterStructure() {Name = @"Line Name", StorageType = StorageType.String, Value = LineProps.GetParmeterValue<string>(doc,choosedElements[i], @"Line Name") },
                        new ParameterStructure() {Name = @"D_Width", StorageType = StorageType.Double, Value = LineProps.GetParmeterValue<double>(doc,choosedElements[i],@"D_Width") },
                        new ParameterStructure() {Name = @"D_Height", StorageType = StorageType.Double, Value = LineProps.GetParmeterValue<double>(doc,choosedElements[i],@"D_Height") },
                        new ParameterStructure() {Name = @"Position", StorageType = StorageType.String, Value = LineProps.GetParmeterValue<string>(doc,choosedElements[i], @"Position") },
                         new ParameterStructure() {Name = @"Straight", StorageType = StorageType.Integer, Value = LineProps.GetParmeterValue<int>(doc,choosedElements[i],@"Straight")},
                        new ParameterStructure() {Name = @"Special edition A", StorageType = StorageType.Integer, Value = 1 },
                        new ParameterStructure() {Name = @"A custom", StorageType = StorageType.Double, Value = LineProps.GetParmeterValue<double>(doc,choosedElements[i],@"A custom") },
                        new ParameterStructure() {Name = @"X2", StorageType = StorageType.Double }
                    }
                };
                // GeneratePlugInFeeder has already returned when the name is empty. In this flow,
                // therefore, every reference element gets an entry.
                if (!string.IsNullOrEmpty(element_properties.newFeederName))
                {
                    exchangeElementsProperties.Add(element_properties);
                }
            }
        }
    }
}
