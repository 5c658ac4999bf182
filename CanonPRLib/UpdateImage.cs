/*
 * Declares a parameterless delegate returning nothing, named for image updates.
 */
namespace CanonPRLib
{
    internal delegate void UpdateImage();
}
