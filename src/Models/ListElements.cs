/*
 * A plain data holder for one product row: string identifiers, names, mark, code, line data and
 * image path; double values for EL_NominalCurrent, EL_BarCount, A, AC, AO and H; and int codes. It
 * has no logic, so values stay exactly as assigned.
 */
namespace Busbar_2025.Commands.App.UI
{
    class ListElements
    {
        public string Position { get; set; }
        public string Unic_Id { get; set; }
        public string G_ProductGroup { get; set; }
        public string G_ProductName { get; set; }
        public string G_Mark { get; set; }
        public string G_ProductCode { get; set; }
        public string LineId { get; set; }
        public string Line_Name { get; set; }
        public double EL_NominalCurrent { get; set; }
        public double EL_BarCount { get; set; }
        public double A { get; set; }
        public double AC { get; set; }
        public double AO { get; set; }
        public double H { get; set; }
        public int EL_NominalCurrentCode { get; set; }
        public int EL_IPRate { get; set; }
        public int EL_BusbarMaterial { get; set; }
        public string Image_Path { get; set; }
    }
}
