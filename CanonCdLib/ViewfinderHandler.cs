/*
 * Public delegate type that receives image data as one byte array.
 */
namespace CanonCdLib
{
    public delegate void ViewfinderHandler(byte[] ImageData);
}
