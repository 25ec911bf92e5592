/*
 * Wraps a verified license record behind IProductLicense, passing its key, product type, seat
 * limit and dates straight through and deriving validity from the active flag and the expiry date.
 */
using System;
using System.Linq;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Data.Contracts.TransferObjects.License;
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account.Domain
{
    internal sealed class ProductLicense : IProductLicense
    {
        private readonly VerifiedLizenzDto _license;

        internal ProductLicense(VerifiedLizenzDto license)
        {
            _license = license;
            LicenseKey = new LicenseKey(license.LicenseKey);
        }

        public LicenseKey LicenseKey { get; private set; }
        public LicenseProductType ProductType => _license.ApplicationType;
        public int NumberOfAvailableLicenses => _license.Limited;
        /// <summary>
        /// Re-evaluated on every read: an active license with no expiry is valid, while an expiry
        /// at or before DateTime.Now makes it invalid.
        /// </summary>
        public bool IsValid => _license.Active && (!_license.Expires.HasValue || _license.Expires.Value > DateTime.Now);

        public DateTime? Created => _license.Created;
        public DateTime? Expires => _license.Expires;

        public string GetAdditionalInfo(string additionalInfoKey)
        {
            // A missing key yields string.Empty instead of null.
            return (_license.Requirements.Any() && _license.Requirements.TryGetValue(additionalInfoKey, out string value) ? value : string.Empty);
        }
    }
}
