/*
 * Runs as a Revit external event handler that looks up the family type "Standard" of the family
 * named on the panel-connection edit form and asks the active UI document to start placing it. The
 * command data and family name are read from static fields of two forms, so both must be set
 * before the event is raised.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.Commands;

namespace Busbar_2019_2020_2021.UserForms
{
    public class ExHandler6 : IExternalEventHandler
    {
        public Document doc;
        readonly List<ElementId> _addedElementIds = new List<ElementId>();
        private FamilySymbol _familySymbol;
       
        List<FamilyInstance> familyInstances = new List<FamilyInstance>();

       
        public void Execute(UIApplication ap)
        {
            try
            {
                doc = ap.ActiveUIDocument.Document;

                _familySymbol = Helper.InsertElement(ElementInsertForm._externalCommandData, ElementEditForm_ForPanelCons.familyName, "Standard");

                // This only posts the request, so the user places instances after Execute has
                // returned.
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
