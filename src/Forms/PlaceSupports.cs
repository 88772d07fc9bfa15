using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using XYZ = Autodesk.Revit.DB.XYZ;
using UnitType = Busbar_2019_2020_2021.Commands.UnitType;

namespace Busbar_2019_2020_2021.Forms
{
    /// <summary>
    /// Places support family instances along the cable tray lines the user confirmed, all inside
    /// one transaction, and puts the supports of each line into one Revit group.
    /// </summary>
    public class PlaceSupports
    {
        /// <summary>
        /// Revit belgesi referansı. Tüm Revit işlemleri (yerleştirme, taşıma, döndürme) bu nesne üzerinden gerçekleştirilir.
        /// </summary>
        private Document document = null;

        /// <summary>
        /// Birim sistemini tespit etmek için kullanılan nesne. 
        /// Örn: metre → "m", milimetre → "mm".
        /// </summary>
        private UnitType unitType = null;

        /// <summary>
        /// Ana form üzerindeki kablo tavası bilgilerini içeren DataGridView. (BusbarLineGeneralInformations?)
        /// </summary>
        private DataGridView cableTrayDatagridView = null;

        /// <summary>
        /// Kullanıcının desteklemeyi yapacağı hat bilgilerini barındıran grid. (SupportTypeTable)
        /// </summary>
        private DataGridView SupportTrayDatagridView = null;

        /// <summary>
        /// Aile (family) dosyalarını çalışma anında Revit içine yüklemeye yarar.
        /// </summary>
        private FamilySymbol familySymbol = null;

        /// <summary>
        /// "Support Families" Klasörünün yolu
        /// </summary>
        private string folderPath = string.Empty;


        /// <summary>
        /// Support yerleştirme sürecini başlatan sınıfın constructor'ı.
        /// </summary>
        /// <param name="cableTrayDatagridView">Ana form üzerindeki kablo tavası bilgilerini içeren DataGridView. (BusbarLineGeneralInformations?)</param>
        /// <param name="supportTrayDatagridView">Kullanıcının desteklemeyi yapacağı hat bilgilerini barındıran grid.</param>
        /// <param name="document">Revit belgesi referansı.</param>
        public PlaceSupports(DataGridView cableTrayDatagridView,
                             DataGridView supportTrayDatagridView,
                             Document document)
        {
            this.document = document;
            this.cableTrayDatagridView = cableTrayDatagridView;
            this.SupportTrayDatagridView = supportTrayDatagridView;
            // UnitFactor later converts the support distance typed in the grid before it is
            // compared with connector-based lengths.
            unitType = new UnitType(this.document);

            // This must stay the same folder SupportFamilyLoader extracts into, because
            // LoadFamilySymbol below expects "<support type>.rfa" there.
            folderPath = $@"C:\Users\{App.userName_}\AppData\Roaming\Autodesk\Revit\Addins\{App.revitversion.ToString()}\EAE Busbar\Support Families";
        }

