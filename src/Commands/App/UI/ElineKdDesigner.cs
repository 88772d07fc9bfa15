/*
 * Lets the user lay out a chain of busbar family instances one piece at a time inside a single
 * transaction. StartDesign loads and activates the product symbols, then starts either from a
 * picked point or from an existing element with free connectors. For each free connector,
 * CreateDirectionLines draws temporary model curves and text notes; the picked curve or note
 * chooses a symbol through DecideSymbolWithDirection, and PlaceNewInstance rotates, moves and
 * connects the new piece to the hosting connector. After each placement all temporary curves and
 * notes are deleted and redrawn for every free connector. The loop ends when no connector is free
 * or the user cancels twice in a row, after which FixEndClosers, cleanup and
 * SetPositionNumbersIntoElements run before the commit.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MaterialSkin;
using MaterialSkin.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Busbar_2019_2020_2021.OfflineMode;
using Busbar_2019_2020_2021.UserForms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Holds all run state in instance fields, and canContinue is set back to true nowhere, so each
    /// design run needs a fresh instance of this class.
    /// </summary>
    public class ElineKdDesigner
    {
        /// <summary>
        /// Target of every create, delete, move, rotate and regenerate call in this class; the
        /// helpers modify the model, so they may only run while the transaction opened in
        /// StartDesign is started.
        /// </summary>
        private Document document;
        private UIDocument uidoc;
        private ExternalCommandData commandData;
        private UIApplication uiapp;

        /// <summary>
        /// Filled by GetFamilySymbols in form_sort_index order; later code uses positions 0 to 6
        /// (straight, both elbows, T module, temporary start marker, first piece and fallback, end
        /// closer, and the symbol handed to SetTOBIntoStd), so at least seven symbols must load, in
        /// that order and with no gaps.
        /// </summary>
        private List<FamilySymbol> familySymbols = new List<FamilySymbol>();
        /// <summary>
        /// Every temporary curve drawn around free connectors, including arrowheads and rectangle
        /// edges; each entry carries its host element and connector, so picking any of them tells
        /// the loop where the new piece attaches.
        /// </summary>
        private List<DirectionLine> modelLines = new List<DirectionLine>();
        /// <summary>
        /// Cleared by any cancelled pick, rejected element or failed check; once false it skips the
        /// placement loop and the run only commits.
        /// </summary>
        private bool canContinue = true;
        /// <summary>
        /// Placed elements in placement order; position 0 is the starting element, later indexes
        /// match those stored in parametricChangedIndexes, and PlaceEndCloser appends end closers
        /// to the same list.
        /// </summary>
        private List<Element> designedElineKdLine = new List<Element>();
        /// <summary>
        /// T-module direction entries from TModuleDirectionLineManager; like modelLines they are
        /// deleted from the document and emptied after every placement.
        /// </summary>
        private List<TModuleDirecionLine> tModuleLines = new List<TModuleDirecionLine>();
        /// <summary>
        /// Labels created next to direction lines; DirectionLine entries also reference them, and
        /// DeleteAllTextNotes deletes them all and empties this list.
        /// </summary>
        private List<TextNote> textNotes = new List<TextNote>();
        /// <summary>
        /// Indexes into designedElineKdLine whose "Electric current direction" PlaceNewInstance
        /// toggled; FixEndClosers uses them to decide whether PlaceEndCloser sets the owner's "End
        /// Closer" parameter.
        /// </summary>
        private List<int> parametricChangedIndexes = new List<int>();


        /// <summary>
        /// Reads commandData.Application at once, so a null commandData throws here, before any
        /// model work.
        /// </summary>
        public ElineKdDesigner(Document document, UIDocument uIDocument, ExternalCommandData commandData)
        {
            this.document = document;
            this.uidoc = uIDocument;
            this.commandData = commandData;
            this.uiapp = commandData.Application;
        }

        /// <summary>
        /// The main starter point of the Eline KD Designer algorithm.
        /// </summary>
        public void StartDesign()
        {
            // The whole run is one transaction: every normal path commits it, and the catch block
            // rolls it back, so an exception undoes placed pieces and temporary lines together.
            Transaction tr = new Transaction(document, "E-LINE KD Design");
            tr.Start();

            // The updaters are unregistered before any change so they do not react to intermediate
            // geometry; every exit path, the rethrowing catch included, registers both again.
            DuctUpdater.Unregister();
            InstanceUpdater.Unregister();
            try
            {

            // Symbols must be loaded before they are activated, and NewFamilyInstance below needs
            // active symbols; if no symbol loads, the familySymbols[3] access throws and the catch
            // rolls everything back.
            GetFamilySymbols();
            ActivateSymbols();

            // Offers two command links; cancelling goes to the final else branch, which commits an
            // empty transaction and registers the updaters again.
            TaskDialog td = new TaskDialog("TaskDialog")
            {
                Id = "startkdDesign",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                Title = "Choose start condition for E-LINE KD Design :",
                TitleAutoPrefix = true,
                AllowCancellation = true,
                MainInstruction = "Please decide start condition of the E-LINE KD Design.",
                FooterText = "VELVEREN Elektrik A.S.",
            };

            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Start from a point");
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Choose an E-LINE KD element");

            TaskDialogResult result = td.Show();

            if (result != TaskDialogResult.Cancel)
            {
                // taskdialogSelection never returns null, so this check always passes; an
                // unexpected result maps to "" or "3" and reaches the branch that clears
                // canContinue.
                string taskDialogResult = taskdialogSelection(result);
                if (taskDialogResult != null)
                {
                    FamilyInstance startingElement = null;
                    FamilyInstance tempFamilyInstance = null;
                    if (taskDialogResult.Equals("1"))
                    {
                        XYZ point = null;
                        try
                        {
                            // PickPoint throws when the user presses Escape; the catch-all turns
                            // any failure into canContinue = false instead of ending the
                            // transaction.
                            point = uidoc.Selection.PickPoint("Pick a point for E-LINE KD Design.");
                        }
                        catch
                        {
                            canContinue = false;
                        }
                        if (canContinue)
                        {
                            // A temporary familySymbols[3] instance at the picked point; it is
                            // never added to designedElineKdLine and is deleted if the second pick
                            // is cancelled or the run ends with only the first piece.
                            tempFamilyInstance = document.Create.NewFamilyInstance(point, familySymbols[3],
                                Autodesk.Revit.DB.Structure.StructuralType.NonStructural);

                            // Regenerating first lets LineProps.ElectricalDirection read the
                            // geometry and transform of the new instance.
                            document.Regenerate();
                            XYZ target = null;
                            try
                            {
                                target = uidoc.Selection.PickPoint("Pick a direction point to determine the line direction.");
                            }
                            catch
                            {
                                canContinue = false;
                            }
                            if (canContinue)
                            {
                                // Points from the direction point back to the start. Example:
                                // start (0,0,0) and target (10,0,0) give (-1,0,0);
                                // CreateDirectionLines draws the straight line along the negated
                                // vector, toward the target.
                                XYZ direction = (point - target).Normalize();

                                // The first real piece uses familySymbols[4] with the picked
                                // direction as its reference direction, and its current direction
                                // parameter is fixed to 0.
                                FamilyInstance currentElementInstance = document.Create.NewFamilyInstance(point, familySymbols[4], direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                                document.Regenerate();

                                LineProps.SetParameterValue(currentElementInstance, "Electric current direction", 0);
                                document.Regenerate();


                                // Becomes index 0 of designedElineKdLine, which is what the
                                // one-element check after the loop counts.
                                designedElineKdLine.Add(currentElementInstance);


                                XYZ tempElectricalDirection = LineProps.ElectricalDirection(tempFamilyInstance);

                                if (tempElectricalDirection != null)
                                {
                                    // rotate if it should
                                    double angle = 0;
                                    // The rotation axis is vertical through the temporary
                                    // instance's origin, so all turns below stay in the XY plane.
                                    Transform tempTransform = tempFamilyInstance.GetTransform();
                                    Autodesk.Revit.DB.Line axis = Autodesk.Revit.DB.Line.CreateBound(tempTransform.Origin,
                                        tempTransform.Origin + XYZ.BasisZ);
                                    // AngleTo is unsigned (0 to π), so the first rotation may turn
                                    // the wrong way; the vectors are compared by their formatted
                                    // text, so they must match to the printed precision.
                                    if (!tempElectricalDirection.ToString().Equals(direction.ToString()))
                                    {
                                        angle = direction.AngleTo(tempElectricalDirection);
                                        ElementTransformUtils.RotateElement(document, tempFamilyInstance.Id, axis, angle);
                                    }

                                    // Re-read after the first rotation; a mismatch means the turn
                                    // went the wrong way, and rotating by -2 * angle leaves a net
                                    // turn of -angle.
                                    tempElectricalDirection = LineProps.ElectricalDirection(tempFamilyInstance);
                                    document.Regenerate();
                                    if (!tempElectricalDirection.ToString().Equals(direction.ToString()))
                                    {
                                        // Example: a needed turn of -90° gives angle π/2; the
                                        // first +90° misses, the -180° turn leaves -90°.
                                        ElementTransformUtils.RotateElement(document, tempFamilyInstance.Id, axis, -2 * angle);
                                    }

                                    // rotate it 180 to reverse direction
                                    ElementTransformUtils.RotateElement(document, tempFamilyInstance.Id, axis, Math.PI);

                                    document.Regenerate();
                                }

                                // move the temporary family 3.5 units along the direction
                                double distance = 3.5 / 1;
                                // Example: direction (-1,0,0) gives a move of (-3.5,0,0), away
                                // from the picked target point.
                                XYZ destination = direction * distance;
                                ElementTransformUtils.MoveElement(document, tempFamilyInstance.Id, destination);
                                document.Regenerate();


                                // Get all connections and make direction lines
                                List<Connector> currentElementConnectors = LineProps.ElementConnectors(currentElementInstance);
                                // Every connector of the new piece gets direction lines, and each
                                // set uses the same picked direction rather than one taken from
                                // its own connector.
                                for (int i = 0; i < currentElementConnectors.Count(); i++)
                                {
                                    CreateDirectionLines(currentElementConnectors[i], currentElementConnectors[i].Origin, direction, 5);
                                }

                                document.Regenerate();

                                // Set the start point
                                startingElement = currentElementInstance;
                            }
                            else
                            {
                                // Only the temporary marker exists at this point, so deleting it
                                // leaves the model unchanged before the empty commit.
                                document.Delete(tempFamilyInstance.Id);
                                document.Regenerate();
                            }
                        }
                    }
                    else if (taskDialogResult.Equals("2"))
                    {
                        Element startingElementwithPick = null;
                        try
                        {
                            // Any element can be picked; the checks below reject non-family
                            // instances, instances from other product groups, and instances with
                            // no free connector.
                            startingElementwithPick = document.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                        }
                        catch
                        {
                            canContinue = false;
                        }
                        if (canContinue)
                        {
                            FamilyInstance instance = startingElementwithPick as FamilyInstance;
                            if (instance != null)
                            {
                                // Membership is decided by the G_ProductGroup parameter matching a
                                // group name in the loaded product JSON.
                                bool isOurs = IsFamilyInstanceOurs(startingElementwithPick);
                                if (isOurs)
                                {
                                    // Counts unconnected connectors; zero means nothing can be
                                    // attached, and the run ends with a message.
                                    int emptyConnectorCount = LineProps.ElementConnectors(startingElementwithPick).Count(con => !con.IsConnected);
                                    if (emptyConnectorCount > 0)
                                    {
                                        // For families whose name contains "KD_STD", "End Closer"
                                        // is set to 0 before design continues; a missing parameter
                                        // makes parameter.HasValue throw, and the empty catch
                                        // ignores it.
                                        if (instance.Symbol.FamilyName.Contains("KD_STD"))
                                        {
                                            string familyParameter = "End Closer";
                                            Parameter parameter = startingElementwithPick.LookupParameter(familyParameter);
                                            try
                                            {
                                                if (parameter.HasValue)
                                                {
                                                    parameter.Set(0);
                                                    document.Regenerate();
                                                }
                                            }
                                            catch
                                            { }
                                        }
                                        // The picked element becomes index 0, so the one-element
                                        // cleanup after the loop never deletes it; that cleanup
                                        // only runs in point mode.
                                        startingElement = instance;
                                        designedElineKdLine.Add(startingElement);

                                        List<Connector> currentElementConnectors = LineProps.ElementConnectors(startingElement);
                                        for (int i = 0; i < currentElementConnectors.Count(); i++)
                                        {
                                            if (!currentElementConnectors[i].IsConnected)
                                            {
                                                // Creating first direction lines
                                                Transform refTransform = startingElement.GetTransform();
                                                // Points from the free connector toward the element
                                                // origin, so the straight line, drawn along its
                                                // negation, extends outward. Example: origin (0,0,0)
                                                // and connector (2,0,0) give (-1,0,0), and the line
                                                // runs to (7,0,0).
                                                XYZ direction = Autodesk.Revit.DB.Line.CreateBound(currentElementConnectors[i].Origin, refTransform.Origin).Direction;
                                                CreateDirectionLines(currentElementConnectors[i], currentElementConnectors[i].Origin,
                                                    direction, 5);
                                            }
                                        }
                                        document.Regenerate();
                                    }

                                    else
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                            "Selected element does not have any empty connectors!",
                                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                        canContinue = false;
                                    }
                                }
                                else
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                        "This is not VELVEREN Electic's E-LINE KD Product!",
                                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    canContinue = false;
                                }
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                    "Please choose an E-LINE KD Element!",
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                canContinue = false;
                            }
                        }
                    }
                    else
                    {
                        // Reached for "" or "3", which have no start mode.
                        canContinue = false;
                    }

                    if (canContinue)
                    {
                        // canceledChoosingElement counts consecutive cancellations only: any
                        // successful pick resets it, and two cancels in a row end the loop.
                        bool loop = true;
                        int canceledChoosingElement = 0;
                        while (loop)
                        {
                            try
                            {
                                // Escape raises OperationCanceledException, which the catch below
                                // counts; any other exception escapes to the outer catch and rolls
                                // back the run.
                                Element choosedElement = document.GetElement(uidoc.Selection.PickObject(ObjectType.Element, "Please select the direction or module for your line."));
                                if (choosedElement != null)
                                {
                                    canceledChoosingElement = 0;
                                    // direction selection or module direction selection looping scope
                                    // select direction file, if select done, create a family
                                    if (choosedElement is ModelCurve || choosedElement is TextNote)
                                    {
                                        // A picked curve matches at most one list by element id; a
                                        // picked text note matches neither, because notes are
                                        // separate elements, and is resolved through its stored
                                        // note below.
                                        DirectionLine choosedLine = modelLines.FirstOrDefault(line => line.Line.Id == choosedElement.Id);
                                        TModuleDirecionLine tModuleLine = tModuleLines.FirstOrDefault(line => line.Line.Id == choosedElement.Id);

                                        if (choosedElement is TextNote)
                                        {
                                            TextNote textNote = choosedElement as TextNote;
                                            // Returns the first DirectionLine that owns this note,
                                            // or failing that the T-module entry; null means the
                                            // note was not created by this run.
                                            object search = FindDirectionLineOrModuleDirectionLineFromTextNote(textNote, modelLines, tModuleLines);
                                            if (search != null)
                                            {
                                                if (search is DirectionLine)
                                                { choosedLine = search as DirectionLine; }
                                                else if (search is TModuleDirecionLine)
                                                { tModuleLine = search as TModuleDirecionLine; }
                                            }
                                            else
                                            {
                                                // Both lookups stay null here, so the "select model
                                                // Line" message at the else branch also appears
                                                // before the loop asks again.
                                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                    "Please choose only E-LINE KD Texts.",
                                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                            }
                                        }

                                        // At least one of the two is set, so
                                        // DecideSymbolWithDirection returns a symbol from
                                        // familySymbols.
                                        if (choosedLine != null || tModuleLine != null)
                                        {
                                            FamilySymbol choosedSymbol = null;
                                            if (choosedLine != null)
                                            { choosedSymbol = DecideSymbolWithDirection(choosedLine, null); }
                                            else
                                            { choosedSymbol = DecideSymbolWithDirection(null, tModuleLine); }


                                            FamilyInstance TempFamilyInstance = null;

                                            if (choosedSymbol != null)
                                            {
                                                if (tModuleLine != null)
                                                {
                                                    // T-module pieces are created by
                                                    // TModuleCreationManager from the chosen entry; the
                                                    // direction-name parameter settings below do not
                                                    // apply to them.
                                                    TModuleCreationManager tModuleManager = new TModuleCreationManager(document, choosedSymbol, tModuleLine);
                                                    TempFamilyInstance = tModuleManager.CreateModule() as FamilyInstance;
                                                }
                                                else
                                                {
                                                    // The start of the picked curve, or of the
                                                    // DirectionLine's own curve when a note was picked;
                                                    // this position is provisional, because
                                                    // PlaceNewInstance later moves the new connector
                                                    // onto the hosting connector.
                                                    XYZ lineStartPoint = null;
                                                    ModelCurve curveElement = choosedElement as ModelCurve;
                                                    if (curveElement != null)
                                                    {
                                                        lineStartPoint = curveElement.GeometryCurve.GetEndPoint(0);
                                                    }
                                                    else
                                                    {
                                                        lineStartPoint = (choosedLine.Line as ModelCurve).GeometryCurve.GetEndPoint(0);
                                                    }

                                                    // For the main lines the curve start is the
                                                    // connector origin; arrowheads and rectangle edges
                                                    // start elsewhere, which the later move corrects.
                                                    TempFamilyInstance = document.Create.NewFamilyInstance(lineStartPoint,
                                                        choosedSymbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                                                    document.Regenerate();
                                                    // Left and Right share familySymbols[1], so this
                                                    // parameter alone tells them apart: 0 for Left, 1
                                                    // for Right.
                                                    if (choosedLine.Name.Equals(DirectionType.Left))
                                                    {
                                                        LineProps.SetParameterValue(TempFamilyInstance, "Electric current direction", 0);
                                                        document.Regenerate();
                                                    }
                                                    else if (choosedLine.Name.Equals(DirectionType.Right))
                                                    {
                                                        LineProps.SetParameterValue(TempFamilyInstance, "Electric current direction", 1);
                                                        document.Regenerate();

                                                    }
                                                    else if (choosedLine.Name.Equals(DirectionType.Straight))
                                                    {
                                                        // set electric current direction
                                                        LineProps.SetParameterValue(TempFamilyInstance, "Electric current direction", 0);

                                                        // set the max lenght of the product
                                                        double meter = SettingSTDLength(ProductStandarts.Main_Group);

                                                        // set the straight product type of standard product
                                                        LineProps.SetParameterValue(TempFamilyInstance, "Electric current direction", 0);
                                                        // Straight pieces get "Special edition A" = 1 and "A
                                                        // custom" = the group's maximum length from
                                                        // SettingSTDLength, converted by the document unit
                                                        // factor.
                                                        LineProps.SetParameterValue(TempFamilyInstance, "Special edition A", 1);
                                                        LineProps.SetParameterValue(TempFamilyInstance, "A custom", meter);

                                                        document.Regenerate();
                                                    }
                                                    else if (choosedLine.Name.Equals(DirectionType.B10))
                                                    {
                                                        // The rectangle entries use familySymbols[4] with
                                                        // "Hide Direction" set to 1.
                                                        LineProps.SetParameterValue(TempFamilyInstance, "Hide Direction", 1);
                                                        document.Regenerate();
                                                    }
                                                }

                                                // Added before PlaceNewInstance, so Count - 1 passed
                                                // below is this piece's own index.
                                                designedElineKdLine.Add(TempFamilyInstance);

                                                // delete and clear everything after code runs successfully.
                                                try
                                                {
                                                    // Deletes from the end so RemoveAt never shifts
                                                    // entries not yet visited; the hosting connector
                                                    // kept in choosedLine or tModuleLine belongs to the
                                                    // family instance, so it stays usable after its
                                                    // curve is deleted.
                                                    for (int i = modelLines.Count - 1; i >= 0; i--)
                                                    {
                                                        document.Delete(modelLines[i].Line.Id);
                                                        modelLines.RemoveAt(i);
                                                        document.Regenerate();
                                                    }
                                                    // Any exception stops both loops, and the undeleted
                                                    // entries stay in the lists; only the separate note
                                                    // deletion below has its own empty catch.
                                                    for (int i = tModuleLines.Count - 1; i >= 0; i--)
                                                    {
                                                        document.Delete(tModuleLines[i].Line.Id);
                                                        try
                                                        {
                                                            document.Delete(tModuleLines[i].TextNote.Id);
                                                        }
                                                        catch { }
                                                        tModuleLines.RemoveAt(i);
                                                        document.Regenerate();
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                        ex.ToString(),
                                                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                                }
                                                // Removes the labels in textNotes, including the
                                                // ones the deleted DirectionLine entries referenced.
                                                DeleteAllTextNotes();
                                                document.Regenerate();
                                            }

                                            // general placement method
                                            FamilyInstance tempInstance = null;
                                            // The hosting connector and element come from the
                                            // chosen entry and are the fixed side the new piece is
                                            // aligned to.
                                            Connector temporaryConnector = null;

                                            if (tModuleLine != null)
                                            {
                                                temporaryConnector = tModuleLine.hostedConnector;
                                                tempInstance = tModuleLine.HostedFamily as FamilyInstance;
                                            }
                                            else
                                            {
                                                temporaryConnector = choosedLine.hostedConnector;
                                                tempInstance = choosedLine.HostedFamily as FamilyInstance;
                                            }
                                            // Rotates, moves and connects the new piece, and
                                            // records its index if its current direction had to be
                                            // flipped.
                                            PlaceNewInstance(TempFamilyInstance, tempInstance, temporaryConnector,
                                                designedElineKdLine.Count() - 1);

                                            // Lines are rebuilt for every free connector of every
                                            // placed piece, not just the newest, so all open ends
                                            // can be extended; no free connector left means the
                                            // loop ends.
                                            bool newLineCreated = false;
                                            // get all element connectors of designed element includes new created one and get a last connector of all element
                                            foreach (Element element in designedElineKdLine)
                                            {
                                                // End closers are not yet in designedElineKdLine
                                                // here, so only design pieces are scanned.
                                                List<Connector> listOfEmptyCons = LineProps.ElementConnectors(element).Where(con => !con.IsConnected).ToList();
                                                foreach (Connector conn in listOfEmptyCons)
                                                {
                                                    // The same outward rule as for the starting element:
                                                    // the direction runs from the connector toward its
                                                    // owner's origin.
                                                    CreateDirectionLines(conn, conn.Origin, Autodesk.Revit.DB.Line.CreateBound(conn.Origin, element.GetTransform().Origin).Direction, 5);
                                                    newLineCreated = true;
                                                }
                                            }

                                            startingElement = TempFamilyInstance;
                                            document.Regenerate();

                                            if (!newLineCreated)
                                            {
                                                loop = false;
                                            }
                                        }
                                        else
                                        {
                                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                            "Please select model Line for E-LINE KD product!",
                                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                                            // A wrong pick asks again without counting as a
                                            // cancellation.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                            "Please select model Line for E-LINE KD product!",
                                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                                        continue;
                                    }
                                }
                            }
                            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                            {
                                // Two cancellations in a row end the loop; one cancellation
                                // followed by a valid pick resets the count.
                                canceledChoosingElement++;
                                if (canceledChoosingElement >= 2)
                                {
                                    loop = false;
                                }
                            }
                        }

                        // if starting element could not connected to another element, delete everything
                        if (designedElineKdLine.Count().Equals(1) && taskDialogResult.Equals("1"))
                        {
                            // Only point mode places its own first piece, so a run that never
                            // attached a second piece removes that piece and the temporary marker;
                            // a picked existing element is left in place.
                            foreach (Element element in designedElineKdLine)
                            {
                                try
                                {
                                    document.Delete(element.Id);
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                                            ex.ToString(),
                                                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                            // The temporary marker is deleted on this path; otherwise it stays in
                            // the model.
                            if (tempFamilyInstance != null)
                            {
                                document.Delete(tempFamilyInstance.Id);
                            }
                            document.Regenerate();
                        }



                        // this process we should delete all created lines and clear all lists from Module conversion action and put end closers.
                        FixEndClosers();

                        // Same cleanup as inside the loop, needed because the loop exits while
                        // lines for the remaining free connectors still exist.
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
                                catch { }
                                tModuleLines.RemoveAt(i);
                                document.Regenerate();
                            }
                        }
                        catch (Exception ex)
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                ex.ToString(),
                                Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                        // The labels are deleted last, after the curve and T-module cleanup,
                        // whether or not that cleanup threw.
                        DeleteAllTextNotes();

                        // Receives the full list, including end closers appended by FixEndClosers.
                        Helper.GuidControl(designedElineKdLine);

                        // Resets the shared line name so the next form or command starts without
                        // it.
                        ProductFormSelectedValues.LineName = "";
                        document.Regenerate();

                        // this part sets position numbers with new G-Mark or existing position numbers.
                        SetPositionNumbersIntoElements();

                        // Called twice on the first element with a regeneration after each call;
                        // FirstOrDefault gives null for an empty list.
                        LineProps.MoveForwardAndBack(document, designedElineKdLine.FirstOrDefault());
                        document.Regenerate();
                        LineProps.MoveForwardAndBack(document, designedElineKdLine.FirstOrDefault());
                        document.Regenerate();
                        // The updaters are registered only after the commit, so they do not see
                        // this run's intermediate changes.
                        tr.Commit();

                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                    }
                    else
                    {
                        tr.Commit();
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                    }
                }
                else
                {
                    tr.Commit();
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }

            }
            else
            {
                tr.Commit();
                DuctUpdater.Register();
                InstanceUpdater.Register();
            }
            }
            catch
            {
                // Rollback is only valid on a started transaction; if the exception came after the
                // commit, the rollback is skipped and the exception still propagates.
                if (tr.GetStatus() == TransactionStatus.Started)
                {
                    tr.RollBack();
                }
                DuctUpdater.Register();
                InstanceUpdater.Register();
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }


        /// <summary>
        /// This method finds all lines (Text notes included DirectionLine, T Module Direction Line)
        /// </summary>
        private object FindDirectionLineOrModuleDirectionLineFromTextNote(TextNote textNote, List<DirectionLine> modelLines,
            List<TModuleDirecionLine> tModuleLines)
        {
            DirectionLine directionLine = null;
            TModuleDirecionLine tModuleLine = null;
            // Main straight, right and left lines are added before their arrowheads, and only the
            // first rectangle edge gets a note, so the first match is the main entry; entries with
            // a null note throw and the empty catch skips them.
            for (int i = 0; i < modelLines.Count; i++)
            {
                try
                {
                    if (modelLines[i].textNote.Id.Equals(textNote.Id))
                    {
                        directionLine = modelLines[i];
                        break;
                    }
                }
                catch
                {

                }
            }
            // Searched only when needed by the caller; its result is used only if no DirectionLine
            // owns the note.
            for (int i = 0; i < tModuleLines.Count; i++)
            {
                try
                {
                    if (tModuleLines[i].TextNote.Id.Equals(textNote.Id))
                    {
                        tModuleLine = tModuleLines[i];
                        break;
                    }
                }
                catch
                {

                }
            }


            // A DirectionLine match wins over a T-module match for the same note.
            if (directionLine != null)
            {
                return directionLine;
            }
            else if (tModuleLine != null)
            {
                return tModuleLine;
            }
            else
            {
                return null;
            }
        }


        private void FixEndClosers()
        {
            document.Regenerate();
            // Single-element runs are skipped, so no end closer is placed when only one piece
            // exists.
            if (designedElineKdLine.Count() > 1)
            {
                // Count is re-read on every iteration, and PlaceEndCloser appends each new closer,
                // so the loop also visits the closers it created.
                for (int i = 0; i < designedElineKdLine.Count(); i++)
                {
                    try
                    {
                        // The name test skips those appended closers, or any piece whose family
                        // name contains "End Closer"; a non-family element would throw here and be
                        // reported by the catch.
                        if ((designedElineKdLine[i] as FamilyInstance).Symbol.FamilyName.Contains("End Closer"))
                        {
                            // Blok eleman end closer ise gecildi, diğer elementleri düzenle
                        }
                        else
                        {
                            // True when PlaceNewInstance toggled this piece's current direction;
                            // PlaceEndCloser then leaves the owner's "End Closer" parameter
                            // unchanged.
                            bool elementNeutralChanged = false;
                            foreach (int index in parametricChangedIndexes)
                            {
                                if (index.Equals(i))
                                {
                                    elementNeutralChanged = true;
                                    break;
                                }
                            }
                            // Connectors that are still free after all placements are the open
                            // ends of the line.
                            List<Connector> eachElementConnectors = LineProps.ElementConnectors(designedElineKdLine[i]);
                            foreach (Connector connector in eachElementConnectors)
                            {
                                if (!connector.IsConnected)
                                {
                                    // One familySymbols[5] instance per free connector, created at
                                    // the connector origin and then aligned and connected by
                                    // PlaceEndCloser.
                                    FamilyInstance created = document.Create.NewFamilyInstance(connector.Origin,
                                        familySymbols[5], Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                                    document.Regenerate();
                                    PlaceEndCloser(created, connector.Owner as FamilyInstance, connector, elementNeutralChanged);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported for that element only, and the loop goes on to the
                        // next index.
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                ex.ToString(),
                                Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
        }


        /// <param name="newFamilyInstance"> new family instance, found with selection arrangement algorithm.<br />STD, R Elbow, L Elbow, or Any</param>
        /// <param name="refFamilyInstance"> FamilyInstance given as a starting point</param>
        /// <param name="refConnector"> The class, this algorithm needs two connector (one from new family, and one from given, reference elements), connector info given from Refference element</param>
        private void PlaceNewInstance(FamilyInstance newFamilyInstance, FamilyInstance refFamilyInstance, Connector refConnector,
            int elementIndex)
        {
            // Aligns the new piece in four steps: pick its connector, rotate it to face the
            // hosting connector, move the connectors together, then fix the current direction and
            // connect. angle is kept so a wrong turn can be undone with -2 * angle.
            double angle = 0;
            Transform nfamilyTransform = newFamilyInstance.GetTransform();
            Transform rfamilyTransform = refFamilyInstance.GetTransform();
            Autodesk.Revit.DB.Line axis = Autodesk.Revit.DB.Line.CreateBound(nfamilyTransform.Origin,
                nfamilyTransform.Origin + XYZ.BasisZ);

            // first connector selection (directions are decided by Selection point direction because selection made on the outbook point of an element)
            Connector currentElementSelectedConnector = null;
            // Takes the first electrical-direction entry whose direction differs from the vector
            // from the piece origin to that connector; if none differs, the selected connector
            // stays null and the Line.CreateBound call below throws, rolling back the run.
            BusbarInformationCollector bInfoCollector = new BusbarInformationCollector(document, newFamilyInstance);
            BusbarElementInformationColletion collection = bInfoCollector.ElementDirectionInformations();
            foreach (ElectricalDirectionBag electricalDirectionBag in collection.ElectricalDirections)
            {
                XYZ directionLine = Autodesk.Revit.DB.Line.CreateBound(nfamilyTransform.Origin, electricalDirectionBag.Connector.Origin).Direction;
                if (!electricalDirectionBag.Direction.IsAlmostEqualTo(directionLine))
                {
                    currentElementSelectedConnector = electricalDirectionBag.Connector;
                    break;
                }
            }

            // The hosting connector is never moved; only the new piece turns and shifts.
            Connector refElementSelectedConnector = refConnector;

            // Both vectors run from an element origin to its connector, so turning the first onto
            // the second makes the new connector face the same way as the host connector.
            XYZ currentLinePlacedDirection = Autodesk.Revit.DB.Line.CreateBound(nfamilyTransform.Origin,
                currentElementSelectedConnector.Origin).Direction;
            XYZ refLinePlacedDirection = Autodesk.Revit.DB.Line.CreateBound(rfamilyTransform.Origin,
                refElementSelectedConnector.Origin).Direction;

            // Unsigned angle from 0 to π; the lock region below checks the result and turns back
            // if the guess went the wrong way.
            angle = currentLinePlacedDirection.AngleTo(refLinePlacedDirection);

            ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, axis, angle);

            #region Lock the Model
            // if direction not same as it should, rotate back the direction
            document.Regenerate();
            // The transform must be read again after regeneration, because the stored one
            // describes the pre-rotation pose.
            nfamilyTransform = newFamilyInstance.GetTransform();
            currentLinePlacedDirection = Autodesk.Revit.DB.Line.CreateBound(nfamilyTransform.Origin,
                currentElementSelectedConnector.Origin).Direction;

            // Compared as formatted text; on a mismatch the -2 * angle turn leaves a net rotation
            // of -angle.
            if (!currentLinePlacedDirection.ToString().Equals(refLinePlacedDirection.ToString()))
            {
                ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, axis, -2 * angle);
                document.Regenerate();
            }
            #endregion
            // regenerate
            document.Regenerate();

            // get the direction again
            collection = bInfoCollector.ElementDirectionInformations();
            // Stays the zero vector if the selected connector is not found in the refreshed
            // collection, which then fails the text comparison below and adds a half turn.
            XYZ current_direction = new XYZ();
            foreach (ElectricalDirectionBag electricalDirectionBag in collection.ElectricalDirections)
            {
                if (currentElementSelectedConnector == electricalDirectionBag.Connector)
                {
                    current_direction = electricalDirectionBag.Direction;
                    break;
                }
            }

            // A remaining mismatch is fixed by a 180° turn about the same vertical axis.
            if (!refLinePlacedDirection.ToString().Equals(current_direction.ToString()))
            {
                // if not rotate it again because of lock failure to get the direction, and best way to fix direction causing nearest old line
                ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, axis, Math.PI);
                document.Regenerate();
            }

            // move the module with delta point
            XYZ pointOne = refConnector.Origin;
            // Translation that puts the new connector onto the host connector. Example: host at
            // (5,0,0) and new connector at (5.2,1,0) give (-0.2,-1,0).
            XYZ moveDirection = pointOne - currentElementSelectedConnector.Origin;

            ElementTransformUtils.MoveElement(document, newFamilyInstance.Id, moveDirection);

            // regenerate
            document.Regenerate();
            // The regenerations make the connector origins read below reflect the move.
            document.Regenerate();

            #region Get A ClosestDirection and True elemend direction closest to Element refferenced element
            // Neutral direction of the host at its connector; a zero vector comes back if no
            // entry's connector sits at that origin.
            XYZ ref_direction = GetClosestDirectionOfElement(refFamilyInstance, refConnector, true);

            // After the move one connector of the new piece coincides with the host connector;
            // Line.CreateBound throws for coincident points, the catch records 0, and that
            // connector becomes the minimum.
            var newElemElementConnectors = LineProps.ElementConnectors(newFamilyInstance);
            var distances = new List<double>();
            foreach (var conn in newElemElementConnectors)
            {
                try
                {
                    var dist = Autodesk.Revit.DB.Line.CreateBound(refConnector.Origin, conn.Origin).Length;
                    distances.Add(dist);
                }
                catch
                {
                    distances.Add(0);
                }
            }
            // If several distances tie, IndexOf returns the first, so connector order breaks ties.
            var min = distances.Min();
            var minIndex = distances.IndexOf(min);

            // The closest connector identifies the joint on the new piece, and its neutral
            // direction is compared with the host's.
            Connector closestConnector = newElemElementConnectors[minIndex];
            XYZ cur_direction = GetClosestDirectionOfElement(newFamilyInstance, closestConnector, true);
            #endregion

            #region Change the neutral direction for elbows
            //add index to changed parameters
            if (!ref_direction.IsAlmostEqualTo(cur_direction))
            {
                // Records this piece so FixEndClosers later leaves the owner's "End Closer"
                // parameter untouched on its free connectors.
                parametricChangedIndexes.Add(elementIndex);
                int index = LineProps.GetParmeterValue<int>(document, newFamilyInstance, "Electric current direction");
                int newIndex = 0;
                // Toggles 0 to 1 and any other value to 0.
                if (index == 0)
                {
                    newIndex = 1;
                }
                else
                {
                    newIndex = 0;
                }
                LineProps.SetParameterValue(newFamilyInstance, "Electric current direction", newIndex);
                document.Regenerate();
            }
            #endregion

            // set TOB to Standard transition
            SetTOBIntoStd(newFamilyInstance, familySymbols[6]);

            // Connecting happens after all moves and parameter changes; a failure is only shown,
            // and the placed piece stays unconnected.
            try
            {
                refConnector.ConnectTo(currentElementSelectedConnector);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                    ex.ToString(),
                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            // Cleared on every placed piece; a missing parameter makes HasValue throw, and the
            // empty catch ignores it.
            string familyParameter = "End Closer";
            Parameter parameter = newFamilyInstance.LookupParameter(familyParameter);
            try
            {
                if (parameter.HasValue)
                {
                    // Reversed because of the sequence
                    parameter.Set(0);
                }
            }
            catch
            { }
            document.Regenerate();
        }


        private void PlaceEndCloser(FamilyInstance newFamilyInstance, FamilyInstance refFamilyInstance, Connector refConnector, bool elementNeutralChanged)
        {
            // Starts from a known current direction of 0; the neutral check at the end of the
            // method may toggle it.
            LineProps.SetParameterValue(newFamilyInstance, "Electric current direction", 0);
            document.Regenerate();

            // Same rotate-check-turn-back scheme as PlaceNewInstance, with the closer's first
            // connector as its joint and the origin of a face found by ElectricalDirectionPoint as
            // the reference point.
            double angle = 0;
            Transform nfamilyTransform = newFamilyInstance.GetTransform();
            XYZ position = nfamilyTransform.Origin;
            Transform rfamilyTransform = refFamilyInstance.GetTransform();
            Autodesk.Revit.DB.Line axis = Autodesk.Revit.DB.Line.CreateBound(position,
                position + XYZ.BasisZ);

            // Only the first connector is used, so the closer family is expected to join through
            // its first connector.
            List<Connector> allConnectors = LineProps.ElementConnectors(newFamilyInstance);
            // If no face matches, this is the zero point, so the vector is taken from the model
            // origin.
            XYZ currentElementNeutralDirection = ElectricalDirectionPoint(newFamilyInstance);
            XYZ currentElementSelectedConnector = Autodesk.Revit.DB
                .Line.CreateBound(currentElementNeutralDirection, allConnectors.First().Origin).Direction;

            // Runs from the host origin to the free connector, the outward direction the closer
            // must face.
            XYZ refElementSelectedConnector = Autodesk.Revit.DB.Line
                .CreateBound(rfamilyTransform.Origin, refConnector.Origin).Direction;

            // Move it to ref position
            XYZ pointOne = refConnector.Origin;
            // The move comes first so the rotation below turns the closer about its new position.
            XYZ moveDirection = pointOne - allConnectors.First().Origin;
            ElementTransformUtils.MoveElement(document, newFamilyInstance.Id, moveDirection);
            document.Regenerate();

            // Unsigned angle; the check after the rotation decides whether to turn back by -2 *
            // angle.
            angle = currentElementSelectedConnector.AngleTo(refElementSelectedConnector);

            ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, axis, angle);

            document.Regenerate();
            #region Lock the direction rotated
            // Re-read after rotating; nw removes Z so height differences cannot break the
            // comparison below.
            currentElementNeutralDirection = ElectricalDirectionPoint(newFamilyInstance);
            currentElementSelectedConnector = nw(Autodesk.Revit.DB
                .Line.CreateBound(currentElementNeutralDirection, allConnectors.First().Origin).Direction);
            // The axis is rebuilt at the moved origin, so the turn-back rotation pivots where the
            // closer now is.
            nfamilyTransform = newFamilyInstance.GetTransform();
            position = nfamilyTransform.Origin;
            axis = Autodesk.Revit.DB.Line.CreateBound(position,
                position + XYZ.BasisZ);
            document.Regenerate();

            // Both vectors pass through LineProps.ModifyPoint before the text comparison, so both
            // sides use the same form.
            currentElementSelectedConnector = LineProps.ModifyPoint(currentElementSelectedConnector);
            refElementSelectedConnector = LineProps.ModifyPoint(refElementSelectedConnector);

            if (!currentElementSelectedConnector.ToString().Equals(refElementSelectedConnector.ToString()))
            {
                ElementTransformUtils.RotateElement(document, newFamilyInstance.Id, axis, -2 * angle);
                document.Regenerate();
            }
            #endregion
            // Only for owners whose current direction was not toggled in PlaceNewInstance.
            if (!elementNeutralChanged)
            {
                // The parameter is looked up on the owner of the free connector, not on the new
                // closer.
                Parameter neutralPressure = refConnector.Owner.LookupParameter("End Closer");
                try
                {
                    if (neutralPressure != null)
                    {
                        neutralPressure.Set(1);
                        document.Regenerate();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            try
            {
                // Connectors are read again because the rotation turned the closer about its
                // origin and shifted its first connector away from the host connector; the second
                // move brings them back together before connecting.
                allConnectors = LineProps.ElementConnectors(newFamilyInstance);
                moveDirection = pointOne - allConnectors.First().Origin;
                ElementTransformUtils.MoveElement(document, newFamilyInstance.Id, moveDirection);
                document.Regenerate();

                refConnector.ConnectTo(allConnectors.First());
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                    ex.ToString(),
                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            // flip the electric current direction if the neutral directions differ
            XYZ refElementNeutralDirection = GetClosestDirectionOfElement(refFamilyInstance, refConnector, true);
            // Compares the host's neutral direction at this joint with the closer's; a zero host
            // vector counts as a mismatch and toggles the parameter.
            XYZ curElementNeutralDirection = LineProps.NoutralDirection(newFamilyInstance);
            try
            {
                // Failures while reading or setting the parameter are ignored, so the closer is
                // still recorded below.
                if (!refElementNeutralDirection.IsAlmostEqualTo(curElementNeutralDirection))
                {
                    int index = LineProps.GetParmeterValue<int>(document, newFamilyInstance, "Electric current direction");
                    int newIndex = 0;
                    if (index == 0)
                    {
                        newIndex = 1;
                    }
                    else
                    {
                        newIndex = 0;
                    }
                    LineProps.SetParameterValue(newFamilyInstance, "Electric current direction", newIndex);
                    document.Regenerate();
                }
            }
            catch
            { }

            // Appending here makes the FixEndClosers loop reach this closer and skip it by name.
            designedElineKdLine.Add(newFamilyInstance);
        }

        private Autodesk.Revit.DB.FamilySymbol DecideSymbolWithDirection(DirectionLine choosedLine, TModuleDirecionLine tModuleLine)
        {
            // Returns null only when both inputs are null; a T-module entry wins over a
            // DirectionLine.
            if (choosedLine == null && tModuleLine == null)
                return null;
            else if (tModuleLine != null)
            {
                return familySymbols[2];
            }
            else
            {
                // Left and Right both map to familySymbols[1]; StartDesign then sets the direction
                // parameter to tell them apart.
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
                else
                {
                    // Every other name, B10 included, maps to familySymbols[4].
                    return familySymbols[4];
                }
            }
        }


        private void CreateDirectionLines(Connector refConnector, XYZ lineStartPoint, XYZ connectorDirection, double length)
        {

            // A new horizontal sketch plane through the connector origin, so all curves for this
            // connector lie at its height.
            SketchPlane sketchPlane = GenerateWorkPlane(lineStartPoint, XYZ.BasisZ);

            // Label color for the text notes; the curves get a separate override color at the end
            // of the method.
            Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(113, 121, 126);


            // Straight
            DirectionLine straight = new DirectionLine()
            {
                Line = CreateModelLine(
                document, sketchPlane, lineStartPoint, lineStartPoint + -connectorDirection * length), // Straight
                Name = DirectionType.Straight,
                HostedFamily = refConnector.Owner,
                hostedConnector = refConnector,
                choosedTextNote = ChoosedTextNoteTypes.Std
            };

            // The note spans the straight line from its start to its end point, which is where
            // TextNoteManager receives both points.
            TextNoteManager manager = new TextNoteManager("STD", lineStartPoint, lineStartPoint + -connectorDirection * length, document, color);
            TextNote textnote = manager.Create();
            straight.textNote = textnote;
            textNotes.Add(textnote);
            modelLines.Add(straight);

            // T-module entries are built from the straight entry; T-module lines accumulate across
            // calls until StartDesign deletes them.
            TModuleDirectionLineManager tModuleLineCreator = new TModuleDirectionLineManager(document, straight, sketchPlane);
            tModuleLines.AddRange(tModuleLineCreator.GetDirections());

            // Arrowheads copy the straight entry's name, host and note, so picking one acts like
            // picking the straight line.
            CreateArrowModelLine(straight, sketchPlane, 0.5);

            #region NewAlgorithm
            // Uses the second-to-last T-module entry in the whole list, so at least two entries
            // must exist after GetDirections.
            ModelCurve mClinel = tModuleLines[tModuleLines.Count() - 2].Line as ModelCurve;
            // Midpoint of that T-module curve shifted half the line length along the straight
            // direction. Example: midpoint (2,3,0), connectorDirection (-1,0,0) and length 5 give
            // (4.5,3,0).
            XYZ perLines = ((mClinel.GeometryCurve.GetEndPoint(0) + mClinel.GeometryCurve.GetEndPoint(1)) / 2) + (-connectorDirection * length / 2);

            RectangleModelCurveCreator currentRect = new RectangleModelCurveCreator(document, sketchPlane);
            // The rectangle is oriented by the horizontal perpendicular of the connector
            // direction; every edge becomes a B10 entry hosted on the same connector.
            List<ModelCurve> modelCurves = currentRect.CreateRectangle(perLines, 0.6, 1, GetPrependicularVector(connectorDirection)); // B10

            // Only the first edge gets a note, which is why
            // FindDirectionLineOrModuleDirectionLineFromTextNote resolves a note to that edge.
            bool textAdded = false;
            foreach (ModelCurve curve in modelCurves)
            {
                DirectionLine modelCurveDirectionLine = new DirectionLine()
                {
                    Line = curve,
                    Name = DirectionType.B10,
                    HostedFamily = refConnector.Owner,
                    hostedConnector = refConnector,
                    choosedTextNote = ChoosedTextNoteTypes.B10
                };
                if (!textAdded)
                {
                    manager = new TextNoteManager("B10", perLines, perLines, document, color);
                    TextNote tNote = manager.Create();
                    modelCurveDirectionLine.textNote = tNote;
                    textNotes.Add(tNote);
                    textAdded = true;
                }
                modelLines.Add(modelCurveDirectionLine);
            }


            // Z × direction gives the right-hand side. Example: connectorDirection (-1,0,0) makes
            // the straight line run toward +X, and the cross product gives (0,-1,0), the right
            // side when facing +X; times length 5 this is (0,-5,0).
            XYZ rightStraight = (XYZ.BasisZ.CrossProduct(connectorDirection).Normalize()) * length;
            DirectionLine right = new DirectionLine()
            {
                Line = CreateModelLine(
                document, sketchPlane, lineStartPoint, lineStartPoint + rightStraight), // Right
                Name = DirectionType.Right,
                HostedFamily = refConnector.Owner,
                hostedConnector = refConnector,
                choosedTextNote = ChoosedTextNoteTypes.R_Elbow
            };
            // The label spans the right line; left and right labels are separate notes, both
            // tracked in textNotes.
            manager = new TextNoteManager("R Elbow", lineStartPoint, lineStartPoint + rightStraight, document, color);

            TextNote textNote2 = manager.Create();
            right.textNote = textNote2;
            textNotes.Add(textNote2);
            ModelCurve modelr = right.Line as ModelCurve;
            modelLines.Add(right);
            CreateArrowModelLine(right, sketchPlane, 0.5);

            // The left line mirrors the right one through the connector origin.
            XYZ leftStraight = rightStraight.Negate();
            DirectionLine left = new DirectionLine()
            {
                Line = CreateModelLine(
                document, sketchPlane, lineStartPoint, lineStartPoint + leftStraight), // Left
                Name = DirectionType.Left,
                HostedFamily = refConnector.Owner,
                hostedConnector = refConnector,
                choosedTextNote = ChoosedTextNoteTypes.L_Elbow
            };

            manager = new TextNoteManager("L Elbow", lineStartPoint, lineStartPoint + leftStraight, document, color);
            TextNote textNote3 = manager.Create();
            left.textNote = textNote3;
            textNotes.Add(textNote3);
            ModelCurve modell = left.Line as ModelCurve;
            modelLines.Add(left);
            CreateArrowModelLine(left, sketchPlane, 0.5);

            #endregion

            // Applies the override to every entry in modelLines, so lines drawn for earlier
            // connectors are colored again on each call.
            OverrideLineColor(document, modelLines, new Autodesk.Revit.DB.Color(227, 55, 27));
        }
        private Autodesk.Revit.DB.XYZ GetPrependicularVector(XYZ input)
        {
            // Horizontal perpendicular as input × Z. Example: (-1,0,0) × (0,0,1) = (0,1,0).
            XYZ norm = input.CrossProduct(XYZ.BasisZ).Normalize();
            return norm;
        }

        /// <summary>
        /// This creates an arrow arrangement for commands. Two line with 30 degree mirrored from each other.
        /// </summary>
        /// <param name="currentLine"></param>
        /// <param name="sketchPlane"></param>
        /// <param name="arrowLength"></param>
        private void CreateArrowModelLine(DirectionLine currentLine,
            SketchPlane sketchPlane, double arrowLength)
        {
            // Two short lines start at the end of the main curve, point back along it, and turn
            // ±30° about a vertical axis at that end to form an open arrowhead.
            ModelCurve mModelCurve = currentLine.Line as ModelCurve;
            // Unit direction of the curve times arrowLength, so the arrowhead arms have that
            // length whatever the curve length.
            XYZ init = Autodesk.Revit.DB.Line.CreateBound(mModelCurve.GeometryCurve.GetEndPoint(0),
                mModelCurve.GeometryCurve.GetEndPoint(1)).Direction * arrowLength;
            Autodesk.Revit.DB.Line axis = Autodesk.Revit.DB.Line.CreateBound(mModelCurve.GeometryCurve.GetEndPoint(1),
                mModelCurve.GeometryCurve.GetEndPoint(1) + XYZ.BasisZ);

            // Copies the parent's name, host, connector and note, so a pick on either arm resolves
            // exactly like a pick on the main line.
            DirectionLine firstArrow = new DirectionLine()
            {
                Line = CreateModelLine(document, sketchPlane,
                mModelCurve.GeometryCurve.GetEndPoint(1),
                mModelCurve.GeometryCurve.GetEndPoint(1) - init),
                Name = currentLine.Name,
                HostedFamily = currentLine.HostedFamily,
                hostedConnector = currentLine.hostedConnector,
                choosedTextNote = currentLine.choosedTextNote,
                textNote = currentLine.textNote
            };

            document.Regenerate();
            // Rotation is in radians: 30 * π / 180 ≈ 0.5236.
            ElementTransformUtils.RotateElement(document, firstArrow.Line.Id, axis, 30 * (Math.PI / 180.0));

            DirectionLine secondArrow = new DirectionLine()
            {
                Line = CreateModelLine(document, sketchPlane,
                 mModelCurve.GeometryCurve.GetEndPoint(1),
                 mModelCurve.GeometryCurve.GetEndPoint(1) - init),
                Name = currentLine.Name,
                HostedFamily = currentLine.HostedFamily,
                hostedConnector = currentLine.hostedConnector,
                choosedTextNote = currentLine.choosedTextNote,
                textNote = currentLine.textNote
            };

            document.Regenerate();
            ElementTransformUtils.RotateElement(document, secondArrow.Line.Id, axis, -30 * (Math.PI / 180.0));
            document.Regenerate();

            // Arms are added after the parent entry, so the parent is found first in lookups by
            // note.
            modelLines.Add(firstArrow);
            modelLines.Add(secondArrow);
        }


        private Autodesk.Revit.DB.ModelCurve CreateModelLine(Document doc, SketchPlane sketchPlane, XYZ startPoint, XYZ endPoint)
        {
            // Line.CreateBound throws if the two points are closer than the platform's short-curve
            // tolerance, which stops the calling method.
            Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(startPoint, endPoint);

            return doc.Create.NewModelCurve(line, sketchPlane);
        }


        private void OverrideLineColor(Document doc, List<DirectionLine> modellines, Autodesk.Revit.DB.Color color)
        {
            for (int i = 0; i < modellines.Count(); i++)
            {
                try
                {
                    // The override is first reset with default settings, then set again with the
                    // projection line color.
                    OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                    doc.ActiveView.SetElementOverrides(modelLines[i].Line.Id, ogs);

                    doc.Regenerate();
                    ogs.SetProjectionLineColor(color);
                    doc.ActiveView.SetElementOverrides(modelLines[i].Line.Id, ogs);

                    doc.Regenerate();
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                            ex.ToString(),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
        }

        private Autodesk.Revit.DB.SketchPlane GenerateWorkPlane(XYZ startpoint, XYZ normal)
        {
            // Each call creates a new sketch plane element, as many as there are calls to
            // CreateDirectionLines.
            Autodesk.Revit.DB.Plane plane = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(normal, startpoint);
            SketchPlane sketchPlane = SketchPlane.Create(document, plane);

            return sketchPlane;
        }


        private string taskdialogSelection(TaskDialogResult tdRes)
        {
            // Maps the dialog result to the string codes StartDesign branches on; only "1" and "2"
            // start a design.
            switch (tdRes)
            {
                case TaskDialogResult.CommandLink1:
                    {
                        return "1";
                    }
                case TaskDialogResult.CommandLink2:
                    {
                        return "2";
                    }
                case TaskDialogResult.CommandLink3:
                    {
                        return "3";
                    }
                // Returns "" rather than null, so callers fall through to their no-mode branch.
                default:
                    {
                        return "";
                    }
            }
        }


        private bool IsFamilyInstanceOurs(Element element)
        {
            // Non-family elements and instances without a G_ProductGroup parameter both return
            // false.
            FamilyInstance familyInstance = element as FamilyInstance;
            if (familyInstance != null)
            {
                // Check if the family instance has a certain property, map or any other unique identifier
                Parameter parameterOfThisElement = familyInstance.
                    LookupParameter("G_ProductGroup");
                if (parameterOfThisElement != null)
                {
                    try
                    {
                        // Matches the parameter text against every group name regardless of the
                        // group's status; a JSON access error returns false.
                        return ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"]
                            .Any(standard => standard["product_group_name"].ToString().Equals(
                                parameterOfThisElement.AsString()));
                    }
                    catch
                    { return false; }
                }
            }

            return false; // Not an instance of FamilyInstance or doesn't meet the conditions
        }

        private void GetFamilySymbols() // For E-LINE KD Family Instances
        {
            try
            {
                // Only the first group whose name matches ProductStandarts.Main_Group and whose
                // status is "1" is used.
                string mainProductGroup_id = string.Empty;
                foreach (var pg in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    if (pg["product_group_name"].ToString().Equals((string)ProductStandarts.Main_Group))
                    {
                        if (pg["status"].ToString().Equals("1"))
                        {
                            mainProductGroup_id = pg["id"].ToString();
                            break;
                        }
                    }
                }

                // Without an active main group the list stays empty, and the first indexed use of
                // familySymbols in StartDesign throws.
                if (string.IsNullOrEmpty(mainProductGroup_id))
                {
                    return;
                }

                // get the list of product
                List<KeyValuePair<string, string>> products = ImportantJsons
                    .busbar_products["Busbar_PlugIn_Products"]
                    .Where(x => (x.Value<int>("products_group_id")
                    == Convert.ToInt32(mainProductGroup_id)) && (x.Value<int>("status") == 1))
                    .OrderBy(x => x.Value<int>("form_sort_index"))
                    .Select(x => new KeyValuePair<string, string>
                    (x.Value<string>("product_name"),
                    x.Value<string>("product_symbol_name")))
                    .ToList();

                // Products are filtered to that group with status 1 and ordered by
                // form_sort_index; that order gives familySymbols its index positions.
                foreach (var token in products)
                {
                    try
                    {
                        // Each product is loaded into the document and regenerated before its
                        // symbol is looked up by name and symbol name.
                        Helper.InsertElement(document,
                        token.Key.ToString(), token.Value);

                        document.Regenerate();

                        // A null symbol is skipped without a message, so later symbols move down
                        // one index.
                        FamilySymbol currentSymbol = Helper.GetSymbol(document, token.Key.ToString(), token.Value);
                        if (currentSymbol != null)
                        {
                            familySymbols.Add(currentSymbol);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed product is reported and skipped; the rest still load.
                        System.Windows.Forms.MessageBox.Show("Load product issue (" +
                            token.Key.ToString() + "): " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-product loop, such as a missing JSON key, stop loading
                // and show the message with the stack trace.
                System.Windows.Forms.MessageBox.Show("Build General Issue: " + ex.Message
                    + "\nStack: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This handles the symbol is activvated or not. take a point for family to settle it down in 3D model.
        /// </summary>
        private void ActivateSymbols()
        {
            // Activation modifies the document, so this must run inside the started transaction;
            // failures are ignored per symbol.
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
        /// Delete all elements of textNotes List<TextNote>
        /// </summary>
        private void DeleteAllTextNotes()
        {
            // A note that fails to delete, for instance one already deleted, is skipped.
            for (int i = 0; i < textNotes.Count(); i++)
            {
                try
                {
                    document.Delete(textNotes[i].Id);
                    document.Regenerate();
                }
                catch
                { }
            }

            // The list is cleared even when deletions failed, so those notes are no longer
            // tracked.
            textNotes.Clear();
        }


        private XYZ ElectricalDirectionPoint(Element element)
        {
            // Remains (0,0,0) when no face matches, and callers then measure from the model
            // origin.
            XYZ point = new XYZ();
            // A face is matched only when its area, rounded to 12 decimals, equals this fixed
            // value.
            Double area = 0.001217206821997;

            Autodesk.Revit.DB.Options op = new Autodesk.Revit.DB.Options();
            GeometryElement geo_elem = element.get_Geometry(op);
            foreach (GeometryObject geo_object in geo_elem)
            {
                bool flag = false;
                // Each top-level geometry object is cast to GeometryInstance; any other object
                // type makes the cast throw.
                GeometryInstance geo_instance = (GeometryInstance)geo_object;
                GeometryElement geo_element = geo_instance.GetInstanceGeometry();
                foreach (GeometryObject geo_object1 in geo_element)
                {
                    // Only solids are searched; the first matching face in the first matching
                    // solid ends all three loops through the flag.
                    if (geo_object1 is Solid)
                    {
                        Solid geo_solid = (Solid)geo_object1;
                        foreach (Face geo_face in geo_solid.Faces)
                        {
                            BoundingBoxUV bb = geo_face.GetBoundingBox();
                            Autodesk.Revit.DB.UV uv = (bb.Max + bb.Min) / 2;
                            XYZ pp1 = geo_face.ComputeNormal(uv).Normalize();
                            // The matched face is cast to PlanarFace and its Origin is returned.
                            if (Math.Round(geo_face.Area, 12) == Math.Round(area, 12))
                            {
                                PlanarFace face = geo_face as PlanarFace;

                                point = face.Origin;
                                flag = true;
                                break;
                            }
                        }
                        if (flag)
                        {
                            break;
                        }
                    }
                }
                if (flag)
                {
                    break;
                }
            }

            return point;
        }

        private XYZ GetClosestDirectionOfElement(Element refElement, Connector refConnector,
            bool forneutralDirection)
        {
            // The zero vector is returned when no connector on the element sits at refConnector's
            // origin.
            XYZ current_direction = new XYZ();
            BusbarInformationCollector bInfoCollector = new BusbarInformationCollector(document, refElement);
            BusbarElementInformationColletion collection = bInfoCollector.ElementDirectionInformations();
            // true selects neutral directions, false electrical ones; both are matched by
            // connector position, not by connector identity.
            if (forneutralDirection)
            {
                foreach (NeutralDirectionBag neutralDirectionBag in collection.NeutralDirections)
                {
                    if (neutralDirectionBag.Connector.Origin.IsAlmostEqualTo(refConnector.Origin))
                    {
                        current_direction = neutralDirectionBag.Direction;
                        break;
                    }
                }
            }
            else
            {
                foreach (ElectricalDirectionBag electricalDirectionBag in collection.ElectricalDirections)
                {
                    if (electricalDirectionBag.Connector.Origin.IsAlmostEqualTo(refConnector.Origin))
                    {
                        current_direction = electricalDirectionBag.Direction;
                        break;
                    }
                }
            }

            return current_direction;
        }


        private void SetTOBIntoStd(Element selectedElement, Autodesk.Revit.DB.FamilySymbol familySymbol)
        {
            // Applies the symbol to the six slots "Box 1" through "Box 6", since the loop runs i =
            // 1 to 6.
            string source = "Box ";

            for (int i = 1; i < 7; i++)
            {
                FamilySymbolManager.SetFamilySymbol(selectedElement, familySymbol, source + i.ToString());
            }
            document.Regenerate();
        }


        private void SetPositionNumbersIntoElements()
        {
            try
            {
                // Collects direction data for every designed element, end closers included, before
                // numbering.
                List<BusbarElementInformationColletion> elementInfos = new List<BusbarElementInformationColletion>();

                foreach (Element currentElement in designedElineKdLine)
                {
                    BusbarInformationCollector bInfoCollector = new BusbarInformationCollector(document, currentElement);
                    elementInfos.Add(bInfoCollector.ElementDirectionInformations());
                }

                List<PositionInfoCollector> positionInfoCollectors = new List<PositionInfoCollector>();
                // Next free position number; identical configurations reuse a number, new ones
                // take this and increment it.
                int sameNumber = 1;
                foreach (BusbarElementInformationColletion info in elementInfos)
                {
                    // The element is reached through its first electrical-direction connector's
                    // owner; an element without electrical directions makes First throw and stops
                    // numbering the rest.
                    Element element = document.GetElement(info.ElectricalDirections.First().Connector.Owner.Id);
                    PositionNumberGenerator positionNumberGenerator = new PositionNumberGenerator(document, element);
                    PositionInfoCollector positionInfoCollector = positionNumberGenerator.GetInformation();
                    // Two elements share a number only when the name and all the listed lookup
                    // parameters, G_Mark included, are equal.
                    PositionInfoCollector infoCollector = positionInfoCollectors.FirstOrDefault(p =>
                            p.Name.Equals(positionInfoCollector.Name) &&
                            p.ElementLookupParameters.A.Equals(positionInfoCollector.ElementLookupParameters.A) &&
                            p.ElementLookupParameters.A1.Equals(positionInfoCollector.ElementLookupParameters.A1) &&
                            p.ElementLookupParameters.B.Equals(positionInfoCollector.ElementLookupParameters.B) &&
                            p.ElementLookupParameters.B1.Equals(positionInfoCollector.ElementLookupParameters.B1) &&
                            p.ElementLookupParameters.C.Equals(positionInfoCollector.ElementLookupParameters.C) &&
                            p.ElementLookupParameters.H.Equals(positionInfoCollector.ElementLookupParameters.H) &&
                            p.ElementLookupParameters.O_Dimen.Equals(positionInfoCollector.ElementLookupParameters.O_Dimen) &&
                            p.ElementLookupParameters.C_Dimen.Equals(positionInfoCollector.ElementLookupParameters.C_Dimen) &&
                            p.ElementLookupParameters.D_RotationAngle.Equals(positionInfoCollector.ElementLookupParameters.D_RotationAngle) &&
                            p.ElementLookupParameters.G_Mark.Equals(positionInfoCollector.ElementLookupParameters.G_Mark)
                        );



                    // Example: straight, elbow, straight with identical parameters get 1, 2, 1.
                    if (infoCollector != null)
                    {
                        info.PositionNumber = infoCollector.PositionNumber;
                    }
                    else
                    {
                        positionInfoCollector.PositionNumber = sameNumber;
                        positionInfoCollectors.Add(positionInfoCollector);
                        info.PositionNumber = sameNumber;
                        sameNumber++;
                    }

                    // Written as text into "Position" right away, so numbers set before an
                    // exception stay.
                    LineProps.SetParameterValue(element, "Position", info.PositionNumber.ToString());
                }
                document.Regenerate();
            }
            catch (Exception ex)
            {
                // Any failure is shown, and the numbers already written stay in place.
                MessageBox.Show(ex.ToString());
            }
        }



        private double SettingSTDLength(string mainProductGroup)
        {
            // default 3 meter
            double unitFactor = new UnitType(document).UnitFactor;
            // Default of 3000 divided by the document unit factor, used when no group name
            // matches.
            double meter = 3000 / unitFactor;
            // Takes the first group with this name whatever its status, unlike GetFamilySymbols,
            // which also requires status "1".
            foreach (var pg in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (pg["product_group_name"].ToString().Equals(mainProductGroup))
                {
                    meter = Convert.ToDouble(pg["max_length"].ToString()) / unitFactor;
                    break;
                }
            }
            return meter;
        }
        /// <summary>
        /// Projects the given point onto the XY plane by dropping its Z value.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static XYZ nw(XYZ input)
        {
            // Used by PlaceEndCloser so that a vertical component cannot make the text comparison
            // of directions fail.
            return new XYZ(input.X, input.Y, 0);
        }
    }
}
