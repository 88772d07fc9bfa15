/*
 * Revit external event handler: when raised, it gets a family type named "Standard" from the
 * family named in ElementEditForm_ForPanelCons, using command data held by ElementInsertForm, then
 * asks Revit to let the user place it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Busbar_2023_2024.Commands;

namespace Busbar_2023_2024.UserForms
{
    public class ExHandler6 : IExternalEventHandler
    {
        public Document doc;
        FamilySymbol _familySymbol;
        public void Execute(UIApplication ap)
        {
            try
            {
                doc = ap.ActiveUIDocument.Document;

                _familySymbol =
                    Helper.InsertElement(ElementInsertForm._externalCommandData, ElementEditForm_ForPanelCons.familyName, "Standard");

                // Placement is posted to run after Execute returns, rather than placing an
                // instance here.
                ElementInsertForm._externalCommandData.Application.ActiveUIDocument.
                    PostRequestForElementTypePlacement(_familySymbol);

            }
            catch (Exception)
            {
            }
        }

        public string GetName()
        {
            // Revit reports this handler under the literal string "PanelConnectionDesign".
            return nameof(PanelConnectionDesign);
        }

        readonly List<ElementId> _addedElementIds = new List<ElementId>();
        List<FamilyInstance> familyInstances = new List<FamilyInstance>();
    }
}
