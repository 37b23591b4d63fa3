// Stand-in for the maker's WDUpdateUI library (not available): writes one Trace line naming what it
// would ask the update server, instead of asking it.
using System.Diagnostics;

namespace WDUpdateUI
{
    public static class SoftwareUpdate
    {
        public static string SoftwareID { get; set; }

        public static string ProductVersion { get; set; }

        public static string OSVersion { get; set; }

        public static void CheckForUpdate()
        {
            Trace.WriteLine(string.Format("Software update check: software {0}, version {1}, OS {2}", SoftwareID, ProductVersion, OSVersion));
        }
    }
}
