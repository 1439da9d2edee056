using System;
using System.Collections.Generic;
using System.Management;

namespace Zalvedor.Hardware
{
    /// <summary>
    /// Holds query parameters for WMI queries.
    /// </summary>
    internal class WmiQueryParameters
    {
        /// <summary>
        /// Construct an instance of <see cref="WmiQueryParameters"/> using
        /// the specified source.
        /// </summary>
        /// <param name="source">The source to use when using WMI queries.</param>
        /// <exception cref="Exception">Thrown if an unsupported source is specified.</exception>
        public WmiQueryParameters(IdentitySource source)
        {
            // Each enum member must appear in both switches; a new member without a case makes
            // construction throw before any query runs.
            switch (source)
            {
                case IdentitySource.BiosSerialNumber:
                    Class = "Win32_Bios";
                    break;
                case IdentitySource.DiskDriveSerialNumber:
                    Class = "Win32_DiskDrive";
                    break;
                case IdentitySource.ManufacturerProductUuid:
                    Class = "Win32_ComputerSystemProduct";
                    break;
                case IdentitySource.ProcessorId:
                    Class = "Win32_Processor";
                    break;
                case IdentitySource.SystemBoardSerialNumber:
                    Class = "Win32_BaseBoard";
                    break;
                default:
                    // Any cast integer outside the five defined values, such as zero, ends here.
                    throw new Exception($"Unhandled {nameof(IdentitySource)} \"{source}\" in switch");
            }
            switch (source)
            {
                case IdentitySource.BiosSerialNumber:
                    Property = "SerialNumber";
                    break;
                case IdentitySource.DiskDriveSerialNumber:
                    Property = "SerialNumber";
                    break;
                case IdentitySource.ManufacturerProductUuid:
                    Property = "UUID";
                    break;
                case IdentitySource.ProcessorId:
                    Property = "ProcessorId";
                    break;
                case IdentitySource.SystemBoardSerialNumber:
                    Property = "SerialNumber";
                    break;
                default:
                    throw new Exception($"Unhandled {nameof(IdentitySource)} \"{source}\" in switch");
            }
            // Only disk drives are filtered, so removable or USB media, whose serials can move
            // between machines, do not count as this computer's identity.
            if (source == IdentitySource.DiskDriveSerialNumber)
            {
                // Values are matched exactly and case-sensitively by List.Contains, so a
                // differently cased MediaType string would reject the drive.
                RequiredPropertyValues = new Dictionary<string, List<string>> {
                    { "MediaType", new List<string> {
                        "Fixed hard disk",
                        "Fixed hard disk media"
                    }},
                    { "InterfaceType", new List<string> { "IDE", "SCSI"}}
                };
            }
            else
            {
                // An empty dictionary makes every object pass the property check.
                RequiredPropertyValues = new Dictionary<string, List<string>>();
            }
        }

        /// <summary>
        /// Gets the WMI class to query.
        /// </summary>
        public string Class { get; }

        /// <summary>
        /// Gets the WMI property to use as our hardware ID.
        /// </summary>
        public string Property { get; }

        /// <summary>
        /// Gets a list of property names and their corresponding values that a
        /// WMI query must match to be considered valid.
        /// </summary>
        private IReadOnlyDictionary<string, List<string>> RequiredPropertyValues { get; }

        /// <summary>
        /// Returns whether the provided WMI object has the required property
        /// values as per <see cref="RequiredPropertyValues"/>.
        /// </summary>
        /// <param name="mo">The WMI object to test.</param>
        /// <returns>True if the object has the required properties, otherwise false.</returns>
        public bool ManagementObjectHasRequiredPropertyValues(ManagementObject mo)
        {
            // All listed properties must match; one mismatch rejects the object.
            foreach (var propertyName in RequiredPropertyValues)
            {
                var managementValue = mo[propertyName.Key];
                // A missing or null property is treated as a pass, so objects lacking MediaType or
                // InterfaceType are still accepted.
                if (managementValue is not null)
                {
                    // The cast assumes string-typed WMI properties and throws InvalidCastException
                    // otherwise; it is not inside a catch.
                    var strValue = (string)managementValue;
                    if (string.IsNullOrEmpty(strValue) || !propertyName.Value.Contains(strValue))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
