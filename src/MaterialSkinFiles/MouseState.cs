// The program's MaterialSkin controls, plain WinForms: the mouse state the designers assign to every control.
namespace Busbar_2025.MaterialSkinFiles
{
    public enum MouseState
    {
        HOVER,
        OUT
    }
}
