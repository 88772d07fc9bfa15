using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Mutable carrier of a reference element's data for building a new feeder. Every field is
    /// public and starts empty, zero or null.
    /// </summary>
    public class ExchangeElementProperties
    {
        // Yeni eklenen sınıf, tek bir eleman bileşenini tutacak
        public Element refelement = null;

        // Aktif elemanın özelliklerini (PARAMATRELERİNİ) taşıyan alan
        public List<ParameterStructure> refElementParameters = new List<ParameterStructure>();

        // Aktif elemanın konumunu taşıyan alan
        public XYZ refElementLocation = new XYZ();

        // Aktif elemanın nötr yönünü taşıyan alan
        public XYZ refElementNeutralDirection = new XYZ();

        // Aktif elemanın main yönünü taşıyan alan
        public XYZ refElementElectricalDirection = new XYZ();

        // Yeni elemana atanacak olan ismi (etiket ismi) taşıyan alan
        public string newFeederName = string.Empty;

        // Yeni elemana atanacak olan symbol
        public string newFeederSymbolName = string.Empty;

        public List<Element> connectedElements = new List<Element>();

        public List<XYZ> refElementConnectorPoints = new List<XYZ>();

        /// <summary>
        /// familySymbol and refElementLevel stay null until assigned, so readers must check them
        /// first.
        /// </summary>
        public FamilySymbol familySymbol = null;

        public Level refElementLevel = null;

        public string productGroupName = string.Empty;
    }
}
