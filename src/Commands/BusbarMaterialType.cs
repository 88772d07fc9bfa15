/*
 * Names a busbar's conductor material; UnKnown is the enum's default value.
 */
namespace Busbar_2025.Commands
{
    public enum BusbarMaterialType { UnKnown, Aluminium, Copper };
}