        /// <summary>
        /// Yerleştirme sürecini başlatır.
        /// </summary>
        public void StartPlacing()
        {
            try
            {
                // With no confirmed rows nothing is read from the grids and no transaction is
                // opened.
                if (ChoosedSupportRows.choosedRows.Count > 0)
                {
                    List<SupportRowInformation> allRowsInformation = GenerateSupportRowInformation(); // Supportların yerleştirileceği kablo hatlarının bilgilerini oluşturur.

                    List<SupportRowInformation> finalRowInformation = new List<SupportRowInformation>(); // Match edilmiş yerleştirme yapılacak hatları içeren liste.

                    #region Match Operation
                    // allRows -> SupportTypeTable'de ki tüm kablo hatları.
                    // choosedRows -> kullanıcının yerleştirmek için onay verdiği hatlar.
                    foreach (var line in ChoosedSupportRows.choosedRows)
                    {
                        // line -> Onaylanan satırlardan biri. Örneğin: "821576731|5Colum-Mezonet_717_E|300|6.023|Type1_L4000mm|Type1_L4000mm|2000|3
                        List<string> contentList = line.Split('|').ToList();

                        // Matching is plain text equality on all eight fields, so "6.023" and
                        // "6.0230" differ. A grid row that matches several confirmed lines is
                        // added once per match. A confirmed line with fewer than eight fields
                        // throws, and the outer catch ends StartPlacing without a message.
                        foreach (var rowInfo in allRowsInformation)
                        {
                            //  allRows -> Grid üzerinde supportların yerleştirileceği kablo hatlarının bilgileri
                            //  rowInfo -> allRows listesindeki kablo hatlarından biri.

                            if (contentList[0].Equals(rowInfo.SapCode) &&
                                contentList[1].Equals(rowInfo.LineName) &&
                                contentList[2].Equals(rowInfo.CableTrayWidth) &&
                                contentList[3].Equals(rowInfo.LineLength) &&
                                contentList[4].Equals(rowInfo.RecommendedSupport) &&
                                contentList[5].Equals(rowInfo.ChoosedSupportType) &&
                                contentList[6].Equals(rowInfo.DistanceBetweenSupports) &&
                                contentList[7].Equals(rowInfo.Count))
                            {
                                finalRowInformation.Add(rowInfo);
                            }
                        }
                    }
                    #endregion Match Operation

                    if (finalRowInformation.Count > 0)
                    {
                        try
                        {
                            // Placement, rotation, moves and grouping for every matched line share
                            // this one transaction and are committed together at the end.
                            Transaction tx = new Transaction(document, "Placing Supports Process");
                            tx.Start();

                            int lineCount = 1;

                            List<BusbarLineIndormationForSupportRow> busbarLineIndormationForSupportRows = new List<BusbarLineIndormationForSupportRow>(); //matched elementlerin düzenlendiği nihai bir liste.

                            foreach (var line in finalRowInformation)
                            {
                                // A null result means the type is not in the project yet. The file
                                // name and the type name must both equal ChoosedSupportType.
                                familySymbol = Helper.GetSymbol(document, line.ChoosedSupportType, line.ChoosedSupportType);

                                if (familySymbol == null)
                                {
                                    // A failed load skips only this line; the remaining lines are
                                    // still processed.
                                    if (!document.LoadFamilySymbol(Path.Combine(folderPath, line.ChoosedSupportType + ".rfa"), line.ChoosedSupportType,
                                              new FamilyLoadingOverwriteOption(), out familySymbol) || familySymbol == null)
                                    {
                                        MessageBox.Show($"'{line.ChoosedSupportType}' cant loaded.", "Issue", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        continue;
                                    }
                                }

                                // Revit requires a symbol to be active before NewFamilyInstance
                                // can use it.
                                if (!familySymbol.IsActive)
                                {
                                    familySymbol.Activate();
                                }

                                // Only the first id in UnicIdList is used, so an empty list gives
                                // this line no supports.
                                List<Element> elements = GetBusbarElementsFromIdList(line.UnicIdList);

                                BusbarLineIndormationForSupportRow finalProcessRow = new BusbarLineIndormationForSupportRow()
                                {
                                    LineId = line.LineId,
                                    DistanceBetweenSupports = line.DistanceBetweenSupports,
                                    LineName = line.LineName,
                                    CableTrayWidth = line.CableTrayWidth,
                                    ChoosedSupportType = line.ChoosedSupportType,
                                    SapCode = line.SapCode,
                                    Count = line.Count,
                                    RecommendedSupport = line.RecommendedSupport,
                                    LineLength = line.LineLength,
                                    UnicIdList = line.UnicIdList,
                                    FamilySymbol = familySymbol,
                                    elements = elements
                                };

                                busbarLineIndormationForSupportRows.Add(finalProcessRow);
                            }


                            // Giydirme yapılıyor

                            // Kablo hattı elementeleri için döngü.
                            foreach (var line in busbarLineIndormationForSupportRows)
                            {
                                List<ElementId> createdSupportIds = new List<ElementId>();

                                // Count caps the supports for the whole line, not per element. A
                                // non-numeric cell such as "-" throws here, and the catch that
                                // closes the transaction block shows it.
                                int requiredCount = Convert.ToInt32(line.Count);
                                int createdCount = 0;

                                foreach (Element elem in line.elements)
                                {
                                    try
                                    {
                                        Element element = elem;
                                        if (element is null)
                                        {
                                            continue;
                                        }

                                        // Only level elements that are also straight get supports;
                                        // others are silently skipped.
                                        if (IsGoingUp(element).Equals(false)) // yukarı  çıkan belki
                                        {
                                            if (ElementIsSTD_Or_X(element))
                                            {
                                                try
                                                {
                                                    double distance = Convert.ToDouble(line.DistanceBetweenSupports) / unitType.UnitFactor;
                                                    double length = LengthOfElement(element);
                                                    // Convert.ToInt32 rounds half to even. For example,
                                                    // length 10 and distance 4 gives 2.5, so 2 supports,
                                                    // while 14 / 4 = 3.5 gives 4. An element shorter
                                                    // than half the distance gets none. A zero distance
                                                    // gives infinity, and the overflow is caught at 261.
                                                    int instanceCount = Convert.ToInt32(length / distance);

                                                    // Bu kod hatta çalıştırıldığında ilk olarak bize orta noktanın X,Y,Z değerlerini getirir.         
                                                    XYZ midpoint = LineProps.MidPoint(element);
                                                    List<Connector> elementConnectors = LineProps.ElementConnectors(element).ToList();
                                                    // Connector order only sets the sign of
                                                    // lineDirection. Placement is symmetric about the
                                                    // midpoint, so positions do not change with it, but
                                                    // the rotation target is reversed.
                                                    XYZ startPoint = elementConnectors.First().Origin;
                                                    XYZ endPoint = elementConnectors.Last().Origin;
                                                    // Şunu ne buldum ;Hatlarda bulunduğu zaman bize negatif veya pozitif gelir. Bu çok önemli.
                                                    XYZ lineDirection = (endPoint - startPoint).Normalize();

                                                    // The supports are centred on the element midpoint.
                                                    // For example, 3 supports at distance 2 give
                                                    // usedWidth 4 and offset -2, so the positions are
                                                    // -2, 0 and +2 along lineDirection.
                                                    double usedWidth = (instanceCount - 1) * distance;

                                                    double offset = -usedWidth / 2.0;

                                                    List<Element> createdFamilyIds = new List<Element>();

                                                    for (int i = 0; i < instanceCount; i++)
                                                    {
                                                        // Once the line's Count is reached, later elements
                                                        // of the same line get no supports.
                                                        if (createdCount >= requiredCount)
                                                            break;

                                                        double moveAmount = offset + (i * distance); // eLEMENTİN UZUNLUĞU, BİRBİRİNE OLAN VE HATTIN ORTASINDAN KIYASLADIĞIMIZ OFFSETLERİ DİKKATE ALARAK YENİ X Y Z noktaları        

                                                        XYZ newPlacementPoint = midpoint + (lineDirection * moveAmount);

                                                        // Bunu family instance şeklinde eklediğimizi unutmayın
                                                        Element instance = document.Create.NewFamilyInstance(newPlacementPoint, line.FamilySymbol, element, StructuralType.NonStructural);
                                                        // This list holds only this element's instances, so
                                                        // Last() is the one just created.
                                                        createdFamilyIds.Add(instance);
                                                        createdCount++;
                                                        #region RotationOperations
                                                        // ✖✖✖✖✖✖Rotation✖✖✖✖✖✖
                                                        #region Rotaion Setup
                                                        try
                                                        {
                                                            // Rotation turns about the instance's own origin and
                                                            // does not shift it. The lift must run last because
                                                            // it measures the support's current Z after the
                                                            // move.
                                                            FamilyInstance supportInstance = createdFamilyIds.Last() as FamilyInstance;
                                                            if (supportInstance != null)
                                                            {
                                                                // 1️⃣ Support'u hat yönüne göre döndür ama Z=0 ekseninde kal
                                                                RotationOfSupport(supportInstance, lineDirection);

                                                                // 2️⃣ Middle point (X,Y,Z) noktasına taşı
                                                                MoveElementCorrectPosition(supportInstance, newPlacementPoint);
                                                                // 3️⃣ Hattın verilen z+ değerine göre suppotun bulunduğu yerden yukarı çıkararak donukluk oluşmasını engeller.
                                                                MovingUpToSupportFamily(supportInstance, element, 1.19);

                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // A failed rotation or move leaves the instance in
                                                            // place; it is still counted and grouped.
                                                            TaskDialog.Show("Rotation Error", $"Support yönü döndürülemedi:\n\n{ex.Message}");
                                                        }
                                                        // The id is kept even if rotation failed, so the
                                                        // group includes every created instance.
                                                        createdSupportIds.Add(instance.Id); // Giydirilen Supportun ID'sini kaydet Group yapısında kullanıcağınız.
                                                        #endregion RotationSetup
                                                        // ✖✖✖✖✖✖✖✖✖✖✖✖✖✖✖✖✖✖✖
                                                        #endregion RotationOperations
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // A failure on one element is shown and the loop
                                                    // continues with the next element.
                                                    MessageBox.Show(ex.ToString());
                                                }
                                            }
                                        }
                                    }
                                    catch { continue; }
                                }
                                document.Regenerate();

                                // lineCount advances even when a line produced no supports, so the
                                // group suffix follows the line's position in the processed list.
                                MakingAGroup(createdSupportIds, line.LineName, lineCount);
                                lineCount++;
                            }
                            tx.Commit();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                    }
                }
            }
            catch { return; }
        }

        /// <summary>
        /// Elementin type'ının STD olup olmadığını tespit eder.
        /// </summary>
        /// <param name="element">kablo hattı</param>
        /// <returns>STD_Or_X ise True değilse false döner.</returns>
        private bool ElementIsSTD_Or_X(Element element)
        {
            // An element counts as straight only with exactly two connectors whose directions from
            // the instance origin are parallel or opposite. For example, connectors at (-1,0,0)
            // and (1,0,0) around the origin pass, while an elbow's perpendicular pair fails.
            List<Connector> connectors = LineProps.ElementConnectors(element);
            if (!(connectors.Count() == 2)) return false;

            FamilyInstance familyInstance = element as FamilyInstance;
            // Elements that are not FamilyInstance never get supports.
            if (familyInstance == null) return false;

            XYZ elementPoint = familyInstance.GetTransform().Origin;

            List<XYZ> directionList = new List<XYZ>();

            foreach (var connector in connectors)
            {
                XYZ ConnectorOrigin = (connector.Origin - elementPoint).Normalize();
                directionList.Add(ConnectorOrigin);
            }

            return (directionList[0].IsAlmostEqualTo(directionList[1]) || directionList[0].IsAlmostEqualTo(-1 * directionList[1]));
        }

        /// <summary>
        /// Generate Operationstan gelen kablo hattının Id'sini alıp Elementin kendisine erişir.
        /// </summary>
        /// <param name="unicIdListContent">kablo hattına ait line bilgilerini içeren string</param>
        /// <returns>Kablo hattının elementleri</returns>
        private List<Element> GetBusbarElementsFromIdList(string unicIdListContent)
        {
            // Burada serı demetli hatları getirken sadece bir yüksektlikedki support uygun olacağı için .First() benzeri bir operasyon yaptık.
            List<string> lineIdContent = unicIdListContent.Split('|').ToList();
            // Empty entries from separators such as a leading or doubled '|' are skipped.
            string lineId = lineIdContent.FirstOrDefault(id => !string.IsNullOrEmpty(id)); // ilk geçerli ID'yi al

            if (string.IsNullOrEmpty(lineId))
                return new List<Element>();

            // Burada kablo tavası bilgileri Gnerate Operation'da revize operasyonu mantığı ile islenip getirilmektedir.
            Element line = document.GetElement(lineId);

            var valueReturn = new BusbarLineCollector(document, null, line, 1);
            // A null collector result becomes an empty list, so the caller loops over nothing.
            return valueReturn.GetBusbarLineElements(false) ?? new List<Element>();
        }

        /// <summary>
        /// Kullanıcının hattına yerleştirdiği supportları revit grubuna ekler. Bu grub hatların kendi içinde yapılır. Farklı hatları Qriubg etmez.
        /// </summary>
        /// <param name="createdSupportIds">Yeni yerleştirilen her support elementinin Id'sini içerir.</param>
        /// <param name="ctLineName"> Kablo tavasının isimini içerir. Qruba ismi verirken kullanılır. </param>
        /// <param name="lineCount">O anki hattın kablo hatları içerisndeki sırasını içerir. Group isimlerini ayırmak için gereklidir.</param>
        private void MakingAGroup(List<ElementId> createdSupportIds, string ctLineName, int lineCount)
        {
            // A line with no created supports gets no group.
            if (createdSupportIds != null && createdSupportIds.Count > 0)
            {
                try
                {
                    ICollection<ElementId> createdSupportIdsICollection = createdSupportIds;
                    Group group = document.Create.NewGroup(createdSupportIdsICollection);
                    GroupType groupType = group.GroupType;
                    // The lineCount suffix keeps group type names distinct when two lines share a
                    // LineName in one run. A naming or grouping failure is shown and does not stop
                    // the other lines.
                    groupType.Name = $"VELVEREN_Support_Design_Group_{ctLineName}_{lineCount}";
                }
                catch (Exception ex)
                {
                    TaskDialog.Show("Group Error", $"Support grubu oluşturulamadı:\n\n{ex.Message}");
                }
            }
        }

        /// <summary>
        /// Supportun kablo hattının orta noktasına taşınmasını sağlar.
        /// </summary>
        /// <param name="supportInstance">Createdline Operation'da yerleştirilen support elementleri.</param>
        /// <param name="correctPosition">Sanayi standartlarına göre supportların tam oturmasını sağlamak için gereken X,Y,Z değerleri.</param>
        private void MoveElementCorrectPosition(FamilyInstance supportInstance, XYZ correctPosition)
        {
            try
            {
                XYZ supportOrigin = supportInstance.GetTransform().Origin;

                // Moving by the difference puts the origin exactly on correctPosition, wherever
                // the hosted placement first put it. For example, origin (5,0,3) and target
                // (5,2,3) give a move of (0,2,0).
                XYZ offsetVector = correctPosition - supportOrigin;
                ElementTransformUtils.MoveElement(document, supportInstance.Id, offsetVector);
                document.Regenerate();
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Move Error", $"Eleman doğru konuma taşınamadı:\n\n{ex.Message}");
            }
        }

        /// <summary>
        /// Support elementinin hatlara uygun yönlendirilmesini sağlar.
        /// </summary>
        /// <param name="supportInstance">Supportların hatlara yerleştirilmiş hali</param>
        /// <param name="hostDirection">Kablo hattı</param>
        private void RotationOfSupport(FamilyInstance supportInstance, XYZ hostDirection)
        {
            // Only level elements reach here, so a rotation about Z is enough to align the
            // support.
            Transform supportTransform = supportInstance.GetTransform();

            // Support'un mevcut X yönü (default aile oryantasyonu)
            XYZ currentXDirection = supportTransform.BasisX.Normalize();

            // Host line'ın yönü → bunu normalize et
            XYZ targetXDirection = hostDirection.Normalize();

            // Mevcut X ile hedef X arasındaki açıyı bul
            double angle = currentXDirection.AngleTo(targetXDirection);

            // Z ekseni üzerinde döndürme yapılıyor – sadece yatay zemin üzerinde
            XYZ rotationAxis = XYZ.BasisZ;

            // Açının yönünü belirlemek için cross product kullanılır
            double dotProduct = rotationAxis.DotProduct(currentXDirection.CrossProduct(targetXDirection));
            if (dotProduct < 0)
                angle = -angle;

            // Rotation ekseni support'un orijinini ve Z yönünü referans alır
            Line axis = Line.CreateUnbound(supportTransform.Origin, XYZ.BasisZ);

            // Döndürme işlemi uygulanır
            ElementTransformUtils.RotateElement(document, supportInstance.Id, axis, angle);

            document.Regenerate();
        }

        /// <summary>
        /// Support ailesini linedan belli bir offset kadar yukarı taşır.
        /// </summary>
        /// <param name="supportInstance">Rotation yapılmış train elementinin kendisi</param>
        /// <param name="host">Kablo Hattı</param>
        /// <param name="moveOfset">Support ailesinin hatta uygun bir şekilde taşınmasına olanak sağlayan bir ofset</param>
        private void MovingUpToSupportFamily(FamilyInstance supportInstance, Element host, double moveOfset)
        {
            try
            {
                Transform supportTransform = supportInstance.GetTransform();
                BoundingBoxXYZ hostBoundingBox = host.get_BoundingBox(null);

                // Without a bounding box for the host, the support stays where it is.
                if (hostBoundingBox == null) return;

                double hostZMin = hostBoundingBox.Min.Z;

                XYZ supportOrigin = supportTransform.Origin;
                double supportZ = supportOrigin.Z;

                // For example, host bottom 10, support Z 9.5 and offset 1.19 give a lift of 1.69.
                double zMoveAmount = hostZMin - supportZ + moveOfset;
                if (zMoveAmount < 0.0) zMoveAmount = -zMoveAmount;


                // Only Z changes; the position along the line set earlier is kept.
                XYZ moveVector = new XYZ(0, 0, zMoveAmount);

                ElementTransformUtils.MoveElement(document, supportInstance.Id, moveVector);
                document.Regenerate();
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Move Error", $"Support yukarı taşınamadı:\n\n{ex.Message}");
            }
        }

        /// <summary>
        /// Kablo hattının uzunluğunu hesaplar.
        /// </summary>
        /// <param name="element">Kablo hattı</param>
        /// <returns>Hattın ilk ve son konnektörü arasındaki uzunluğu döndürür.</returns>
        private double LengthOfElement(Element element)
        {
            // This is a straight distance between the ends. It is only called on elements already
            // checked to have exactly two connectors.
            List<Connector> connectors = LineProps.ElementConnectors(element).ToList();
            XYZ startPoint = connectors.First().Origin;
            XYZ endPoint = connectors.Last().Origin;

            return startPoint.DistanceTo(endPoint);
        }

        /// <summary>
        /// Kablo hattının yukarı ya da genel olarak yönlenmesini tespit eder.
        /// </summary>
        /// <param name="element">Kablo hattı</param>
        /// <returns>True - Kablo hattının uçları farklı kotta. False - Kablo hattı yatay.</returns>
        private bool IsGoingUp(Element element)
        {
            bool isGoingUp = false;

            List<Connector> connectors = LineProps.ElementConnectors(element).ToList();
            // The end height difference is rounded to two decimals, so differences below 0.005
            // count as level. Elements with no connectors throw here, and the per-element catch
            // skips them.
            if (!CorrectLenght(Math.Abs(connectors.First().Origin.Z - connectors.Last().Origin.Z)).Equals(0))
            {
                isGoingUp = true;
            }
            return isGoingUp;
        }


        /// <summary>
        /// Values whose text form uses an exponent, such as 1E-05, return 0. Other values are
        /// rounded to two decimals with half to even, so 0.125 becomes 0.12.
        /// </summary>
        public static double CorrectLenght(double val)
        {
            if (val.ToString().Contains("E"))
            {
                return 0;
            }
            else
            {
                return Math.Round(val, 2);
            }
        }

        private List<SupportRowInformation> GenerateSupportRowInformation()
        {
            List<SupportRowInformation> allRowsInformation = new List<SupportRowInformation>();
            // Every row is read, including the new-row placeholder if the grid shows one.
            for (int i = 0; i < SupportTrayDatagridView.Rows.Count; i++)
            {
                allRowsInformation.Add(GetAllRowInformation(SupportTrayDatagridView.Rows[i]));
            }
            return allRowsInformation;
        }

        /// <summary>
        /// Belirtilen DataGridView içinde verilen LineName değerine sahip satırın belirtilen kolon değerini döner.
        /// </summary>
        /// <param name="dataGridView">Verinin alınacağı DataGridView</param>
        /// <param name="columnName">Değer alınacak kolonun adı</param>
        /// <param name="lineName">Eşleşme araması yapılacak LineName değeri</param>
        /// <returns>Bulunan satırdaki ilgili kolonun string değeri veya boş string</returns>
        internal static string GetColumnValueByLineName(DataGridView dataGridView, string columnName, string lineName)
        {
            // The first row whose trimmed LineName equals lineName wins. The comparison is exact
            // and case-sensitive, and no match returns an empty string.
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.IsNewRow)
                    continue;

                string currentLineName = row.Cells["LineName"]?.Value?.ToString()?.Trim();

                if (currentLineName == lineName)
                {
                    return GetValueFromCell(row.Cells[columnName]);
                }
            }

            return string.Empty;
        }

        internal static string GetValueFromCell(DataGridViewCell cell)
        {
            string result = string.Empty;
            try
            {
                // A null value becomes "-". A null cell throws inside the try and also yields "-",
                // so these rows still compare as text.
                string cellValue = cell.Value?.ToString() ?? "-";
                result = cellValue.ToString();
            }
            catch { result = "-"; }

            return result;
        }

        private SupportRowInformation GetAllRowInformation(DataGridViewRow dataGridViewRow)
        {
            SupportRowInformation rowInformation = new SupportRowInformation()
            {
                SapCode = GetValueFromCell(dataGridViewRow.Cells["sapCode"]),
                LineName = GetValueFromCell(dataGridViewRow.Cells["ctLineName"]),
                LineId = GetColumnValueByLineName(cableTrayDatagridView, "LineId", GetValueFromCell(dataGridViewRow.Cells["ctLineName"])),
                UnicIdList = GetColumnValueByLineName(cableTrayDatagridView, "UnicId", GetValueFromCell(dataGridViewRow.Cells["ctLineName"])),
                CableTrayWidth = GetValueFromCell(dataGridViewRow.Cells["ctWidth"]),
                LineLength = GetValueFromCell(dataGridViewRow.Cells["lineLength"]),
                RecommendedSupport = GetValueFromCell(dataGridViewRow.Cells["recommendedSupport"]),
                ChoosedSupportType = GetValueFromCell(dataGridViewRow.Cells["supportType"]),
                DistanceBetweenSupports = GetValueFromCell(dataGridViewRow.Cells["supportDistance"]),
                Count = GetValueFromCell(dataGridViewRow.Cells["count"]),
            };
            return rowInformation;
        }

    }

    /// <summary>
    /// Every field keeps the grid's text as shown, which is what the match in StartPlacing
    /// compares.
    /// </summary>
    public class SupportRowInformation
    {
        public string SapCode
        {
            get; set;
        }

        public string LineName
        {
            get; set;
        }

        public string LineId
        {
            get; set;
        }

        public string UnicIdList
        {
            get; set;
        }

        public string CableTrayWidth
        {
            get; set;
        }

        public string LineLength
        {
            get; set;
        }

        public string RecommendedSupport
        {
            get; set;
        }

        public string ChoosedSupportType
        {
            get; set;
        }

        public string DistanceBetweenSupports
        {
            get; set;
        }

        public string Count
        {
            get; set;
        }
    }

    /// <summary>
    /// Adds the resolved host elements and the family symbol that is loaded and active for this
    /// line.
    /// </summary>
    public class BusbarLineIndormationForSupportRow : SupportRowInformation
    {
        public List<Element> elements
        {
            get; set;
        }
        public FamilySymbol FamilySymbol
        {
            get; set;
        }
    }
}
