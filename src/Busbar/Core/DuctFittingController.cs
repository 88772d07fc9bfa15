/*
 * Moves the family behind a placed instance or a family type into the category given at
 * construction. SetCategory opens the family for editing and compares its category with the target
 * through a second editing session. Only when they differ does it change the category in a
 * transaction, load the family back into the project, and refresh the add-in's buttons or text
 * boxes according to ProductStandarts.Main_Group. Because EditFamily is called on the project
 * document, SetCategory has to run while that document has no open transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System;
using System.Security.Policy;
using static Autodesk.Revit.DB.SpecTypeId;

namespace Busbar_2025.Commands
{
    public class DuctFittingController
    {
        Document doc;
        FamilyInstance element;
        FamilySymbol elementSymbol;
        BuiltInCategory busbarCategory;
        /// <summary>
        /// Each constructor fills only one of element or elementSymbol, and SetCategory reads the
        /// family from whichever is set.
        /// </summary>
        public DuctFittingController(Document document, FamilyInstance element, BuiltInCategory category)
        {
            this.doc = document;
            this.element = element;
            this.busbarCategory = category;
        }
        public DuctFittingController(Document document, FamilySymbol familySymbol, BuiltInCategory category)
        {
            this.doc = document;
            this.elementSymbol = familySymbol;
            this.busbarCategory = category;
        }

        public void SetCategory()
        {
            if (VariableControl())
            {
                Family family = null;

                if (element != null)
                {
                    family = element.Symbol.Family;
                }
                else if (elementSymbol != null)
                {
                    family = elementSymbol.Family;
                }

                if (family != null)
                {
                    Document doc1 = doc.EditFamily(family);
                    Family fa = doc1.OwnerFamily;
                    // The target is read from the family document's own category table, the same
                    // way AreCategoriesMatching resolves it.
                    Category ca = doc1.Settings.Categories.get_Item(this.busbarCategory);

                    if (!AreCategoriesMatching(family))
                    {
                        using (Transaction transaction = new Transaction(doc1, "Change Family Category"))
                        {
                            transaction.Start();
                            fa.FamilyCategory = ca;
                            transaction.Commit();
                        }

                        // Loading writes the recategorised family back into the project, passing
                        // the option object Revit consults when the family already exists there.
                        doc1.LoadFamily(this.doc, new FamilyLoadingOverwriteOption());

                        if (ProductStandarts.Main_Group.Contains("KD"))
                        {
                            Busbar_2025.Commands.App.UI.UI_Manager.RefreshTextBoxesForKd();
                            Busbar_2025.Commands.App.UI.UI_Manager.DisableUnnessearyButtonsForKd();
                        }
                        else
                        {
                            Buttons.DisableOrEnableAllButtons(true);
                        }
                    }

                    // The family document is closed without saving, whether the category changed
                    // or already matched.
                    doc1.Close(false);
                }
            }
        }

        private bool VariableControl()
        {
            try
            {
                if (doc == null)
                    return false;
                if (element == null && elementSymbol == null)
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a separate family document for the same family and reports whether its category
        /// equals the target taken from that document's table. The using block disposes that
        /// document after the check.
        /// </summary>
        private bool AreCategoriesMatching(Family family)
        {
            using (var doc1 = doc.EditFamily(family))
            {
                Family fa = doc1.OwnerFamily;
                return fa.Category == doc1.Settings.Categories.get_Item(this.busbarCategory);
            }
        }
    }
}
