/*
 * Holds file entries as a list that can be built from a sequence or from an XML element and then
 * written back to XML. Reading turns every child element into a FileEntry, and writing wraps each
 * entry's own XML under one list element. The output of ToXElement can therefore be passed back to
 * the element constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Elmelia.Core;
using Elmelia.Core.Assets;

namespace Assets {
    /// <summary>
    /// Provides the collection of file entries.
    /// </summary>
    public sealed class FileEntryList : List<FileEntry> {

        /// <summary>
        /// A constructor for a file entry collection.
        /// </summary>
        /// <param name="entries">IEnumerable, the sequence of <see cref="FileEntry"/> to be added.</param>
        public FileEntryList(IEnumerable<FileEntry> entries) { AddRange(entries); }

        /// <summary>
        /// A constructor for a file entry collection.
        /// </summary>
        /// <param name="element">XElement, an element, that is the element representing the list.</param>
        public FileEntryList(XElement element) {
            // Every child becomes an entry whatever its name, and an element with no children
            // gives an empty list.
            foreach (var aElement in element.Elements()) {
                Add(new FileEntry(aElement));
            }
        }

        /// <summary>
        /// To Xml element.
        /// </summary>
        /// <returns>XElement, an element, that is the element representing the list.</returns>
        public XElement ToXElement() { return new XElement(CollectionXmlNames.SeriesCollection, this.Select(x => x.ToXElement())); }

    }

}
