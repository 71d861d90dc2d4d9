// Stand-in for WMI (System.Management), used by the tests alone for a Linux build of
// src/ExecutionMode.cs. It holds WMI class instances by class name and answers a query with the
// instances of the class named after FROM.
using System;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<String, Object> properties = new Dictionary<String, Object>();

        public Object this[String propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectSearcher
    {
        /// <summary>
        /// The instances that WMI holds, by class name.
        /// </summary>
        public static Dictionary<String, List<ManagementObject>> Instances = new Dictionary<String, List<ManagementObject>>(StringComparer.OrdinalIgnoreCase);

        private readonly String queryString;

        public ManagementObjectSearcher(String queryString)
        {
            this.queryString = queryString;
        }

        public IEnumerable<ManagementObject> Get()
        {
            String[] words = queryString.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            String className = words[Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase)) + 1];
            List<ManagementObject> instances;
            if (Instances.TryGetValue(className, out instances))
            {
                return instances.ToArray();
            }
            return new ManagementObject[0];
        }
    }
}
