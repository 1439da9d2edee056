/*
 * Wraps one XML element and records the name of every child read through its getters, so the owner
 * can later ask for the children nobody read and write them back unchanged. Required getters
 * register the name first and then read, throwing if the child is missing. Optional getters
 * register only when the child exists. Dates are parsed with the invariant culture, treated as UTC
 * when no zone is given, and returned in UTC.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Elmelia.Core.Assets
{
    public class XmlBucket
    {

        private XElement _element;

        /// <summary>
        /// Names may repeat here. Matching is by local name, so every child sharing a name that was
        /// read is left out of the leftovers, not just the first one.
        /// </summary>
        private List<string> _usedSubElements = new List<string>();

        public XmlBucket(XElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Lazy: the filter runs when the result is enumerated, so reads registered after this call
        /// but before enumeration still count.
        /// </summary>
        public IEnumerable<XElement> GetAdditionalXElements()
        {
            foreach(var child in _element.Elements())
            {
                if (!_usedSubElements.Contains(child.Name.LocalName))
                    yield return child;
            }
        }

        public string GetStringValue(string subElementName)
        {
            RegisterSubElementName(subElementName);
            return _element.Element(subElementName).Value;
        }

        /// <summary>
        /// A missing child gives an empty string, not null, and is not registered.
        /// </summary>
        public string GetOptionalStringValue(string subElementName)
        {
            var el = _element.Element(subElementName);

            if (el == null) return "";
            RegisterSubElementName(subElementName);
            return el.Value;

        }

        public int GetIntValue(string subElementName)
        {
            RegisterSubElementName(subElementName);
            return (int)_element.Element(subElementName);
        }

        public DateTime GetDateTimeValue(string subElementName)
        {
            RegisterSubElementName(subElementName);
            return DateTime.Parse(_element.Element(subElementName).Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        public DateTime? GetOptionalDateTimeValue(string subElementName)
        {
            var el = _element.Element(subElementName);

            if (el == null) return null;

            RegisterSubElementName(subElementName);
            // An element that exists but is empty is registered and still gives null, the same as
            // a missing one.
            if (string.IsNullOrEmpty(el.Value))
            {
                return null;
            }
            return DateTime.Parse(el.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }


        public bool GetBoolValue(string subElementName)
        {
            RegisterSubElementName(subElementName);
            // bool.Parse accepts only true or false, in any casing; text such as 1 throws.
            return bool.Parse(_element.Element(subElementName).Value);
        }

        public bool? GetOptionalBoolValue(string subElementName)
        {
            if (_element.Element(subElementName) == null) return null;
            RegisterSubElementName(subElementName);
            return bool.Parse(_element.Element(subElementName).Value);

        }

        public IEnumerable<AssetCategory> GetCategoryCollectionValue(string subElementName, string subSubElementName)
        {
            RegisterSubElementName(subElementName);
            // A missing child throws at once. The Select is lazy, so AssetCategory.FromXml runs
            // only when the result is enumerated.
            return _element.Element(subElementName).Elements(subSubElementName).Select(e => AssetCategory.FromXml(e));
        }

        public IEnumerable<string> GetStringCollection(string subElementName, string subSubElementName)
        {
            RegisterSubElementName(subElementName);
            var el = _element.Element(subElementName);
            // Unlike the category getter, a missing child gives an empty list, though its name has
            // already been registered.
            if (el == null) return new List<string>();
            return el.Elements(subSubElementName).Select(e => e.Value);
        }

        private void RegisterSubElementName(string subElementName)
        {
            _usedSubElements.Add(subElementName);
        }

        public IEnumerable<AssetExtendedMetaDataField> GetExtendedMetaData(string subElementName)
        {
            RegisterSubElementName(subElementName);

            return AssetExtendedMetaDataField.FromXml(_element.Element(subElementName));
        }

        public XElement GetExtendedMetaDataAsXml(IEnumerable<AssetExtendedMetaDataField> fields)
        {
            // Works only on the given fields and never touches the wrapped element or the
            // registered names; null fields give a null element.
            if (fields == null)
            {
                return null;
            }

            return AssetExtendedMetaDataField.ToXml(fields);
        }
    }
}
