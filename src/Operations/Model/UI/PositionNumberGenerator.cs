using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// A class that encapsulates the logic for determining the appropriate position number for a given element.
    /// </summary>
    public class PositionNumberGenerator
    {
        private Element element; 
        private Document doc;

        /// <summary>
        /// Initializes a new instance of the PositionNumberGenerator class with the specified document and element.
        /// </summary>
        /// <param name="doc">The Revit document containing the element.</param>
        /// <param name="element">The Revit element for which to determine the position number.</param>
        public PositionNumberGenerator(Document doc, Element element)
        {
            // Store the provided element and document for later use.
            this.element = element;
            // Element may be null; GetInformation then returns an empty name and default
            // parameters.
            this.doc = doc;
        }

        /// <summary>
        /// Collects specific information about an element, including its name and associated parameters.
        /// </summary>
        /// <returns>A PositionInfoCollector containing details about the element.</returns>
        public PositionInfoCollector GetInformation()
        {
            // Initialize a PositionInfoCollector with the element's name or an empty string if unavailable.
            PositionInfoCollector positionInfo = new PositionInfoCollector() { Name = element?.Name ?? "", ElementLookupParameters = new ElementLookupParameters() };

            // Check if the current element is a FamilyInstance.
            if (element is FamilyInstance familyInstance)
            {
                // Update the name with the family's name or an empty string if unavailable.
                positionInfo.Name = familyInstance.Symbol.FamilyName ?? "";

                // For family instances the name becomes the family name, and the values come from
                // the instance parameters. The Special edition and custom values read by
                // BusbarInformationCollector are not read here and stay 0.
                positionInfo.ElementLookupParameters = new ElementLookupParameters()
                {
                    // Retrieves a set of parameters using GetParmeterValue and assigns them to the ElementLookupParameters
                    A = LineProps.GetParmeterValue<double>(doc, element, "A"),
                    A1 = LineProps.GetParmeterValue<double>(doc, element, "A1"),
                    B = LineProps.GetParmeterValue<double>(doc, element, "B"),
                    B1 = LineProps.GetParmeterValue<double>(doc, element, "B1"),
                    C = LineProps.GetParmeterValue<double>(doc, element, "C"),
                    H = LineProps.GetParmeterValue<double>(doc, element, "H"),
                    O_Dimen = LineProps.GetParmeterValue<double>(doc, element, "O_Dimen"),
                    C_Dimen = LineProps.GetParmeterValue<double>(doc, element, "C_Dimen"),
                    D_RotationAngle = LineProps.GetParmeterValue<double>(doc, element, "D_RotationAngle"),
                    G_Mark = LineProps.GetParmeterValue<string>(doc, element, "G_Mark") ?? ""
                };

                // These six are set on the object created just above. Two parameter names differ
                // from their properties: "Angle 1_custom" and "Angle 2_custom" feed Angle1_Custom
                // and Angle2_Custom.
                positionInfo.ElementLookupParameters.AC = LineProps.GetParmeterValue<double>(doc, element, "AC");
                positionInfo.ElementLookupParameters.AO = LineProps.GetParmeterValue<double>(doc, element, "AO");
                positionInfo.ElementLookupParameters.Angle1_Custom = LineProps.GetParmeterValue<double>(doc, element, "Angle 1_custom");
                positionInfo.ElementLookupParameters.Angle2_Custom = LineProps.GetParmeterValue<double>(doc, element, "Angle 2_custom");
                positionInfo.ElementLookupParameters.O_Dim = LineProps.GetParmeterValue<double>(doc, element, "O_Dim");
                positionInfo.ElementLookupParameters.C_Dim = LineProps.GetParmeterValue<double>(doc, element, "C_Dim");

                // Return the updated PositionInfoCollector.
                return positionInfo;
            }
            else
            {
                // Return the PositionInfoCollector with default parameters.
                return positionInfo;
            }
        }
    }

    /// <summary>
    /// Represents information about the position and dimensions of a component in a system.
    /// </summary>
    public class PositionInfoCollector
    {
        // Name or identifier of the component.
        public string Name { get; set; }

        // Contains specific parameters for looking up and configuring the element.
        public ElementLookupParameters ElementLookupParameters { get; set; }

        // Represents the position number associated with this item.
        public int PositionNumber { get; set; }
    }
}
