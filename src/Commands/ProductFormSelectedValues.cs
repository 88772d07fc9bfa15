/*
 * Process-wide static selections from the product form, shared by every reader until they are
 * overwritten. ParameterCopier reads the material (1 means Aluminium, any other value Copper), the
 * current, busbar code, bar count, degree and new group name. It uses them to build element2's
 * configuration and to find its specification entry.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Busbar_2025.Commands
{
  internal class ProductFormSelectedValues
  {
    private static int productMaterial;
    public static int ProductMaterial
    {
      get => ProductFormSelectedValues.productMaterial;
      set => ProductFormSelectedValues.productMaterial = value;
    }

    public static double ProductAmper { get; set; }

    public static int ProductBusbarCode { get; set; }

    public static int ProductConfuguration { get; set; }

    public static int ProductDegree { get; set; }

    public static bool ProductPosition { get; set; }

    public static double ProductWidth { get; set; }

    public static double ProductHeight { get; set; }

    public static DuctType ProductType { get; set; }

    public static string LineName { get; set; }

    public static string NewProductGroupName { get; set; }
  }
}
