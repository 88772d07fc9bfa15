/*
 * Splits a busbar line that the user picks in Revit. Each rectangular duct in the line is deleted
 * and replaced by standard feeder instances, and then EndCloserManager and BusbarDirectionManager
 * run on the first instance of the line. Split calls a fixed chain of private steps that share the
 * canProcessContinue flag. Each step does nothing once the flag is cleared, and most failing steps
 * clear it, reset Split.SplitUsingNow, show a dialog and register DuctUpdater and InstanceUpdater
 * again, since InitializeProcess unregistered them. RectangularDuctInformationCollector captures
 * each duct's geometry, size, level and neighbouring directions into a RectangularDuctInformation
 * before the duct is deleted.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using static Busbar_2025.App;
using Busbar_2025.Commands.App;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static Busbar_2025.Commands.ImportantJsons;


namespace Busbar_2025.Commands
{
    /// <summary>
    /// busbarLineElements and systemDuctsOfLine are only ever appended to. Reusing one instance for
    /// a second Split would therefore carry the first line's elements forward.
    /// </summary>
    public class BusbarSplitManager
    {
        Document document;
        UIDocument uidoc;
        UsageCalculater click_calculator = new UsageCalculater();
        /// <summary>
        /// Gate checked by every step of Split. It starts false and only ElementControlProceses can
        /// turn it on, which it does once an element has been picked.
        /// </summary>
        private bool canProcessContinue = false;
        /// <summary>
        /// Stays null when the pick in InitializeProcess is cancelled or fails.
        /// </summary>
        private Element chosedElement = null;
        /// <summary>
        /// Null until GenerateControlParameters builds it. Each entry's Value comes from the first
        /// element of the line that supplies one.
        /// </summary>
        private List<ParameterStructure> controlledParameters = null;
        private List<string> elementStraightParameters = new List<string>();
        /// <summary>
        /// Every element connected to the picked one, ducts included. SplitMethod scans this list
        /// for the ducts to replace.
        /// </summary>
        private List<Element> busbarLineElements = new List<Element>();
        /// <summary>
        /// One entry per deleted rectangular duct, in the order the ducts appear in
        /// busbarLineElements. Each entry drives one STDFeederGenerator.
        /// </summary>
        private List<RectangularDuctInformation> systemDuctsOfLine = new List<RectangularDuctInformation>();

        private FamilySymbol STD_FeederSymbol = null;
        private string STD_FeederName = string.Empty;
        /// <summary>
        /// Non-duct elements of the line, made unique by Id. Its first entry is the anchor passed
        /// to TransitionAngleController, EndCloserManager and BusbarDirectionManager.
        /// </summary>
        List<FamilyInstance> busbarLineInstances = new List<FamilyInstance>();

        /// <summary>
        /// Set only as a side effect of ElementIsRectangularDuct. A line in which no rectangular
        /// duct was seen counts as already split.
        /// </summary>
        private bool lineHasDuct = false;

        public BusbarSplitManager(Document document, UIDocument uIDocument)
        {
            this.document = document;
            this.uidoc = uIDocument;
        }

        public void Split()
        {
            // The order matters because later steps read fields that earlier ones fill. For
            // example, DoesLineHasNotSplittedProduct relies on lineHasDuct, which is set while
            // GenerateControlParameters walks the line.
            InitializeProcess();
            ElementControlProceses();
            MainProductGroupControl();
            GenerateControlParameters();
            DoesLineHasNotSplittedProduct();
            LineParameterValuesContol();
            SplitMethod();
            ParameterControl();

            // End closers are created only when every step, including ParameterControl, left the
            // flag set. DirectionCorrectionProcess applies the same check itself.
            if (canProcessContinue)
            {
                EndCloserManager endCloserManager = new EndCloserManager(document, uidoc, busbarLineInstances.FirstOrDefault());
                endCloserManager.Create();
            }

            DirectionCorrectionProcess();
        }

        private void InitializeProcess()
        {
            // Raised for the whole run; the failure branches reset it to false.
            App.UI.Split.SplitUsingNow = true;
            ProductStandarts.Main_Group = Helper.GetSelectedProductName();
            ImportantJsons.GetInformations();
            // While the updaters are unregistered they do not react to the ducts deleted and the
            // feeders created below. They are registered again by the failure branches and by the
            // end of SplitMethod.
            DuctUpdater.Unregister();
            InstanceUpdater.Unregister();

            // PickObject throws OperationCanceledException when the user presses Esc. The empty
            // catch turns that, and any other failure, into chosedElement staying null.
            try
            {
                chosedElement = document.GetElement(
                        uidoc.Selection.PickObject(ObjectType.Element));
            }
            catch
            {

            }

        }

        private void ElementControlProceses()
        {
            if (chosedElement != null)
            {
                canProcessContinue = true;
            }
            else
            {
                // Nothing else will run, so the updaters are registered again here. No dialog is
                // shown for a cancelled pick.
                canProcessContinue = false;
                DuctUpdater.Register();
                InstanceUpdater.Register();
            }

            if (canProcessContinue)
            {
                if (Helper.ElementControl(chosedElement))
                {
                    canProcessContinue = true;
                }
                else
                {
                    App.UI.Split.SplitUsingNow = false;
                    canProcessContinue = false;
                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
            }

            // The click is logged whether or not the checks above passed, including after a
            // cancelled pick. Newlines in the button caption are replaced by spaces.
            click_calculator.ClickLog_R2(user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
        }

        private void MainProductGroupControl()
        {
            if (canProcessContinue)
            {
                // Stops the run when LineProps.MainProductMatch reports that the picked line does
                // not match the currently selected main product group.
                if (!LineProps.MainProductMatch(document, chosedElement))
                {
                    App.UI.Split.SplitUsingNow = false;
                    canProcessContinue = false;
                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Please select the correct Main Product and then split the Busbar line !"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                else
                {
                    canProcessContinue = true;
                }
            }
        }

        private void GenerateControlParameters()
        {
            if (canProcessContinue)
            {
                // Each entry starts with a null Value. Its StorageType chooses which generic
                // GetParmeterValue call reads it.
                controlledParameters = new List<ParameterStructure>{
                    new ParameterStructure{
                        Name = "LineId",
                        StorageType = StorageType.String
                    },
                    new ParameterStructure{
                        Name = "EL_NominalCurrentCode",
                        StorageType = StorageType.Integer
                    },
                    new ParameterStructure{
                        Name = "EL_BusbarMaterial",
                        StorageType = StorageType.Integer
                    },
                    new ParameterStructure{
                        Name = "EL_IPRate",
                        StorageType = StorageType.Integer
                    },
                    new ParameterStructure{
                        Name = "EL_NominalCurrent",
                        StorageType = StorageType.Double
                    },
                    new ParameterStructure{
                        Name = "EL_BarCount",
                        StorageType = StorageType.Double
                    },
                    new ParameterStructure{
                        Name = "Line Name",
                        StorageType = StorageType.String
                    },
                };

                // The transaction wraps the Regenerate, so connected elements are read from a
                // regenerated model. It is committed below whether or not a transition was found.
                Transaction tr = new Transaction(document, "Check Parameters");
                tr.Start();
                document.Regenerate();

                bool hasTransitionAngle = false;

                List<Element> controlledElements = LineProps.GetAllConnectedElements(chosedElement);

                foreach (var item in controlledElements)
                {
                    // A family whose name contains "Transition" stops the walk at once. Elements
                    // after it are not added to any list, and the run is cancelled after the loop.
                    if (item.GetType().Name == "FamilyInstance")
                    {
                        var fi = item as FamilyInstance;
                        if (fi.Symbol.FamilyName.Contains("Transition"))
                        {
                            hasTransitionAngle = true;
                            break;
                        }
                    }

                    foreach (var parameter in controlledParameters)
                    {
                        // Only parameters that are still empty are read. The first element that
                        // yields a value therefore fixes it for the whole line: if the first
                        // element has no EL_IPRate but the second does, the second's value is
                        // kept.
                        if (parameter.Value == null)
                        {
                            Type t = GetTypeByStorageType(parameter.StorageType);

                            if (t == typeof(double))
                            {
                                parameter.Value = LineProps.GetParmeterValue<double>(document, item, parameter.Name);
                            }
                            else if (t == typeof(int))
                            {
                                parameter.Value = LineProps.GetParmeterValue<int>(document, item, parameter.Name);
                            }
                            else if (t == typeof(string))
                            {
                                parameter.Value = LineProps.GetParmeterValue<string>(document, item, parameter.Name);  
                            }
                            else
                            {
                                // GetTypeByStorageType maps ElementId, but there is no branch for
                                // it here, so it would reach this message. None of the seven
                                // control parameters uses it.
                                MessageBox.Show("Unsupported type.");
                            }
                            

                            try
                            {
                                // Falls back to the display string. A parameter still empty after
                                // that receives "Line" plus the incremented shared count; for
                                // example, count 2 becomes 3 and the value becomes "Line3".
                                // LineParameterValuesContol then no longer treats it as empty.
                                if (parameter.Value == null)
                                {
                                    parameter.Value = item.LookupParameter(parameter.Name)?.AsValueString();
                                    if (string.IsNullOrEmpty(parameter.Value?.ToString()))
                                    {
                                        count++;
                                        parameter.Value = "Line" + count;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Issue : " + parameter.Name + Environment.NewLine + ex.ToString());
                            }
                        }
                    }

                    // Covers a Line Name whose value is non-null but empty text, which the null
                    // check above lets through.
                    var lineNameParam = controlledParameters.FirstOrDefault(p => p.Name == "Line Name");
                    if (lineNameParam != null)
                    {
                        if (string.IsNullOrEmpty(lineNameParam.Value?.ToString()))
                        {
                            count++;
                            lineNameParam.Value = "Line" + count;
                        }
                    }

                    // Besides filtering, this call sets lineHasDuct when the element is a
                    // rectangular duct.
                    if (!ElementIsRectangularDuct(item))
                    {
                        busbarLineInstances.Add(item as FamilyInstance);
                    }
                    busbarLineElements.Add(item);

                    // Burada "straight" parametresi değerini listeye aktarıyorum.
                    if (item.GetParameters("Straight").Any(param => !string.IsNullOrEmpty(param.AsValueString())))
                    {
                        string parameter = item.LookupParameter("Straight").AsInteger().ToString();
                        elementStraightParameters.Add(parameter);
                    }
                }

                if (hasTransitionAngle)
                {
                    App.UI.Split.SplitUsingNow = false;
                    canProcessContinue = false;
                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("The Transition Angle product is located within the busbar line." + Environment.NewLine
                        + "Please check the parameters of the element connected to this product!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                else
                {
                    // Keeps the first instance for each ElementId; for example, ids 5, 7, 5 become
                    // 5, 7. Later steps therefore handle each instance once, and FirstOrDefault
                    // remains the first element collected.
                    busbarLineInstances = busbarLineInstances.GroupBy(fi => fi.Id).Select(group => group.First()).ToList();

                }
                
                tr.Commit();
            }
        }

        /// <summary>
        /// StorageType.None throws ArgumentException. The seven control parameters use only Double,
        /// Integer and String.
        /// </summary>
        private Type GetTypeByStorageType(StorageType storageType)
        {
            if (storageType == StorageType.Double)
            {
                return typeof(double);
            }
            else if (storageType == StorageType.Integer)
            {
                return typeof(int);
            }
            else if (storageType == StorageType.String)
            {
                return typeof(string);
            }
            else if (storageType == StorageType.ElementId)
            {
                return typeof(ElementId);
            }
            else
            {
                throw new ArgumentException("Unsupported StorageType.");
            }
        }

        private void DoesLineHasNotSplittedProduct()
        {
            if (canProcessContinue)
            {
                // A rectangular duct left in the line means the line has not been split yet. When
                // GenerateControlParameters found none, the line is treated as already split.
                if (lineHasDuct)
                {
                    canProcessContinue = true;
                }
                else
                {
                    canProcessContinue = false;
                    App.UI.Split.SplitUsingNow = false;
                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("This line has already splitted!\nPlease select not splitted line!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
            }
        }

        private void LineParameterValuesContol()
        {
            if (canProcessContinue)
            {
                // The first parameter with a null or empty value, in list order starting with
                // LineId, stops the run and is named in the message.
                var param = controlledParameters.FirstOrDefault(x => x.Value == null || String.IsNullOrEmpty(x.Value.ToString()));

                if (param != null)
                {
                    canProcessContinue = false;
                    App.UI.Split.SplitUsingNow = false;

                    string paramName = param.Name;

                    string message = $"The following parameter is empty: {paramName}. Please check it first!";

                    // The same text is shown twice, first in a message box and then in the task
                    // dialog.
                    MessageBox.Show(message, "Information");

                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        message,
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                else
                {
                    canProcessContinue = true; ;
                }
            }
        }

        private void DirectionCorrectionProcess()
        {
            if (canProcessContinue)
            {
                // Runs last, after the end closers, in Split_Method mode on the first line
                // instance.
                BusbarDirectionManager busbarDirectionManager = new BusbarDirectionManager(
                    this.document,
                    this.uidoc,
                    DirectionModifyWorkingFor.Split_Method,
                    busbarLineInstances.FirstOrDefault());

                busbarDirectionManager.ChangeDirection();
            }
        }

        private void Get_STD_FeederName()
        {
            // Only an active group (status "1") whose name equals ProductStandarts.Main_Group is
            // used, and the loop stops at the first such group.
            foreach (JToken item2 in busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item2["product_group_name"].ToString().Equals(ProductStandarts.Main_Group) && item2["status"].ToString().Equals("1"))
                {
                    // The comparison std_id > 0 is false for a null int?, so a missing std_id
                    // reaches the else branch just as 0 does.
                    int? std_id = item2.Value<int?>("std_id");
                    if (std_id > 0)
                    {
                        // Takes the name of the product whose id equals std_id, or null when none
                        // matches. If no group matched at all, STD_FeederName keeps its empty
                        // initial value. SplitMethod treats null and empty alike as failure.
                        string stdProductName = busbar_products["Busbar_PlugIn_Products"].FirstOrDefault(x => x.Value<int>("id") == std_id)?.Value<string>("product_name");
                        STD_FeederName = stdProductName;
                        break;
                    }
                    else
                    {
                        MessageBox.Show("ISSUE: " + ProductStandarts.Main_Group + " grubunun veritabanında 'std_id' değeri boş veya 0!");
                        STD_FeederName = null;
                        break;
                    }
                }
            }
        }

        private bool ElementIsRectangularDuct(Element element)
        {
            // Sets lineHasDuct whenever a rectangular duct is seen. Calling it again in
            // SplitMethod leaves the flag true and does not change it.
            if (element is Duct duct)
            {
                if (duct.DuctType.Shape == ConnectorProfileType.Rectangular)
                {
                    lineHasDuct = true;
                    return true;
                }
            }

            return false;
        }

        private void SplitMethod()
        {
            if (canProcessContinue)
            {
                if (busbarLineElements != null)
                {
                    Get_STD_FeederName();

                    if (String.IsNullOrEmpty(STD_FeederName))
                    {
                        canProcessContinue = false;
                        App.UI.Split.SplitUsingNow = false;

                        LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Cant found feeder name!\nProcess canceled."),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                    }
                    else
                    {
                        Transaction t = new Transaction(document, "Split Method");
                        t.Start();

                        // Makes sure the feeder's "Standard" type is in the document before its
                        // symbol is fetched.
                        Helper.InsertElement(document, STD_FeederName, "Standard");
                        STD_FeederSymbol = Helper.GetSymbol(document, STD_FeederName, "Standard");

                        for (int i = 0; i < busbarLineElements.Count(); i++)
                        {
                            // The information is collected before each delete because the
                            // collector reads the duct's connectors, its neighbour and its
                            // parameters, which are gone once the duct is deleted.
                            if (ElementIsRectangularDuct(busbarLineElements[i]))
                            {
                                RectangularDuctInformationCollector collector = new RectangularDuctInformationCollector(document, busbarLineElements[i]);
                                systemDuctsOfLine.Add(collector.GetInformationOfDuct());
                                document.Delete(busbarLineElements[i].Id);
                            }
                        }

                        // Regenerates after the deletions so the generators work on a model
                        // without the ducts.
                        document.Regenerate();

                        // One generator is created per removed duct, in collection order.
                        // ConnectInstances is called only on the last generator, after every
                        // feeder has been generated.
                        for (int i = 0; i < systemDuctsOfLine.Count(); i++)
                        {
                            STDFeederGenerator generator = new STDFeederGenerator(document, STD_FeederSymbol, systemDuctsOfLine[i], controlledParameters, busbarLineInstances);
                            generator.Generate();
                            if (i.Equals(systemDuctsOfLine.Count() - 1))
                            {
                                generator.ConnectInstances();
                            }

                        }

                        // Transition Angle ürünü kontrolü
                        TransitionAngleController transitionAngleController = new TransitionAngleController(
                            document,
                            uidoc,
                            busbarLineInstances.FirstOrDefault(),
                            true);

                        // Transitions in the line are removed inside the same open transaction.
                        transitionAngleController.RemoveTransitions();

                        document.Regenerate();
                        // The updaters are registered again before the commit, which restores them
                        // on the success path.
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                        t.Commit();
                    }
                }
                else
                {
                    canProcessContinue = false;
                    App.UI.Split.SplitUsingNow = false;
                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("There isnt any element inside line!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
            }
        }

        private void ParameterControl()
        {
            if (canProcessContinue)
            {
                List<Element> targetElements = null;

                try
                {
                    // Only the first non-null instance is passed to GetUnicInstancesOfLine, and
                    // every element it returns is checked by a ParameterController. If all entries
                    // are null, targetElements stays null, and the foreach throws into the catch.
                    for (int i = 0; i < busbarLineInstances.Count(); i++)
                    {
                        if (busbarLineInstances[i] != null)
                        {
                            targetElements = LineProps.GetUnicInstancesOfLine(busbarLineInstances[i]);
                            break;
                        }
                    }

                    foreach (var item in targetElements)
                    {
                        ParameterController controller = new ParameterController(item as FamilyInstance, document);
                        controller.ControlParameters();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the run with its full text shown. Clearing the flag skips
                    // EndCloserManager and DirectionCorrectionProcess. The updaters were already
                    // registered again by SplitMethod.
                    LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        ex.ToString(),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    canProcessContinue = false;
                }
            }
        }
    }

    /// <summary>
    /// Reads one duct's data. GetInformationOfDuct must be called while the duct still exists in
    /// the document.
    /// </summary>
    public class RectangularDuctInformationCollector
    {
        Document doc;
        Element systemDuct;
        string systemDuctName;
        List<Connector> connectors;

        public RectangularDuctInformationCollector(Document doc, Element systemDuct)
        {
            this.doc = doc;
            this.systemDuct = systemDuct;
        }

        public RectangularDuctInformation GetInformationOfDuct()
        {
            // The name and connectors are loaded first because the lines below read the
            // systemDuctName and connectors fields.
            GetNameOfSystemDuct();
            GetConnectorsOfDuct();

            var informationBag = new RectangularDuctInformation();

            if (!string.IsNullOrEmpty(systemDuctName))
            {
                informationBag.Name = systemDuctName;
            }

            informationBag.Id = systemDuct.Id;
            // The first connector's origin is taken as the start and the second's as the end, so
            // the duct needs at least two connectors. Direction then points from connector 0 to
            // connector 1.
            informationBag.StartPoint = connectors[0].Origin;
            informationBag.EndPoint = connectors[1].Origin;
            informationBag.Direction = DirectionOfDuct(informationBag.StartPoint,informationBag.EndPoint);
            informationBag.Level = GetRefElementsLevel();
            FindClosestDirections(informationBag);
            GetDimensionProperties(informationBag);

            return informationBag;
        }

        private void GetDimensionProperties(RectangularDuctInformation ductInformation)
        {
            ductInformation.Height = LineProps.GetParmeterValue<double>(doc, systemDuct, CommonParameters.Height);
            ductInformation.Width = LineProps.GetParmeterValue<double>(doc, systemDuct, CommonParameters.Width);
        }

        private void GetNameOfSystemDuct()
        {
            systemDuctName = systemDuct.Name;
        }

        private void GetConnectorsOfDuct()
        {
            connectors = LineProps.ElementConnectors(systemDuct);
        }

        private XYZ DirectionOfDuct(XYZ startPoint, XYZ endPoint)
        {
            // Unit vector from start to end; for example, start (0,0,0) and end (10,0,0) give
            // (1,0,0).
            XYZ direction = (endPoint - startPoint).Normalize();
            return direction;
        }

        private void FindClosestDirections(RectangularDuctInformation ductInformation)
        {
            
            // Uses only the first element connected to the duct. The loops then find the duct
            // connector joined to one of that neighbour's connectors.
            var dir = LineProps.ConnectedElements(systemDuct).FirstOrDefault();
            var connectors = LineProps.ElementConnectors(dir);
            var connectors2 = LineProps.ElementConnectors(systemDuct);

            Connector ductConnector = null;

            for (var i = 0; i < connectors2.Count(); i++)
            {
                for (var j = 0; j < connectors.Count(); j++)
                {
                    if(connectors2[i].IsConnectedTo(connectors[j]))
                    {
                        ductConnector = connectors2[i];
                        break;
                    }
                }

                // Ends the outer loop as soon as the inner loop has found a joined connector.
                if(ductConnector != null)
                {
                    break;
                }
            }


            // The neighbour's direction data is read, and the entries whose connector origin
            // coincides with the duct connector, within Revit's tolerance, are kept.
            BusbarInformationCollector bic = 
                new BusbarInformationCollector(doc, dir);

            BusbarElementInformationColletion dircol = bic.ElementDirectionInformations();

            // If nothing matches, the field keeps the zero-vector default from
            // RectangularDuctInformation.
            foreach (var item in dircol.ElectricalDirections)
            {
                if (item.Connector.Origin.IsAlmostEqualTo(ductConnector.Origin))
                {
                    ductInformation.closestElectricalDirection = item.Direction;
                    break;
                }
            }

            foreach (var item in dircol.NeutralDirections)
            {
                if(item.Connector.Origin.IsAlmostEqualTo(ductConnector.Origin))
                {
                    ductInformation.closestNeutralDirection = item.Direction;
                    break;
                }
            }
        }

        private Level GetRefElementsLevel()
        {
            Level refLevel = null;

            try
            {
                // The level is found by the display name of the reference level parameter, and the
                // first level with exactly that name wins. Any exception, such as a missing
                // parameter, gives null, and so does an empty or unmatched name.
                Parameter refLevelParameter = systemDuct.LookupParameter(CommonParameters.RefLevel);

                var levelName = refLevelParameter.AsValueString();

                List<Level> levels = new FilteredElementCollector(doc)
                .OfClass(typeof(Level))
                .Cast<Level>()
                .ToList();

                if (!String.IsNullOrEmpty(refLevelParameter.AsValueString()))
                {
                    foreach (Level l in levels)
                    {
                        if (l.Name.Equals(levelName))
                        {
                            refLevel = l;
                            break;
                        }
                    }
                }
            }
            catch
            {
                refLevel = null;
            }

            return refLevel;
        }
    }

    /// <summary>
    /// Value bag passed to STDFeederGenerator. Until they are filled, the XYZ fields are zero
    /// vectors, Name is empty and Level is null.
    /// </summary>
    public class RectangularDuctInformation
    {
        public string Name = string.Empty;
        public Level Level;
        public double Width;
        public double Height;
        public ElementId Id;
        public XYZ StartPoint = new XYZ();
        public XYZ EndPoint = new XYZ();
        public XYZ Direction = new XYZ();
        public XYZ closestNeutralDirection = new XYZ();
        public XYZ closestElectricalDirection = new XYZ();
    }

    public class JoinInformationBag
    {
        public Element NewDuct { get; set; }
        public BusbarDirectionInfoBag FirstElement { get; set; }
        public BusbarDirectionInfoBag LastElement { get; set; }
        public List<BusbarDirectionInfoBag> PartElements { get; set; }
        public List<XYZ> EndPointOfNewDuct { get; set; }
    }
}
