/*
 * Declares a click-handler delegate taking a sender and EventArgs.
 */
using System;

namespace CanonPRLib
{
    internal delegate void buttonClickHandler(Object sender, EventArgs e);
}
