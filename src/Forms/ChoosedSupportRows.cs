/*
 * Holds the support rows chosen for placement, which placement later matches against grid rows.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Busbar_2019_2020_2021.Forms
{
    public static class ChoosedSupportRows
    {
        public static List<string> choosedRows = new List<string>();
    }
}
