/*
 * Holds one element's measurements for a busbar line, which the support generator later sums per
 * line, width and height.
 */
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.UserForms
{
    public class SupportLineReferanceElement 
    {
        public string Product_Group {get;set;}
        public string LineName { get; set; }
        public double Element_Width { get; set; }
        public double Element_Height { get; set; }
        public double Element_Length { get; set; }
    }
}
