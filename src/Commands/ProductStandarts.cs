/*
 * Static, shared product table. ParameterCopier matches each row's columns 1 to 4 as text and
 * splits column 5 as "width-height", so each row needs at least six entries.
 */
using System.Collections.Generic;

#nullable disable
namespace Busbar_2025.Commands
{
  internal class ProductStandarts
  {
    public static List<List<string>> ProductValues = new List<List<string>>();
    public static string Main_Group = string.Empty;
  }
}
