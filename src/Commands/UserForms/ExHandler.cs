/*
 * Runs as a Revit external event handler that starts interactive placement of a family type.
 * Execute takes the active document, gets a "Standard" symbol from Helper.InsertElement for the
 * family named in ElementEditForm_ForPanelCons.familyName, and passes that symbol to Revit's
 * placement request.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Busbar_2026.Commands;


namespace Busbar_2026.UserForms
{
    public class ExHandler6 : IExternalEventHandler
    {
        readonly List<ElementId> _addedElementIds = new List<ElementId>();
        public Document doc;        
        FamilySymbol _familySymbol;
        List<FamilyInstance> familyInstances =new List<FamilyInstance>() ;

        public void Execute(UIApplication ap)
        {
            try
            {
                doc = ap.ActiveUIDocument.Document;
               

                // Place selected item  
                _familySymbol = Busbar_2026.Commands.Helper.InsertElement(ElementInsertForm._externalCommandData, ElementEditForm_ForPanelCons.familyName, "Standard");
                // This call only queues the placement. The user places instances after Execute
                // returns, so this method never sees the placed elements.
                ElementInsertForm._externalCommandData.Application.ActiveUIDocument.PostRequestForElementTypePlacement(_familySymbol);
            }
            catch (Exception)
            {
            }
        }

        public string GetName()
        {
            return "PanelConnectionDesign";
        }

    }

}
