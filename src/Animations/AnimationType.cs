/*
 * Names the timing curves an animation can use, from Linear to CustomQuadratic.
 */
namespace Busbar_2025.Animations
{
    enum AnimationType { Linear, EaseInOut, EaseOut, CustomQuadratic }
}
