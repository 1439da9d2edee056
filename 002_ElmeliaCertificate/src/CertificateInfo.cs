/*
 * Holds the input to certificate generation: vessel and certificate details printed at fixed page
 * points, and the items listed below them.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Certificate
{
    public struct CertificateInfo
    {
        public List<CertificateItem> CertificateItems { get; set; }
        public string ImoNumber { get; set; }
        public string VesselName { get; set; }
        public string CallSign { get; set; }
        public string Mmsi { get; set; }
        public string CustomerNumber { get; set; }
        public string CertificateNumber { get; set; }
        public DateTime CertificateExpiry { get; set; }
        public DateTime CertificateCreated { get; set; }
        /// <summary>
        /// Null prints as "Unlicensed".
        /// </summary>
        public DateTime? LicenceExpiry { get; set; }
    }

    public struct CertificateItem
    {
        public string Title { get; set; }
        public string Edition { get; set; } //other info, no need to parse it
        public string Isbn { get; set; }
        /// <summary>
        /// Items are sorted by Group first; a header is printed each time it changes.
        /// </summary>
        public string Group { get; set; }
        public List<string> SubItems { get; set; }
        /// <summary>
        /// True prefixes the title with "HARD COPY - ".
        /// </summary>
        public bool HardCopy { get; set; }
    }
}
