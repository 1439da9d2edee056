/*
 * Constant display names for two extended metadata fields: ERP key field values and shop link.
 */
namespace Elmelia.Core.Assets
{
    public class ExtendedMetaDataFieldNameConsts
    {
        public const string EXTENDEDMETADATAFIELD_ERPKEYFIELDVALUES = "Erp Key Field Values";
        public const string EXTENDEDMETADATAFIELD_SHOPLINKVALUE = "Shop Link";
    }
}
