// Stand-in for the Windows Runtime package manager (Windows.Management.Deployment and
// Windows.ApplicationModel), used by the tests alone for a Linux build of src/ExecutionMode.cs. It
// holds the packages registered on the machine it stands in for and, like the real one in a process
// without administrator rights, refuses to enumerate them when the process is not elevated.
using System;
using System.Collections.Generic;
using Windows.ApplicationModel;

namespace Windows.ApplicationModel
{
    public class Package
    {
        public Package(String fullName)
        {
            Id = new PackageId { FullName = fullName };
        }

        public PackageId Id { get; }
    }

    public class PackageId
    {
        public String FullName { get; set; }
    }
}

// ExecutionMode imports this namespace and uses nothing from it.
namespace Windows.Foundation.Metadata
{
}

namespace Windows.Management.Deployment
{
    public class PackageManager
    {
        /// <summary>
        /// The packages registered on the machine, in the order they were registered.
        /// </summary>
        public static List<Package> Registered = new List<Package>();

        /// <summary>
        /// Whether the process runs with administrator rights.
        /// </summary>
        public static Boolean Elevated;

        public IEnumerable<Package> FindPackages()
        {
            if (!Elevated)
            {
                throw new UnauthorizedAccessException("Access is denied.");
            }
            return Registered.ToArray();
        }
    }
}
