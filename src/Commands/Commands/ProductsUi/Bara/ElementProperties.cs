/*
 * Finds the connector link from one element to a given neighbour and stores that neighbour, its
 * axes and its "Electric current direction" flag. Dirtok turns the flag into a direction along the
 * neighbour's X axis. Invers_tok flips the flag and writes it to an element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands
{
    internal class ElementProperties
    {
        public ElementId nextElementId;
        public Element prevElement;
        public XYZ nextConOrgin;
        public XYZ prevConOrgin;
        public XYZ basisX_prev;
        public XYZ basisY_prev;
        public XYZ basisZ_prev;
        public int deger;
        public ElementProperties(Element element, Element nextElement)
        {
            foreach (Connector conn_prev in Helper.GetConnectors(element))
            {
                if (conn_prev.IsConnected)
                {
                    ConnectorSetIterator conIt2 = conn_prev.AllRefs.ForwardIterator();
                    while (conIt2.MoveNext())
                    {
                        Connector conRefs = (conIt2.Current) as Connector;
                        // References owned by the element itself are skipped, and only those owned
                        // by nextElement are kept, so prevElement becomes nextElement.
                        if (element.Id != conRefs.Owner.Id)
                        {
                            if (conRefs.Owner.Id == nextElement.Id)
                            {
                                prevElement = conRefs.Owner;
                                prevConOrgin = conRefs.Origin;
                                deger = conRefs.Owner.LookupParameter("Electric current direction").AsInteger();
                            }
                        }
                    }
                }
            }

            // Without such a link, every field stays null or zero.
            if (prevElement == null)
                return;

            nextElementId = nextElement.Id;

            Transform trans_prev = ((Instance)prevElement).GetTransform();
            XYZ basisX1 = trans_prev.BasisX;
            XYZ basisY1 = trans_prev.BasisY;
            XYZ basisZ1 = trans_prev.BasisZ;
            basisX_prev = basisX1;
            basisY_prev = basisY1;
            basisZ_prev = basisZ1;

            // The stored point becomes the neighbour's transform origin instead of the connector
            // origin.
            if (prevConOrgin != null)
            {
                prevConOrgin = trans_prev.Origin;
            }
        }

        /// <summary>
        /// A flag of 1 gives the X axis, and any other value gives the reverse.
        /// </summary>
        public XYZ Dirtok()
        {
            if (deger == 1)
            {
                return basisX_prev;
            }
            return -basisX_prev;
        }
        /// <summary>
        /// Skips a missing or read-only parameter. Otherwise 1 - deger swaps 0 and 1, keeps the
        /// result here and writes it, which needs an open transaction.
        /// </summary>
        public void Invers_tok(Element e)
        {
            Parameter para = e.LookupParameter("Electric current direction");


            if (para == null || para.IsReadOnly)
                return;
            deger = 1 - deger;
            para.Set(deger);
        }
    } 
}
