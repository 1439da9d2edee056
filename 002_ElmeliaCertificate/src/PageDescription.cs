/*
 * Positions, in inches, where the first page or each following page gets its detail fields, page
 * number and item list; a null leaves that field off.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Elmelia.Certificate
{
    public class PageDescription
    {
        public PointF? VesselName { get; set; }
        public PointF? ImoNumber { get; set; }
        public PointF? CustomerNumber { get; set; }
        public PointF? CallSign { get; set; }
        public PointF? Mmsi { get; set; }
        public PointF? CertificateNumber { get; set; }
        public PointF? CertificateCreated { get; set; }
        public PointF? CertificateExpiry { get; set; }
        public PointF? CertificationPeriod { get; set; }
        /// <summary>
        /// Filled in last, once the total page count is known.
        /// </summary>
        public PointF? PageNumber { get; set; }
        public PointF? LicenceExpiry { get; set; }
        public ContentAreaDescription ContentArea { get; set; }
    }
}
