/*
 * Describes one support option read from the support-types JSON, with its length limits and the
 * comma-separated product groups it suits; all values are kept as text.
 */
namespace Busbar_2019_2020_2021.UserForms
{
    public class SupportType
    {
        public string id { get; set; }
        public string sap_code { get; set; }
        public string name { get; set; }
        public string min_length { get; set; }
        public string max_length { get; set; }
        public string capacity { get; set; }
        public string pictureUrl { get; set; }
        public string usuableProductGroup { get; set; }
    }
}
