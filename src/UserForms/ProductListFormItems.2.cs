/*
 * Static holders for shared form controls and product data, so that code outside the form can
 * reach them through the class. GenerateDynamicSupport reads and fills datagridSupport through
 * this class, so that grid must be assigned before Generate runs.
 */
using System.Collections.Generic;
using MaterialSkin.Controls;
using System.Windows.Forms;
namespace Busbar_2019_2020_2021.UserForms
{
    public class ProductListFormItems
    {
        public static MaterialLabel label1 { get; set; }
        public static MaterialLabel label2 { get; set; }
        public static MaterialLabel label3 { get; set; }
        public static MaterialLabel label4 { get; set; }
        public static MaterialLabel label5 { get; set; }
        public static MaterialLabel label6 { get; set; }
        public static PictureBox pictureofSelectedProduct { get; set; }
        public static int InsertCase { get; set; }

        public static List<List<string>> ListProducts = new List<List<string>>();

        public static DataGridView datagrid { get; set; }
        public static DataGridView datagridSupport { get; set; }
        public static MaterialButton PlaceSupportBtn { get; set; }
    }
}
