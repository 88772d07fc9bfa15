/*
 * When its external event is raised, gets the symbol for the edit form's family with type
 * "Standard" from Helper.InsertElement and asks Revit to let the user place it.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2022.Commands;
using Busbar_2022.UserForms;
using System;
using System.Collections.Generic;

namespace Busbar_2022.UserForms
{
    public class ExHandler6 : IExternalEventHandler
    {
        public Autodesk.Revit.DB.Document doc;
        private readonly List<ElementId> _addedElementIds = new List<ElementId>();
        private FamilySymbol _familySymbol;
        List<FamilyInstance> familyInstances = new List<FamilyInstance>();

        public void Execute(UIApplication ap)
        {
            try
            {
                doc = ap.ActiveUIDocument.Document;
               
               // Command data and family name come from static form fields, so they must be set
               // before the event is raised.
               _familySymbol = Helper.InsertElement(ElementInsertForm._externalCommandData, ElementEditForm_ForPanelCons.familyName, "Standard");
                // Revit runs this placement request after Execute returns.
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
