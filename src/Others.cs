/*
 * Switches the special-edition flags along a busbar line. SpecialProduct.Control opens one
 * transaction over every element connected to the starting element. IsElementSpecial finds the
 * first of four integer special-edition flags set to 1 and records its name, then
 * Set_Opposite_True moves that element to the opposite pair of flags. The recorded names
 * accumulate in specialProductParams across elements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using System.Collections.Generic;
using System.Linq;
using UIFramework;

namespace Busbar_2025
{
    class SpecialProduct
    {
        Document doc;
        Element firstelement;
        string[] special_params = new string[] { "Special edition C", "Special edition O", "Special edition AO", "Special edition AC" };
        /// <summary>
        /// Grows by one name per special element and is never cleared. Set_Opposite_True reads only
        /// its last entry, which is the one just added.
        /// </summary>
        List<string> specialProductParams = new List<string>();
        public SpecialProduct(Document document, Element element)
        {
            doc = document;
            firstelement = element;
        }
        public void Control()
        {
            Transaction SpecelProductSet = new(doc, "Special Control");
            SpecelProductSet.Start();
            List<ElementId> ConElements = LineProps.GetAllConnectedElements(firstelement, true);
            for (int i = 0; i < ConElements.Count(); i++)
            {
                Element element = doc.GetElement(ConElements[i]);
                if (IsElementSpecial(element))
                {
                    Set_Opposite_True(element);
                }
            }
            SpecelProductSet.Commit();

        }
        /// <summary>
        /// Checks the flags in array order and stops at the first equal to 1, so an element with
        /// both C and O set is recorded as C. A missing parameter makes LookupParameter return
        /// null, and the thrown exception just moves on to the next flag.
        /// </summary>
        private bool IsElementSpecial(Element element)
        {
            for (int i = 0; i < special_params.Count(); i++)
            {
                try
                {
                    if (element.LookupParameter(special_params[i]).AsInteger().Equals(1))
                    {
                        specialProductParams.Add(special_params[i]);
                        return true;
                    }
                }
                catch (System.Exception)
                {


                }

            }
            return false;
        }
        private void Set_Opposite_True(Element element)
        {
            string text = string.Empty;
            // Contains is case-sensitive, so only "Special edition O" and "Special edition AO"
            // match; "Special edition C" has only a lowercase o. An O-type element gets C and AC
            // set with O and AO cleared, and a C-type element gets the reverse.
            if (specialProductParams.Last().Contains("O"))
            {
                text = "Special edition C";
                // Each Set has its own try, so a missing flag is skipped without stopping the
                // others.
                try
                {
                    element.LookupParameter(text).Set(1);
                }
                catch (Exception)
                {


                }
                text = "Special edition AC";
                try
                {
                    element.LookupParameter(text).Set(1);
                }
                catch (Exception)
                {


                }
                text = "Special edition O";
                try
                {
                    element.LookupParameter(text).Set(0);
                }
                catch (Exception)
                {


                }
                text = "Special edition AO";
                try
                {
                    element.LookupParameter(text).Set(0);
                }
                catch (Exception)
                {


                }

            }
            else
            {
                text = "Special edition O";
                try
                {
                    element.LookupParameter(text).Set(1);
                }
                catch (Exception)
                {


                }
                text = "Special edition AO";
                try
                {
                    element.LookupParameter(text).Set(1);
                }
                catch (Exception)
                {


                }
                text = "Special edition C";
                try
                {
                    element.LookupParameter(text).Set(0);
                }
                catch (Exception)
                {


                }
                text = "Special edition AC";
                try
                {
                    element.LookupParameter(text).Set(0);
                }
                catch (Exception)
                {


                }

            }



        }

    }

}
