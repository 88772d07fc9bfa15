/*
 * Names the in, out and in-out directions, single or repeating, that an animation can run in.
 */
namespace Busbar_2025.Animations
{
    enum AnimationDirection { In, Out, InOutIn, InOutOut, InOutRepeatingIn, InOutRepeatingOut }
}
