using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Windows.ApplicationModel;
using Windows.Foundation.Metadata;
using Windows.Management.Deployment;

namespace SmartConnectExtInstaller
{
    /// <summary>
    /// Static helpers that decide whether the sparse package needs registering. All checks go
    /// through PackageManager or WMI, so the process needs access to both.
    /// </summary>
    class ExecutionMode
    {
        /// <summary>
        /// Get the Package full name of the current process
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        extern static int GetCurrentPackageFullName(ref int packageFullNameLength, ref StringBuilder packageFullName);

        /// <summary>
        /// Determining if the sparse package is registered by if its full name is found
        /// </summary>
        internal static Boolean IsPkgRegistered()
        {
            if (!string.IsNullOrEmpty(FindSparsePackage()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the full name of the first package whose full name contains the key, or an empty
        /// string when none matches or the enumeration throws. Because the match is by substring,
        /// any package with the key in its name counts.
        /// </summary>
        internal static String FindSparsePackage()
        {
            string packageFullName = string.Empty;
            try
            {
                string key = "SmartConnectExtInstaller";
                PackageManager pkgManager = new PackageManager();
                foreach (Package package in pkgManager.FindPackages())
                {
                    if (package.Id.FullName.Contains(key))
                    {
                        packageFullName = package.Id.FullName;
                        break;
                    }
                }
                return packageFullName;
            }
            catch (Exception )
            {
                // A failed search yields an empty string, which callers read as not registered.
                return packageFullName;
            }
        }

        private static Boolean isWindows7OrLower()
        {
            int majorVersion = Environment.OSVersion.Version.Major;
            int minorVersion = Environment.OSVersion.Version.Minor;
            // Folds major and minor into one number, so 6.1 stays 6.1 and 10.0 becomes 10.0.
            double version = majorVersion + (double)minorVersion / 10;
            return version <= 6.1;
        }

        internal static Boolean IsWindows11()
        {
            // The WMI caption is matched instead of the version number, since Windows 11 still
            // reports a major version of 10.
            // The searcher, its results and each object hold COM resources until disposed.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject os in results)
                {
                    using (os)
                    {
                        if (((string)os["Caption"]).Contains("Windows 11"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal static string GetSafeAppxLocalFolder()
        {
            return null;
        }


    }
}
