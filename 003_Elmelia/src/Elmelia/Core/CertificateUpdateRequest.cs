/*
 * Pairs an account id with the MD5 digest string of a certificate.
 */
using System;

namespace Elmelia.Core {
    public class CertificateUpdateRequest {
        public Guid AccountId { get; set; }
        public string CertificateMd5 { get; set; }
    }
}
