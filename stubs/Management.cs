// Stand-in for WMI (System.Management), used by the tests alone for a Linux build of
// src/ExecutionMode.cs. It holds WMI class instances by class name and answers a query with the
// instances of the class named after FROM. It holds no COM object, so disposing releases nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<String, Object> properties = new Dictionary<String, Object>();

        public Object this[String propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        private readonly List<ManagementObject> instances;

        internal ManagementObjectCollection(List<ManagementObject> instances)
        {
            this.instances = instances;
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return instances.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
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

        public ManagementObjectCollection Get()
        {
            String[] words = queryString.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            String className = words[Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase)) + 1];
            List<ManagementObject> instances;
            Instances.TryGetValue(className, out instances);
            return new ManagementObjectCollection(instances ?? new List<ManagementObject>());
        }

        public void Dispose()
        {
        }
    }
}
