/*
 * Checks how ExecutionMode finds the sparse package, whether it is registered, and whether the
 * system is Windows 11. Each test first fills the static registered-package list, the elevation
 * flag or the WMI instance table. That state is static and shared, so PackageSearchTests resets
 * the list and the flag in its constructor, which xUnit runs before every fact.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Windows.ApplicationModel;
using Windows.Management.Deployment;
using Xunit;

namespace SmartConnectExtInstaller.Tests
{
    /// <summary>
    /// The search for the sparse package, and IsPkgRegistered that reads it.
    /// </summary>
    public class PackageSearchTests
    {
        public PackageSearchTests()
        {
            PackageManager.Registered.Clear();
            PackageManager.Elevated = true;
        }

        [Fact]
        public void NoneRegisteredGivesEmptyAndNotRegistered()
        {
            // With nothing registered, the search gives an empty string, not null.
            Assert.Equal("", ExecutionMode.FindSparsePackage());
            Assert.False(ExecutionMode.IsPkgRegistered());
        }

        [Fact]
        public void SeveralRegisteredGivesFirstWhoseFullNameContainsKey()
        {
            PackageManager.Registered.Add(new Package("Microsoft.WindowsCalculator_11.2405.2.0_x64__8wekyb3d8bbwe"));
            // Both this name and the next contain SmartConnectExtInstaller, and the expected
            // answer is this one, so the search keeps registration order and stops at the first
            // match.
            PackageManager.Registered.Add(new Package("Contoso.SmartConnectExtInstaller_1.0.0.0_neutral__abcd1234"));
            PackageManager.Registered.Add(new Package("SmartConnectExtInstaller_2.0.0.0_neutral__abcd1234"));

            Assert.Equal("Contoso.SmartConnectExtInstaller_1.0.0.0_neutral__abcd1234", ExecutionMode.FindSparsePackage());
            Assert.True(ExecutionMode.IsPkgRegistered());
        }

        [Fact]
        public void SearchFailingWhenNotElevatedReadsAsNotRegistered()
        {
            PackageManager.Registered.Add(new Package("SmartConnectExtInstaller_1.0.0.0_neutral__abcd1234"));
            // Now FindPackages throws UnauthorizedAccessException, and the asserts expect the
            // empty string and false instead of the exception.
            PackageManager.Elevated = false;

            Assert.Equal("", ExecutionMode.FindSparsePackage());
            Assert.False(ExecutionMode.IsPkgRegistered());
        }
    }

    /// <summary>
    /// IsWindows11 reads the caption of WMI's Win32_OperatingSystem.
    /// </summary>
    public class IsWindows11Tests
    {
        private static void SetCaption(String caption)
        {
            ManagementObject os = new ManagementObject();
            os["Caption"] = caption;
            // Replacing the whole list leaves a single operating system instance, so the
            // Win32_OperatingSystem query sees only this caption.
            ManagementObjectSearcher.Instances["Win32_OperatingSystem"] = new List<ManagementObject> { os };
        }

        [Fact]
        public void Windows11CaptionGivesTrue()
        {
            SetCaption("Microsoft Windows 11 Pro");
            Assert.True(ExecutionMode.IsWindows11());
        }

        [Fact]
        public void Windows10CaptionGivesFalse()
        {
            SetCaption("Microsoft Windows 10 Pro");
            Assert.False(ExecutionMode.IsWindows11());
        }
    }
}
