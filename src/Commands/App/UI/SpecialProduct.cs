/*
 * Walks every element connected to a starting element and, for each one with one of four
 * special-edition flags set to 1, switches the flags to the opposite group. Control runs the walk
 * in one transaction. IsElementSpecial records the flag it found in specialProductParams, and
 * Set_Opposite_True reads the last recorded entry, so the two calls must stay paired in that
 * order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    class SpecialProduct
    {
        Document doc;
        Element firstelement;
        string[] special_params = new string[]{ "Special edition C", "Special edition O", "Special edition AO", "Special edition AC" };
        /// <summary>
        /// Grows by one entry per special element and is never cleared; only its last entry is
        /// read.
        /// </summary>
        List<string> specialProductParams = new List<string>();
        public SpecialProduct(Document document, Element element)
        {
            doc = document;
            firstelement = element;
        }
        public void Control()
        {
            Transaction _transaction = new Transaction(doc, "Special Control");
            _transaction.Start();

            List<ElementId> elements = LineProps.GetAllConnectedElements(firstelement, true);


            for (int i = 0; i < elements.Count(); i++)
            {
                Element _element = doc.GetElement(elements[i]);
                if (IsElementSpecial(_element))
                {
                    Set_Opposite_True(_element);
                }
            }

            _transaction.Commit();
        }
        bool IsElementSpecial(Element element)
        {
            for (int i = 0; i < special_params.Count(); i++)
            {
                try
                {
                    // Flags are tested in array order and the first one equal to 1 wins. A missing
                    // parameter makes LookupParameter return null, the resulting exception is
                    // swallowed, and the next name is tried.
                    if (1.Equals(element.LookupParameter(special_params[i]).AsInteger()))
                    {
                        specialProductParams.Add(special_params[i]);
                        return true;
                    }
                }
                catch (Exception)
                {

                }
            }
            return false;
        }
        void Set_Opposite_True(Element element)
        {
            Parameter param = null;
            string key = string.Empty;
            // Contains is case-sensitive, so only "Special edition O" and "Special edition AO"
            // match; "Special edition C" has only a lowercase o.
            if (specialProductParams.Last().Contains("O"))
            {
                // In the O group case, C and AC are set to 1 and O and AO to 0. Each Set is
                // wrapped separately, so a missing parameter does not stop the others.
                key = special_params[0];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(1);
                }
                catch (Exception)
                {

                }

                key = special_params[3];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(1);
                }
                catch (Exception)
                {

                }

                key = special_params[1];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(0);
                }
                catch (Exception)
                {

                }

                key = special_params[2];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(0);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // In the C or AC case, O and AO are set to 1 and C and AC to 0, each in its own
                // try.
                key = special_params[1];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(1);
                }
                catch (Exception)
                {

                }
                key = special_params[2];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(1);
                }
                catch (Exception)
                {

                }
                key = special_params[0];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(0);
                }
                catch (Exception)
                {

                }

                key = special_params[3];
                try
                {
                    param = element.LookupParameter(key);
                    param.Set(0);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
