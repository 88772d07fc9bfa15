/*
 * Revit external event handler that obtains a FamilySymbol from Commands.Helper.InsertElement,
 * using the family name held statically on ElementEditForm_ForPanelCons and the "Standard" type,
 * then asks Revit to start interactive placement of it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2025.UserForms;

public class ExHandler6 : IExternalEventHandler
{
    private readonly List<ElementId> _addedElementIds = new List<ElementId>();

    public Document doc;
    private FamilySymbol _familySymbol;
    private List<FamilyInstance> familyInstances = new List<FamilyInstance>();

    public void Execute(UIApplication ap)
    {
        try
        {
            doc = ap.ActiveUIDocument.Document;
            _familySymbol =
                Commands.Helper.InsertElement(ElementInsertForm._externalCommandData,
                    ElementEditForm_ForPanelCons.familyName, "Standard");
            // Placement is posted rather than performed, so Revit starts it after this handler
            // returns and the user picks the location.
            ElementInsertForm._externalCommandData.Application.ActiveUIDocument.PostRequestForElementTypePlacement(
                _familySymbol);
        }
        catch (Exception)
        {
        }
    }

    public string GetName()
    {
        // Revit uses this name to identify the handler.
        return "PanelConnectionDesign";
    }
}
