/*
 * Assembly-internal delegate type that takes no arguments and returns nothing.
 */
namespace CanonCdLib
{
    internal delegate void UpdateImage();
}
