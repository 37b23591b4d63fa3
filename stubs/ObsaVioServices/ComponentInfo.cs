// Stand-in for the maker's WDUtilities library (not available): reads the product version from the
// assembly instead of asking Windows Installer for the product of the upgrade code.
using System.Reflection;

namespace WDUtilities
{
    public static class ComponentInfo
    {
        public static string GetProductVersion4Digits(string upgradeCode, Assembly assembly)
        {
            return assembly.GetName().Version.ToString(4);
        }
    }
}
