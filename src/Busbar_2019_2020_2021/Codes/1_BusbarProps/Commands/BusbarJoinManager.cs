/*
 * Merges runs of straight busbar segments on a user-picked connected line into single Revit ducts.
 * Join drives the flow: GeneralPreperations picks an element, collects the whole connected line,
 * removes end closers, checks every element and stores direction and parameter data for each one
 * in LineElementInformations. StartChanges then runs inside one transaction. It walks chains of
 * X/STD segments starting from their end points and draws one duct per chain between the chain's
 * outermost connector points. It then sizes and turns each duct, deletes the chain's parts,
 * reconnects the new ducts to the remaining elements and copies the shared parameters onto them.
 * The stopProcess flag is shared by all preparation steps: any step can set it, and every later
 * step returns early once it is true.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Holds the state of a single join run: the fields are filled during preparation and read
    /// during the changes, and nothing clears LineElementInformations, so each run should use a new
    /// instance.
    /// </summary>
    public class BusbarJoinManager
    {
        private Document doc;
        private UIDocument uidoc;
        /// <summary>
        /// Starts as the picked element and is replaced after the end-closer deletion by the first
        /// still-valid element of the line; the connected-element search starts from it.
        /// </summary>
        private Element StarterElement;
        /// <summary>
        /// Every element connected to StarterElement, as returned by
        /// LineProps.GetAllConnectedElements; after the ducts are built, deleted entries are pruned
        /// so reconnection only visits live elements.
        /// </summary>
        private List<Element> LineElements = new List<Element>();
        /// <summary>
        /// One bag per element of LineElements, in the same order, built by GetInformations;
        /// end-point checks and chain walking look elements up here by ElementId, and an element
        /// missing from this list is never joined.
        /// </summary>
        private List<BusbarDirectionInfoBag> LineElementInformations = new List<BusbarDirectionInfoBag>();
        /// <summary>
        /// Names and storage types of the parameters copied from the old line to every new duct;
        /// each Value is read in GetInformations and written in the data-sharing step of
        /// StartChanges.
        /// </summary>
        private List<ParameterStructure> controlledParameters = new List<ParameterStructure>();
        /// <summary>
        /// Set by any preparation step that fails or finds an unsupported element; Join skips
        /// StartChanges when it is true.
        /// </summary>
        private bool stopProcess = false;
        /// <summary>
        /// Only stores the document handles; no model access happens until Join is called.
        /// </summary>
        public BusbarJoinManager(Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
        }
        /// <summary>
        /// Does all checks and data gathering before any model change; each failure sets
        /// stopProcess and returns, so Join never reaches StartChanges for a rejected line.
        /// </summary>
        private void GeneralPreperations()
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select Busbar Line!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            Reference refElement = null;
            try
            {
                // PickObject throws when the user cancels the pick, so the catch treats any
                // exception here as a cancelled run.
                refElement = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the Element for Join Method");
            }
            catch
            {
                stopProcess = true; return;
            }
            if (refElement == null)
                stopProcess = true;
            else
            {
                try
                {
                    StarterElement = doc.GetElement(refElement);
                }
                catch
                {
                    stopProcess = true;
                    return;
                }
                if (StarterElement == null)
                    stopProcess = true;
                else
                {
                    // The whole line is collected from the picked element, so the user may pick
                    // any segment of it.
                    LineElements = LineProps.GetAllConnectedElements(StarterElement);
                    if (LineElements == null || LineElements.Count == 0)
                        stopProcess = true;
                    else
                    {
                        // First Delete End Closers.
                        EndCloserManager endCloserDeleteManager = new EndCloserManager(doc, uidoc, LineElements.FirstOrDefault());
                        // End closers are removed before joining; this can invalidate elements
                        // already held in LineElements, including the one the user picked.
                        endCloserDeleteManager.Delete();
                        // Starter Change
                        StarterElement = null;
                        // Elements deleted above report IsValidObject false, so the first one that
                        // is still valid becomes the new starter; if none is valid, StarterElement
                        // stays null.
                        foreach (var item in LineElements)
                            try
                            {
                                if (item == null)
                                    continue;
                                if (item.IsValidObject == false)
                                    continue;
                                StarterElement = item;
                                break;
                            }
                            catch (Exception ex)
                            {
                                continue;
                            }
                        // Refresh Elements
                        LineElements = LineProps.GetAllConnectedElements(StarterElement);

                        // Checks run on the refreshed list, which is collected again from the new
                        // starter; a failing element sets stopProcess and ends the run with the
                        // warning below.
                        ControlingAllElements();
                        if (stopProcess)
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Warning"), Language.Query("Inside your busbar routing there is an element which wasn't created from VELVEREN Busbar Plug-In!"), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
                            return;
                        }
                        // Transition angle elements stop the run even when every element passed
                        // the ownership check.
                        ProcessController(LineElements);
                        // Direction and parameter data are only gathered once both checks have
                        // passed.
                        if (!stopProcess)
                            GetInformations();
                    }
                }
            }
        }
        /// <summary>
        /// Builds one BusbarDirectionInfoBag per line element. Family instances get their family
        /// name, product group, Ref, neutral direction, mark, connector counts and per-connector
        /// electrical and neutral directions. Other elements, such as ducts, get only their duct
        /// type name as product group.
        /// </summary>
        private void GetInformations()
        {
            if (stopProcess)
                return;
            // The list is rebuilt with empty values, and a value is filled only while it is still
            // null, so the first family instance that yields a non-null value supplies it for the
            // whole line.
            controlledParameters = new List<ParameterStructure>()
            {
                new ParameterStructure(){Name = "LineId", StorageType = StorageType.String},
                new ParameterStructure(){Name = "EL_NominalCurrentCode", StorageType = StorageType.Integer},
                new ParameterStructure(){Name = "EL_BusbarMaterial", StorageType = StorageType.Integer},
                new ParameterStructure(){Name = "EL_IPRate",StorageType = StorageType.Integer},
                new ParameterStructure(){Name = "EL_NominalCurrent",StorageType = StorageType.Double},
                new ParameterStructure(){Name = "EL_BarCount",StorageType = StorageType.Double},
                new ParameterStructure(){Name = "Line Name",StorageType = StorageType.String},
            };
            foreach (var element in LineElements)
            {
                // The connector list read here drives the per-connector loop below; the counts in
                // the bag are taken by separate LineProps calls.
                List<Connector> connectors = LineProps.ElementConnectors(element);
                BusbarDirectionInfoBag busbarDirectionInfoBag = null;
                if (element is FamilyInstance)
                {
                    busbarDirectionInfoBag = new BusbarDirectionInfoBag
                    {
                        Element = element,
                        ElementId = element.Id,
                        FamilySymbolName = (element as FamilyInstance).Symbol.FamilyName,
                        Product_Group = LineProps.GetParmeterValue<string>(doc, element, "G_ProductGroup"),
                        Ref = LineProps.GetParmeterValue<string>(doc, element, "Ref"),
                        NoutralDirection = LineProps.NoutralDirection(element),
                        G_Mark = LineProps.GetParmeterValue<string>(doc, element, "G_Mark"),
                        ConnectorCount = LineProps.ElementConnectors(element).Count(),
                        EmptyConnectorCount = LineProps.ElementsEmptyConnectors(element).Count()
                    };
                    foreach (var connector in connectors)
                    {
                        // Each area is queried twice per connector: once for a direction and, with
                        // the trailing true argument, once for the matching point; the electrical
                        // query passes no blend area, the neutral one passes NeutralAreaBlend.
                        XYZ closestE = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector);
                        XYZ closestEPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, true);

                        XYZ closestN = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector);
                        XYZ closestNPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, true);

                        BusbarConnectorInfo busbarConnectorInfo = new BusbarConnectorInfo
                        {
                            Id = connector.Id,
                            ClosestElectricalDirection = closestE,
                            ClosestElectricalDirectionPoint = closestEPoint,
                            ClosestNeutralDirection = closestN,
                            ClosestNeutralDirectionPoint = closestNPoint,
                            Connector = connector
                        };
                        busbarDirectionInfoBag.BusbarConnectorInfos.Add(busbarConnectorInfo);
                    }
                    foreach (var item in controlledParameters)
                    {
                        if (item.Value == null)
                        {
                            // The storage type selects the generic type passed to
                            // GetParmeterValue; ElementId maps to typeof(ElementId), which no
                            // branch below reads, so that case ends in the message box.
                            Type type = GetTypeByStorageType(item.StorageType);
                            if (type == typeof(double))
                                item.Value = LineProps.GetParmeterValue<double>(doc, element, item.Name);
                            else if (type == typeof(int))
                                item.Value = LineProps.GetParmeterValue<int>(doc, element, item.Name);
                            else if (type == typeof(string))
                                item.Value = LineProps.GetParmeterValue<string>(doc, element, item.Name);
                            else
                                MessageBox.Show("Unsupported type.");
                        }
                    }
                }
                else
                {
                    // Non-family elements get no connector infos and no Ref, so IsBusbarXorSTD is
                    // false for them and they never become part of a new chain.
                    busbarDirectionInfoBag = new BusbarDirectionInfoBag() { Element = element, ElementId = element.Id };
                    busbarDirectionInfoBag.Product_Group = GetDuctTypeName(busbarDirectionInfoBag);
                }

                // Bags are added in LineElements order, and the chain search in StartChanges
                // visits them in this order.
                LineElementInformations.Add(busbarDirectionInfoBag);
            }
        }
        /// <summary>
        /// Maps a Revit StorageType to the CLR type of its stored value; None or any other value
        /// throws ArgumentException.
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
        /// Returns the system type id that Duct.Create needs: the first SupplyAir MEPSystemType,
        /// else the first MEPSystemType of any class, else InvalidElementId, which StartChanges
        /// treats as a reason to create nothing.
        /// </summary>
        private ElementId GetDefaultMechanicalSystemTypeId(Document doc)
        {
            // Kanal (Duct) için 'SupplyAir' sınıfındaki MEP sistem tipini arıyoruz.
            MEPSystemType systemType = new FilteredElementCollector(doc)
                .OfClass(typeof(MEPSystemType))
                .Cast<MEPSystemType>()
                .FirstOrDefault(x => x.SystemClassification == MEPSystemClassification.SupplyAir);

            // Eğer 'SupplyAir' (Besleme Havası) tipi projede yüklü değilse,
            // mecburen bulabildiğimiz herhangi bir MEP sistem tipini veya Undefined'ı kullanırız.
            if (systemType == null)
            {
                systemType = new FilteredElementCollector(doc)
                    .OfClass(typeof(MEPSystemType))
                    .Cast<MEPSystemType>()
                    .FirstOrDefault();
            }

            return systemType?.Id ?? ElementId.InvalidElementId;
        }
        /// <summary>
        /// Gives the type name of a duct, used as the product group of non-family elements; when
        /// the bag's element is not a Duct or its type cannot be found, the fixed fallback text is
        /// returned instead.
        /// </summary>
        public string GetDuctTypeName(BusbarDirectionInfoBag element)
        {
            // 1. Elemanın gerçekten bir Duct (Kanal) olup olmadığını kontrol et
            Autodesk.Revit.DB.Mechanical.Duct duct = element.Element as Autodesk.Revit.DB.Mechanical.Duct;

            if (duct != null)
            {
                // 2. Ducta ait Tipin (DuctType) ID'sini al
                ElementId typeId = duct.GetTypeId();

                // 3. ID üzerinden Revit dökümanından bu tipi (Element olarak) çek
                Element typeElement = doc.GetElement(typeId);

                if (typeElement != null)
                {
                    // 4. İsmi döndür (Örn: "Rectangular Duct", "Oval Duct")
                    return typeElement.Name;
                }
            }

            return "Duct Tipi Bulunamadı";
        }
        /// <summary>
        /// Returns the DuctType for a joined run, one per product group: an existing type whose
        /// name equals the group ignoring case, or else a copy of a base type renamed to the group,
        /// so later runs with the same group reuse that copy.
        /// </summary>
        private DuctType GetOrCreateDuctType(Document doc, string productGroupName)
        {
            // 1. Adıyla eşleşen bir Duct Type (Kanal Tipi) var mı?
            DuctType ductType = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType))
                .Cast<DuctType>()
                .FirstOrDefault(x => x.Name.Equals(productGroupName, StringComparison.OrdinalIgnoreCase));

            // 2. Yoksa oluştur
            if (ductType != null)
                return ductType;
            // The base is the first type whose family name contains the localized word for
            // Rectangular, else any duct type; with no duct types at all an exception is thrown,
            // which the caller's per-chain catch reports.
            DuctType baseType = new FilteredElementCollector(doc)
            .OfClass(typeof(DuctType))
            .Cast<DuctType>()
            .FirstOrDefault(a => a.FamilyName.Contains(Language.Query("Rectangular")));
            if (baseType == null)
            {
                baseType = new FilteredElementCollector(doc)
                    .OfClass(typeof(DuctType))
                    .Cast<DuctType>()
                    .FirstOrDefault();
            }

            if (baseType == null)
            {
                throw new Exception("Projede referans alınacak hiçbir DuctType (Kanal Tipi) bulunamadı.");
            }
            // Duplicate throws when the name is already taken or not accepted; the base type is
            // then returned unchanged, so the new duct keeps the base type's name.
            try
            {
                // Mevcut bir tipi kopyalayıp yeni isim veriyoruz.
                ElementType newDuctType = baseType.Duplicate(productGroupName) as DuctType;
                return newDuctType as DuctType;
            }
            catch
            {
                // Eğer Duplicate başarısız olursa (izin yoksa vb.),
                // direkt baseType'ı kullanırız.
                return baseType;
            }
        }
        /// <summary>
        /// Returns the normal of the largest face of an element's solid geometry, which is used to
        /// compare how a new duct is turned against the stored neutral direction; returns null when
        /// there is no geometry or no usable solid face. Example: for a flat duct whose top and
        /// bottom tie for largest area, with normals (0,0,1) and (0,0,-1), a guide of (0,0.2,1) is
        /// closer to (0,0,1), so that normal is returned; without a guide the first tie found is
        /// returned.
        /// </summary>
        public XYZ GetLargestFaceDirection(Element element, XYZ guideVector = null)
        {
            // Geometri seçeneklerini ayarla (Çizgileri değil detayları al)
            Options opt = new Options();
            opt.ComputeReferences = true;
            // Yuvarlak profiller için Fine detay seviyesi daha doğru sonuç verir.
            opt.DetailLevel = ViewDetailLevel.Fine;

            // Fine detail is requested because coarser levels can simplify curved faces and change
            // which face has the largest area.
            GeometryElement geom = element.get_Geometry(opt);
            if (geom == null) return null;

            // 1. Aşama: Elemanın geneline bakıp EN BÜYÜK yüz alanını buluyoruz.
            double maxArea = -1.0;

            // Geçici olarak aday normalleri saklayacağımız liste
            List<XYZ> candidateNormals = new List<XYZ>();

            // İlk Tur: Maksimum alanı tespit et
            foreach (GeometryObject obj in geom)
            {
                Solid solid = obj as Solid;
                // Volumes and areas are in Revit internal units (cubic and square feet); solids
                // under 0.0001 are skipped in both passes so empty geometry cannot set the
                // maximum.
                if (solid != null)
                {
                    // Boş solid'leri atla
                    if (solid.Volume < 0.0001) continue;

                    foreach (Face f in solid.Faces)
                    {
                        if (f.Area > maxArea)
                        {
                            maxArea = f.Area;
                        }
                    }
                }
            }

            // İkinci Tur: Maksimum alana sahip olanları topla
            // (Aynı boyutta birden fazla yüz olabilir, örneğin dikdörtgenin iki arka-ön yüzü gibi)
            foreach (GeometryObject obj in geom)
            {
                Solid solid = obj as Solid;
                if (solid != null)
                {
                    if (solid.Volume < 0.0001) continue;

                    // Faces within 0.001 square feet of the maximum count as ties, so both
                    // opposite faces of a box become candidates.
                    foreach (Face f in solid.Faces)
                    {
                        // Floating point hatalarını önlemek için küçük bir tolerans (epsilon) ile kıyaslıyoruz
                        if (Math.Abs(f.Area - maxArea) < 0.001)
                        {
                            // --- NORMAL TESPİT ---

                            XYZ normal = null;

                            // 1. Dikdörtgen/Düzlemsel Yüzeyler (Revit Panolar, Kutular)
                            PlanarFace planarFace = f as PlanarFace;
                            if (planarFace != null)
                            {
                                normal = planarFace.FaceNormal;
                            }
                            else
                            {
                                // 2. Yuvarlak/Konik Yüzeyler (Cylindrical, Conical Faces - Boruların gövdesi)
                                // Bunlar için parametrik merkezi bulmalıyız.

                                // UV Haritasının merkezini buluyoruz [(Min+Max)/2]
                                BoundingBoxUV bboxUV = f.GetBoundingBox();
                                // The centre of the face's UV box stands in for the whole face;
                                // for a curved face this gives the normal at mid-parameter, not an
                                // average over the face.
                                UV centerUV = (bboxUV.Min + bboxUV.Max) / 2.0;

                                // Normali bu merkezden isteyelim.
                                normal = f.ComputeNormal(centerUV);
                            }

                            if (normal != null)
                            {
                                candidateNormals.Add(normal);
                            }
                        }
                    }
                }
            }

            // 3. Aşama: En uygun normali seçme
            if (candidateNormals.Count == 0) return null;

            // Yön vektörü verilmişse ona en küçük açıyla bakan normal seçilir.
            if (guideVector != null)
            {
                // AngleTo is unsigned and lies in 0..π, so the candidate pointing most nearly the
                // same way as the guide wins; on a tie the earlier candidate is kept because only
                // a strictly smaller angle replaces it.
                XYZ selectedNormal = candidateNormals[0];
                double minAngle = double.MaxValue;

                foreach (var normal in candidateNormals)
                {
                    double angle = normal.AngleTo(guideVector);
                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        selectedNormal = normal;
                    }
                }
                return selectedNormal;
            }
            else
            {
                // Without a guide, the result depends only on the order in which Revit returns the
                // geometry.
                return candidateNormals[0];
            }
        }
        /// <summary>
        /// Checks that every line element is accepted by Helper.IsElementOurs and sets stopProcess
        /// at the first one that is not. Elements rejected by Helper.ElementControl are skipped
        /// without a check. Family instances are tested as elements and ducts by their name. Any
        /// other element, or a duct with an empty name, stops the run.
        /// </summary>
        private void ControlingAllElements()
        {
            foreach (var element in LineElements)
            {
                if (Helper.ElementControl(element))
                {
                    try
                    {
                        if (LineProps.ElementIsFamilyInstance(element))
                        {
                            if (Helper.IsElementOurs(element, true))
                                continue;
                            else
                            {
                                stopProcess = true;
                                break;
                            }
                        }
                        string elementName = string.Empty;
                        var localDuct = element as Autodesk.Revit.DB.Mechanical.Duct;
                        if (localDuct != null)
                        {
                            elementName = localDuct.Name;
                        }
                        if (string.IsNullOrEmpty(elementName) == false)
                        {
                            if (Helper.IsElementOurs(elementName))
                                continue;
                            else
                            {
                                stopProcess = true;
                                break;
                            }
                        }
                        else
                        {
                            stopProcess = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception for one element is shown and the loop continues, so that
                        // element neither passes nor stops the run.
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Scans the whole line and stops at the first transition angle element; it must be removed
        /// before the line can be joined.
        /// </summary>
        private void ProcessController(List<Element> elements)
        {
            for (int i = 0; i < elements.Count(); i++)
            {
                if (LineProps.ElementIsTransitionAngle(elements[i]))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Transition Angle element detected. Please remove it before proceeding.", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    stopProcess = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Decides whether an X/STD segment sits at the end of a mergeable run. It returns true
        /// when any of its connectors is free, or when the first End connector of another element
        /// attached to one of its connectors belongs to a known element that is not X/STD.
        /// Non-X/STD and non-family elements always give false.
        /// </summary>
        private bool IsBusbarElementEndPoint(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            // Check to end closer or boxes and others except Busbar that has family symbol name
            if (busbarDirectionInfoBag.FamilySymbolName != null)
            {
                if (IsBusbarXorSTD(busbarDirectionInfoBag) == false)
                    return false;
                else
                {
                    foreach (var connector in busbarDirectionInfoBag.BusbarConnectorInfos)
                    {
                        if (connector.Connector.IsConnected == false)
                            return true;
                        else
                        {
                            //If there is not a busbar element duct Tee or anotthing means that it is end!
                            ConnectorSet connectorSet = connector.Connector.AllRefs;
                            // Only End connectors owned by another element are considered, and the
                            // loop stops at the first one; if that neighbour is unknown or is
                            // X/STD, checking moves on to the segment's next connector.
                            foreach (Connector connectorEndPoint in connectorSet)
                                if (connectorEndPoint.Owner.Id != busbarDirectionInfoBag.Element.Id && connectorEndPoint.ConnectorType == ConnectorType.End)
                                {
                                    Element connectedElement = connectorEndPoint.Owner;
                                    BusbarDirectionInfoBag busbarDirectionInfoBag1 = LineElementInformations.FirstOrDefault(x => x.ElementId == connectedElement.Id);
                                    if (busbarDirectionInfoBag1 != null)
                                    {
                                        if (IsBusbarXorSTD(busbarDirectionInfoBag1) == false)
                                            return true;
                                        else
                                            break;
                                    }
                                    break;
                                }
                        }
                    }
                    // Every connector leads to another X/STD segment or to an unknown element, so
                    // this segment lies inside a run.
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Tells whether the element is a mergeable straight segment: a family instance whose Ref,
        /// upper-cased, exactly equals one of the four listed codes. Example: Ref 'std10' becomes
        /// 'STD10' and matches, while 'STD-10' does not.
        /// </summary>
        private bool IsBusbarXorSTD(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            if (busbarDirectionInfoBag.FamilySymbolName != null)
                if (string.IsNullOrEmpty(busbarDirectionInfoBag.Ref) == false)
                {
                    string name = busbarDirectionInfoBag.Ref.ToUpper();
                    string localCode = "X";
                    string localCode1 = "STD";
                    string localCode2 = "UX";
                    string localCode3 = "STD10";
                    if (new[] { localCode, localCode1, localCode2, localCode3 }.Contains(name))
                        return true;
                }
            return false;
        }
        /// <summary>
        /// Returns the two points the new duct is drawn between. For a single-element chain these
        /// are that element's connector points. Otherwise the code takes the pair, one from each
        /// end element, that lies farthest apart. Example: first element at (0,0,0) and (10,0,0),
        /// last at (20,0,0) and (30,0,0): the pair (0,0,0) and (30,0,0) at distance 30 wins.
        /// Without connector points the list stays empty.
        /// </summary>
        private List<XYZ> EndPointOfProducts(BusbarDirectionInfoBag firstElement, BusbarDirectionInfoBag lastElement)
        {
            List<XYZ> endPointProduct = new List<XYZ>();
            if (firstElement.ElementId == lastElement.ElementId)
                endPointProduct = LineProps.ElementConnectorPoints(firstElement.Element);
            else
            {
                List<XYZ> endPointOfFirstElement = LineProps.ElementConnectorPoints(firstElement.Element);
                List<XYZ> endPointOfLastElement = LineProps.ElementConnectorPoints(lastElement.Element);
                XYZ resultEndPoint1 = null;
                XYZ resultEndPoint2 = null;
                double localBigDistance = -1;
                // The distance starts at -1 so that even two coincident points form a pair.
                if (endPointOfFirstElement != null && endPointOfLastElement != null)
                    foreach (XYZ firstPoint in endPointOfFirstElement)
                        foreach (XYZ lastPoint in endPointOfLastElement)
                        {
                            double distance = (firstPoint).DistanceTo(lastPoint);
                            if (distance > localBigDistance)
                            {
                                localBigDistance = distance;
                                resultEndPoint1 = firstPoint;
                                resultEndPoint2 = lastPoint;
                            }
                        }
                if (resultEndPoint1 != null && resultEndPoint2 != null)
                {
                    endPointProduct.Add(resultEndPoint1);
                    endPointProduct.Add(resultEndPoint2);
                }
            }
            return endPointProduct;
        }
        /// <summary>
        /// Public entry point; model changes only start after every preparation step has passed.
        /// </summary>
        public void Join()
        {
            GeneralPreperations();
            if (stopProcess)
                return;
            StartChanges();
        }
        /// <summary>
        /// Performs all model changes for the prepared line. It groups X/STD segments into chains,
        /// computes each chain's end points and creates, sizes and turns one duct per chain. It
        /// then deletes the chain's parts, reconnects the new ducts to what remains and copies the
        /// collected parameter values onto them.
        /// </summary>
        private void StartChanges()
        {
            // Every change below, from duct creation through deletion, reconnection and parameter
            // writing, happens in this one transaction, which is committed only at the end of the
            // else branch.
            Transaction tx = new Transaction(doc, "Join Busbar Line Elements");
            tx.Start();
            doc.Regenerate();
            uidoc.RefreshActiveView();
            List<JoinInformationBag> joinInformationBags = new List<JoinInformationBag>();
            HashSet<ElementId> processedElements = new HashSet<ElementId>();

            foreach (var busbarDirectionInfoBag in LineElementInformations)
            {
                // An element already taken by an earlier chain cannot start another chain.
                if (processedElements.Contains(busbarDirectionInfoBag.ElementId))
                    continue;
                // A chain starts only at an X/STD segment that is an end point, so a closed loop
                // of such segments with no end never produces a chain.
                if (IsBusbarElementEndPoint(busbarDirectionInfoBag) && IsBusbarXorSTD(busbarDirectionInfoBag))
                {
                    JoinInformationBag joinInformationBag = new JoinInformationBag();
                    joinInformationBag.PartElements = new List<BusbarDirectionInfoBag>();
                    joinInformationBag.FirstElement = busbarDirectionInfoBag;
                    joinInformationBag.PartElements.Add(busbarDirectionInfoBag);
                    processedElements.Add(busbarDirectionInfoBag.ElementId);

                    Element currentRevitElement = busbarDirectionInfoBag.Element;
                    // Walks the chain greedily: from the current element it takes the first
                    // connected element that is known, X/STD and not yet used, and stops when none
                    // is left, and that element becomes LastElement. Example: for A-B-C with A as
                    // the end point, PartElements is A, B, C and LastElement is C.
                    while (currentRevitElement != null)
                    {
                        BusbarDirectionInfoBag nextInfoBag = null;
                        List<Element> connectedElements = LineProps.ConnectedElements(currentRevitElement);
                        foreach (Element connectedElement in connectedElements)
                        {
                            // Connected elements outside the collected line have no bag and are
                            // passed over.
                            BusbarDirectionInfoBag connectedInfo = LineElementInformations.FirstOrDefault(x => x.ElementId == connectedElement.Id);
                            if (connectedInfo == null) continue;

                            bool isBusbarXorSTD = IsBusbarXorSTD(connectedInfo);
                            bool alreadyInPartElements = joinInformationBag.PartElements.Any(x => x.ElementId == connectedInfo.ElementId);
                            bool isProcessed = processedElements.Contains(connectedInfo.ElementId);

                            if (isBusbarXorSTD && alreadyInPartElements == false && isProcessed == false)
                            {
                                nextInfoBag = connectedInfo;
                                break;
                            }
                        }
                        if (nextInfoBag != null)
                        {
                            joinInformationBag.PartElements.Add(nextInfoBag);
                            processedElements.Add(nextInfoBag.ElementId);
                            currentRevitElement = nextInfoBag.Element;
                        }
                        else
                        {
                            // The walk ends on the current element, so a chain of one segment has
                            // the same first and last element.
                            joinInformationBag.LastElement = LineElementInformations.FirstOrDefault(x => x.ElementId == currentRevitElement.Id);
                            currentRevitElement = null;
                        }
                    }
                    joinInformationBags.Add(joinInformationBag);
                }
            }
            // End points are computed only after all chains are known, so the chain walk still
            // sees the original, unchanged elements.
            foreach (var joinInfo in joinInformationBags)
            {
                joinInfo.EndPointOfNewDuct = EndPointOfProducts(joinInfo.FirstElement, joinInfo.LastElement);
            }
            // One system type serves all new ducts in this run.
            ElementId systemTypeId = GetDefaultMechanicalSystemTypeId(doc);

            // Eğer system type bulunamazsa create aşamasında patlamasın.
            if (systemTypeId == ElementId.InvalidElementId)
            {
                MessageBox.Show("Projede uygun bir Kanal Sistem Tipi (Supply Air vb.) bulunamadı! İşlem durduruluyor.");
            }
            else
            {
                foreach (JoinInformationBag joinInfo in joinInformationBags)
                {
                    try
                    {
                        // Chains without two end points are skipped and their parts stay in the
                        // model.
                        if (joinInfo.EndPointOfNewDuct == null || joinInfo.EndPointOfNewDuct.Count < 2)
                            continue;

                        // --- 1. CREATE (OLUŞTURMA) ---
                        XYZ p1 = joinInfo.EndPointOfNewDuct[0];
                        XYZ p2 = joinInfo.EndPointOfNewDuct[1];

                        // Points closer than 0.01 feet would give a degenerate duct, so such
                        // chains are skipped and their parts are kept.
                        if (p1.DistanceTo(p2) < 0.01) continue;

                        // Hangi elemandan özellik kopyalanacağı
                        Element sourceElement = joinInfo.FirstElement.Element;

                        // The new duct takes its level and product group from the chain's first
                        // element.
                        ElementId levelId = sourceElement.LevelId;
                        string productGroup = joinInfo.FirstElement.Product_Group;

                        // An exception here, such as a project without duct types, is caught below
                        // and only this chain is skipped.
                        DuctType ductType = GetOrCreateDuctType(doc, productGroup);

                        // Ducting Create
                        Duct newDuct = Duct.Create(doc, systemTypeId, ductType.Id, levelId, p1, p2);

                        if (newDuct != null)
                        {
                            // --- 2. SIZING (BOYUTLANDIRMA) ---
                            double kopyaGenislik = 0; // Duct Genişliği (Width)
                            double kopyaYukseklik = 0; // Duct Yüksekliği (Height)

                            // Duct parametreleri (Width, Height) veya Genel Revit bounding parametreleri
                            // Öncelik: Duct standart parametreleri veya Bounding Box
                            Parameter paramW = sourceElement.LookupParameter("D_Width") ?? sourceElement.LookupParameter("Width");
                            Parameter paramH = sourceElement.LookupParameter("D_Height") ?? sourceElement.LookupParameter("Height");

                            if (paramW != null && paramW.HasValue)
                            {
                                kopyaGenislik = paramW.AsDouble();
                                kopyaYukseklik = (paramH != null && paramH.HasValue) ? paramH.AsDouble() : kopyaGenislik;
                            }
                            else
                            {
                                // Parametre yoksa geometriden al
                                BoundingBoxXYZ box = sourceElement.get_BoundingBox(null);
                                if (box != null)
                                {
                                    kopyaGenislik = Math.Abs(box.Max.X - box.Min.X);
                                    kopyaYukseklik = Math.Abs(box.Max.Z - box.Min.Z);
                                    // Eğer hala 0 ise Y'ye bak
                                    if (kopyaGenislik < 0.1)
                                        kopyaGenislik = Math.Abs(box.Max.Y - box.Min.Y);
                                }
                            }

                            // Boyutları Uygula
                            if (kopyaGenislik > 0) ((Duct)newDuct).get_Parameter(CommonParameters.WidthId).Set(kopyaGenislik);
                            // A size of 0 is not written, so that side keeps the size the duct had
                            // when it was created.
                            if (kopyaYukseklik > 0) ((Duct)newDuct).get_Parameter(CommonParameters.HeightId).Set(kopyaYukseklik);

                            // --- 3. ROTATION (YÖNLENDİRME) ---
                            // Güvenilir yöntem: Havuzun en büyük yüzeyini bulup oraya dik dönmek.
                            if (LineProps.IsGoingUp(p1, p2))
                            {
                                // Dönme işlemi yeni elemanı etkileyeceği için Regenerate şart
                                doc.Regenerate();

                                // Hedef: Orijinal elemanın büyük yüzünün baktığı yön
                                XYZ targetNormal = joinInfo.FirstElement.NoutralDirection;
                                // Mevcut: Yeni elemanın büyük yüzünün baktığı yön
                                XYZ currentNormal = GetLargestFaceDirection(newDuct, targetNormal);
                                // The turn is only corrected when LineProps.IsGoingUp reports true
                                // for p1 to p2; the target is the first element's stored neutral
                                // direction, and the current normal is the new duct's largest-face
                                // normal closest to that target.
                                if (targetNormal != null && currentNormal != null)
                                {
                                    // AngleTo gives only the size of the angle, 0 to π, never its
                                    // sign; differences of 0.001 radian or less are left alone.
                                    double requiredRot = targetNormal.AngleTo(currentNormal);

                                    if (Math.Abs(requiredRot) > 0.001)
                                    {
                                        // Dönme yönü bilinmediği için önce pozitif, tutmazsa negatif yönde döndürülür.
                                        Line axis = Line.CreateBound(p1, p2);
                                        // The axis runs through both end points, so the turn spins
                                        // the duct in place without moving its ends.
                                        ElementTransformUtils.RotateElement(doc, newDuct.Id, axis, requiredRot);

                                        doc.Regenerate();
                                        currentNormal = GetLargestFaceDirection(newDuct, targetNormal);
                                        if (targetNormal.IsAlmostEqualTo(currentNormal, 0.01))
                                        {
                                        }
                                        else
                                        {
                                            // Rotating by -2θ from +θ lands at -θ from the start.
                                            // Example: with θ = 0.5 rad the first turn gives +0.5;
                                            // if the normals still differ by more than 0.01, a
                                            // turn of -1.0 leaves the duct at -0.5, and this
                                            // result is not checked again.
                                            ElementTransformUtils.RotateElement(doc, newDuct.Id, axis, -2 * requiredRot);
                                            doc.Regenerate();
                                        }
                                    }
                                }
                            }

                            // --- 4. CLEANUP (TEMİZLİK) ---
                            if (joinInfo.PartElements != null && joinInfo.PartElements.Count > 0)
                            {
                                // ICollection<ElementId> listesi oluştur
                                List<ElementId> idsToDelete = joinInfo.PartElements.Select(x => x.ElementId).ToList();
                                // Hepsini tek komutla sil
                                doc.Delete(idsToDelete);
                            }

                            // If anything above throws, the catch reports it and NewDuct stays
                            // null, so reconnection and parameter copying skip this chain.
                            joinInfo.NewDuct = newDuct;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message names the chain by its first element, since the new duct may
                        // not exist.
                        MessageBox.Show($"Duct Creation Issue (ID: {joinInfo.FirstElement.ElementId}): {ex.Message}");
                    }
                }

                // Fiziksel olarak silindiler, silindiğini şimdi teyit edebilirsin!
                doc.Regenerate();

                // Listeden silinmiş olan nesneleri sil (Yoksa bağlantılarda Crash alırsın.)
                try
                {
                    // Deleted parts now fail IsValidObject and are dropped, so reading their
                    // connectors below cannot throw.
                    LineElements.RemoveAll(x => !x.IsValidObject);
                    // Bağlantıları onar
                    foreach (var part in joinInformationBags)
                    {
                        Element newDuct = part.NewDuct;

                        if (newDuct == null) continue;

                        // Only the new duct's free connectors are matched; connectors already
                        // connected are kept as they are.
                        List<Connector> connetors = LineProps.ElementConnectors(newDuct);

                        foreach (var connector in connetors)
                        {
                            if (connector.IsConnected) continue;
                            foreach (var element in LineElements)
                            {
                                if (element.IsValidObject == false) continue;
                                if (element.Id == newDuct.Id)
                                    continue;

                                var localConnectors = LineProps.ElementConnectors(element);
                                bool isConnected = false;

                                // A free connector of the new duct is joined to the first free
                                // connector of a remaining element whose origin matches within
                                // IsAlmostEqualTo's default tolerance; failed connections are
                                // ignored and the search goes on.
                                foreach (var localConnector in localConnectors)
                                {
                                    // Koordinat kontrolü
                                    if (localConnector.Origin.IsAlmostEqualTo(connector.Origin))
                                    {
                                        if (localConnector.IsConnected) continue;

                                        try
                                        {
                                            localConnector.ConnectTo(connector);
                                            isConnected = true;
                                            break; // Bu connectorun bağlantısını buldu, iç döngüden çık
                                        }
                                        catch
                                        {
                                            // Silent catch
                                        }
                                    }
                                }

                                // Each free connector of the new duct takes at most one
                                // connection.
                                if (isConnected) break; // Bu connectorun bağlantısını buldu, dış döngüden çık
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

                // --- 5. DATA SHARING (PARAMETRE AKTARIMI) ---
                Parameter localParameter = null;
                // Each collected value is converted through its string form: strings are set as
                // they are, while integers and doubles are parsed back before Set. Parameters
                // missing on the duct, and values that were never found, are skipped.
                foreach (JoinInformationBag part in joinInformationBags)
                {
                    Element newDuct = part.NewDuct;
                    if (newDuct == null) continue;
                    foreach (var parameter in controlledParameters)
                    {
                        localParameter = newDuct.LookupParameter(parameter.Name);
                        if (localParameter == null || parameter.Value == null) continue;
                        if (parameter.StorageType == StorageType.String)
                            localParameter.Set(parameter.Value.ToString());
                        else if (parameter.StorageType == StorageType.Integer)
                            localParameter.Set(int.Parse(parameter.Value.ToString()));
                        else if (parameter.StorageType == StorageType.Double)
                            localParameter.Set(double.Parse(parameter.Value.ToString()));
                    }
                }
                // The final regeneration and the commit happen only in this branch, after the
                // parameters are written.
                doc.Regenerate();
                tx.Commit();
            }
        }
        /// <summary>
        /// Formats a point with two decimals per coordinate for messages, and gives "null" for a
        /// missing point. Example: (1.234, 5, 0) becomes "(1.23, 5.00, 0.00)" when the current
        /// culture uses a dot as decimal separator.
        /// </summary>
        internal static string FormatPoint(XYZ point)
        {
            if (point == null) return "null";
            return $"({point.X:F2}, {point.Y:F2}, {point.Z:F2})";
        }
    }
}
