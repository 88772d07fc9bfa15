/*
 * Splits a busbar line picked by the user, replacing each rectangular duct in the line with
 * standard feeder instances. Split runs a fixed chain of steps that share the canProcessContinue
 * flag: each step does nothing once an earlier step has cleared it. Most failing steps show a
 * message, clear Split.SplitUsingNow, and register DuctUpdater and InstanceUpdater again, since
 * InitializeProcess unregistered them. GenerateControlParameters collects the line's parameter
 * values, its element and instance lists and the lineHasDuct flag, which the later checks and
 * SplitMethod depend on. After the split, parameter control, end closers and direction correction
 * run on the resulting line.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.Commands.App.UI;
using Busbar_2019_2020_2021.UserForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Line = Autodesk.Revit.DB.Line;

namespace Busbar_2019_2020_2021.Commands
{
    public class BusbarSplitManager
    {
        Document document;
        UIDocument uidoc;
        UsageCalculater click_calculator = new UsageCalculater();
        /// <summary>
        /// Set by the early steps and read by every later one; once it is false, the remaining
        /// steps return without acting.
        /// </summary>
        bool canProcessContinue = false;
        Element chosedElement = null;
        /// <summary>
        /// Each entry's Value is taken from the first element of the line that yields one.
        /// </summary>
        List<ParameterStructure> controlledParameters = null;
        List<string> elementStraightParameters = new List<string>();
        List<Element> busbarLineElements = new List<Element>();
        FamilySymbol STD_FeederSymbol = null;
        string STD_FeederName = null;
        List<RectangularDuctInformation> systemDuctsOfLine = new List<RectangularDuctInformation>();
        /// <summary>
        /// Holds every non-duct element through an "as" cast, so elements that are not family
        /// instances are stored as null entries.
        /// </summary>
        List<FamilyInstance> busbarLineInstances = new List<FamilyInstance>();
        /// <summary>
        /// Set only as a side effect of ElementIsRectangularDuct.
        /// </summary>
        bool lineHasDuct = false;

        public BusbarSplitManager(Document document, UIDocument uIDocument)
        {
            this.document = document;
            this.uidoc = uIDocument;
        }

        /// <summary>
        /// The order matters: GenerateControlParameters fills the lists and sets lineHasDuct before
        /// DoesLineHasNotSplittedProduct and SplitMethod read them. The end closers are created
        /// only when every earlier step succeeded.
        /// </summary>
        public void Split()
        {
            InitializeProcess();
            ElementControlProceses();
            MainProductGroupControl();
            GenerateControlParameters();
            DoesLineHasNotSplittedProduct();
            LineParameterValuesContol();
            SplitMethod();
            ParameterControl();

            if (canProcessContinue)
            {
                EndCloserManager ecm = new EndCloserManager(document, uidoc , busbarLineInstances.FirstOrDefault());
                ecm.Create();
            }

            DirectionCorrectionProcess();
        }

        /// <summary>
        /// PickObject throws when the user cancels the pick; the empty catch leaves chosedElement
        /// null, which the next step treats as a stop. The updaters stay unregistered until a
        /// failing step or the end of SplitMethod registers them again.
        /// </summary>
        private void InitializeProcess()
        {
            Commands.App.UI.Split.SplitUsingNow = true;
            ProductStandarts.Main_Group = Helper.GetSelectedProductName();
            ImportantJsons.GetInformations();
            DuctUpdater.Unregister();
            InstanceUpdater.Unregister();

            try
            {
                chosedElement = document.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            }
            catch
            { }
        }

        /// <summary>
        /// A null selection stops the process and re-registers the updaters; a selected element
        /// must also pass Helper.ElementControl.
        /// </summary>
        private void ElementControlProceses()
        {
            if (chosedElement != null)
            {
                canProcessContinue = true;
            }else
            {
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
                    Commands.App.UI.Split.SplitUsingNow = false;
                    canProcessContinue = false;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
            }

            // The click is logged whether or not the checks above passed.
            click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email,
                InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                ProductStandarts.Main_Group,
                ActiveProject.Id,
                PlugIn_Info.Panel_Name);
        }

        private void MainProductGroupControl()
        {
            // Checks that the picked element belongs to the main product group currently selected.
            if (canProcessContinue)
            {
                if (!LineProps.MainProductMatch(document, chosedElement))
                {
                    Commands.App.UI.Split.SplitUsingNow = false;
                    canProcessContinue = false;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please select the correct Main Product and then split the Busbar line !"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                else
                {
                    canProcessContinue = true;
                }
            }
        }

        /// <summary>
        /// Walks every element connected to the picked one inside a transaction that only
        /// regenerates. For each element it fills any still-empty controlled parameter, records it
        /// in the element and instance lists, and collects Straight values. A family whose name
        /// contains "Transition" stops the walk and cancels the process.
        /// </summary>
        private void GenerateControlParameters()
        {
            if (canProcessContinue)
            {
                controlledParameters = new List<ParameterStructure>()
                {
                    new ParameterStructure{Name = "LineId", StorageType = StorageType.String},
                    new ParameterStructure{Name = "EL_NominalCurrentCode", StorageType = StorageType.Integer},
                    new ParameterStructure{Name = "EL_BusbarMaterial", StorageType = StorageType.Integer},
                    new ParameterStructure{Name = "EL_IPRate", StorageType = StorageType.Integer},
                    new ParameterStructure{Name = "EL_NominalCurrent", StorageType = StorageType.Double},
                    new ParameterStructure{Name = "EL_BarCount", StorageType = StorageType.Double},
                    new ParameterStructure{Name = "Line Name", StorageType = StorageType.String}
                };

                Transaction transaction = new Transaction(document, "Check Parameters");
                transaction.Start();
                document.Regenerate();
                bool isTransition = false;
                List<Element> controlElements = LineProps.GetAllConnectedElements(chosedElement);
                foreach (var element in controlElements)
                {
                    // Compares the exact runtime type name, so subclasses of FamilyInstance are
                    // not matched here.
                    if (element.GetType().Name == "FamilyInstance")
                    {
                        FamilyInstance familyInstance = element as FamilyInstance;
                        if (familyInstance.Symbol.FamilyName.Contains("Transition"))
                        {
                            isTransition = true;
                            // Leaves the remaining elements uncollected; this does not matter,
                            // because the transition path below stops the process.
                            break;
                        }
                    }
                    foreach (var parameter in controlledParameters)
                    {
                        if(parameter.Value == null)
                        {
                            // GetTypeByStorageType throws for storage types it does not map, and
                            // this call is outside the try below, so such an exception leaves
                            // Split.
                            Type type = GetTypeByStorageType(parameter.StorageType);
                            if (type == typeof(double))
                            {
                                parameter.Value = LineProps.GetParmeterValue<double>(document, element, parameter.Name);
                            }
                            else if (type == typeof(int))
                            {
                                parameter.Value = LineProps.GetParmeterValue<int>(document, element, parameter.Name);
                            }
                            else if (type == typeof(string))
                            {
                                parameter.Value = LineProps.GetParmeterValue<string>(document, element, parameter.Name);
                            }
                            else
                            {
                                MessageBox.Show("Unsupported type.");
                            }

                            try
                            {
                                if(parameter.Value == null)
                                {
                                    // When the typed read gives null, the display string is tried.
                                    // If that is empty too, a generated name is assigned to
                                    // whichever parameter is being processed: with a count of 4,
                                    // the value becomes "Line5".
                                    parameter.Value = element.LookupParameter(parameter.Name)?.AsValueString();
                                    if (string.IsNullOrEmpty(parameter.Value?.ToString()))
                                    {
                                        Busbar_2019_2020_2021.App.count++;
                                        parameter.Value = "Line" + Busbar_2019_2020_2021.App.count.ToString();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Issue : " + parameter.Name + Environment.NewLine + ex.ToString());
                            }
                        }
                    }

                    // Makes sure Line Name has a value after each element, even when no element
                    // carries one.
                    var lineNameParam = controlledParameters.FirstOrDefault(p => p.Name == "Line Name");
                    if (lineNameParam != null && string.IsNullOrEmpty(lineNameParam.Value?.ToString()))
                    {
                        Busbar_2019_2020_2021.App.count++;
                        lineNameParam.Value = "Line" + Busbar_2019_2020_2021.App.count.ToString();
                    }

                    // ElementIsRectangularDuct also sets lineHasDuct as a side effect.
                    if (!ElementIsRectangularDuct(element))
                    {
                        busbarLineInstances.Add(element as FamilyInstance);
                    }
                    busbarLineElements.Add(element);

                    // A Straight value is collected only when some parameter named Straight has a
                    // non-empty display value.
                    bool isContain = element.GetParameters("Straight").Any(param => !string.IsNullOrEmpty(param.AsValueString()));
                    if (isContain)
                    {
                        string parameterValue = element.LookupParameter("Straight").AsInteger().ToString();
                        elementStraightParameters.Add(parameterValue);
                    }
                }

                if (isTransition)
                {
                    Commands.App.UI.Split.SplitUsingNow = false;
                    canProcessContinue = false;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("The Transition Angle product is located within the busbar line." + System.Environment.NewLine +
                        "Please check the parameters of the element connected to this product!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }else
                {
                    // Keeps the first instance for each element id, so each instance appears once
                    // in the list.
                    busbarLineInstances = busbarLineInstances
                        .GroupBy(fi => fi.Id)
                        .Select(group => group.First())
                        .ToList();
                }

                // Commits even when a transition was found; this transaction only regenerated the
                // document.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Maps a Revit StorageType to the matching CLR type and throws ArgumentException for any
        /// other storage type.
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

        /// <summary>
        /// A line with no rectangular duct left is treated as already split.
        /// </summary>
        private void DoesLineHasNotSplittedProduct()
        {
            if (canProcessContinue)
            {
                if (lineHasDuct)
                {
                    canProcessContinue = true;
                }
                else
                {
                    canProcessContinue = false;
                    Commands.App.UI.Split.SplitUsingNow = false;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("This line has already splitted!\nPlease select not splitted line!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
            }
        }

        /// <summary>
        /// Stops at the first controlled parameter whose value is null or an empty string, and
        /// reports it in both a message box and a task dialog.
        /// </summary>
        private void LineParameterValuesContol()
        {
            if (canProcessContinue)
            {
                var problem = controlledParameters
                                .FirstOrDefault(x => (x.Value == null || string.IsNullOrEmpty(x.Value.ToString())));
                if (problem != null)
                {
                    canProcessContinue = false;
                    Commands.App.UI.Split.SplitUsingNow = false;
                    string issueName = problem.Name;

                    string message = "The following parameter is empty: " + issueName + ". Please check it first!";
                    MessageBox.Show(message, "Information");
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                else
                {
                    canProcessContinue = true;
                }
            }
        }

        /// <summary>
        /// Runs only when every earlier step succeeded, starting from the first collected instance.
        /// </summary>
        private void DirectionCorrectionProcess()
        {
            if (canProcessContinue)
            {
                BusbarDirectionManager directionManager = new BusbarDirectionManager(document, uidoc, DirectionModifyWorkingFor.Split_Method, busbarLineInstances.FirstOrDefault());
                directionManager.ChangeDirection();
            }
        }

        /// <summary>
        /// Scans the product groups for entries whose name equals Main_Group. A matching entry with
        /// a status other than "1" is passed over and the search continues. The first matching
        /// entry with status "1" ends the search. A missing or zero std_id clears the name, and an
        /// id with no matching product also yields null. If no group qualifies, STD_FeederName
        /// keeps its previous value.
        /// </summary>
        private void Get_STD_FeederName()
        {
            //Control Business Logic
            foreach (JToken product_group in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (product_group["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
                {
                    if (product_group["status"].ToString().Equals("1"))
                    {
                        int std_id = product_group.Value<int?>("std_id") ?? 0;

                        if (std_id > 0)
                        {
                            var product = ImportantJsons.busbar_products["Busbar_PlugIn_Products"]
                                .FirstOrDefault(x => x.Value<int>("id") == std_id);

                            string product_name = product?.Value<string>("product_name");

                            STD_FeederName = product_name;
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("ISSUE: " + ProductStandarts.Main_Group + " grubunun veritabanında 'std_id' değeri boş veya 0!");
                            STD_FeederName = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets lineHasDuct as a side effect, so this call also feeds
        /// DoesLineHasNotSplittedProduct.
        /// </summary>
        private bool ElementIsRectangularDuct(Element element)
        {
            if (element is Duct && ((Duct)element).DuctType.Shape == ConnectorProfileType.Rectangular)
            {
                lineHasDuct = true;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Loads the standard feeder family into the document, then records each rectangular duct's
        /// information and deletes the duct. One feeder is generated for each recorded duct, and
        /// the feeders are connected after the last one. Transitions are then removed starting from
        /// the first instance, and the updaters are registered again before the single transaction
        /// commits.
        /// </summary>
        private void SplitMethod()
        {
            if (canProcessContinue)
            {
                if (busbarLineElements != null)
                {
                    Get_STD_FeederName();
                    if (string.IsNullOrEmpty(STD_FeederName))
                    {
                        canProcessContinue = false;
                        Commands.App.UI.Split.SplitUsingNow = false;
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Cant found feeder name!\nProcess canceled."), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                    }
                    else
                    {
                        //A Single Feeder Process is Generating for a Single Rectangular Duct
                        Transaction transaction = new Transaction(document, "Split Method");
                        transaction.Start();

                        Helper.InsertElement(document, STD_FeederName, "Standard");
                        STD_FeederSymbol = Helper.GetSymbol(document, STD_FeederName, "Standard");

                        for (int i = 0; i < busbarLineElements.Count(); i++)
                        {
                            if (ElementIsRectangularDuct(busbarLineElements[i]))
                            {
                                RectangularDuctInformationCollector rdic =
                                    new RectangularDuctInformationCollector(document, busbarLineElements[i]);

                                // The duct's information is captured before Delete, because the
                                // element no longer exists afterwards.
                                systemDuctsOfLine.Add(rdic.GetInformationOfDuct());
                                document.Delete(busbarLineElements[i].Id);
                            }
                        }

                        document.Regenerate();
                        for (int i = 0; i < systemDuctsOfLine.Count(); i++)
                        {
                            STDFeederGenerator sTDFeederGenerator =
                                new STDFeederGenerator(document, STD_FeederSymbol, systemDuctsOfLine[i],
                                controlledParameters, busbarLineInstances);

                            sTDFeederGenerator.Generate();

                            // Connection runs once, after the last feeder: with three ducts, it
                            // happens when i is 2.
                            if (i.Equals(systemDuctsOfLine.Count() - 1))
                            {
                                sTDFeederGenerator.ConnectInstances();
                            }
                        }

                        TransitionAngleController transitionAngleController = new TransitionAngleController(document, uidoc, busbarLineInstances.FirstOrDefault(), true);
                        transitionAngleController.RemoveTransitions();
                        document.Regenerate();
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                        transaction.Commit();
                    }
                }
                else
                {
                    canProcessContinue = false;
                    Commands.App.UI.Split.SplitUsingNow = false;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("There isnt any element inside line!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
            }
        }

        /// <summary>
        /// Gets the line's unique instances from the first non-null collected instance and runs
        /// ParameterController on each of them. Any exception is shown in a dialog and clears
        /// canProcessContinue, which also skips the end closers and direction correction.
        /// </summary>
        private void ParameterControl()
        {
            if (canProcessContinue)
            {
                List<Element> unicInstances = null;
                try
                {
                    for (int i = 0; i < busbarLineInstances.Count(); i++)
                    {
                        if (busbarLineInstances[i] != null)
                        {
                            unicInstances = LineProps.GetUnicInstancesOfLine(busbarLineInstances[i]);
                            break;
                        }
                    }

                    foreach (FamilyInstance item in unicInstances)
                    {
                        ParameterController parameterController = new ParameterController(item, document);
                        parameterController.ControlParameters();
                    }
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    canProcessContinue = false;
                }
            }
        }
    }
}
