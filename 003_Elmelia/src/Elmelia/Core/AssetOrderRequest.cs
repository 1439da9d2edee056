/*
 * Product order for an account; CreationDate defaults to construction time in UTC.
 */
using System;
using System.Collections.Generic;

namespace Elmelia.Core {
    public class AssetOrderRequest {
        public DateTimeOffset CreationDate { get; set; } = DateTimeOffset.UtcNow;

        public Guid AccountId { get; set; }
        public List<string> Products { get; set; }
    }
}
