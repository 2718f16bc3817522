using System;

namespace Melvinor.Diagnostics
{
    /// <summary>
    /// Frees at once what big conversions (pictures, sounds) leave behind.
    /// </summary>
    public static class GCHelper
    {
        public static void SweapUp()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
