/*
 * Holds the data gathered from a reference element as public mutable fields: its element, family
 * symbol, level, parameters, location, neutral and electrical direction vectors, connector points
 * and connected elements, plus names for a new feeder, its symbol and a product group.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2025.Commands.App.UI
{
    public class ExchangeElementProperties
    {
        public Element refelement;
        public FamilySymbol familySymbol;
        public Level refElementLevel;

        public List<ParameterStructure> refElementParameters = new List<ParameterStructure>();

        /// <summary>
        /// Starts as the zero vector, so a location or direction that is never set reads as the
        /// origin rather than null.
        /// </summary>
        public XYZ refElementLocation = new XYZ();

        public XYZ refElementNeutralDirection = new XYZ();

        public XYZ refElementElectricalDirection = new XYZ();

        public string newFeederName = string.Empty;

        public string newFeederSymbolName = string.Empty;

        public List<Element> connectedElements = new List<Element>();

        public List<XYZ> refElementConnectorPoints = new List<XYZ>();

        public string productGroupName = string.Empty;

    }
}
