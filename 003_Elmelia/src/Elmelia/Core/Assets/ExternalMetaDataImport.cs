/*
 * Holds an optional SKU and web shop URL, which are set together by the constructor or later
 * through their setters.
 */
namespace Elmelia.Core.Assets
{
    public class ExternalMetaDataImport
    {
        public string? Sku { get; set; } = null;
        public string? WebShopUrl { get; set; }

        public ExternalMetaDataImport(string sku, string webShopUrl)
        {
            Sku = sku;
            WebShopUrl = webShopUrl;
        }

    }
}
