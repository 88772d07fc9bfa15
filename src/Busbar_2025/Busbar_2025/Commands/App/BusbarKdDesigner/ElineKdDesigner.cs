/*
 * Lays out a run of busbar family instances in the active Revit document through an interactive
 * loop, all inside one transaction. StartDesign loads and activates the product symbols from the
 * JSON catalogue, then seeds the run either from a picked point or from an existing product
 * element that has open connectors. Each open connector gets a set of pickable helper model lines
 * and text notes; picking one places the matching symbol, and PlaceNewInstance rotates, moves,
 * flips and connects it to that connector. The loop repeats while any placed element still has an
 * open connector, then FixEndClosers caps the remaining ends, the helpers are deleted and position
 * numbers are written. The shared lists of symbols, helpers, notes and placed elements carry state
 * between these steps.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.Commands.App;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Holds the state of one design session. Nothing clears familySymbols, designedElineKdLine or
    /// parametricChangedIndexes, so a second StartDesign call on the same instance would append to
    /// the lists left by the first call.
    /// </summary>
    public class ElineKdDesigner
    {
        /// <summary>
        /// Handles supplied by the command; commandData also provides the UI application stored in
        /// uiapp.
        /// </summary>
        private Document document;
        private UIDocument uidoc;
        private ExternalCommandData commandData;
        private UIApplication uiapp;
        /// <summary>
        /// Symbols in the catalogue's form_sort_index order. Other methods pick them by fixed
        /// position (0 to 6), so the order loaded by GetFamilySymbols decides which family each
        /// index stands for.
        /// </summary>
        private List<FamilySymbol> familySymbols = new List<FamilySymbol>();
        /// <summary>
        /// Every pickable helper curve currently drawn, including arrowhead strokes and B10
        /// rectangle sides. Each entry is tagged with the connector and owner it was drawn for.
        /// </summary>
        private List<DirectionLine> modelLines = new List<DirectionLine>();
        /// <summary>
        /// Set to false by any cancelled pick or failed check; once false, the remaining setup and
        /// the placement loop are skipped, and only the commit and updater re-registration run.
        /// </summary>
        private bool canContinue = true;
        /// <summary>
        /// Every element of the run in placement order, starting with the seed element.
        /// PlaceNewInstance receives positions in this list, and FixEndClosers matches those
        /// positions, so the order must not change.
        /// </summary>
        private List<Element> designedElineKdLine = new List<Element>();
        private List<TModuleDirecionLine> tModuleLines = new List<TModuleDirecionLine>();
        /// <summary>
        /// Notes created for helpers, tracked separately so DeleteAllTextNotes can remove them even
        /// after their helper lines are gone.
        /// </summary>
        private List<TextNote> textNotes = new List<TextNote>();
        /// <summary>
        /// Positions in designedElineKdLine of elements whose Electric current direction
        /// PlaceNewInstance toggled; for these, PlaceEndCloser leaves the owner's End Closer
        /// parameter untouched.
        /// </summary>
        private List<int> parametricChangedIndexes = new List<int>();

        public ElineKdDesigner(Document document, UIDocument uIDocument, ExternalCommandData commandData)
        {
            this.document = document;
            this.uidoc = uIDocument;
            this.commandData = commandData;
            this.uiapp = this.commandData.Application;
        }

        public void StartDesign()
        {
            // Every model change below happens in this one transaction; the catch at the end rolls
            // it back on any exception and rethrows.
            Transaction transaction = new Transaction(document, "E-LINE KD Design");
            transaction.Start();

            // The two updaters stay unregistered for the whole session, across the many
            // intermediate edits; every exit path, commit or rollback, registers them again.
            DuctUpdater.Unregister();
            InstanceUpdater.Unregister();
            try
            {

            // Symbols are loaded and activated before any placement, because NewFamilyInstance
            // needs an active symbol. Later code indexes familySymbols up to 6, so a shorter list
            // raises an index error that the outer catch turns into a rollback.
            GetFamilySymbols();
            ActivateSymbols();
            TaskDialog dialog = new TaskDialog("TaskDialog")
            {
                Id = "startkdDesign",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                Title = "Choose start condition for E-LINE KD Design :",
                TitleAutoPrefix = true,
                AllowCancellation = true,
                MainInstruction = "Please decide start condition of the E-LINE KD Design.",
                FooterText = "VELVEREN Elektrik A.S.",
            };
            // Only two command links are offered, so the "3" that taskdialogSelection can return
            // never comes from this dialog.
            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Start from a point");
            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Choose an E-LINE KD element");
            TaskDialogResult result = dialog.Show();

            // Cancelling or closing the dialog skips all work but still commits the empty
            // transaction and re-registers the updaters.
            if (result != TaskDialogResult.Cancel && !string.IsNullOrEmpty(result.ToString()))
            {
                string selection = taskdialogSelection(result);
                FamilyInstance startingElement = null;
                FamilyInstance platformElement = null;

                if (selection.Equals("1"))
                {
                    XYZ startPoint = null;
                    try
                    {
                        // Pressing Esc makes PickPoint throw; the bare catch treats any failure as
                        // a cancel.
                        startPoint = uidoc.Selection.PickPoint("Pick a point for E-LINE KD Design.");
                    }
                    catch
                    {
                        canContinue = false;
                    }

                    if (canContinue)
                    {
                        // The platform symbol (index 3) is placed at the picked point first. It is
                        // removed again if the direction pick is cancelled, or if the session ends
                        // with only the seed straight in the run.
                        platformElement = document.Create.NewFamilyInstance(
                            startPoint, familySymbols[3],
                            StructuralType.NonStructural);

                        document.Regenerate();

                        XYZ pivotPoint = null;
                        try
                        {
                            pivotPoint = uidoc.Selection.PickPoint("Pick a direction point to determine the line direction.");
                        }
                        catch
                        {
                            canContinue = false;
                        }

                        if (canContinue)
                        {
                            /**------------------------------------------------------------------ +Straight Line+ Adding ------------------------------------------------------*/

                            XYZ directionVectorOfLine = (startPoint - pivotPoint).Normalize();

                            // The direction runs from the direction point toward the start point.
                            // Example: start (10,0,0) and direction point (0,0,0) give (1,0,0);
                            // the STD helper drawn later from each connector then runs 5 units in
                            // −X, back toward the click.
                            FamilyInstance secondElementStd = document.Create.NewFamilyInstance(startPoint, familySymbols[4], directionVectorOfLine, null, StructuralType.NonStructural);
                            document.Regenerate();

                            // The seed straight uses symbol index 4 and is oriented by the
                            // direction vector passed to NewFamilyInstance. Its current direction
                            // is forced to 0 before it joins the run as element 0.
                            LineProps.SetParameterValue(secondElementStd, "Electric current direction", 0);

                            document.Regenerate();
                            designedElineKdLine.Add(secondElementStd);

                            // The platform's electrical direction is matched to the line direction
                            // by rotating about a vertical axis through the platform's origin;
                            // when no direction is returned (null), the platform keeps its
                            // placement orientation.
                            XYZ platElectricDir = LineProps.ElectricalDirection(platformElement);

                            if (platElectricDir != null)
                            {
                                double angle = 0;
                                var pivotT = platformElement.GetTransform();
                                Line rotateLine = Line.CreateBound(pivotT.Origin, pivotT.Origin + XYZ.BasisZ);

                                if (!platElectricDir.ToString().Equals(directionVectorOfLine.ToString()))
                                {
                                    // AngleTo gives an unsigned angle between 0 and π, so the
                                    // first rotation may turn the wrong way. The direction is
                                    // re-read and, if it still differs as text, the platform is
                                    // turned back by twice the angle. Example: a needed −90° tried
                                    // as +90° is followed by −180°, ending at −90°.
                                    angle = directionVectorOfLine.AngleTo(platElectricDir);
                                    ElementTransformUtils.RotateElement(
                                        document,
                                        platformElement.Id,
                                        rotateLine,
                                        angle);
                                }

                                platElectricDir = LineProps.ElectricalDirection(platformElement);
                                document.Regenerate();

                                if (!platElectricDir.ToString().Equals(directionVectorOfLine.ToString()))
                                {
                                    ElementTransformUtils.RotateElement(
                                        document,
                                        platformElement.Id,
                                        rotateLine,
                                        -2 * angle);
                                }
                                // After alignment the platform is always given a further half
                                // turn, so when the alignment succeeded its electrical direction
                                // ends opposite to directionVectorOfLine.
                                ElementTransformUtils.RotateElement(
                                    document,
                                    platformElement.Id,
                                    rotateLine,
                                    Math.PI);

                                document.Regenerate();
                            }

                            /**------------------------------------------Moving to Straight position (Moving +1 pole Length)-----------------------------------------------------*/

                            double movingLength = 3.5;
                            // The platform is shifted 3.5 internal units (feet in the Revit API)
                            // along directionVectorOfLine from where it was placed.
                            XYZ moveVector = directionVectorOfLine * movingLength;

                            ElementTransformUtils.MoveElement(document, platformElement.Id, moveVector);
                            document.Regenerate();

                            // Every connector of the seed straight gets a full helper set, open or
                            // not, each 5 units long and drawn with the line direction.
                            List<Connector> firstConnectors = LineProps.ElementConnectors(secondElementStd);


                            for (int i = 0; i < firstConnectors.Count(); i++)
                            {
                                CreateDirectionLines(firstConnectors[i], firstConnectors[i].Origin, directionVectorOfLine, 5);
                            }

                            document.Regenerate();

                            startingElement = secondElementStd;
                        }
                        else
                        {
                            // Cancelling the direction pick removes the platform just placed;
                            // canContinue is already false, so the placement loop is skipped.
                            document.Delete(platformElement.Id);
                            document.Regenerate();
                        }
                    }

                }
                else if (selection.Equals("2"))
                {
                    Element choosedElement = null;
                    try
                    {
                        // Any element can be picked here. The checks below require a
                        // FamilyInstance whose G_ProductGroup is in the catalogue and that has at
                        // least one unconnected connector; each failed check shows a message and
                        // ends the session.
                        Reference refer = uidoc.Selection.PickObject(ObjectType.Element);
                        choosedElement = document.GetElement(refer);
                    }
                    catch (Exception)
                    {
                        canContinue = false;
                    }

                    if (canContinue)
                    {
                        FamilyInstance starterFamilyInstance = choosedElement as FamilyInstance;
                        if (starterFamilyInstance != null)
                        {
                            bool correctFamily = IsFamilyInstanceOurs(choosedElement);
                            if (correctFamily)
                            {
                                // Only unconnected connectors count; an element whose connectors
                                // are all joined cannot be extended.
                                var nullConnectors = LineProps.ElementConnectors(choosedElement).Where(con => !con.IsConnected);

                                if (nullConnectors.Count() > 0)
                                {
                                    List<Connector> connectors;

                                    // For families whose name contains KD_STD, End Closer is set
                                    // to 0 before extending; a missing parameter throws on
                                    // HasValue and is silently ignored.
                                    if (starterFamilyInstance.Symbol.FamilyName.Contains("KD_STD"))
                                    {
                                        string parameterName = "End Closer";
                                        Parameter lParameter = choosedElement.LookupParameter(parameterName);

                                        try
                                        {
                                            if (lParameter.HasValue)
                                            {
                                                lParameter.Set(0);

                                                document.Regenerate();
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    startingElement = starterFamilyInstance;
                                    designedElineKdLine.Add(starterFamilyInstance);

                                    // The helper direction runs from the connector toward the
                                    // element origin, and CreateDirectionLines draws along its
                                    // negation, so helpers point outward. Example: connector at
                                    // (2,0,0) and origin (0,0,0) give (−1,0,0), and the STD line
                                    // runs from x=2 to x=7.
                                    connectors = LineProps.ElementConnectors(startingElement);
                                    for (int i = 0; i < connectors.Count(); i++)
                                    {
                                        var conT = startingElement.GetTransform();
                                        if (!connectors[i].IsConnected)
                                        {

                                            XYZ modulePoint2 = connectors[i].Origin;
                                            XYZ modulePoint1 = conT.Origin;

                                            XYZ connectorDirection = Line.CreateBound(
                                                modulePoint2,
                                                modulePoint1).Direction;

                                            CreateDirectionLines(connectors[i], connectors[i].Origin, connectorDirection, 5);
                                        }
                                    }
                                    document.Regenerate();
                                }
                                else
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Selected element does not have any empty connectors!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    canContinue = false;
                                }
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "This is not VELVEREN Electic's E-LINE KD Product!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                canContinue = false;
                            }
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please choose an E-LINE KD Element!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            canContinue = false;
                        }
                    }

                }
                else
                {
                    canContinue = false;
                }

                /***------------------------------------------------------Model Line selection and Create------------------------------------------------------------------*/
                if (canContinue)
                {
                    // Placement loop: each pass picks one helper, places one element, redraws
                    // helpers at every open connector, and stops when none remain or after two Esc
                    // presses in a row.
                    bool contin = true;
                    // Counts consecutive cancels; any pick that returns an element resets it, so
                    // only two Esc presses with no pick between them end the loop.
                    int escapeCount = 0;
                    while (contin)
                    {
                        try
                        {
                            var refer = uidoc.Selection.PickObject(ObjectType.Element, "Please select the direction or module for your line.");
                            var choosedElement = document.GetElement(refer);
                            if (choosedElement != null)
                            {
                                escapeCount = 0;
                                // Only model curves and text notes can be helpers; any other
                                // element shows a message and the loop asks again.
                                if (choosedElement is ModelCurve || choosedElement is TextNote)
                                {
                                    // A picked curve is matched by element id against both helper
                                    // lists; a picked note is resolved below through the note
                                    // stored on each helper.
                                    var choosedLine = modelLines.FirstOrDefault(line => line.Line.Id == choosedElement.Id);
                                    var choosedTModuleLine = tModuleLines.FirstOrDefault(line => line.Line.Id == choosedElement.Id);

                                    //Find Line
                                    if (choosedElement is TextNote)
                                    {
                                        var textNote = choosedElement as TextNote;
                                        var foundLine = FindDirectionLineOrModuleDirectionLineFromTextNote(textNote, modelLines, tModuleLines);

                                        if (foundLine != null)
                                        {
                                            if (foundLine is DirectionLine)
                                            {
                                                choosedLine = foundLine as DirectionLine;
                                            }
                                            else if (foundLine is TModuleDirecionLine)
                                            {
                                                choosedTModuleLine = foundLine as TModuleDirecionLine;
                                            }
                                        }
                                        else
                                        {
                                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please choose only E-LINE KD Texts.", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                        }
                                    }

                                    // A pick that matches no helper leaves both references null
                                    // and only shows a message, and the loop asks again. An
                                    // unrelated note therefore produces two messages: one above
                                    // and one from the else branch below.
                                    if (choosedLine != null || choosedTModuleLine != null)
                                    {

                                        FamilySymbol symbolForCreation = null;

                                        if (choosedLine != null)
                                        {
                                            // Symbol choice: T-module helpers use index 2,
                                            // Straight index 0, Left and Right both index 1, and
                                            // any other type, B10 included, index 4.
                                            symbolForCreation = DecideSymbolWithDirection(choosedLine, null);
                                        }
                                        else
                                        {
                                            symbolForCreation = DecideSymbolWithDirection(null, choosedTModuleLine);
                                        }


                                        FamilyInstance createdStraightLine = null;
                                        FamilyInstance previousElement = null;
                                        Connector lastConnector = null;
                                        bool hasEmptyConnectors = false;

                                        if (symbolForCreation != null)
                                        {
                                            if (choosedTModuleLine != null)
                                            {
                                                // T-module creation is delegated to
                                                // TModuleCreationManager with the chosen helper; the
                                                // result still goes through PlaceNewInstance below,
                                                // like every other element.
                                                var tModuleCreation = new TModuleCreationManager(document, symbolForCreation, choosedTModuleLine);
                                                createdStraightLine = tModuleCreation.CreateModule() as FamilyInstance;
                                            }
                                            else
                                            {
                                                XYZ pivotPointOfSelectedElement = null;
                                                var choosedModel = choosedElement as ModelCurve;
                                                if (choosedModel != null)
                                                {
                                                    // The new instance is placed at the start point of
                                                    // the picked curve, which for STD and elbow lines is
                                                    // the connector origin; PlaceNewInstance moves it
                                                    // onto the connector afterwards anyway.
                                                    pivotPointOfSelectedElement = choosedModel.GeometryCurve.GetEndPoint(0);
                                                }
                                                else
                                                {
                                                    // A picked note has no curve of its own, so the
                                                    // curve stored on the matched helper is used.
                                                    pivotPointOfSelectedElement = (choosedLine.Line as ModelCurve).GeometryCurve.GetEndPoint(0);
                                                }

                                                createdStraightLine = document.Create.NewFamilyInstance(pivotPointOfSelectedElement, symbolForCreation, StructuralType.NonStructural);
                                                document.Regenerate();

                                                #region Setting the FamilyInstance direction
                                                // Left and Right share symbol index 1 and differ
                                                // only by Electric current direction: 0 for Left, 1
                                                // for Right.
                                                if (choosedLine.Name.Equals(DirectionType.Left))
                                                {
                                                    LineProps.SetParameterValue(createdStraightLine, "Electric current direction", 0);
                                                    document.Regenerate();
                                                }
                                                else if (choosedLine.Name.Equals(DirectionType.Right))
                                                {
                                                    LineProps.SetParameterValue(createdStraightLine, "Electric current direction", 1);
                                                    document.Regenerate();
                                                }
                                                else if (choosedLine.Name.Equals(DirectionType.Straight))
                                                {
                                                    // Set the electric current direction parameter
                                                    LineProps.SetParameterValue(createdStraightLine, "Electric current direction", 0);

                                                    //Default Length
                                                    double length_std = SettingSTDLength(ProductStandarts.Main_Group);
                                                    // Straight pieces also get Special edition A
                                                    // switched on and A custom set to the main group's
                                                    // max_length from SettingSTDLength, divided by its
                                                    // unit factor.
                                                    LineProps.SetParameterValue(createdStraightLine, "Electric current direction", 0);
                                                    LineProps.SetParameterValue(createdStraightLine, "Special edition A", 1);
                                                    LineProps.SetParameterValue(createdStraightLine, "A custom", length_std);

                                                    document.Regenerate();
                                                }
                                                else if (choosedLine.Name.Equals(DirectionType.B10))
                                                {
                                                    // B10 pieces get Hide Direction set to 1 and keep
                                                    // their default current direction.
                                                    LineProps.SetParameterValue(createdStraightLine, "Hide Direction", 1);
                                                    document.Regenerate();
                                                }
                                                #endregion
                                            }

                                            // The new element joins the run before placement, so
                                            // designedElineKdLine.Count() − 1, passed to
                                            // PlaceNewInstance, is its own position.
                                            designedElineKdLine.Add(createdStraightLine);

                                            /*-------------Deleting Lines and Text Notes--------------*/
                                            try
                                            {
                                                // All helpers are removed once a pick is used,
                                                // iterating from the end so RemoveAt never shifts an
                                                // entry still to be visited. The picked helper
                                                // object survives in choosedLine or
                                                // choosedTModuleLine, so its connector and host stay
                                                // usable below.
                                                for (int i = modelLines.Count - 1; i >= 0; i--)
                                                {
                                                    document.Delete(modelLines[i].Line.Id);
                                                    modelLines.RemoveAt(i);
                                                    document.Regenerate();
                                                }

                                                for (int i = tModuleLines.Count - 1; i >= 0; i--)
                                                {
                                                    document.Delete(tModuleLines[i].Line.Id);
                                                    try
                                                    {
                                                        // A failure to delete the note is ignored, so the
                                                        // entry is still removed from the list.
                                                        document.Delete(tModuleLines[i].TextNote.Id);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    tModuleLines.RemoveAt(i);
                                                    document.Regenerate();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A deletion failure stops the rest of this cleanup
                                                // and shows the exception text, but placement
                                                // continues.
                                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                            }

                                            // Notes of the STD, elbow and B10 helpers live in
                                            // textNotes and are removed here, separately from the
                                            // helper lines.
                                            DeleteAllTextNotes();
                                            document.Regenerate();
                                        }


                                        /*--------------------------Placing new Instance to meeting with unit none empty connector----------*/
                                        lastConnector = null;
                                        // The target connector and host come from the picked
                                        // helper rather than from startingElement, so any open
                                        // connector on the run can be extended.
                                        if (choosedTModuleLine != null)
                                        {
                                            lastConnector = choosedTModuleLine.hostedConnector;
                                            previousElement = choosedTModuleLine.HostedFamily as FamilyInstance;
                                        }
                                        else
                                        {
                                            lastConnector = choosedLine.hostedConnector;
                                            previousElement = choosedLine.HostedFamily as FamilyInstance;
                                        }

                                        this.PlaceNewInstance(createdStraightLine, previousElement, lastConnector, designedElineKdLine.Count() - 1);

                                        /*--------------------------Placing new Instance to meeting with unit none empty connector----------*/
                                        /**----Checking its file has a new empty connector or not and create again---------------------------------------------------------------------------------*/

                                        hasEmptyConnectors = false;
                                        // After each placement every element of the run is
                                        // rescanned, not only the new one, so open connectors
                                        // anywhere get fresh helpers; the loop continues while at
                                        // least one exists.
                                        foreach (var designedElement in designedElineKdLine)
                                        {
                                            foreach (Connector con in LineProps.ElementConnectors(designedElement).Where(con => !con.IsConnected).ToList())
                                            {
                                                CreateDirectionLines(con, con.Origin, Line.CreateBound(con.Origin, ((FamilyInstance)designedElement).GetTransform().Origin).Direction, 5);
                                                hasEmptyConnectors = true;
                                            }
                                        }

                                        startingElement = createdStraightLine;
                                        document.Regenerate();

                                        if (hasEmptyConnectors)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            contin = false;
                                        };

                                        /**Checking its file has a new empty connector or not and create again---------------------------------------------------------------------------------*/

                                    }
                                    else
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please select model Line for E-LINE KD product!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    }
                                }
                                else
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please select model Line for E-LINE KD product!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // A cancel ends the loop only on the second consecutive one; helpers
                            // drawn so far stay until the cleanup below.
                            escapeCount += 1;

                            if (escapeCount >= 2)
                            {
                                contin = false;
                            }

                            // user pressed ESC to cancel the selection
                        }
                    }

                    // A point-started session that placed nothing beyond the seed straight is
                    // undone: the seed and the platform are both deleted.
                    if (designedElineKdLine.Count().Equals(1) && selection.Equals("1"))
                    {
                        foreach (var item in designedElineKdLine)
                        {
                            try
                            {
                                document.Delete(item.Id);
                            }
                            catch (Exception ex)
                            {

                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }
                        }

                        if (platformElement != null)
                        {
                            document.Delete(platformElement.Id);
                        }
                        document.Regenerate();
                    }

                    // End closers are added only after the loop, once the run is complete, at
                    // every connector still open.
                    FixEndClosers();

                    #region Model and Line object deletion

                    // Second cleanup of the helpers, which is what removes them when the loop
                    // ended by cancel with helpers still drawn.
                    try
                    {
                        for (int i = modelLines.Count - 1; i >= 0; i--)
                        {
                            document.Delete(modelLines[i].Line.Id);
                            modelLines.RemoveAt(i);
                            document.Regenerate();
                        }

                        for (int i = tModuleLines.Count - 1; i >= 0; i--)
                        {
                            document.Delete(tModuleLines[i].Line.Id);
                            try
                            {
                                document.Delete(tModuleLines[i].TextNote.Id);
                            }
                            catch
                            {

                            }
                            tModuleLines.RemoveAt(i);
                            document.Regenerate();
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    DeleteAllTextNotes();
                    #endregion

                    Helper.GuidControl(designedElineKdLine);

                    ProductFormSelectedValues.LineName = "";
                    document.Regenerate();


                    // Position numbers are assigned after the end closers exist, so the closers
                    // are numbered too.
                    SetPositionNumbersIntoElements();

                    LineProps.MoveForwardAndBack(document, designedElineKdLine.FirstOrDefault());
                    document.Regenerate();

                    LineProps.MoveForwardAndBack(document, designedElineKdLine.FirstOrDefault());
                    document.Regenerate();
                }

                // An early stop with canContinue false also commits, keeping whatever edits were
                // made before it.
                transaction.Commit();
                DuctUpdater.Register();
                InstanceUpdater.Register();
            }
            else
            {
                transaction.Commit();
                DuctUpdater.Register();
                InstanceUpdater.Register();
            }
            }
            catch
            {
                // The status is checked because the exception may come after Commit; rolling back
                // a transaction that is no longer started throws.
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                DuctUpdater.Register();
                InstanceUpdater.Register();
                // The original exception is rethrown after cleanup, so the caller sees the
                // original failure.
                throw;
            }
        }

        /// <summary>
        /// Returns the DirectionLine whose textNote is this note, else the T-module helper whose
        /// TextNote is, else null; a DirectionLine match wins if both exist. Arrowhead strokes copy
        /// their line's note, but the main line comes first in the list and is returned. Entries
        /// with no note, such as every B10 side after the first, throw on .Id and the empty catch
        /// skips them.
        /// </summary>
        private object FindDirectionLineOrModuleDirectionLineFromTextNote(TextNote textNote, List<DirectionLine> modelLines, List<TModuleDirecionLine> tModuleLines)
        {
            DirectionLine choosedLine = null;
            TModuleDirecionLine choosedTModuleLine = null;

            for (int i = 0; i < modelLines.Count; i++)
            {
                try
                {
                    if (modelLines[i].textNote.Id.Equals(textNote.Id))
                    {
                        choosedLine = modelLines[i];
                        break;
                    }
                }
                catch
                {

                }
            }

            for (int i = 0; i < tModuleLines.Count; i++)
            {
                try
                {
                    if (tModuleLines[i].TextNote.Id.Equals(textNote.Id))
                    {
                        choosedTModuleLine = tModuleLines[i];
                        break;
                    }
                }
                catch
                {

                }
            }

            if (choosedLine != null)
                return choosedLine;

            if (choosedTModuleLine != null)
                return choosedTModuleLine;

            return null;
        }

        /// <summary>
        /// Caps every open connector of every run element with the symbol at index 5, but only when
        /// the run has more than one element. Count() is re-read on each pass and PlaceEndCloser
        /// appends each closer, so the loop also reaches the new closers and skips them by the End
        /// Closer family-name check. An exception on one element shows its text, and the loop moves
        /// on to the next element.
        /// </summary>
        private void FixEndClosers()
        {
            document.Regenerate();
            if (designedElineKdLine.Count() > 1)
            {
                for (int i = 0; i < designedElineKdLine.Count(); i++)
                {
                    try
                    {
                        var fInstance = designedElineKdLine[i] as FamilyInstance;
                        if (fInstance.Symbol.FamilyName.Contains("End Closer"))
                        {
                            continue;
                        }

                        // parametricChangedIndexes holds positions in designedElineKdLine, so a
                        // match here means PlaceNewInstance toggled this element's current
                        // direction.
                        bool electricalDirectionChanged = false;
                        foreach (var item in parametricChangedIndexes)
                        {
                            if (item.Equals(i))
                            {
                                electricalDirectionChanged = true;
                                break;
                            }
                        }

                        var conns = LineProps.ElementConnectors(designedElineKdLine[i]);
                        foreach (Connector conn in conns)
                        {
                            if (!conn.IsConnected)
                            {
                                // Each closer is created at the open connector and handed to
                                // PlaceEndCloser with the connector's owner as reference.
                                FamilyInstance newFamilyInstance = document.Create.NewFamilyInstance(conn.Origin, familySymbols[5], StructuralType.NonStructural);
                                document.Regenerate();

                                PlaceEndCloser(newFamilyInstance, conn.Owner as FamilyInstance, conn, electricalDirectionChanged);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
        }

        /// <summary>
        /// Turns the new instance about a vertical axis through its own origin and moves it so that
        /// its chosen connector meets refConnector. It then toggles Electric current direction when
        /// the neutral directions disagree, sets the Box parameters, connects the two connectors
        /// and clears End Closer. elementIndex is recorded in parametricChangedIndexes when the
        /// toggle happens.
        /// </summary>
        private void PlaceNewInstance(FamilyInstance newFamilyInstance, FamilyInstance refFamilyInstance, Connector refConnector, int elementIndex)
        {
            double angle = 0;
            var newFamilyInstanceTransform = newFamilyInstance.GetTransform();
            var refFamilyInstanceTransform = refFamilyInstance.GetTransform();
            var rotationAxis = Line.CreateBound(newFamilyInstanceTransform.Origin, newFamilyInstanceTransform.Origin + XYZ.BasisZ);

            Connector newCon = null;

            BusbarInformationCollector collector =
                new BusbarInformationCollector(document, newFamilyInstance);

            // newCon is the first connector whose recorded electrical direction differs from the
            // outward direction origin→connector. If every connector matches, newCon stays null,
            // the next lines throw, and the whole session rolls back.
            foreach (var dir in collector.ElementDirectionInformations().ElectricalDirections)
            {
                XYZ conT = Line.CreateBound(newFamilyInstanceTransform.Origin, dir.Connector.Origin).Direction;

                if (!dir.Direction.IsAlmostEqualTo(conT))
                {
                    newCon = dir.Connector;
                    break;
                }
            }

            var conn = refConnector;
            XYZ rotation2 = Line.CreateBound(newFamilyInstanceTransform.Origin, newCon.Origin).Direction;
            XYZ rotation1 = Line.CreateBound(refFamilyInstanceTransform.Origin, conn.Origin).Direction;

            // The unsigned angle between the new element's origin→newCon and the reference's
            // outward direction is applied as +angle first and corrected below. Example: outward
            // (1,0,0) and origin→newCon (0,1,0) give π/2; a +π/2 turn yields (−1,0,0), which fails
            // the text comparison, so a −π turn leaves (1,0,0).
            angle = rotation2.AngleTo(rotation1);


            ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, rotationAxis, angle);
            document.Regenerate();

            //Checking if positive direction did not rotated, rotate it in back
            newFamilyInstanceTransform = newFamilyInstance.GetTransform();

            // Directions are compared as formatted text, so they must agree to the printed
            // precision, not within a tolerance.
            if (!(Line.CreateBound(newFamilyInstanceTransform.Origin, newCon.Origin).Direction).ToString().Equals(rotation1.ToString()))
            {
                ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, rotationAxis, -2 * angle);
                document.Regenerate();
            }

            document.Regenerate();

            // The information is re-read after rotation; if newCon's electrical direction still
            // differs from the reference's outward direction, a further half turn about the same
            // vertical axis is applied.
            BusbarElementInformationColletion informationCollection = collector.ElementDirectionInformations();
            XYZ connectorCurrentDirection = new XYZ();
            foreach (var dir in informationCollection.ElectricalDirections)
            {
                if (newCon.Equals(dir.Connector))
                {
                    connectorCurrentDirection = dir.Direction;
                    break;
                }
            }

            if (!rotation1.ToString().Equals(connectorCurrentDirection.ToString()))
            {
                ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, rotationAxis, Math.PI);
                document.Regenerate();
            }

            //Moving to Gap
            XYZ newLocation = conn.Origin - newCon.Origin;
            // The move is the refConnector origin minus the newCon origin, read after all the
            // rotations, which puts the two connectors on the same point.
            ElementTransformUtils.MoveElement(
                document,
                newFamilyInstance.Id,
                newLocation);
            document.Regenerate();
            document.Regenerate();


            //If electrical direction not match
            XYZ refDirection = GetClosestDirectionOfElement(
                refFamilyInstance,
                refConnector,
                true);

            // The reference's neutral direction at refConnector is compared with the neutral
            // direction at whichever new connector lies closest to refConnector.
            List<Connector> newConnectors = LineProps.ElementConnectors(newFamilyInstance);
            List<double> distances = new List<double>();
            foreach (Connector connector in newConnectors)
            {
                try
                {
                    // Line.CreateBound throws when the two points coincide or are too close, which
                    // is the joined case; the catch records 0, so that connector is picked as
                    // closest.
                    double distance = Line.CreateBound(refConnector.Origin, connector.Origin).Length;
                    distances.Add(distance);
                }
                catch
                {
                    distances.Add(0);
                }
            }

            int closestIndex = distances.IndexOf(distances.Min());
            Connector closestConnector = newConnectors[closestIndex];

            XYZ nextDirection = GetClosestDirectionOfElement(
                newFamilyInstance,
                closestConnector,
                true);

            // A disagreement toggles Electric current direction between 0 and 1 (any non-zero
            // value becomes 0) and records elementIndex for FixEndClosers.
            if (!refDirection.IsAlmostEqualTo(nextDirection))
            {
                parametricChangedIndexes.Add(elementIndex);
                int parameterValue = LineProps.GetParmeterValue<int>(document, newFamilyInstance, "Electric current direction");
                int integer;
                if (parameterValue == 0)
                {
                    integer = 1;
                }
                else
                {
                    integer = 0;
                }

                LineProps.SetParameterValue(newFamilyInstance, "Electric current direction", integer);
                document.Regenerate();
            }

            // The Box 1 to Box 6 parameters receive symbol index 6 through SetTOBIntoStd.
            SetTOBIntoStd(newFamilyInstance, familySymbols[6]);

            try
            {
                // A failed connection only shows the exception text. The element stays placed but
                // unconnected, so the open-connector rescan in StartDesign offers helpers at it
                // again.
                conn.ConnectTo(newCon);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            string parameterName = "End Closer";
            // End Closer on the new element is cleared to 0; a missing parameter throws on
            // HasValue and is ignored.
            Parameter lParameter = newFamilyInstance.LookupParameter(parameterName);

            try
            {
                if (lParameter.HasValue)
                {
                    lParameter.Set(0);
                }
            }
            catch
            {

            }
            document.Regenerate();
        }

        /// <summary>
        /// Moves the closer so its first connector meets refConnector, turns it toward the
        /// reference's outward direction, snaps it again, connects it, and flips its current
        /// direction if the neutral directions differ. Unless elementNeutralChanged is set, the
        /// owner's End Closer is set to 1. The closer is then appended to designedElineKdLine.
        /// </summary>
        private void PlaceEndCloser(FamilyInstance newFamilyInstance, FamilyInstance refFamilyInstance, Connector refConnector, bool elementNeutralChanged)
        {
            // Drops Z so that the sign check below compares only plan directions.
            XYZ OrganisePoint(XYZ input)
            {
                return new XYZ(input.X, input.Y, 0);
            }

            // Current direction starts at 0, so the final neutral check alone decides whether it
            // becomes 1.
            LineProps.SetParameterValue(newFamilyInstance, "Electric current direction", 0);
            document.Regenerate();

            double angle = 0;
            var NewFamilyInstance_point = newFamilyInstance.GetTransform().Origin;

            var refFamilyInstanceTransform = refFamilyInstance.GetTransform();
            // This axis passes through the closer's insertion point before the move below, so the
            // first rotation turns about that earlier location; the final move re-snaps the
            // connector wherever the rotations leave it.
            var rotationAxis = Line.CreateBound(NewFamilyInstance_point, NewFamilyInstance_point + XYZ.BasisZ);

            // The orientation vector runs from the point returned by ElectricalDirectionPoint to
            // the closer's first connector; if no face matched, that point is (0,0,0).
            XYZ lastRelations = Line.CreateBound(
                ElectricalDirectionPoint(newFamilyInstance),
                LineProps.ElementConnectors(newFamilyInstance).First().Origin).Direction;

            XYZ rotation1 = Line.CreateBound(refFamilyInstanceTransform.Origin, refConnector.Origin).Direction;
            XYZ connectorPoint = refConnector.Origin;
            XYZ homebasedVector = connectorPoint - LineProps.ElementConnectors(newFamilyInstance).First().Origin;

            ElementTransformUtils.MoveElement(document, newFamilyInstance.Id, homebasedVector);
            document.Regenerate();

            // AngleTo is unsigned, so the sign is checked after rotating. If the plan direction,
            // passed through LineProps.ModifyPoint like rotation1, does not match as text, a
            // −2×angle turn about the closer's current origin reverses it.
            angle = lastRelations.AngleTo(rotation1);


            ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, rotationAxis, angle);

            document.Regenerate();

            XYZ refPoint = OrganisePoint(Line.CreateBound(
                ElectricalDirectionPoint(newFamilyInstance),
                LineProps.ElementConnectors(newFamilyInstance).First().Origin).Direction);

            var NewFamilyInstance_point2 = newFamilyInstance.GetTransform().Origin;
            rotationAxis = Line.CreateBound(NewFamilyInstance_point2, NewFamilyInstance_point2 + XYZ.BasisZ);

            document.Regenerate();
            XYZ edited1 = LineProps.ModifyPoint(refPoint);
            rotation1 = LineProps.ModifyPoint(rotation1);

            if (!edited1.ToString().Equals(rotation1.ToString()))
            {
                ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, rotationAxis, -2 * angle);
                document.Regenerate();
            }

            // End Closer is looked up on the connector's owner, the element being capped, not on
            // the closer itself.
            var en = refConnector.Owner.LookupParameter("End Closer");

            if (!elementNeutralChanged)
            {
                try
                {
                    if (en != null)
                    {
                        en.Set(1);
                        document.Regenerate();
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
            }


            //Moving to Gap
            try
            {

                // Final snap: wherever the rotations left it, the first connector is moved onto
                // the stored refConnector origin before connecting. A failure shows the exception
                // and placement continues.
                XYZ newLocation = connectorPoint - LineProps.ElementConnectors(newFamilyInstance).First().Origin;
                ElementTransformUtils.MoveElement(
                    document,
                    newFamilyInstance.Id,
                    newLocation);
                document.Regenerate();


                refConnector.ConnectTo(LineProps.ElementConnectors(newFamilyInstance).First());
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            XYZ refDirection = GetClosestDirectionOfElement(
                refFamilyInstance,
                refConnector,
                true);
            // The reference's neutral direction at refConnector is compared with the closer's own
            // neutral direction from LineProps. A mismatch flips Electric current direction, and
            // any exception there is ignored.
            XYZ nextNetralDirection = LineProps.NoutralDirection(newFamilyInstance);



            try
            {
                if (!refDirection.IsAlmostEqualTo(nextNetralDirection))
                {
                    int parameterValue = LineProps.GetParmeterValue<int>(document, newFamilyInstance, "Electric current direction");
                    int integer;
                    if (parameterValue == 0)
                    {
                        integer = 1;
                    }
                    else
                    {
                        integer = 0;
                    }

                    LineProps.SetParameterValue(newFamilyInstance, "Electric current direction", integer);
                    document.Regenerate();
                }
            }
            catch
            {
            }

            // The closer is added after FixEndClosers has started iterating; the family-name check
            // there skips it when the loop reaches it.
            designedElineKdLine.Add(newFamilyInstance);
        }

        /// <summary>
        /// Maps a helper to a symbol index. Any T-module helper gives 2, whatever choosedLine is;
        /// otherwise Straight gives 0, Left and Right give 1, and every other type, B10 included,
        /// gives 4. Returns null only when both arguments are null.
        /// </summary>
        private FamilySymbol DecideSymbolWithDirection(DirectionLine choosedLine, TModuleDirecionLine tModuleLine)
        {
            if (choosedLine == null && tModuleLine == null)
            {
                return null;
            }

            if (tModuleLine != null)
            {
                return familySymbols[2];
            }

            if (choosedLine.Name.Equals(DirectionType.Straight))
            {
                return familySymbols[0];
            }
            else if (choosedLine.Name.Equals(DirectionType.Left))
            {
                return familySymbols[1];
            }
            else if (choosedLine.Name.Equals(DirectionType.Right))
            {
                return familySymbols[1];
            }

            return familySymbols[4];
        }

        /// <summary>
        /// Draws one helper set at a connector on a horizontal sketch plane: an STD line of the
        /// given length, the T-module helpers, a B10 rectangle, and Right and Left elbow lines,
        /// with notes, and with arrowheads on the STD and elbow lines. Every helper records
        /// refConnector and its owner, so a later pick knows where to attach.
        /// </summary>
        private void CreateDirectionLines(Connector refConnector, XYZ lineStartPoint, XYZ connectorDirection, double length)
        {
            var plane = GenerateWorkPlane(lineStartPoint, XYZ.BasisZ);

            var colorGray = new Autodesk.Revit.DB.Color(113, 121, 126);

            // STD runs opposite to connectorDirection; callers pass a direction pointing into the
            // element or along the seed line, so STD extends away from it.
            XYZ negDir = -connectorDirection * length;

            DirectionLine straightLine = new DirectionLine()
            {
                Line = CreateModelLine(document, plane, lineStartPoint, lineStartPoint + negDir),
                Name = DirectionType.Straight,
                HostedFamily = refConnector.Owner,
                hostedConnector = refConnector,
                choosedTextNote = ChoosedTextNoteTypes.Std
            };
            TextNoteManager stdTextNoteManager = new TextNoteManager(
                "STD",
                lineStartPoint,
                lineStartPoint + (negDir),
                document,
                colorGray);

            var stdText = stdTextNoteManager.Create();
            straightLine.textNote = stdText;
            textNotes.Add(stdText);

            modelLines.Add(straightLine);

            TModuleDirectionLineManager tModuleDirectionLineManager = new TModuleDirectionLineManager(document, straightLine, plane);
            tModuleLines.AddRange(tModuleDirectionLineManager.GetDirections());

            CreateArrowModelLine(straightLine, plane, 0.5);

            // Uses the second-to-last T-module helper in the shared list, which needs at least two
            // entries overall. The rectangle centre is that curve's midpoint shifted half the STD
            // length outward. Example: midpoint (7,0,0), connectorDirection (−1,0,0) and length 5
            // give (9.5,0,0).
            var tModuleStart = tModuleLines[tModuleLines.Count() - 2].Line as ModelCurve;
            XYZ tStartPoint = (tModuleStart.GeometryCurve.GetEndPoint(0) + tModuleStart.GeometryCurve.GetEndPoint(1)) / 2 + (-connectorDirection * length) / 2;

            RectangleModelCurveCreator rectangleCreator = new RectangleModelCurveCreator(document, plane);
            // The rectangle has sizes 0.6 and 1 and is oriented by
            // GetPrependicularVector(connectorDirection).
            var rectangleCurves = rectangleCreator.CreateRectangle(tStartPoint, 0.6, 1, this.GetPrependicularVector(connectorDirection));


            bool tPointAdded = false;
            foreach (var item in rectangleCurves)
            {
                DirectionLine bSLine = new DirectionLine()
                {
                    Line = item,
                    Name = DirectionType.B10,
                    HostedFamily = refConnector.Owner,
                    hostedConnector = refConnector,
                    choosedTextNote = ChoosedTextNoteTypes.B10
                };

                // Only the first rectangle side gets the B10 note; the other sides keep a null
                // textNote, which the note lookup skips.
                if (!tPointAdded)
                {
                    TextNoteManager bSTextNoteManager = new TextNoteManager(
                        "B10",
                        tStartPoint,
                        tStartPoint,
                        document,
                        colorGray);

                    var bSText = bSTextNoteManager.Create();
                    bSLine.textNote = bSText;
                    textNotes.Add(bSText);

                    tPointAdded = true;
                }

                modelLines.Add(bSLine);
            }

            //Right

            XYZ rightDirection = XYZ.BasisZ.CrossProduct(connectorDirection).Normalize() * length;

            // Right is Z × connectorDirection scaled to length. Example: connectorDirection
            // (−1,0,0) gives (0,−1,0)·length; STD then heads along +X, and −Y lies to its right,
            // so the Right and Left labels follow STD's heading.
            DirectionLine rightLine = new DirectionLine()
            {
                Line = CreateModelLine(document, plane, lineStartPoint, lineStartPoint + rightDirection),
                Name = DirectionType.Right,
                HostedFamily = refConnector.Owner,
                hostedConnector = refConnector,
                choosedTextNote = ChoosedTextNoteTypes.R_Elbow
            };

            TextNoteManager rElbowTextNoteManager = new TextNoteManager(
                "R Elbow",
                lineStartPoint,
                lineStartPoint + rightDirection,
                document,
                colorGray);

            var rElbowText = rElbowTextNoteManager.Create();
            rightLine.textNote = rElbowText;
            textNotes.Add(rElbowText);

            modelLines.Add(rightLine);
            CreateArrowModelLine(rightLine, plane, 0.5);

            //Left

            XYZ leftDirection = rightDirection.Negate();

            DirectionLine leftLine = new DirectionLine()
            {
                Line = CreateModelLine(document, plane, lineStartPoint, lineStartPoint + leftDirection),
                Name = DirectionType.Left,
                HostedFamily = refConnector.Owner,
                hostedConnector = refConnector,
                choosedTextNote = ChoosedTextNoteTypes.L_Elbow
            };

            TextNoteManager lElbowTextNoteManager = new TextNoteManager(
                "L Elbow",
                lineStartPoint,
                lineStartPoint + leftDirection,
                document,
                colorGray);

            var lElbowText = lElbowTextNoteManager.Create();
            leftLine.textNote = lElbowText;
            textNotes.Add(lElbowText);

            modelLines.Add(leftLine);
            CreateArrowModelLine(leftLine, plane, 0.5);

            // The colour override is reapplied to every helper in modelLines, including those from
            // earlier calls in the same pass.
            OverrideLineColor(document, modelLines, new Autodesk.Revit.DB.Color(227, 55, 27));
        }

        private XYZ GetPrependicularVector(XYZ input)
        {
            // Horizontal perpendicular: input × Z, normalized. Example: (1,0,0) gives (0,−1,0).
            return input.CrossProduct(XYZ.BasisZ).Normalize();
        }

        /// <summary>
        /// Adds two arrowhead strokes at the line's end point. Each is a copy of the last
        /// arrowLength of the line, running back from the end and rotated +30° or −30° about a
        /// vertical axis through the end. Both copy the line's name, host, connector and note, so
        /// picking an arrowhead acts like picking the line.
        /// </summary>
        private void CreateArrowModelLine(DirectionLine currentLine, SketchPlane sketchPlane, double arrowLength)
        {
            var curveD = currentLine.Line as ModelCurve;
            XYZ arrowVector = Line.CreateBound(curveD.GeometryCurve.GetEndPoint(0), curveD.GeometryCurve.GetEndPoint(1)).Direction * arrowLength;

            var line = Line.CreateBound(
                                        curveD.GeometryCurve.GetEndPoint(1),
                                        curveD.GeometryCurve.GetEndPoint(1) + XYZ.BasisZ
                                        );

            DirectionLine arrowLine = new DirectionLine()
            {
                Line = CreateModelLine(document,
                sketchPlane,
                curveD.GeometryCurve.GetEndPoint(1),
                curveD.GeometryCurve.GetEndPoint(1) - arrowVector),
                Name = currentLine.Name,
                HostedFamily = currentLine.HostedFamily,
                hostedConnector = currentLine.hostedConnector,
                choosedTextNote = currentLine.choosedTextNote,
                textNote = currentLine.textNote
            };
            document.Regenerate();

            ElementTransformUtils.RotateElement(
                document,
                arrowLine.Line.Id,
                line,
                (Math.PI / 180) * 30);

            DirectionLine arrowLine1 = new DirectionLine()
            {
                Line = CreateModelLine(document,
                sketchPlane,
                curveD.GeometryCurve.GetEndPoint(1),
                curveD.GeometryCurve.GetEndPoint(1) - arrowVector),
                Name = currentLine.Name,
                HostedFamily = currentLine.HostedFamily,
                hostedConnector = currentLine.hostedConnector,
                choosedTextNote = currentLine.choosedTextNote,
                textNote = currentLine.textNote
            };
            document.Regenerate();

            ElementTransformUtils.RotateElement(
                document,
                arrowLine1.Line.Id,
                line,
                (Math.PI / 180) * -30);
            document.Regenerate();

            modelLines.Add(arrowLine);
            modelLines.Add(arrowLine1);

        }

        /// <summary>
        /// The curve is created on the given sketch plane, so the line must lie in that plane.
        /// </summary>
        private ModelCurve CreateModelLine(Document doc, SketchPlane sketchPlane, XYZ startPoint, XYZ endPoint)
        {
            var line = Line.CreateBound(startPoint, endPoint);
            return doc.Create.NewModelCurve(line, sketchPlane);
        }

        /// <summary>
        /// Sets an empty override and then one with the projection line colour on each helper in
        /// the active view. The loop bound comes from the modellines argument and the elements from
        /// the modelLines field; the one caller passes that field. A failure on one line shows the
        /// exception, and the loop continues.
        /// </summary>
        private void OverrideLineColor(Document doc, List<DirectionLine> modellines, Autodesk.Revit.DB.Color color)
        {
            for (int i = 0; i < modellines.Count(); i++)
            {
                OverrideGraphicSettings overrideGraphic = new OverrideGraphicSettings();

                try
                {
                    doc.ActiveView.SetElementOverrides(modelLines[i].Line.Id, overrideGraphic);

                    doc.Regenerate();
                    overrideGraphic.SetProjectionLineColor(color);

                    doc.ActiveView.SetElementOverrides(modelLines[i].Line.Id, overrideGraphic);
                    doc.Regenerate();
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }

        }

        /// <summary>
        /// Creates a new SketchPlane element in the document on every call, one per helper set.
        /// </summary>
        private SketchPlane GenerateWorkPlane(XYZ startpoint, XYZ normal)
        {
            var workPlane = Plane.CreateByNormalAndOrigin(
                normal,
                startpoint);

            return SketchPlane.Create(document, workPlane);
        }

        /// <summary>
        /// Maps the command-link results to "1", "2" and "3"; any other result gives an empty
        /// string, which StartDesign treats as a stop.
        /// </summary>
        private string taskdialogSelection(TaskDialogResult tdRes)
        {
            if (tdRes == TaskDialogResult.CommandLink1)
            {
                return "1";
            }
            else if (tdRes == TaskDialogResult.CommandLink2)
            {
                return "2";
            }
            else if (tdRes == TaskDialogResult.CommandLink3)
            {
                return "3";
            }
            return "";
        }

        /// <summary>
        /// True only for a FamilyInstance whose G_ProductGroup text equals some product_group_name
        /// in the catalogue. A missing parameter, a missing JSON key or any exception during the
        /// search gives false.
        /// </summary>
        private bool IsFamilyInstanceOurs(Element element)
        {
            if (element is FamilyInstance)
            {
                Parameter pg = element.LookupParameter("G_ProductGroup");
                if (pg == null)
                {
                    return false;
                }

                bool isPartOfProductGroup;
                try
                {
                    isPartOfProductGroup = ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Any(standard => standard["product_group_name"].ToString().Equals(pg.AsString()));
                }
                catch
                {
                    isPartOfProductGroup = false;
                }

                return isPartOfProductGroup;
            }

            return false;
        }

        /// <summary>
        /// Finds the first catalogue group named ProductStandarts.Main_Group with status "1", then
        /// loads each product of that group with status 1 in form_sort_index order. An item that
        /// fails or yields no symbol is skipped, which moves every later symbol down one place in
        /// the positional list. Errors show a message box and never reach the caller.
        /// </summary>
        private void GetFamilySymbols()
        {
            try
            {
                var mainProductGroup_id = string.Empty;
                foreach (JToken standard in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    if (standard["product_group_name"].ToString().Equals(ProductStandarts.Main_Group) &&
                        standard["status"].ToString().Equals("1"))
                    {
                        mainProductGroup_id = standard["id"].ToString();
                        break;
                    }
                }

                // With no matching group, familySymbols stays empty and the first indexed use in
                // StartDesign throws.
                if (string.IsNullOrEmpty(mainProductGroup_id)) { return; }

                var familyNames =
                    ImportantJsons.busbar_products["Busbar_PlugIn_Products"]
                        .Where(x =>
                                x.Value<int>("products_group_id") == Convert.ToInt32(mainProductGroup_id) &&
                                x.Value<int>("status") == 1)
                        .OrderBy(x => x.Value<int>("form_sort_index"))
                        .Select(x => new { ProductName = x.Value<string>("product_name"), TypeName = x.Value<string>("product_symbol_name") })
                        .ToList();

                foreach (var item in familyNames)
                {
                    try
                    {
                        Helper.InsertElement(document, item.ProductName, item.TypeName);
                        document.Regenerate();

                        var symbol = Helper.GetSymbol(document, item.ProductName, item.TypeName);
                        if (symbol != null)
                        {
                            familySymbols.Add(symbol);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("Load product issue (" + item.ProductName + "): " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Build General Issue: " + ex.Message + "\nStack: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Inactive symbols must be activated before NewFamilyInstance can place them; a failure on
        /// one symbol is swallowed and the rest are still processed.
        /// </summary>
        private void ActivateSymbols()
        {
            for (int i = 0; i < familySymbols.Count(); i++)
            {
                try
                {
                    if (!familySymbols[i].IsActive)
                    {
                        familySymbols[i].Activate();
                        document.Regenerate();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Deletes each tracked note, ignoring any whose deletion throws, then empties the list so
        /// that later calls start fresh.
        /// </summary>
        private void DeleteAllTextNotes()
        {
            for (int i = 0; i < textNotes.Count(); i++)
            {
                try
                {
                    document.Delete(textNotes[i].Id);
                    document.Regenerate();
                }
                catch
                {
                }
            }
            textNotes.Clear();
        }

        /// <summary>
        /// Returns the origin of the first planar face in the instance geometry whose area, rounded
        /// to 12 decimals, equals a fixed value, or (0,0,0) if none matches. Each top-level
        /// geometry object is cast to GeometryInstance, so an element whose geometry has other
        /// top-level objects throws InvalidCastException.
        /// </summary>
        private XYZ ElectricalDirectionPoint(Element element)
        {
            XYZ middlePoint = new XYZ();

            // Get the geometry of the fitting
            Options options = new Options();
            double area = 0.001217206821997;

            foreach (GeometryObject geomObj in element.get_Geometry(options))
            {
                bool will_break = false;
                foreach (GeometryObject geomObj2 in ((GeometryInstance)geomObj).GetInstanceGeometry())
                {
                    if (geomObj2 is Solid)
                    {
                        foreach (Face face in ((Solid)geomObj2).Faces)
                        {
                            if (Math.Round(face.Area, 12) == Math.Round(area, 12))
                            {
                                middlePoint = (face as PlanarFace).Origin;
                                will_break = true;
                                break;
                            }
                        }
                        if (will_break)
                            break;
                    }
                }
                if (will_break)
                    break;
            }
            return middlePoint;
        }

        /// <summary>
        /// Looks up the reference element's neutral or electrical directions and returns the one
        /// whose connector origin almost equals refConnector's origin, or the zero vector when none
        /// matches. Every call in this class passes true, so only the neutral branch runs.
        /// </summary>
        private XYZ GetClosestDirectionOfElement(Element refElement, Connector refConnector, bool forneutralDirection)
        {
            XYZ direction = new XYZ();

            BusbarInformationCollector collector1 =
                new BusbarInformationCollector(document, refElement);

            BusbarElementInformationColletion information = collector1.ElementDirectionInformations();

            // Get directions
            if (forneutralDirection)
            {
                foreach (var dir in information.NeutralDirections)
                {
                    if (dir.Connector.Origin.IsAlmostEqualTo(refConnector.Origin))
                    {
                        direction = dir.Direction;
                        break;
                    }
                }
            }
            else
            {
                foreach (var dir in information.ElectricalDirections)
                {
                    if (dir.Connector.Origin.IsAlmostEqualTo(refConnector.Origin))
                    {
                        direction = dir.Direction;
                        break;
                    }

                }
            }

            return direction;
        }

        /// <summary>
        /// Applies the given symbol to the parameters Box 1 through Box 6 (loop values 1 to 6)
        /// through FamilySymbolManager, then regenerates once.
        /// </summary>
        private void SetTOBIntoStd(Element selectedElement, Autodesk.Revit.DB.FamilySymbol familySymbol)
        {
            string startParam = "Box ";
            for (int i = 1; i < 7; i++)
            {
                FamilySymbolManager.SetFamilySymbol(selectedElement, familySymbol, startParam + i.ToString());
            }
            document.Regenerate();
        }

        /// <summary>
        /// Numbers the run elements in placement order. Elements whose PositionInfoCollector has
        /// the same Name and the same listed lookup values share a number; each new combination
        /// takes the next number. Example: elements A, B and A′, with A′ matching A, get 1, 2 and
        /// 1. The number is written to the Position parameter as text. Any exception shows a
        /// message box and leaves the numbers already written.
        /// </summary>
        private void SetPositionNumbersIntoElements()
        {
            try
            {
                List<BusbarElementInformationColletion> informations = new List<BusbarElementInformationColletion>();

                foreach (Element item in designedElineKdLine)
                {
                    BusbarInformationCollector information = new BusbarInformationCollector(document, item);
                    informations.Add(information.ElementDirectionInformations());
                }

                List<PositionInfoCollector> informationCollectors = new List<PositionInfoCollector>();

                var currentNumber = 1;
                foreach (var informationCollector in informations)
                {
                    // The element is reached through the owner of its first electrical connector.
                    // An element with no electrical directions throws on First(), and the catch
                    // ends the numbering.
                    var reference = document.GetElement(informationCollector.ElectricalDirections.First().Connector.Owner.Id);
                    PositionNumberGenerator generator = new PositionNumberGenerator(document, reference);

                    PositionInfoCollector collector = generator.GetInformation();
                    var present = informationCollectors.FirstOrDefault(p =>
                                p.Name.Equals(collector.Name) &&
                                p.ElementLookupParameters.A.Equals(collector.ElementLookupParameters.A) &&
                                p.ElementLookupParameters.A1.Equals(collector.ElementLookupParameters.A1) &&
                                p.ElementLookupParameters.B.Equals(collector.ElementLookupParameters.B) &&
                                p.ElementLookupParameters.B1.Equals(collector.ElementLookupParameters.B1) &&
                                p.ElementLookupParameters.C.Equals(collector.ElementLookupParameters.C) &&
                                p.ElementLookupParameters.H.Equals(collector.ElementLookupParameters.H) &&
                                p.ElementLookupParameters.O_Dimen.Equals(collector.ElementLookupParameters.O_Dimen) &&
                                p.ElementLookupParameters.C_Dimen.Equals(collector.ElementLookupParameters.C_Dimen) &&
                                p.ElementLookupParameters.D_RotationAngle.Equals(collector.ElementLookupParameters.D_RotationAngle) &&
                                p.ElementLookupParameters.G_Mark.Equals(collector.ElementLookupParameters.G_Mark));

                    if (present != null)
                    {
                        informationCollector.PositionNumber = present.PositionNumber;
                    }
                    else
                    {
                        collector.PositionNumber = currentNumber;
                        informationCollectors.Add(collector);
                        informationCollector.PositionNumber = currentNumber;
                        currentNumber++;
                    }

                    LineProps.SetParameterValue(reference, "Position", informationCollector.PositionNumber.ToString());

                }
                document.Regenerate();

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Returns 3000 divided by the UnitType factor, unless a group named mainProductGroup is
        /// found, in which case that group's max_length divided by the same factor is used. Unlike
        /// GetFamilySymbols, the group's status is not checked. Example: a max_length of 2500 gives
        /// 2500 / UnitFactor.
        /// </summary>
        private double SettingSTDLength(string mainProductGroup)
        {
            UnitType unitType = new UnitType(document);
            var unitFactor = unitType.UnitFactor;

            var length = 3000 / unitFactor;
            foreach (JToken standard in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (standard["product_group_name"].ToString().Equals(mainProductGroup))
                {
                    length = Convert.ToDouble(standard["max_length"].ToString()) / unitFactor;
                    break;
                }
            }

            return length;
        }
    }
}
