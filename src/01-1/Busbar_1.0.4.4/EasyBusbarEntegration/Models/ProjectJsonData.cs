/*
 * Holds the top-level JSON project record: type, project name, unit and owner strings, plus the
 * element list under children.
 */
using System.Collections.Generic;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    public class ProjectJsonData
    {
        public string type { get; set; }
        public string projectName { get; set; }
        public string unit { get; set; }
        public string owner { get; set; }

        public List<ElementJsonDatas> children { get; set; }
    }
}
