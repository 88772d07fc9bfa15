/*
 * Places support family instances along straight, level busbar elements for the rows the user
 * picked in a support grid, all inside one Revit transaction. StartPlacing rebuilds row records
 * from the support and cable tray DataGridViews. It keeps those whose eight text fields equal an
 * entry in ChoosedSupportRows.choosedRows, and makes sure each kept row's family symbol is present
 * and active, loading it from the local support families folder when needed. For each row it then
 * spaces supports symmetrically around each qualifying element's midpoint, rotates, re-positions
 * and lifts each one, and groups that row's supports. The rotate and move helpers regenerate the
 * document after each change, so later reads of transforms see the new state.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace Busbar_2025.Forms
{
    public class PlaceSupports
    {
        private Document document;
        /// <summary>
        /// Supplies UnitFactor, which StartPlacing divides the grid's support distance by.
        /// </summary>
        private UnitType unitType;
        private DataGridView cableTrayDatagridView;
        private DataGridView SupportTrayDatagridView;
        private FamilySymbol familySymbol;
        private string familySymbolName = "Standard";
        /// <summary>
        /// Folder holding the support .rfa files; it is the same path SupportFamilyLoader extracts
        /// its downloads into.
        /// </summary>
        private string folderPath = String.Empty;
        /// <summary>
        /// Stores the two grids and the document; the grids are read again each time rows are
        /// generated, so only their contents at StartPlacing time count.
        /// </summary>
        public PlaceSupports(DataGridView cableTrayDatagridView, DataGridView supportTrayDatagridView, Document document)
        {
            this.document = document;
            this.cableTrayDatagridView = cableTrayDatagridView;
            this.SupportTrayDatagridView = supportTrayDatagridView;
            this.unitType = new UnitType(this.document);
            folderPath = @"C:\Users\" + App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + App.revitversion.ToString() + "\\VELVEREN Busbar\\Support Families";
        }

        /// <summary>
        /// Does nothing when no rows are chosen; any exception that escapes the inner handlers is
        /// swallowed by the outer catch with no message.
        /// </summary>
        public void StartPlacing()
        {
            try
            {
                if (ChoosedSupportRows.choosedRows.Count > 0)
                {
                    // Rows are rebuilt from the grids on every call, so a chosen string only
                    // matches if the grid still shows exactly the same text.
                    var rows = GenerateSupportRowInformation();
                    var selectedRows = new List<SupportRowInformation>();

                    foreach (var choosedRow in ChoosedSupportRows.choosedRows)
                    {
                        // Each chosen entry needs at least eight '|'-separated fields in the order
                        // compared below; when the grid has rows, fewer fields throw on the index
                        // and end the whole call silently via the outer catch.
                        var rowCells = choosedRow.Split('|').ToList();
                        foreach (var row in rows)
                        {
                            // Matching is ordinal string equality on all eight fields, so an entry
                            // matching several identical grid rows adds each of them, and a
                            // duplicated entry adds the same row twice.
                            if (rowCells[0].Equals(row.SapCode) &&
                                rowCells[1].Equals(row.LineName) &&
                                rowCells[2].Equals(row.CableTrayWidth) &&
                                rowCells[3].Equals(row.LineLength) &&
                                rowCells[4].Equals(row.RecommendedSupport) &&
                                rowCells[5].Equals(row.ChoosedSupportType) &&
                                rowCells[6].Equals(row.DistanceBetweenSupports) &&
                                rowCells[7].Equals(row.Count))
                            {
                                selectedRows.Add(row);
                            }
                        }
                    }

                    if (selectedRows.Count > 0)
                    {
                        try
                        {
                            // One transaction covers symbol loading, activation, placement,
                            // movement and grouping for all selected rows; it is committed only if
                            // nothing throws out of the loops below.
                            Transaction trans = new Transaction(document, "Placing Supports Process");
                            trans.Start();
                            // Counter appended to each group name, raised once per collected row,
                            // including rows that end up placing no supports.
                            var num = 1;
                            var informations = new List<BusbarLineIndormationForSupportRow>();
                            foreach (var row in selectedRows)
                            {
                                // Ensure family symbol exists
                                familySymbol = Helper.GetSymbol(document, row.ChoosedSupportType, row.ChoosedSupportType)!;
                                // When the symbol is not in the document, the .rfa named after the
                                // support type is loaded from folderPath; on failure the row is
                                // reported and skipped, so it gets no entry in informations.
                                if (familySymbol == null)
                                {
                                    if (!document.LoadFamilySymbol(System.IO.Path.Combine(folderPath, $"{row.ChoosedSupportType}.rfa"),
                                                                    row.ChoosedSupportType, new FamilyLoadingOverwriteOption(),
                                                                    out familySymbol) || familySymbol == null)
                                    {
                                        System.Windows.Forms.MessageBox.Show($"'{row.ChoosedSupportType}' cant loaded.", "Issue", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        continue;
                                    }
                                }
                                // Inactive symbols are activated here, before any
                                // NewFamilyInstance call in the second loop uses them.
                                if (!familySymbol.IsActive)
                                    familySymbol.Activate();
                                var elements = GetBusbarElementsFromIdList(row.UnicIdList);

                                // This first pass only gathers the symbol and host elements per
                                // row; placement happens in the second loop, after every needed
                                // symbol is loaded and active.
                                informations.Add(new BusbarLineIndormationForSupportRow()
                                {
                                    LineId = row.LineId,
                                    DistanceBetweenSupports = row.DistanceBetweenSupports,
                                    LineName = row.LineName,
                                    CableTrayWidth = row.CableTrayWidth,
                                    ChoosedSupportType = row.ChoosedSupportType,
                                    SapCode = row.SapCode,
                                    Count = row.Count,
                                    RecommendedSupport = row.RecommendedSupport,
                                    LineLength = row.LineLength,
                                    UnicIdList = row.UnicIdList,
                                    FamilySymbol = familySymbol,
                                    elements = elements,
                                });
                            }

                            foreach (var information in informations)
                            {
                                var createdSupportIds = new List<ElementId>();
                                // Count caps the supports for the whole line and is shared across
                                // all its elements; a non-numeric value such as the '-'
                                // placeholder throws here and reaches the outer catch, so the
                                // transaction is not committed.
                                var supportCount = Convert.ToInt32(information.Count);
                                var placedSupportCount = 0;
                                // A failure outside the inner handlers skips only the current
                                // element, so the rest of the line is still processed.
                                foreach (Element element in information.elements)
                                {
                                    try
                                    {
                                        Element host = element as Element;
                                        if (host != null)
                                        {

                                            // Only elements whose end Z values round to equal in
                                            // CorrectLenght, and which are straight two-connector
                                            // pieces, get supports.
                                            if (IsGoingUp(host).Equals(false) && ElementIsSTD_Or_X(host))
                                            {
                                                try
                                                {
                                                    // The grid distance is divided by
                                                    // unitType.UnitFactor before it is used against
                                                    // lengths measured from connector origins.
                                                    double distanceBetweenSupports = Convert.ToDouble(information.DistanceBetweenSupports) / unitType.UnitFactor;

                                                    double lineLength = LengthOfElement(host);
                                                    // Convert.ToInt32 rounds to nearest with ties to
                                                    // even: length 10 at spacing 4 gives 2.5 and so 2
                                                    // supports, while 11 gives 2.75 and so 3. A length
                                                    // of at most half the spacing gives 0, and nothing
                                                    // is placed.
                                                    int supportNumber = Convert.ToInt32(lineLength / distanceBetweenSupports);
                                                    XYZ MidPoint = LineProps.MidPoint(host);
                                                    var connectors = LineProps.ElementConnectors(host).ToList();
                                                    // The direction runs from the first to the last
                                                    // connector returned, so its sign, and with it the
                                                    // support's facing after rotation, depends on
                                                    // connector order.
                                                    XYZ startPoint = connectors.First().Origin;
                                                    XYZ endPoint = connectors.Last().Origin;
                                                    XYZ lineDirection = (endPoint - startPoint).Normalize();
                                                    // Centres the run on the midpoint: 4 supports at
                                                    // spacing 2 give startDistance -3, so supports sit
                                                    // at -3, -1, 1 and 3 along lineDirection.
                                                    double startDistance = -((supportNumber - 1) * distanceBetweenSupports) / 2;
                                                    var supports = new List<Element>();
                                                    for (int i = 0; i < supportNumber; i++)
                                                    {
                                                        // Once the row's Count is reached, the remaining
                                                        // positions on this and later elements are skipped.
                                                        if (placedSupportCount < supportCount)
                                                        {
                                                            double supportDistance = startDistance + (i * distanceBetweenSupports);
                                                            XYZ supportLocation = MidPoint + lineDirection * supportDistance;
                                                            // The instance is hosted on the busbar element as
                                                            // non-structural; its final position is set by the
                                                            // moves below rather than taken from this call.
                                                            var family = document.Create.NewFamilyInstance(supportLocation,
                                                                                                                         information.FamilySymbol, host,
                                                                                                                         StructuralType.NonStructural);
                                                            supports.Add(family);
                                                            placedSupportCount++;
                                                            // The steps run in order: rotate, reset the origin
                                                            // to supportLocation, then lift. A rotation failure
                                                            // is reported, but the instance is still kept and
                                                            // grouped.
                                                            try
                                                            {
                                                                FamilyInstance familyInstance = supports.Last() as FamilyInstance;
                                                                if (familyInstance != null)
                                                                {
                                                                    RotationOfSupport(familyInstance, lineDirection);
                                                                    MoveElementCorrectPosition(familyInstance, supportLocation);
                                                                    // The 1.19 value is added to the vertical gap
                                                                    // between the host's bounding-box bottom and the
                                                                    // support origin; see MovingUpToSupportFamily.
                                                                    MovingUpToSupportFamily(familyInstance, host, 1.19);
                                                                }
                                                            }
                                                            catch (Exception rex)
                                                            {
                                                                TaskDialog.Show("Rotation Error", "Support yönü döndürülemedi:\n\n" + rex.Message);
                                                            }

                                                            createdSupportIds.Add(family.Id);
                                                        }
                                                    }
                                                }
                                                catch(Exception ex)
                                                {
                                                    System.Windows.Forms.MessageBox.Show(ex.ToString()); 
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        continue;
                                    }

                                }

                                // Regenerates before grouping, so the new instances and their
                                // moves are resolved in the model.
                                document.Regenerate();
                                // Each row's supports become one group, named from the line name
                                // and the running counter.
                                MakingAGroup(createdSupportIds, information.LineName, num);
                                num++;
                            }
                            // Commit is reached only after every row is processed; an exception
                            // before it goes to the message below instead.
                            trans.Commit();
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.ToString());  
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Treats an element as straight when it is a FamilyInstance with exactly two connectors
        /// whose directions from the instance origin are parallel or opposite. For example,
        /// connectors at (-1,0,0) and (1,0,0) around the origin give opposite unit vectors and
        /// pass, while connectors at (1,0,0) and (0,1,0) fail.
        /// </summary>
        private bool ElementIsSTD_Or_X(Element element)
        {
            var connectors = LineProps.ElementConnectors(element);
            if (connectors.Count() != 2) return false;
            if (!(element is FamilyInstance fi)) return false;

            var origin = fi.GetTransform().Origin;
            var directions = new List<XYZ>();

            foreach (var connector in connectors)
                directions.Add((connector.Origin - origin).Normalize());

            return directions[0].IsAlmostEqualTo(directions[1]) ||
                   directions[0].IsAlmostEqualTo(-1.0 * directions[1]);
        }
        /// <summary>
        /// Uses only the first non-empty '|'-separated id, looks it up with
        /// Document.GetElement(string), and returns BusbarLineCollector's
        /// GetBusbarLineElements(false). The result is an empty list when no id is present or the
        /// collector returns null.
        /// </summary>
        private List<Element> GetBusbarElementsFromIdList(string unicIdListContent)
        {
            string? id = unicIdListContent.Split('|').ToList().FirstOrDefault(id => !string.IsNullOrEmpty(id));

            if (string.IsNullOrEmpty(id))
            {
                return new List<Element>();
            }
            var data = document.GetElement(id);

            var ctLineElements = new BusbarLineCollector(document,null!, data,1);
            return ctLineElements.GetBusbarLineElements(false) ?? new List<Element>();
        }
        /// <summary>
        /// Skips null or empty id lists; a failing NewGroup or group type rename is reported and
        /// leaves the supports ungrouped.
        /// </summary>
        private void MakingAGroup(List<ElementId>? createdSupportIds, string ctLineName, int lineCount)
        {
            if (createdSupportIds != null && createdSupportIds.Count > 0)
            {
                try
                {
                    var group = document.Create.NewGroup(createdSupportIds);
                    group.GroupType.Name = $"VELVEREN_Support_Design_Group_{ctLineName}_{lineCount}";
                }
                catch (Exception groupEx)
                {
                    TaskDialog.Show("Group Error", "Support grubu oluşturulamadı:\n\n" + groupEx.Message);
                }
            }
        }
        /// <summary>
        /// Moves the instance by the vector from its current transform origin to correctPosition,
        /// so after hosting and rotation its origin lands on the computed support point.
        /// </summary>
        private void MoveElementCorrectPosition(FamilyInstance supportInstance, XYZ correctPosition)
        {
            try
            {
                XYZ currentSupportPosition = supportInstance.GetTransform().Origin;
                XYZ moveVector = correctPosition - currentSupportPosition;

                ElementTransformUtils.MoveElement(document, supportInstance.Id, moveVector);
                document.Regenerate();
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Move Error", "Eleman doğru konuma taşınamadı:\n\n" + ex.Message);
            }
        }
        /// <summary>
        /// Turns the support about a vertical axis through its origin until its local X axis lines
        /// up with the host direction. AngleTo only gives 0 to π, so the sign comes from the Z of
        /// localX × trayDirection. For localX (1,0,0), direction (0,1,0) gives +π/2, while
        /// direction (0,-1,0) gives Z of -1 and so -π/2.
        /// </summary>
        private void RotationOfSupport(FamilyInstance supportInstance, XYZ hostDirection)
        {
            var supportTransform = supportInstance.GetTransform();
            XYZ supportLocalX = supportTransform.BasisX.Normalize();
            XYZ trayDirection = hostDirection.Normalize();
            XYZ supportUp = XYZ.BasisZ;
            double angle = supportLocalX.AngleTo(trayDirection);
            double crossZ = supportUp.DotProduct(supportLocalX.CrossProduct(trayDirection));

            if (crossZ < 0)
                angle = -angle;

            Line axis = Line.CreateUnbound(supportTransform.Origin, supportUp);

            ElementTransformUtils.RotateElement(document, supportInstance.Id, axis, angle);
            document.Regenerate();

        }
        /// <summary>
        /// Lifts the support by the distance from its origin Z to the host's bounding-box bottom,
        /// plus moveOfset. The amount is made non-negative, so the move is always upward or zero:
        /// bottom 10, origin 12 and offset 1.19 give -0.81, and the support moves 0.81. Nothing
        /// moves when the host has no bounding box.
        /// </summary>
        private void MovingUpToSupportFamily(FamilyInstance supportInstance, Element host, double moveOfset)
        {
            try
            {
                var supportLocation = supportInstance.GetTransform();
                var boundingBoxTray = host.get_BoundingBox(null);
                if (boundingBoxTray == null) return;
                double trayBottomZ = boundingBoxTray.Min.Z;
                double supportBottomZ = supportLocation.Origin.Z;
                double moveAmountZ = trayBottomZ - supportBottomZ + moveOfset;

                if (moveAmountZ < 0)
                    moveAmountZ = -moveAmountZ;

                XYZ moveVector = new XYZ(0, 0, moveAmountZ);

                ElementTransformUtils.MoveElement(document, supportInstance.Id, moveVector);
                document.Regenerate();
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Move Error", "Support yukarı taşınamadı:\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the straight distance between the first and last connector origins, which is the
        /// length of a straight two-connector piece; an element with no connectors throws on First.
        /// </summary>
        private double LengthOfElement(Element element)
        {
            var connectors = new List<Autodesk.Revit.DB.Connector>(LineProps.ElementConnectors(element));

            return connectors.First().Origin.DistanceTo(connectors.Last().Origin);
        }
        /// <summary>
        /// Returns true when the rounded Z difference between the first and last connectors is
        /// non-zero. For example, 0.004 rounds to 0 and counts as level, while 0.006 rounds to 0.01
        /// and counts as rising.
        /// </summary>
        private bool IsGoingUp(Element element)
        {
            bool isUp = false;
            var connectors = new List<Autodesk.Revit.DB.Connector>(LineProps.ElementConnectors(element));
            // check is going up
            if (!CorrectLenght(Math.Abs(connectors.First().Origin.Z - connectors.Last().Origin.Z))
                     .Equals(0))
            {
                isUp = true;
            }

            return isUp;
        }
        /// <summary>
        /// Rounds to two decimals; any value whose default string form uses an exponent, such as
        /// 1E-05, returns 0. Negative inputs keep their sign.
        /// </summary>
        public static double CorrectLenght(double val)
        {
            if (val.ToString().Contains("E"))
                return 0;
            return Math.Round(val, 2);
        }
        /// <summary>
        /// Shows every generated row record in one message box, one block per row with a dashed
        /// separator, reading the grids the same way StartPlacing does.
        /// </summary>
        private void ShowLog()
        {
            var listOfInformation = GenerateSupportRowInformation();
            var stringBuilder = new StringBuilder();
            foreach (var information in listOfInformation)
            {
                stringBuilder.AppendLine(
                    $"LineName: {information.LineName} | " +
                    $"SapCode: {information.SapCode} | " +
                    $"LineId: {information.LineId} | " +
                    $"UnicIdList: {information.UnicIdList} | " +
                    $"CableTrayWidth: {information.CableTrayWidth} | " +
                    $"LineLength: {information.LineLength} | " +
                    $"RecommendedSupport: {information.RecommendedSupport} | " +
                    $"ChoosedSupportType: {information.ChoosedSupportType} | " +
                    $"DistanceBetweenSupports: {information.DistanceBetweenSupports} | " +
                    $"Count: {information.Count}");
                stringBuilder.AppendLine("--------------------------------------------------");
            }
            System.Windows.Forms.MessageBox.Show(stringBuilder.ToString(), "Support Bilgileri", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Builds one record per support-grid row by index, including a trailing new row if the
        /// grid has one, so the list order follows the grid.
        /// </summary>
        private List<SupportRowInformation> GenerateSupportRowInformation()
        {
            var informationList = new List<SupportRowInformation>();

            for (int i = 0; i < SupportTrayDatagridView.Rows.Count; i++)
            {
                informationList.Add(GenerateInformations(SupportTrayDatagridView.Rows[i]));
            }
            return informationList;

            // Finds the first cable tray row whose trimmed LineName equals lineName and returns
            // the requested column; no match yields an empty string. Only the cable tray side is
            // trimmed.
            string FindCellValueFromCableTrayDataGrid(DataGridView dataGridView, string columnName, string lineName)
            {
                foreach (DataGridViewRow ctRow in dataGridView.Rows)
                {
                    if (!ctRow.IsNewRow)
                    {
                        string? selectedLineName = ctRow.Cells["LineName"]?.Value?.ToString()?.Trim();

                        if (selectedLineName == lineName)
                        {
                            return GetCellValue(ctRow.Cells[columnName]);
                        }
                    }
                }
                return string.Empty;
            }
            // Null cell values become '-', and so does any exception while reading, so callers
            // never receive null.
            string GetCellValue(DataGridViewCell cell)
            {
                string value = string.Empty;
                try
                {
                    value = (cell.Value?.ToString() ?? "-").ToString()!;
                }
                catch
                {
                    value = "-";
                }
                return value;
            }
            // LineId and UnicIdList come from the cable tray grid, joined on the support row's
            // ctLineName text; the other fields are read straight from the support row.
            SupportRowInformation GenerateInformations(DataGridViewRow dataGridViewRow)
            {
                var information = new SupportRowInformation()
                {
                    SapCode = GetCellValue(dataGridViewRow.Cells["sapCode"]),
                    LineName = GetCellValue(dataGridViewRow.Cells["ctLineName"]),
                    LineId = FindCellValueFromCableTrayDataGrid(cableTrayDatagridView, "LineId", GetCellValue(dataGridViewRow.Cells["ctLineName"])),
                    UnicIdList = FindCellValueFromCableTrayDataGrid(cableTrayDatagridView, "UnicId", GetCellValue(dataGridViewRow.Cells["ctLineName"])),
                    CableTrayWidth = GetCellValue(dataGridViewRow.Cells["ctWidth"]),
                    LineLength = GetCellValue(dataGridViewRow.Cells["lineLength"]),
                    RecommendedSupport = GetCellValue(dataGridViewRow.Cells["recommendedSupport"]),
                    ChoosedSupportType = GetCellValue(dataGridViewRow.Cells["supportType"]),
                    DistanceBetweenSupports = GetCellValue(dataGridViewRow.Cells["supportDistance"]),
                    Count = GetCellValue(dataGridViewRow.Cells["count"]),
                };
                return information;
            }
        }

    }

    /// <summary>
    /// Text record of one support-grid row; StartPlacing matches chosen rows against these strings
    /// and parses numbers from them.
    /// </summary>
    public class SupportRowInformation
    {
        public string? SapCode { get; set; }
        public string? LineName { get; set; }
        public string? LineId { get; set; }
        public string? UnicIdList { get; set; }
        public string? CableTrayWidth { get; set; }
        public string? LineLength { get; set; }
        public string? RecommendedSupport { get; set; }
        public string? ChoosedSupportType { get; set; }
        public string? DistanceBetweenSupports { get; set; }
        public string? Count { get; set; }
    }
    /// <summary>
    /// Adds the resolved family symbol and host elements, filled in by StartPlacing's first pass.
    /// </summary>
    public class BusbarLineIndormationForSupportRow : SupportRowInformation
    {
        public List<Element> elements { get; set; }
        public FamilySymbol FamilySymbol { get; set; }
    }
}
