/*
 * Totals for one busbar line, summing element lengths that share its line name, width and height.
 */
namespace Busbar_2019_2020_2021.UserForms
{
    public class VELVERENSupportLine
    {
        public string Product_Group { get;set; }
        public string LineName { get; set; }
        public double Line_Width { get; set; }
        public double Line_Height { get; set; }
        public double Line_Length { get; set; }
    }
}
