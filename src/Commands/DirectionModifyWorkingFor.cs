/*
 * Names what a direction change applies to: the split method, the electrical direction, the
 * neutral direction, or both.
 */
namespace Busbar_2025.Commands
{
    public enum DirectionModifyWorkingFor { Split_Method, Electrical_Direction, Neutral_Direction, Both }
}
