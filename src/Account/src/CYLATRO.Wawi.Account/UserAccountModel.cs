/*
 * Puts one facade over three domain services for the controller. Account lookup goes to
 * UserAccountDomainService, the license list and license auth id go to LicenseDomainService, and
 * both login and credential checks go to LoginService. Each method forwards its arguments
 * unchanged and returns the service's result with no checks or caching, so null results and
 * exceptions reach the controller as they are.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account;

internal sealed class UserAccountModel
{
    private readonly UserAccountDomainService userAccountDomainService;

    private readonly LicenseDomainService licenseDomainService;

    private readonly LoginService loginService;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UserAccountModel(UserAccountDomainService userAccountDomainService, LicenseDomainService licenseDomainService,
        LoginService loginService)
    {
        this.userAccountDomainService = userAccountDomainService;
        this.licenseDomainService = licenseDomainService;
        this.loginService = loginService;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal UserAccount GetUserAccount(BenutzerKey benutzerKey, MandantKey mandantKey)
    {
        return userAccountDomainService.GetUserAccount(benutzerKey, mandantKey);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal List<IProductLicense> GetLicenses()
    {
        // No key is passed here, so LicenseDomainService alone decides which licences count as
        // current.
        return licenseDomainService.GetCurrentMandantLicences();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal string GetWawiLicenseAuthId()
    {
        return licenseDomainService.GetWawiLicenseAuthId();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CredentialCheckResult ConnectAuthorized(IConnectionProfile connectionProfile,
        IWawiLoginCredentials loginCredentials)
    {
        // ConnectAuthorized and CheckUserCredentials take the same arguments. Only the
        // controller's ConnectAuthorized publishes a message after success.
        return loginService.ConnectAuthorized(connectionProfile, loginCredentials);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CredentialCheckResult CheckUserCredentials(IConnectionProfile connectionProfile,
        IWawiLoginCredentials loginCredentials)
    {
        return loginService.CheckUserCredentials(connectionProfile, loginCredentials);
    }
}
