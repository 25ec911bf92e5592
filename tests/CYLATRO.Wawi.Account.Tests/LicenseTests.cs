/*
 * Checks ProductLicense and LicenseDomainService against hand-built verified licences. Lizenz
 * fixes the product type, limit and creation time, and varies the key, active flag, expiry and
 * requirements. A local gateway double feeds these licences to the service together with a fixed
 * auth id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYLATRO.Data.Contracts.Gateways.License;
using CYLATRO.Data.Contracts.TransferObjects.License;
using CYLATRO.Wawi.Account.Domain;
using Xunit;

namespace CYLATRO.Wawi.Account.Tests;

public class LicenseTests
{
    private static VerifiedLizenzDto Lizenz(string key, bool active, DateTime? expires, Dictionary<string, string> requirements) =>
        new(key, LicenseProductType.Wawi, 3, active, new DateTime(2026, 1, 1), expires, requirements);

    // A licence server that verifies the licences it is given: only this test's double hands out licences.
    private sealed class VerifyingLizenzGateway(List<VerifiedLizenzDto> lizenzen) : ILizenzDataGateway
    {
        public List<VerifiedLizenzDto> GetVerifiedLizenzen() => lizenzen;

        public string GetWawiLicenseAuthId() => "auth-7";
    }

    [Fact]
    public void ProductLicense_IsValidWhenActiveAndNotExpired_AndGivesAdditionalInfoByKey()
    {
        Assert.False(new ProductLicense(Lizenz("A", false, null, [])).IsValid);
        // The expiry is set one day either side of now, so the checks do not depend on exact
        // timing. A null expiry counts as never expiring.
        Assert.False(new ProductLicense(Lizenz("A", true, DateTime.Now.AddDays(-1), [])).IsValid);
        Assert.True(new ProductLicense(Lizenz("A", true, DateTime.Now.AddDays(1), [])).IsValid);
        Assert.True(new ProductLicense(Lizenz("A", true, null, [])).IsValid);

        var license = new ProductLicense(Lizenz("A", true, null, new() { ["Filialen"] = "4" }));
        Assert.Equal("4", license.GetAdditionalInfo("Filialen"));
        // A missing key, or an empty requirements table, gives string.Empty rather than null or an
        // exception.
        Assert.Equal(string.Empty, license.GetAdditionalInfo("Kassen"));
        Assert.Equal(string.Empty, new ProductLicense(Lizenz("A", true, null, [])).GetAdditionalInfo("Filialen"));
    }

    [Fact]
    public void LicenseDomainService_MakesAProductLicenseOfEachVerifiedLicence()
    {
        var service = new LicenseDomainService(new VerifyingLizenzGateway(
            [Lizenz("WAWI-1", true, null, []), Lizenz("POS-2", false, null, [])]));

        var licenses = service.GetCurrentMandantLicences();

        // Licences come back in gateway order, one per entry. An inactive one is still returned,
        // only marked invalid.
        Assert.Equal(["WAWI-1", "POS-2"], licenses.Select(license => license.LicenseKey.Value));
        Assert.Equal([true, false], licenses.Select(license => license.IsValid));
        // The auth id is passed through from the gateway unchanged.
        Assert.Equal("auth-7", service.GetWawiLicenseAuthId());
    }
}
