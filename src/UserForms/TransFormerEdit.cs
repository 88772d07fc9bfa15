/*
 * Runs inside Revit's external event context to look up a family type chosen on the transformer
 * edit form and start the user's interactive placement of it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Autodesk.Revit.DB.Electrical;
using Busbar_2025.Commands;

namespace Busbar_2025.UserForms
{
    public class ExHandler7 : IExternalEventHandler
    {
        private readonly List<ElementId> _addedElementIds = new List<ElementId>();
        private List<FamilyInstance> familyInstances = new List<FamilyInstance>();
        public Document doc;
        private FamilySymbol _familySymbol;

        public void Execute(UIApplication ap)
        {
            try
            {
                doc = ap.ActiveUIDocument.Document;
                // The type name is fixed to "Standard", while the command data and family name
                // come from static fields on the edit form, so those must be set before the event
                // is raised.
                _familySymbol = Helper.InsertElement(ElementEditForm_ForTrafoCons._externalCommandData,
                    ElementEditForm_ForTrafoCons.familyName, "Standard");
                // Revit begins the interactive placement only after this handler returns.
                ElementEditForm_ForTrafoCons._externalCommandData.Application.ActiveUIDocument
                    .PostRequestForElementTypePlacement(_familySymbol);
            }
            catch (Exception)
            {
            }
        }

        public string GetName()
        {
            return "TransformerDesign";
        }
    }
}
