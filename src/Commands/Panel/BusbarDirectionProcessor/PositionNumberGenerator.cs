/*
 * Reads an element's family name and dimension parameters into a PositionInfoCollector.
 * SetElementParameters compares these values to decide whether two elements share a position
 * number.
 */
using Autodesk.Revit.DB;

namespace Busbar_2025.Commands.App.UI
{
    public class PositionNumberGenerator
    {
        private Element element;

        private Document doc;

        public PositionNumberGenerator(Document doc, Element element)
        {
            this.element = element; this.doc = doc;
        }

        /// <summary>
        /// A null element or one that is not a family instance gets its Name, or an empty string,
        /// together with a fresh ElementLookupParameters.
        /// </summary>
        public PositionInfoCollector GetInformation()
        {
            PositionInfoCollector currentInfo = new PositionInfoCollector()
            {
                Name = element?.Name ?? "",
                ElementLookupParameters = new ElementLookupParameters(),
            };

            // For family instances, the name is replaced by the family name, and each value is
            // read through LineProps.GetParmeterValue. A null G_Mark falls back to an empty
            // string, so the caller's G_Mark.Equals call has an object to run on.
            if (element is FamilyInstance instance)
            {
                currentInfo.Name = instance.Symbol.FamilyName ?? "";
                currentInfo.ElementLookupParameters = new ElementLookupParameters
                {
                    A = LineProps.GetParmeterValue<double>(doc, element, "A"),
                    A1 = LineProps.GetParmeterValue<double>(doc, element, "A1"),
                    B = LineProps.GetParmeterValue<double>(doc, element, "B"),
                    B1 = LineProps.GetParmeterValue<double>(doc, element, "B1"),
                    C = LineProps.GetParmeterValue<double>(doc, element, "C"),
                    H = LineProps.GetParmeterValue<double>(doc, element, "H"),
                    O_Dimen = LineProps.GetParmeterValue<double>(doc, element, "O_Dimen"),
                    C_Dimen = LineProps.GetParmeterValue<double>(doc, element, "C_Dimen"),
                    D_RotationAngle = LineProps.GetParmeterValue<double>(doc, element, "D_RotationAngle"),
                    G_Mark = LineProps.GetParmeterValue<string>(doc, element, "G_Mark") ?? "",
                };

                // These six values are also collected, but they are not among the fields
                // SetElementParameters compares.
                currentInfo.ElementLookupParameters.AC = LineProps.GetParmeterValue<double>(doc, element, "AC");
                currentInfo.ElementLookupParameters.AO = LineProps.GetParmeterValue<double>(doc, element, "AO");
                currentInfo.ElementLookupParameters.Angle1_Custom = LineProps.GetParmeterValue<double>(doc, element, "Angle 1_custom");
                currentInfo.ElementLookupParameters.Angle2_Custom = LineProps.GetParmeterValue<double>(doc, element, "Angle 2_custom");
                currentInfo.ElementLookupParameters.O_Dim = LineProps.GetParmeterValue<double>(doc, element, "O_Dim");
                currentInfo.ElementLookupParameters.C_Dim = LineProps.GetParmeterValue<double>(doc, element, "C_Dim");

                return currentInfo;
            }

            return currentInfo;
        }
    }
}
