/*
 * Text-only record linking a product group and a conductor to a busbar height.
 */
namespace Busbar_2025.Commands;

public class Busbar_PlugIn_Product_Heights_By_Conductors
{
  public string productGroupName { get; set; }

  public string conductor { get; set; }

  public string busbarHeight { get; set; }
}
