/*
 * Walks a network of connected Revit elements by following their connectors, treating any element
 * with exactly three connectors as a branch point. A TMod walk steps from one element to the first
 * neighbour not yet visited, until it reaches a branch point (which it queues in TModule) or runs
 * out of new neighbours. TModProcces then takes queued branch points in order and hands back one
 * unexplored neighbour at a time for the next walk. Both share the idSsProcess visited list and
 * the firstElement cursor, so every walk continues the same traversal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Revit elementlerini bulma ve sınıflandırma işlemlerini yöneten sınıf
    /// </summary>
    internal class FindElement
    {
        // Başlangıç elementi
        Element firstElement;

        // Kontrol edilen ilk element
        Element firstInstance = null;

        // Bulunan element ID'lerinin listesi
        List<ElementId> elements = new List<ElementId>();

        // İşlenecek elementler listesi
        List<Element> TModule = new List<Element>();

        // İşlenmiş element ID'leri
        List<ElementId> idSsProcess = new List<ElementId>();

        // Sonlanma bayrağı
        bool endFlag = false;

        /// <summary>
        /// Yapıcı metod
        /// </summary>
        /// <param name="_firstElement">Başlangıç elementi</param>
        public FindElement(Element _firstElement)
        {
            // Start() reads firstElement, so this constructor has to be used before calling it;
            // Start(Element) sets its own start element.
            firstElement = _firstElement;
        }

        public FindElement() { }

        /// <summary>
        /// Element bulma işlemini başlatan ana metod
        /// </summary>
        /// <returns>Son işlenen element</returns>
        public Element Start()
        {
            // The start is marked visited first so no walk steps back onto it; no state is cleared
            // here, so a second call continues the previous traversal.
            idSsProcess.Add(firstElement.Id);

            while (true)
            {
                // endFlag is set by TMod when it meets an unconnected connector, and firstElement
                // then holds the element at that open end.
                if (endFlag)
                {
                    return firstElement;
                }

                // A new branch from a queued branch point is walked if one exists; otherwise the
                // walk resumes from firstElement, which is where the last walk stopped.
                Element el = TModProcces();
                if (el != null)
                {
                    TMod(el);
                }
                else
                {
                    TMod(firstElement);
                }

                if (TModule.Count == 0)
                {
                    break;
                }
            }
            // firstElement is the last element any walk moved onto.
            return firstElement;
        }

        // Verilen elementten başlayarak bağlı tüm elementlerin ID'lerini toplar
        public List<ElementId> Start(Element ele)
        {
            // Önceki çalıştırmalardan kalanları temizle
            TModule.Clear();

            // Başlangıç elementini ayarla
            firstElement = ele;
            // Clearing the visited list lets one instance be reused for another start element;
            // endFlag is not read by this overload.
            idSsProcess.Clear();
            // The returned list is this same field, so a later call on the instance clears it; a
            // three-connector element reached by a step is added again when queued, so its id can
            // appear twice.
            idSsProcess.Add(firstElement.Id);

            // Ana işlem döngüsü
            while (true)
            {
                // Sonraki elementi bul
                Element el = TModProcces();
                // Example for a chain A–B–T where T has three connectors, starting at A: the first
                // pass gets null and only A is visited, so it walks A→B→T and queues T; later
                // passes take T's unvisited neighbours one per pass until T is exhausted and
                // removed.
                if (el != null)
                {
                    TMod(el, false);
                }
                else if (idSsProcess.Count == 1)
                {
                    // Only the first pass gets here, since after it the visited list holds more
                    // than the start id.
                    TMod(firstElement, false);
                }
                else
                {
                    // The queue was drained after the first pass, so every reachable branch has
                    // been walked.
                    break;
                }

                // Eğer modül sayısı 0 ise döngüyü bitir
                if (TModule.Count == 0)
                {
                    // Reached when the first walk finds no three-connector element, so the result
                    // is that single chain.
                    break;
                }
            }

            // Bulunan elementlerin ID'lerini döndür
            return idSsProcess;
        }


        /// <summary>
        /// Elementleri belirli bir önceliğe göre sıralar
        /// </summary>
        /// <param name="elements">ElementId listesi</param>
        /// <param name="doc">Revit dokümanı</param>
        /// <returns>En yüksek öncelikli elementin ID'si</returns>
        public ElementId GetTransformerOrPanelConnection(List<ElementId> elements, Document doc)
        {
            // Only product type ids 5 and 4 are kept, and their position here sets precedence: an
            // element with 5 wins over one with 4.
            int[] priorityIds = { 5, 4 };

            // Ids missing from the document or lacking G-ProductTypeId are skipped; the parameter
            // text goes through Convert.ToInt32, which throws on non-numeric text. With no match
            // the result is null. Example: types 4, 7 and 5 yield the id whose type is 5.
            return elements
                .Where(id => id != null)
                .Select(id => new { ElementId = id, Element = doc.GetElement(id) })
                .Where(e => e.Element != null && e.Element.LookupParameter("G-ProductTypeId") != null)
                .Select(e => new { e.ElementId, ProductTypeId = Convert.ToInt32(e.Element.LookupParameter("G-ProductTypeId").AsString()) })
                .Where(e => priorityIds.Contains(e.ProductTypeId))
                .OrderBy(e => Array.IndexOf(priorityIds, e.ProductTypeId))
                .Select(e => e.ElementId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Element modülünü işleyen ana metod
        /// </summary>
        /// <param name="item">İşlenecek element</param>
        /// <returns>İşlenen element</returns>
        private Element TMod(Element item)
        {
            // The walk moves the shared firstElement field, so after return it marks where the
            // walk stopped.
            firstElement = item;

            while (true)
            {
                var con = Helper.GetConnectors(firstElement);
                // A three-connector element ends the walk and is queued so TModProcces can later
                // explore its other branches.
                if (con.Size.Equals(3))
                {
                    TModule.Add(firstElement);
                    idSsProcess.Add(firstElement.Id);
                    return firstElement;
                }

                bool breakWhile = false;
                // Connectors are tried in the order GetConnectors gives them; the first one
                // leading to an unvisited neighbour decides the next step.
                foreach (Connector cons in con)
                {
                    if (cons.IsConnected)
                    {
                        ConnectorSet cs1 = cons.AllRefs;
                        ConnectorSetIterator csi1 = cs1.ForwardIterator();
                        int a = 0;

                        while (csi1.MoveNext())
                        {
                            Connector con1 = csi1.Current as Connector;
                            if (firstElement.Id == con1.Owner.Id)
                            {
                                continue;
                            }
                            else
                            {
                                foreach (ElementId ids in idSsProcess)
                                {
                                    if (con1.Owner.Id == ids)
                                        a = 1;
                                }

                                if (a != 1)
                                {
                                    // The neighbour is marked visited before moving onto it, so no
                                    // later walk or TModProcces call returns to it.
                                    idSsProcess.Add(con1.Owner.Id);
                                    firstElement = con1.Owner;
                                    breakWhile = true;
                                    break;
                                }
                            }
                        }

                        if (breakWhile) break;
                    }
                    else
                    {
                        // An unconnected connector met before any new neighbour is found stops the
                        // whole traversal through endFlag, which Start checks on its next loop.
                        endFlag = true;
                        return firstElement;
                    }
                }

                // Every connected neighbour is already visited: a dead end, and null tells the
                // caller nothing was queued.
                if (!breakWhile) return null;
            }
        }

        // Bağlantısız konnektörde durmayan sürüm
        private Element TMod(Element item, bool value)
        {
            // Same walk as TMod(Element) except that unconnected connectors are passed over
            // instead of ending the traversal, so Start(Element) keeps exploring past open ends.
            firstElement = item;

            while (true)
            {
                var con = Helper.GetConnectors(firstElement);
                if (con.Size.Equals(3))
                {
                    TModule.Add(firstElement);
                    idSsProcess.Add(firstElement.Id);
                    return firstElement;
                }

                bool breakWhile = false;
                foreach (Connector cons in con)
                {
                    if (cons.IsConnected)
                    {
                        ConnectorSet cs1 = cons.AllRefs;
                        ConnectorSetIterator csi1 = cs1.ForwardIterator();
                        int a = 0;

                        while (csi1.MoveNext())
                        {
                            Connector con1 = csi1.Current as Connector;
                            if (firstElement.Id == con1.Owner.Id)
                            {
                                continue;
                            }
                            else
                            {
                                foreach (ElementId ids in idSsProcess)
                                {
                                    if (con1.Owner.Id == ids)
                                        a = 1;
                                }

                                if (a != 1)
                                {
                                    idSsProcess.Add(con1.Owner.Id);
                                    firstElement = con1.Owner;
                                    breakWhile = true;
                                    break;
                                }
                            }
                        }

                        if (breakWhile) break;
                    }
                }

                if (!breakWhile) return null;
            }
        }

        /// <summary>
        /// Element modülünü işleyen ilerlemeli metod
        /// </summary>
        /// <returns>İşlenen element</returns>
        private Element TModProcces()
        {
            // TModule works as a first-in-first-out queue; its head stays queued while it still
            // has unvisited neighbours, so repeated calls return its branches one per call.
            while (true)
            {
                if (TModule.Count != 0)
                {
                    var con = Helper.GetConnectors(TModule.First());
                    foreach (Connector cons in con)
                    {
                        if (cons.IsConnected)
                        {
                            ConnectorSet cs1 = cons.AllRefs;
                            ConnectorSetIterator csi1 = cs1.ForwardIterator();
                            int a = 0;

                            while (csi1.MoveNext())
                            {
                                Connector con1 = csi1.Current as Connector;
                                ElementId eleId = con1.Owner.Id;

                                if (eleId == TModule.First().Id)
                                {
                                    continue;
                                }
                                else
                                {
                                    foreach (ElementId ids in idSsProcess)
                                    {
                                        if (eleId == ids)
                                            a = 1;
                                    }

                                    if (a != 1)
                                    {
                                        firstInstance = TModule.First();
                                        // The neighbour is marked visited here, so the following
                                        // TMod walk starts on it and cannot step back through the
                                        // branch point.
                                        idSsProcess.Add(con1.Owner.Id);
                                        return con1.Owner;
                                    }
                                }
                            }
                        }
                    }
                    // The head has no unvisited neighbour left, so it is dropped and the next
                    // queued branch point is tried.
                    TModule.RemoveAt(0);
                }
                else
                {
                    // Empty queue: null lets Start choose between walking from the start element
                    // and finishing.
                    return null;
                }
            }
        }

        /// <summary>
        /// Belirtilen elementle aynı satıra ait ve başlangıç elementi olan elementleri bulur
        /// </summary>
        /// <param name="doc">Revit dokümanı</param>
        /// <param name="elem">Referans element</param>
        /// <returns>Bulunan elementlerin ID'leri</returns>
        public List<ElementId> FindStarterElementsInLine(Document doc, Element elem)
        {
            // elem must carry a LineId parameter; its text value, possibly null, is compared with
            // that of every family instance in the document.
            string lineId = elem.LookupParameter("LineId").AsString();

            // An instance qualifies when its LineId equals elem's and exactly one of its
            // connectors is connected, so it sits at an end of the line; instances without an MEP
            // model or connector manager give a null count and drop out, and elem itself is
            // included if it passes.
            return new FilteredElementCollector(doc)
                .OfClass(typeof(FamilyInstance))
                .WhereElementIsNotElementType()
                .Cast<FamilyInstance>()
                .Where(e => e.LookupParameter("LineId")?.AsString() == lineId)
                .Where(fi => fi.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>().Count(connector => connector.IsConnected) == 1)
                .Select(fi => fi.Id)
                .ToList();
        }
    }
}
