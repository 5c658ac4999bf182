/*
 * Declares a public delegate taking image data as a byte array.
 */
using System;

using System.Windows.Forms;


namespace CanonPRLib
{
    public delegate void ViewfinderHandler(Byte[] ImageData);
}
