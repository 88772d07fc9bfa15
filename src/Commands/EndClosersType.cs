/*
 * Names the end closer kinds; None is the enum's default value.
 */
namespace Busbar_2025.Commands
{
    public enum EndCloserType { None, S10, S11 }
}
