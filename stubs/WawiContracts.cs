// Stand-in for the maker's Wawi contract assembly (CYLATRO.Wawi.Contracts), which is not here:
// the account, domain, environment, event and message contracts that the module uses or implements.
using System;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Data.Contracts.TransferObjects.License;

namespace CYLATRO.Wawi.Contracts.Account
{
    public interface IUserAccount
    {
        BenutzerKey BenutzerKey { get; }
        FirmaKey PrimaryBenutzerFirmaKey { get; }
        bool UserIsAdmin { get; }
        string UserDisplayName { get; }
        string UserMailAdress { get; }
    }

    public interface IUserClaim
    {
    }

    public interface IProductLicense
    {
        LicenseKey LicenseKey { get; }
        LicenseProductType ProductType { get; }
        int NumberOfAvailableLicenses { get; }
        bool IsValid { get; }
        DateTime? Created { get; }
        DateTime? Expires { get; }
        string GetAdditionalInfo(string additionalInfoKey);
    }

    public interface IUserAccountService
    {
        event EventHandler<UserProfileEventArgs> CurrentUserAccountChanged;
    }

    public sealed class UserProfileEventArgs(IUserAccount authorizedUserAccount) : EventArgs
    {
        public IUserAccount AuthorizedUserAccount { get; } = authorizedUserAccount;
    }

    public interface IUserSettingsService
    {
    }

    public interface IWawiLoginCredentials
    {
        string UserName { get; }
        string Password { get; }
    }

    public sealed record WawiLoginCredentials(string UserName, string Password) : IWawiLoginCredentials;
}

namespace CYLATRO.Wawi.Contracts.Domain
{
    public interface IDomainService
    {
    }
}

namespace CYLATRO.Wawi.Contracts.Environment
{
    public interface IWawiEnvironment
    {
        ITrackingSettings TrackingSettings { get; }
    }

    public interface ITrackingSettings
    {
        int UpdateAmount { get; }
        int MinAgeToUpdateInHours { get; }
        int MaxAgeToUpdateInDays { get; }
        string TrackingEndpoint { get; }
        bool TrackingEnabled { get; }
    }
}

namespace CYLATRO.Wawi.Contracts.Events
{
    public sealed record UserLoggedIn(BenutzerKey CurrentLoggedBenutzerKey, MandantKey CurrentLoggedMandantKey, string ClientMachineName);
}

namespace CYLATRO.Wawi.Contracts.Messaging.Messages
{
    public sealed record GlobalSettingsChanged;
}
