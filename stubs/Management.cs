// Stand-in for WMI (System.Management), used by the tests alone for a Linux build of
// src/ExecutionMode.cs. It holds WMI class instances by class name and answers a query with the
// instances of the class named after FROM. As WMI holds a COM object for each searcher, result
// collection and object it hands out until that is disposed, it counts those still held.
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
            ManagementObjectSearcher.Held--;
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        private readonly List<ManagementObject> instances;

        internal ManagementObjectCollection(List<ManagementObject> instances)
        {
            this.instances = instances;
            ManagementObjectSearcher.Held++;
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            foreach (ManagementObject instance in instances)
            {
                ManagementObjectSearcher.Held++;
                yield return instance;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            ManagementObjectSearcher.Held--;
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        /// <summary>
        /// The instances that WMI holds, by class name.
        /// </summary>
        public static Dictionary<String, List<ManagementObject>> Instances = new Dictionary<String, List<ManagementObject>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The searchers, result collections and objects handed out and not yet disposed.
        /// </summary>
        public static Int32 Held;

        private readonly String queryString;

        public ManagementObjectSearcher(String queryString)
        {
            this.queryString = queryString;
            Held++;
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
            Held--;
        }
    }
}
