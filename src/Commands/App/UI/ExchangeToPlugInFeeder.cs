/*
 * Replaces selected busbar elements in a Revit model with a plug-in feeder family chosen by the
 * user. Exchange runs Initialize and then GeneratePlugInFeeder, which makes one transaction for
 * the whole change. Inside it, the selection is filtered, the feeder name is chosen from the
 * product JSON, and each reference element's geometry and parameters are stored in
 * ExchangeElementProperties. CreateFeeders then places, rotates and fills a new instance for each
 * stored reference and deletes the reference, and ConnectInstances joins coincident connectors
 * along each affected line. All steps share the instance fields, so they must run in this order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.Utils;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using System.IO.Compression;
using Document = Autodesk.Revit.DB.Document;
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.Net;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.Classes;
using Busbar_2019_2020_2021.Commands.App.Split;
using Busbar_2019_2020_2021.UserForms.UserForms_New_Versions;
using static Busbar_2019_2020_2021.UserForms.DecreaseAndIncrease;
using ComboBox = System.Windows.Forms.ComboBox;
using Timer = System.Timers.Timer;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    public class ExchangeToPlugInFeeder
    {



        Document doc;
        UIDocument uidoc;

        /// <summary>
        /// Supplies UnitFactor, used by CanElementsChangable to turn its 1000 mm length limit into
        /// internal units; it is created in Initialize, so that method must run first.
        /// </summary>
        UnitType UnitType; // Unittype değerini alıyoruz
        TaskDialogResult taskDialogResult;

        /// <summary>
        /// Set when PickObjects throws, for example when the user cancels the pick, so
        /// GeneratePlugInFeeder skips the whole exchange.
        /// </summary>
        bool needToStop = false;

        /// <summary>
        /// Holds the picked elements; CanElementsChangable replaces it with only the elements that
        /// pass its checks.
        /// </summary>
        List<Element> choosedElements = new List<Element>();
        /// <summary>
        /// One entry per reference element, filled by GetReferenceElementParameters before any
        /// element is deleted, so CreateFeeders can still read its geometry and parameters
        /// afterwards.
        /// </summary>
        List<ExchangeElementProperties> exchangeElementsProperties = new List<ExchangeElementProperties>();
        /// <summary>
        /// Points to the instance created last in CreateFeeders; after the commit it is handed to
        /// TransitionAngleController.
        /// </summary>
        Element NewElement = null;

        /// <summary>
        /// Feeder product name from the selection dialog; GetReferenceElementParameters copies it
        /// into every stored entry.
        /// </summary>
        string selectedFeederName = string.Empty;
        public ExchangeToPlugInFeeder(Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
        }
        /// <summary>
        /// Entry point; Initialize has to run before GeneratePlugInFeeder because it loads the JSON
        /// data and the unit factor used there.
        /// </summary>
        public void Exchange()
        {
            Initialize();
            GeneratePlugInFeeder();
        }
        /// <summary>
        /// Prepares shared state: the main product group is set, then the product JSON is loaded.
        /// Both updaters are unregistered and Split.SplitUsingNow is raised while the model is
        /// changed. The click is logged.
        /// </summary>
        private void Initialize()
        {

            ProductStandarts.Main_Group = Helper.GetSelectedProductName();
            ImportantJsons.GetInformations();
            DuctUpdater.Unregister();
            // GeneratePlugInFeeder registers both updaters again on its normal exit paths and on
            // the rollback path.
            InstanceUpdater.Unregister();
            UnitType = new UnitType(doc);
            Split.SplitUsingNow = true;
            UsageCalculater usage = new UsageCalculater();
            usage.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
        }

        /// <summary>
        /// Runs the whole exchange in one transaction. The cases are: no selection, all elements
        /// filtered out, no feeder in the group, dialog left empty, or the full exchange. Each ends
        /// by registering the updaters again and clearing Split.SplitUsingNow. Any exception rolls
        /// back a started transaction and is rethrown.
        /// </summary>
        private void GeneratePlugInFeeder()
        {
            Transaction exchanger = new Transaction(doc, "Change to PlugIn Feeder");
            try
            {
            exchanger.Start();

            // Every picked reference is resolved to its Element; any exception from the pick is
            // taken as a stop and is not reported.
            try { choosedElements = uidoc.Selection.PickObjects(ObjectType.Element, "Please choose Busbar Elements").Select(reference => doc.GetElement(reference)).ToList(); }
            catch { needToStop = true; }

            if (!needToStop)
            {
                CanElementsChangable();

                // The filter can leave nothing, for example when every picked element is shorter
                // than 1000 mm; the empty transaction is then committed.
                if (choosedElements.Count > 0)
                {
                    #region All NEW CODE

                    List<string> feederNames = GetPlugInFeederNames();

                    // With no feeder for the product group, the transaction is rolled back instead
                    // of committed, although no model change has been made yet.
                    if (feederNames.Count == 0)
                    {
                        TaskDialog.Show("Error", "No Plug-In Feeder found for this product group.");
                        Split.SplitUsingNow = false;
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                        exchanger.RollBack();
                    }
                    else
                    {
                        selectedFeederName = CustomSelectionDialog.Show(feederNames, "Selection Of Plug-In Feeder", "Selection of the product (VELVEREN Elektrik A.S.)");

                        // A null or empty result from the dialog counts as no choice; only the
                        // selection has been read so far, so committing changes nothing.
                        if (string.IsNullOrEmpty(selectedFeederName))
                        {
                            Split.SplitUsingNow = false;
                            DuctUpdater.Register();
                            InstanceUpdater.Register();
                            exchanger.Commit();
                        }
                        else
                        {
                            // The order matters: equipment families are loaded first, then the
                            // references are captured, then CreateFeeders deletes them, and
                            // ConnectInstances runs last on the new instances.
                            InsertElectricalEquipmants();
                            GetReferenceElementParameters();
                            CreateFeeders();
                            ConnectInstances();
                            DuctUpdater.Register();
                            InstanceUpdater.Register();
                            exchanger.Commit();

                            // Takes the family symbol of the first stored entry that has a named
                            // symbol; the controllers below run after the commit.
                            var activeFamilySymbol = exchangeElementsProperties.Select(s => s.familySymbol).FirstOrDefault(f => f != null && !string.IsNullOrEmpty(f.Name));

                            DuctFittingController productController = new DuctFittingController(doc, activeFamilySymbol, BuiltInCategory.OST_DuctFitting);
                            productController.SetCategory();

                            var controller = new TransitionAngleController(doc, uidoc, NewElement, false);
                            controller.RemoveTransitions();
                            Split.SplitUsingNow = false;
                        }
                    }
                    #endregion
                }
                else
                {
                    Split.SplitUsingNow = false;
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                    exchanger.Commit();
                }

            }
            else
            {
                Split.SplitUsingNow = false;

                DuctUpdater.Register();
                InstanceUpdater.Register();
                exchanger.Commit();

            }

            }
            catch
            {
                // The updaters are registered again only when this block rolls back a started
                // transaction; if the failure comes after the commit, the success path has already
                // registered them.
                if (exchanger.GetStatus() == TransactionStatus.Started)
                {
                    exchanger.RollBack();
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                Split.SplitUsingNow = false;
                throw;
            }
            finally
            {
                exchanger.Dispose();
            }
        }
        /// <summary>
        /// Creates one feeder for each stored entry and aligns it with the deleted reference in
        /// three stages. First the connector axis is matched, turning about a vertical or
        /// Y-parallel line through the midpoint. Then the neutral direction is matched, turning
        /// about the reference's own axis. Last, the electrical direction is checked, and a miss
        /// gives a half turn. After that the stored parameters are copied. A symbol that cannot be
        /// loaded throws, and GeneratePlugInFeeder then rolls back every feeder made so far.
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
                // Regenerate runs after activation so the symbol can be placed; NewFamilyInstance
                // puts the instance at the reference's midpoint, on the reference's level.
                doc.Regenerate();
                FamilyInstance newInstance = doc.Create.NewFamilyInstance(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].familySymbol, exchangeElementsProperties[i].refElementLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                NewElement = newInstance;
                doc.Regenerate();
                // The reference is deleted here, so from now on only the stored connector points,
                // directions and location describe it.
                doc.Delete(exchangeElementsProperties[i].refelement.Id);
                doc.Regenerate();

                List<XYZ> newElementConnectorPoints = ElementDirections(newInstance);

                // Unit vector from the first to the last stored connector point; the filter kept
                // only elements with a span over 1000 mm, so the two points differ.
                XYZ newExchangerDirection = Line.CreateBound(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()).Direction;
                Line rotationLine = null;
                // When LineProps.IsGoingUp is true for the stored end points, the turn axis is
                // parallel to Y through the midpoint; otherwise it is vertical (Z). Each axis is 2
                // internal units long.
                if ((LineProps.IsGoingUp(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last())))
                {
                    rotationLine = Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new XYZ(0, 2, 0)));
                }
                else
                {
                    rotationLine = Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new XYZ(0, 0, 2)));
                }
                // AngleTo gives an unsigned angle from 0 to π, so the turn direction is unknown.
                // The code turns by +angle, and if neither connector direction then matches, it
                // turns by −2·angle. For example, a needed turn of −30° gives angle 30°: the first
                // turn ends 60° off, and −60° brings it to the net −30°.
                double angle = CalculateAngleBetweenDirections(newExchangerDirection, newElementConnectorPoints.FirstOrDefault());
                ElementTransformUtils.RotateElement(doc, newInstance.Id, rotationLine, angle);
                doc.Regenerate();
                newElementConnectorPoints = ElementDirections(newInstance);

                bool checker = false;
                // Either of the two opposite vectors from ElementDirections may match, because a
                // straight feeder lies the same way along its axis in both directions.
                foreach (var item in newElementConnectorPoints)
                {
                    if (item.IsAlmostEqualTo(newExchangerDirection))
                    {
                        checker = true;
                        break;
                    }
                }
                if (checker == false)
                {
                    ElementTransformUtils.RotateElement(doc, newInstance.Id, rotationLine, (-2) * angle);
                }
                doc.Regenerate();
                newElementConnectorPoints.Clear();

                newElementConnectorPoints.Add(LineProps.NoutralDirection(newInstance));

                // The second stage turns about the reference's own connector axis, so the
                // connector alignment just found is kept while the neutral direction is matched.
                rotationLine = Line.CreateBound(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last());

                // The same sign search as before: turn by the unsigned angle, and if the neutral
                // direction still does not match, turn back by twice that angle.
                angle = CalculateAngleBetweenDirections(exchangeElementsProperties[i].refElementNeutralDirection, newElementConnectorPoints.FirstOrDefault());
                ElementTransformUtils.RotateElement(doc, newInstance.Id, rotationLine, angle);
                doc.Regenerate();


                newElementConnectorPoints.Clear();
                newElementConnectorPoints.Add(LineProps.NoutralDirection(newInstance));
                if (!newElementConnectorPoints.FirstOrDefault().IsAlmostEqualTo(exchangeElementsProperties[i].refElementNeutralDirection))
                {
                    ElementTransformUtils.RotateElement(doc, newInstance.Id, rotationLine, (-2) * angle);
                }
                doc.Regenerate();


                newElementConnectorPoints.Clear();

                newElementConnectorPoints = LineProps.ElectricalDirections(newInstance);


                // If no electrical direction of the new instance matches the stored one, the
                // instance gets a half turn (π) about the same vertical or Y-parallel axis used in
                // the first stage.
                checker = false;
                foreach (var item in newElementConnectorPoints)
                {
                    if (item.IsAlmostEqualTo(exchangeElementsProperties[i].refElementElectricalDirection))
                    {
                        checker = true;
                        break;
                    }
                }

                if (LineProps.IsGoingUp(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()))
                {
                    rotationLine = Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new XYZ(0, 2, 0)));
                }
                else
                {
                    rotationLine = Line.CreateBound(exchangeElementsProperties[i].refElementLocation, exchangeElementsProperties[i].refElementLocation.Add(new XYZ(0, 0, 2)));
                }

                if (checker == false)
                {
                    angle = Math.PI;
                    ElementTransformUtils.RotateElement(doc, newInstance.Id, rotationLine, angle);
                }
                
                doc.Regenerate();


                // Copies the stored values by name into the writable parameters of the new
                // instance. Each Set is parsed according to the stored StorageType. A missing or
                // unparsable value throws, the empty catch below swallows it, and the family's own
                // value stays.
                Parameter parameter = null;
                foreach (var parameterData in exchangeElementsProperties[i].refElementParameters)
                {
                    
                    try
                    {
                        parameter = newInstance.LookupParameter(parameterData.Name);

                        if (parameter != null)
                        {
                            if (!parameter.IsReadOnly)
                            {
                                if (parameterData.StorageType == StorageType.String)
                                {
                                    parameter.Set(parameterData.Value.ToString());

                                }
                                else if (parameterData.StorageType == StorageType.Integer)
                                {
                                    parameter.Set(int.Parse(parameterData.Value.ToString()));
                                }
                                else if (parameterData.StorageType == StorageType.Double)
                                {
                                    // "A custom" is not copied from the stored value. It gets the
                                    // distance between the reference's end connector points, so
                                    // the feeder takes on the length of the element it replaces.
                                    if (parameterData.Name.Equals("A custom"))
                                    {
                                        parameter.Set(Line.CreateBound(exchangeElementsProperties[i].refElementConnectorPoints.First(), exchangeElementsProperties[i].refElementConnectorPoints.Last()).Length);
                                    }
                                    else
                                    {
                                        parameter.Set(double.Parse(parameterData.Value.ToString()));
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                doc.Regenerate();
            }
        }
        /// <summary>
        /// Collects the distinct, non-null LineId values of the replaced references. For each one,
        /// every family instance in the document with the same LineId and a product group accepted
        /// by Helper.IsElementOurs is gathered. Then each instance connects its first free
        /// connector that lies at zero distance from a free connector of another instance on that
        /// line, and it stops after that one join. Other instances still make their own joins in
        /// later passes of the outer loop.
        /// </summary>
        private void ConnectInstances()
        {
            doc.Regenerate();
            List<string> lineIds = new List<string>();
            foreach (ExchangeElementProperties exchangeElementProperty in exchangeElementsProperties)
            {
                foreach (ParameterStructure parameterStructure in exchangeElementProperty.refElementParameters)
                {
                    if (parameterStructure.Name.Equals("LineId"))
                    {
                        if (parameterStructure.Value != null)
                        {
                            if (!lineIds.Contains(parameterStructure.Value.ToString()))
                            {
                                lineIds.Add(parameterStructure.Value.ToString());
                            }
                        }
                    }
                }
            }

            foreach (var lineId in lineIds)
            {
                // The check scans all family instances in the document once for each LineId,
                // reading two parameters from every one of them.
                List<FamilyInstance> lineElements = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(xx =>
                {
                    string id = LineProps.GetParmeterValue<string>(doc, xx, "LineId");
                    string productGroupName = LineProps.GetParmeterValue<string>(doc, xx, "G_ProductGroup");
                    bool isProductGroupQualified = Helper.IsElementOurs(productGroupName);
                    return !string.IsNullOrEmpty(id) && id == lineId && isProductGroupQualified;
                }).ToList();
                doc.Regenerate();
                foreach (FamilyInstance lineElement in lineElements)
                {
                    bool isPivot = false;

                    List<Connector> connectors = new List<Connector>();

                    List<Connector> pivotConnectors = LineProps.ElementConnectors(lineElement);

                    foreach (FamilyInstance lineElementForConnect in lineElements)
                    {
                        if (lineElementForConnect != lineElement)
                        {
                            List<Connector> subConnectors = LineProps.ElementConnectors(lineElementForConnect);

                            for (int i = 0; i < pivotConnectors.Count(); i++)
                            {
                                for (int j = 0; j < subConnectors.Count(); j++)
                                {
                                    // ModifyLength turns distances shown in exponent form into 0.
                                    // So a gap such as 1.2E-09 counts as touching, while a gap
                                    // such as 0.001 does not.
                                    if (ModifyLength(LineProps.Distance(pivotConnectors[i].Origin, subConnectors[j].Origin)).Equals(0))
                                    {
                                        // Only connectors that are both still free are joined;
                                        // after the first join, both loops and the search over
                                        // other instances stop for this pivot.
                                        if (pivotConnectors[i].IsConnected == false && subConnectors[j].IsConnected == false)
                                        {
                                            pivotConnectors[i].ConnectTo(subConnectors[j]);
                                            isPivot = true;
                                            break;
                                        }
                                    }
                                }
                                if (isPivot)
                                {
                                    break;
                                }
                            }
                            if (isPivot)
                            {
                                break;
                            }
                        }
                    }
                    doc.Regenerate();
                }
            }
        }
        /// <summary>
        /// Returns 0 when the default string form of the number contains "E" and the input
        /// unchanged otherwise. Callers compare the result with 0, so exact zeros and values small
        /// enough to print in exponent form both count as zero.
        /// </summary>
        private double ModifyLength(double input)
        {
            string lengthString = input.ToString();
            if (lengthString.Contains("E"))
            {
                return 0;
            }
            else
                return input;

        }
        /// <summary>
        /// Makes sure the family file is present, then returns a symbol through the static
        /// ElbowElements.family. That field is cleared first, so a value from an earlier call
        /// cannot be returned. If the document already has the named symbol it is reused; otherwise
        /// the symbol is loaded from the .rfa file in the user's roaming Revit add-ins folder for
        /// this Revit version and product group. Load exceptions are rethrown to CreateFeeders.
        /// </summary>
        private FamilySymbol InsertElement(Document doc, string familyname, string family_symbolname, string productGroupName)
        {
            DownladFile(familyname, productGroupName);
            ElbowElements.ClearAll();
            string path = "C:\\Users\\" + Busbar_2019_2020_2021.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2019_2020_2021.App.revitversion + "\\VELVEREN Busbar\\" + productGroupName + "\\Families\\" + familyname + ".rfa";
            try
            {



                if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                {
                    // LoadFamilySymbol writes its result into the shared static field; if that
                    // field stays null, CreateFeeders throws for this feeder.
                    doc.LoadFamilySymbol(path, family_symbolname, out ElbowElements.family);

                }
                else
                {
                    ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);
                }
            }
            catch (Exception ex)
            {
                throw;

            }

            // The insertion is logged only after a load or reuse that did not throw, whether or
            // not a symbol was found.
            UsageCalculater usage = new UsageCalculater();
            usage.InsertElementLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name, familyname);

            if (ElbowElements.family != null)
                return ElbowElements.family;
            else
                return null;
        }
        /// <summary>
        /// Keeps the zipped family in the product group's Families folder up to date. If a .zip or
        /// .rfa is already there and Helper.ModifiedTimeControl returns 2, both files are deleted,
        /// and errors from those deletes are ignored. If no .zip remains and the family is not in
        /// App.doc, the archive is downloaded and extracted beside it. Any other failure is shown
        /// in a task dialog and not rethrown, so InsertElement still tries to load the file.
        /// </summary>
        private void DownladFile(string filename, string productGroupName)
        {
            try
            {
                string url = $"https://eaebim.example/busbar/structures/families/all_families/{filename}.zip";

                string localpath = "C:\\Users\\" + Busbar_2019_2020_2021.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2019_2020_2021.App.revitversion + "\\VELVEREN Busbar\\" + productGroupName + "\\Families\\";
                if (File.Exists(localpath + filename + ".zip") || File.Exists(localpath + filename + ".rfa"))
                {
                    int updatestatus = Helper.ModifiedTimeControl(url, localpath + filename + ".zip");
                    if (updatestatus.Equals(2))
                    {
                        try
                        {
                            File.Delete(localpath + filename + ".zip");
                        }
                        catch (Exception er) { };
                        try
                        {
                            File.Delete(localpath + filename + ".rfa");
                        }
                        catch (Exception er) { };
                    }
                }
                if (!File.Exists(localpath + filename + ".zip"))
                {
                    if (!Helper.IsFamilyExist(Busbar_2019_2020_2021.App.doc, filename))
                    {
                        WebClient webClient = new WebClient();
                        webClient.DownloadFile(url, localpath + filename + ".zip");
                        webClient.Dispose();
                        ZipFile.ExtractToDirectory(localpath + filename + ".zip", localpath);
                    }
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// The result stays in radians, as RotateElement expects, and is always between 0 and π.
        /// The inputs must not be zero-length, because they are normalized first.
        /// </summary>
        private double CalculateAngleBetweenDirections(XYZ direction1, XYZ direction2)
        {
            // Vektörleri normalize ediyoruz
            XYZ normalizedDirection1 = direction1.Normalize();
            XYZ normalizedDirection2 = direction2.Normalize();

            // Vektörler arasındaki açıyı hesaplıyoruz
            double angleInRadians = normalizedDirection1.AngleTo(normalizedDirection2);

            double angleInDegrees = angleInRadians;

            return angleInDegrees;
        }
        /// <summary>
        /// Returns the unit vector from the first connector to the last and its reverse;
        /// CreateFeeders accepts a match with either one.
        /// </summary>
        private List<XYZ> ElementDirections(FamilyInstance familyInstance)
        {

            List<Connector> connectors = LineProps.ElementConnectors(familyInstance);
            List<XYZ> vectors = new List<XYZ>()
            {
                 Line.CreateBound(connectors.First().Origin,connectors.Last().Origin).Direction,
                 Line.CreateBound(connectors.Last().Origin,connectors.First().Origin).Direction,
                 
            };
            return vectors;
        }
        /// <summary>
        /// Maps the first three command-link results to "1", "2" and "3"; every other result gives
        /// an empty string.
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
        /// Finds the id of the group whose name equals ProductStandarts.Main_Group, then lists
        /// every product in that group whose button_text contains "PlugIn Feeder". If no group
        /// matches, the id stays empty and only products with an empty products_group_id are
        /// listed.
        /// </summary>
        private List<string> GetPlugInFeederNames()
        {
            List<string> nameList = new List<string>();
            string productGroupId = string.Empty;

            foreach (JToken Busbar_PlugIn_ProductGroups in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (Busbar_PlugIn_ProductGroups["product_group_name"].ToString() == ProductStandarts.Main_Group)
                {
                    // The first group with a matching name wins; later groups with the same name
                    // are ignored.
                    productGroupId = productGroupId = Busbar_PlugIn_ProductGroups["id"].ToString();
                    break;
                }
            }


            foreach (JToken Busbar_PlugIn_Products in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                if (Busbar_PlugIn_Products["products_group_id"].ToString() == productGroupId)
                {
                    if (Busbar_PlugIn_Products["button_text"].ToString().Contains("PlugIn Feeder"))
                    {
                        nameList.Add(Busbar_PlugIn_Products["product_name"].ToString());
                    }
                }
            }
            return nameList;
        }
        /// <summary>
        /// Returns the first product in the named group whose button_text is exactly "PlugIn
        /// Feeder" and whose name contains the window count twice joined by "+". For example, a
        /// window count of "3" needs "3+3" in the name. With no match, an empty string is returned.
        /// </summary>
        private string GetPluginFeederName(string windowCount, string productGroupName)
        {
            string productname = string.Empty;
            string productGroupId = string.Empty;
            foreach (JToken Busbar_PlugIn_ProductGroups in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (Busbar_PlugIn_ProductGroups["product_group_name"].ToString() == productGroupName)
                {
                    productGroupId = productGroupId = Busbar_PlugIn_ProductGroups["id"].ToString();
                    break;
                }
            }

            foreach (JToken Busbar_PlugIn_Products in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                if (Busbar_PlugIn_Products["products_group_id"].ToString() == productGroupId)
                {
                    if (Busbar_PlugIn_Products["product_name"].ToString().Contains(windowCount) && Busbar_PlugIn_Products["button_text"].ToString().Equals("PlugIn Feeder") && Busbar_PlugIn_Products["product_name"].ToString().Contains((windowCount + "+" + windowCount)))
                    {

                        productname = Busbar_PlugIn_Products["product_name"].ToString();
                        break;
                    }
                }
            }
            return productname;
        }
        /// <summary>
        /// Keeps a picked element only if it passes all four checks in order. It must be a
        /// FamilyInstance. It must have more than one connector point, with its first and last
        /// points more than 1000 mm apart. Its family name must contain none of the listed part
        /// names. Helper.ElementControl must accept it. A failed check skips the later ones.
        /// </summary>
        private void CanElementsChangable()
        {
            List<Element> tempList = new List<Element>();
            for (int i = 0; i < choosedElements.Count(); i++)
            {
                bool checker = true;

                //Seçili elemenlerin bizim elemanlarımız olup olmadığını kontrol ediliyor.
                if (!choosedElements[i].GetType().Name.Equals("FamilyInstance"))
                {
                    checker = false;

                }

                //Feeder T/Panel için
                if (checker)
                {
                    List<XYZ> pPoints = LineProps.ElementConnectorPoints(choosedElements[i]);

                    if (pPoints.Count > 1)
                    {
                        Line l1 = Line.CreateBound(pPoints.First(), pPoints.Last());

                        if ((l1.Length) > (1000 / UnitType.UnitFactor))
                        //1000mm / internalUnitsFactor dönüşüm işlemi. Örn. Metreyi Feete dönüştürmek
                        //for mm : 1000/(1000/304.8)=1000*304.8/1000=304.8 
                        {
                            checker = true;
                        }
                        else
                        {
                            checker = false;
                        }
                    }
                    else { checker = false; }
                }

                //Busbar/Panel dışındaki elemanlar için
                if (checker)
                {
                    // A plain substring test, so any family whose name contains one of these texts
                    // anywhere is rejected; "Vertical " needs the trailing space to match.
                    string[] s = { "Feeder T", "Panel", "Connection", "Elbow", "Vertical ", "Offset", "Horizontal", "Combined" };
                    for (int j = 0; j < s.Count(); j++)
                    {
                        if (((FamilyInstance)choosedElements[i]).Symbol.FamilyName.Contains(s[j]))
                        {
                            checker = false;
                            break;
                        }
                    }

                }

                if (checker)
                {
                    if (Helper.ElementControl(choosedElements[i]))
                    {
                        checker = true;
                    }
                    else
                    { checker = false; }

                }
                if (checker)
                {
                    tempList.Add(choosedElements[i]);
                }
            }
            choosedElements.Clear();
            // The field now points to the filtered list, so the later steps see only the kept
            // elements.
            choosedElements = tempList;



        }
        /// <summary>
        /// Downloads and inserts every product in the current group whose is_electrical_equipment
        /// field is "1" and whose name does not contain "Bolt", using the "Standard" type.
        /// ProductGroupName is called again for every product row.
        /// </summary>
        private void InsertElectricalEquipmants()
        {
            List<string> productNames = new List<string>();
            foreach (JToken Busbar_PlugIn_Products in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                if (Busbar_PlugIn_Products["is_electrical_equipment"].ToString().Equals("1") && ProductGroupName() == Busbar_PlugIn_Products["products_group_id"].ToString() && !Busbar_PlugIn_Products["product_name"].ToString().Contains("Bolt"))
                {
                    productNames.Add(Busbar_PlugIn_Products["product_name"].ToString());
                }
            }

            for (int i = 0; i < productNames.Count(); i++)
            {
                Helper.DownladFile(productNames[i]);
                Helper.InsertElement(doc, productNames[i], "Standard");
            }
        }


        /// <summary>
        /// Takes a snapshot of each kept element before CreateFeeders deletes it: its product
        /// group, neutral and electrical directions, midpoint, level, connector points, connected
        /// elements and a fixed set of named parameters. The entry is added only when a feeder name
        /// is set; in the exchange path that name is never empty, so every element gets an entry.
        /// </summary>
        private void GetReferenceElementParameters()
        {
            for (int i = 0; i < choosedElements.Count(); i++)
            {
                ExchangeElementProperties exchangeElementProperties = new ExchangeElementProperties
                {
                    productGroupName = LineProps.GetParmeterValue<string>(doc, choosedElements[i], "G_ProductGroup"),
                    refElementNeutralDirection = LineProps.NoutralDirection(choosedElements[i]),
                    refElementElectricalDirection = LineProps.ElectricalDirection(choosedElements[i]),
                    refElementLocation = LineProps.MidPoint(choosedElements[i]),
                    newFeederName = selectedFeederName,
                    newFeederSymbolName = "Standard",
                    connectedElements = LineProps.ConnectedElements(choosedElements[i]),
                    refElementLevel = doc.GetElement(choosedElements[i].LevelId) as Level,
                    refelement = choosedElements[i],
                    refElementConnectorPoints = LineProps.ElementConnectorPoints(choosedElements[i]),
                    refElementParameters = new List<ParameterStructure>()
                {
                    new ParameterStructure(){Name= "LineId",StorageType=StorageType.String, Value=LineProps.GetParmeterValue<string>(doc,choosedElements[i],"LineId")},
                    new ParameterStructure(){Name="EL_NominalCurrentCode",StorageType=StorageType.Integer, Value=LineProps.GetParmeterValue<int>(doc,choosedElements[i],"EL_NominalCurrentCode")},
                    new ParameterStructure(){Name="EL_BusbarMaterial",StorageType=StorageType.Integer, Value=LineProps.GetParmeterValue<int>(doc,choosedElements[i],"EL_BusbarMaterial")},
                    new ParameterStructure(){Name="EL_IPRate",StorageType=StorageType.Integer, Value=LineProps.GetParmeterValue<int>(doc,choosedElements[i],"EL_IPRate")},
                    new ParameterStructure(){Name="EL_NominalCurrent",StorageType=StorageType.Double, Value=LineProps.GetParmeterValue<double>(doc,choosedElements[i],"EL_NominalCurrent")},
                    new ParameterStructure(){Name="EL_BarCount",StorageType=StorageType.Double, Value=LineProps.GetParmeterValue<double>(doc,choosedElements[i],"EL_BarCount")},
                    new ParameterStructure(){Name="Line Name",StorageType=StorageType.String, Value=LineProps.GetParmeterValue<string>(doc,choosedElements[i],"Line Name")},
                    new ParameterStructure(){Name="D_Width",StorageType=StorageType.Double, Value=LineProps.GetParmeterValue<double>(doc,choosedElements[i],"D_Width")},
                    new ParameterStructure(){Name="D_Height",StorageType=StorageType.Double, Value=LineProps.GetParmeterValue<double>(doc,choosedElements[i],"D_Height")},
                    new ParameterStructure(){Name="Position",StorageType=StorageType.String, Value=LineProps.GetParmeterValue<string>(doc,choosedElements[i],"Position")},
                    new ParameterStructure(){Name="Straight",StorageType=StorageType.Integer, Value=LineProps.GetParmeterValue<int>(doc,choosedElements[i],"Straight")},
                    new ParameterStructure(){Name="Special edition A",StorageType=StorageType.Integer,Value=1},
                    new ParameterStructure(){Name="A custom",StorageType=StorageType.Double,Value=LineProps.GetParmeterValue<double>(doc,choosedElements[i],"A custom")},
                    new ParameterStructure(){Name="X2",StorageType=StorageType.Double},
                }
                };

                if (!string.IsNullOrEmpty(exchangeElementProperties.newFeederName))
                {
                    exchangeElementsProperties.Add(exchangeElementProperties);
                }

            }
        }
        /// <summary>
        /// Returns the id of the first product group whose name equals ProductStandarts.Main_Group,
        /// or an empty string when none matches; it reads only the static JSON data and needs no
        /// instance.
        /// </summary>
        internal static string ProductGroupName()
        {
            string productGroupId = string.Empty;
            foreach (JToken Busbar_PlugIn_ProductGroups in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (Busbar_PlugIn_ProductGroups["product_group_name"].ToString() == ProductStandarts.Main_Group)
                {
                    productGroupId = productGroupId = Busbar_PlugIn_ProductGroups["id"].ToString();
                    break;
                }
            }

            return productGroupId;
        }
    }
}
