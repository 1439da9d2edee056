/*
 * Fixes, for each supported device kind, a management class name, the property to read from its
 * objects and, for disk drives only, a map of allowed property values. Everything is set once in
 * the constructor and only read afterwards. Matches checks an object against that map, so for
 * kinds with an empty map it accepts every object.
 */
using System;
using System.Collections.Generic;
using System.Management;

using PropertyValueMap = System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.List<string>>;

namespace App.Scanning
{
    internal sealed class WmiDeviceFilter
    {
        private readonly string className;

        private readonly string propertyName;

        /// <summary>
        /// Keys are property names and each list holds the values accepted for that property; it is
        /// exposed only as a read-only view.
        /// </summary>
        private readonly PropertyValueMap requiredPropertyValues;

        public WmiDeviceFilter(DeviceKind kind)
        {
            // Any kind outside these five throws, naming the kind in the message, before any field
            // is set.
            switch (kind)
            {
                case DeviceKind.BaseBoard:
                    className = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(1);
                    break;
                case DeviceKind.DiskDrive:
                    className = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(22);
                    break;
                case DeviceKind.SystemProduct:
                    className = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(53);
                    break;
                case DeviceKind.Processor:
                    className = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(108);
                    break;
                case DeviceKind.Bios:
                    className = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(139);
                    break;
                default:
                    throw new Exception(c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(170) + c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(229) + kind);
            }

            // BaseBoard, DiskDrive and Bios use the same lookup here, so they read the same
            // property; SystemProduct and Processor each read a different one.
            switch (kind)
            {
                case DeviceKind.BaseBoard:
                    propertyName = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(258);
                    break;
                case DeviceKind.DiskDrive:
                    propertyName = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(258);
                    break;
                case DeviceKind.SystemProduct:
                    propertyName = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(283);
                    break;
                case DeviceKind.Processor:
                    propertyName = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(292);
                    break;
                case DeviceKind.Bios:
                    propertyName = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(258);
                    break;
                default:
                    throw new Exception(c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(170) + c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(229) + kind);
            }

            // Disk drives get two required properties, each with two accepted values; every other
            // kind gets no restriction.
            if (kind == DeviceKind.DiskDrive)
            {
                Dictionary<string, List<string>> d = new Dictionary<string, List<string>>();

                string key = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(315);
                List<string> list = new List<string>();
                list.Add(c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(334));
                list.Add(c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(365));
                d.Add(key, list);

                key = c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(408);
                list = new List<string>();
                list.Add(c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(435));
                list.Add(c839c66063f4b561da965ac33fec13fa5.c756da28fd013629feb72b4c0ddae4fa4(442));
                d.Add(key, list);

                requiredPropertyValues = d;
            }
            else
            {
                // An empty map makes Matches return true for every object of these kinds.
                requiredPropertyValues = new Dictionary<string, List<string>>();
            }
        }

        public string Class
        {
            get
            {
                return className;
            }
        }

        public string Property
        {
            get
            {
                return propertyName;
            }
        }

        private PropertyValueMap RequiredPropertyValues
        {
            get
            {
                return requiredPropertyValues;
            }
        }

        /// <summary>
        /// Returns false as soon as one listed property has a non-null value that is empty or not
        /// in its list; otherwise it returns true.
        /// </summary>
        public bool Matches(ManagementObject managementObject)
        {
            foreach (var kv in RequiredPropertyValues)
            {
                object o = managementObject[kv.Key];
                // A property whose value is null is skipped, so it never causes a rejection; an
                // object with null for both disk properties still matches.
                if (o == null)
                {
                    continue;
                }

                string actual = o.ToString();
                // Contains compares strings exactly and is case-sensitive, so a value that differs
                // from an accepted one only in letter case is rejected. For example, a disk whose
                // first property holds neither accepted value fails here even if its second
                // property is accepted.
                if (string.IsNullOrEmpty(actual) || !kv.Value.Contains(actual))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
