/*
 * Pairs an asset id, an unlock key and an account id, and converts them to and from an Include
 * element with AssetId, UnlockKey and AccountId children.
 */
using System;
using System.Xml.Linq;
using Elmelia.Core.Ids;

namespace Assets
{
    public sealed class AssetEntitlement
    {
        private readonly AssetId _assetId;
        private readonly string _unlockKey;
        private readonly AccountId _accountId;

        public AssetEntitlement(AssetId assetId, string unlockKey, AccountId accountId)
        {
            _assetId = assetId;
            _unlockKey = unlockKey;
            _accountId = accountId;
        }

        public AssetEntitlement(XElement x)
        {
            // Child order does not matter; a missing child makes Value throw
            // NullReferenceException, and non-Guid text makes Guid.Parse throw FormatException.
            _assetId = new AssetId(Guid.Parse(x.Element("AssetId").Value));
            _unlockKey = x.Element("UnlockKey").Value;
            _accountId = new AccountId(Guid.Parse(x.Element("AccountId").Value));
        }

        public AssetId AssetId => _assetId;

        public string UnlockKey => _unlockKey;

        public AccountId AccountId => _accountId;

        public XElement ToXml()
        {
            // Element names match those the XElement constructor reads back.
            var payload = new XElement("Include",
                new XElement("AssetId", AssetId.Value),
                new XElement("UnlockKey", UnlockKey),
                new XElement("AccountId", AccountId.Value));
            return payload;
        }
    }
}
