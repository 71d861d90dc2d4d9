using Windows.Management.Deployment;
using Windows.Foundation;
using System.Threading;
using System.Windows;
using System;

namespace SmartConnectExtInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The whole job runs in the constructor. The process exits before the window is ever
        /// shown, so the Loaded handler only matters if Exit is not reached.
        /// </summary>
        public MainWindow()
        {
            WindowState = WindowState.Minimized;
            Loaded += (s, e) =>
            {
                this.Activate(); // Activates the window and brings it to the foreground
                this.Hide();  // Hides the window and its taskbar item
            };

            // Get all command-line arguments including the executable path
            String[] args = System.Environment.GetCommandLineArgs();

            Array.Exists<String>(args, s => !String.IsNullOrEmpty(s));

            // Check if there is at least one argument and it is "-u"
            if (args.Length >= 2 && args[1] == "-u")
            {
                RemoveSparsePackage();
                Close();
                // Exits right here so that uninstalling never goes on to register the package
                // again.
                Environment.Exit(0);
            }
            CheckRegister();
            Close();
            Environment.Exit(0);
        }

        public static void CheckRegister()
        {
            try
            {
                // IsPkgRegistered is checked first, so the WMI query only runs when the package is
                // missing.
                if (!ExecutionMode.IsPkgRegistered()
                    && ExecutionMode.IsWindows11())
                {
                    // These defaults are used when the registry key or the InstallDir value is
                    // missing.
                    string externalLocation = @"C:\Program Files\Evritra\Ready For Assistant\SmartConnectExt";
                    string sparsePkgPath = @"C:\Program Files\Evritra\Ready For Assistant\SmartConnectExt\SmartConnectExtPackage.msix";
                    // Define the registry view (32-bit or 64-bit) based on the operating system architecture
                    Microsoft.Win32.RegistryView registryView = Environment.Is64BitOperatingSystem ? Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Registry32;

                    // Read the install directory from the registry
                    using (Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView))
                    {
                        string registryPath = @"Software\Evritra\ReadyFor";
                        using (Microsoft.Win32.RegistryKey key = localKey.OpenSubKey(registryPath))
                        {
                            if (key != null)
                            {
                                object value = key.GetValue("InstallDir");
                                if (value != null)
                                {
                                    // A trailing backslash on InstallDir is trimmed, so the joined
                                    // paths have one separator.
                                    externalLocation = value.ToString().TrimEnd('\\') + @"\SmartConnectExt";
                                    sparsePkgPath = value.ToString().TrimEnd('\\') + @"\SmartConnectExt\SmartConnectExtPackage.msix";
                                }
                            }
                        }
                    }
                    //Install Sparse package if not installed
                    RegisterSparsePackage(externalLocation, sparsePkgPath);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("CheckRegister failed, error message: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when deployment finishes as Completed. Errors and cancellation both
        /// give false, including the exception that GetResults rethrows for a failed deployment.
        /// </summary>
        private static Boolean RegisterSparsePackage(String externalLocation, String sparsePkgPath)
        {
            Boolean result = false;
            try
            {
                // Uri needs absolute paths. A relative path throws here and the method returns
                // false.
                Uri uri = new Uri(externalLocation);
                Uri sparsePkgUri = new Uri(sparsePkgPath);
                Console.WriteLine("exe Location {0}", externalLocation);
                Console.WriteLine("msix Address {0}", sparsePkgPath);
                Console.WriteLine("  exe Uri {0}", uri);
                Console.WriteLine("  msix Uri {0}", sparsePkgUri);

                PackageManager packageManager = new PackageManager();
                AddPackageOptions addPackageOptions = new AddPackageOptions();
                // The external location lets the sparse package refer to the files installed in
                // that folder.
                addPackageOptions.ExternalLocationUri = uri;

                IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress> deploymentOperation = packageManager.AddPackageByUriAsync(sparsePkgUri, addPackageOptions);

                // Use a ManualResetEvent to wait until the operation is completed
                using (ManualResetEvent opCompletedEvent = new ManualResetEvent(false))
                {
                    // Completed is assigned before waiting. If the operation has already finished, the
                    // handler runs at once, so WaitOne cannot miss the signal.
                    deploymentOperation.Completed = (depProgress, status) =>
                    {
                        // Signal the ManualResetEvent when the operation is completed
                        opCompletedEvent.Set();
                    };
                    Console.WriteLine("Installing package {0}", sparsePkgPath);

                    // Wait until the operation is completed
                    opCompletedEvent.WaitOne();
                }

                if (deploymentOperation.Status == AsyncStatus.Error)
                {
                    // Called for its side effect: it raises the deployment error as an exception,
                    // which the catch turns into false.
                    deploymentOperation.GetResults();
                }
                else if (deploymentOperation.Status == AsyncStatus.Completed)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("RegisterSparsePackage failed, error message: {0}", ex.Message);
                return result;
            }
            return result;
        }


        private static void RemoveSparsePackage()
        {
            try
            {
                PackageManager pkgManager = new PackageManager();
                string packageFullName = ExecutionMode.FindSparsePackage();
                if (!string.IsNullOrEmpty(packageFullName))
                {
                    // Only the first package matched by FindSparsePackage is removed.
                    IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress> deploymentOperation = pkgManager.RemovePackageAsync(packageFullName);

                    // Use a ManualResetEvent to wait until the operation is completed
                    ManualResetEvent opCompletedEvent = new ManualResetEvent(false);

                    deploymentOperation.Completed = (depProgress, status) =>
                    {
                        // Signal the ManualResetEvent when the operation is completed
                        opCompletedEvent.Set();
                    };

                    // Wait until the operation is completed
                    opCompletedEvent.WaitOne();
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }

        }

    }
}
