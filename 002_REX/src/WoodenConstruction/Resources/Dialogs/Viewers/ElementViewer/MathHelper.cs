/*
 * Converts angles between radians and degrees in both directions, each method using the inverse
 * formula of the other.
 */
using System;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
    internal static class MathHelper
    {
        internal static double GetDegrees(double radians)
        {
            // Example: Math.PI / 2 radians gives 90 degrees.
            return 180.0 * radians / Math.PI;
        }

        internal static double GetRadians(double degrees)
        {
            return Math.PI * degrees / 180.0;
        }
    }
}
