/*
 * Reads licence data through the licence gateway anew on each call, with no caching.
 * GetCurrentMandantLicences wraps each verified licence in a ProductLicense and returns a new list
 * typed as IProductLicense. GetWawiLicenseAuthId returns the gateway's value unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using CYLATRO.Data.Contracts.Gateways.License;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Domain;

namespace CYLATRO.Wawi.Account.Domain
{
    internal sealed class LicenseDomainService : IDomainService
    {
        private readonly ILizenzDataGateway _lizenzDataGateway;

        public LicenseDomainService(ILizenzDataGateway lizenzDataGateway)
        {
            _lizenzDataGateway = lizenzDataGateway;
        }

        internal List<IProductLicense> GetCurrentMandantLicences()
        {
            return _lizenzDataGateway.GetVerifiedLizenzen().Select(license => new ProductLicense(license)).ToList<IProductLicense>();
        }

        internal string GetWawiLicenseAuthId()
        {
            return _lizenzDataGateway.GetWawiLicenseAuthId();
        }
    }
}
