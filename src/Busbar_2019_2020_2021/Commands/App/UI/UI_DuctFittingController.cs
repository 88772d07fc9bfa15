using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.Commands.App.UI;
using System;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Changes element's category in order to decrease unecessery code lines.
    /// </summary>
    public class DuctFittingController
    {
        /// <summary>
        /// Each constructor sets only one of element and elementSymbol. The other stays null, and
        /// SetCategory reads whichever is set.
        /// </summary>
        BuiltInCategory busbarCategory;
        Document doc = null;
        FamilyInstance element = null;
        FamilySymbol elementSymbol = null;
        /// <summary>
        /// Create duct fitting family controller, entry is document, element and BuilInCategory(like busbars, crossections).
        /// </summary>
        /// <param name="document"></param>
        /// <param name="element"></param>
        /// <param name="category"></param>
        public DuctFittingController(Document document, FamilyInstance element, BuiltInCategory category)
        {
            doc = document;
            this.element = element;
            busbarCategory = category;
        }
        /// <summary>
        /// For families that dont have any instance.
        /// </summary>
        public DuctFittingController(Document document, FamilySymbol familySymbol, BuiltInCategory category)
        {
            doc = document;
            elementSymbol = familySymbol;
            busbarCategory = category;
        }
        /// <summary>
        /// Only call if you change elements category for example change "D" to "KD" usage.
        /// Don't use if you updating element by deleting, just update it.
        /// </summary>
        public void SetCategory()
        {
            // False when doc is null or neither an instance nor a symbol was given. In that case
            // the method does nothing.
            bool isVariableSetted = VariableControl();
            if (isVariableSetted)
            {
                Family elementFamily = null;

                if (element != null)
                {
                    elementFamily = element.Symbol.Family;
                }
                else if (elementSymbol != null)
                {
                    elementFamily = elementSymbol.Family;
                }

                if (elementFamily != null)
                {
                    // Opens a separate editable family document. It is closed at the end whether
                    // or not the category needed changing.
                    Document familyDoc = doc.EditFamily(elementFamily);
                    Family family = familyDoc.OwnerFamily;

                    Autodesk.Revit.DB.Category ductBusbarCategory = familyDoc.Settings.Categories.get_Item(busbarCategory);

                    // Opens a second family document of its own for the comparison. Nothing below
                    // runs when the family already has the target category.
                    bool result = AreCategoriesMatching(elementFamily);
                    //If family is already the one it supposed to be, no need to update it
                    if (!result)
                    {
                        //Just open transaction for the changing process
                        using (Transaction tr = new Transaction(familyDoc, "Change Family Category"))
                        {
                            // The category change has to go inside a transaction on the family
                            // document. It only reaches the project through the LoadFamily call
                            // after commit.
                            tr.Start();
                            //Changing the category of the family into the type we designed, like KD_Busbar, KD_Profile or KD_Crosssection
                            family.FamilyCategory = ductBusbarCategory;
                            tr.Commit();
                        }
                        // Finish it! 
                        familyDoc.LoadFamily(doc, new FamilyLoadingOverwriteOption());
                        //Clear or refresh UI functions are needed. Discplines are different
                        if (ProductStandarts.Main_Group.Contains("KD"))
                        {
                            // Main groups containing "KD" get their text boxes refreshed and some
                            // buttons disabled. Every other group re-enables all buttons.
                            UI_Manager.RefreshTextBoxesForKd();
                            UI_Manager.DisableUnnessearyButtonsForKd();
                        }
                        else
                        {
                            Buttons.DisableOrEnableAllButtons(true);
                        }
                    }
                    // Closed without saving. Any change has already been loaded into doc, so the
                    // family document itself is discarded.
                    familyDoc.Close(false);
                }
            }
        }
        //Variables is anymore used for sanity check
        bool VariableControl()
        {
            try
            {
                if (doc == null)
                {
                    return false;
                }
                if (element == null && elementSymbol == null)
                {
                    return false;
                }
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Mostly called to control if element already is the family type it supposed to be.
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        bool AreCategoriesMatching(Family family)
        {
            // The using block disposes this copy on return, so it does not stay open alongside the
            // one SetCategory holds.
            using (Document familyDoc = doc.EditFamily(family))
            {
                var ductBusbarCategory = familyDoc.Settings.Categories.get_Item(busbarCategory);
                return familyDoc.OwnerFamily.Category == ductBusbarCategory;
            }
        }
    }
}
