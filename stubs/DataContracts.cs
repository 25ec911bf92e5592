// Stand-in for the maker's data contract assembly (CYLATRO.Data.Contracts), which is not here:
// the connection profile, the keys, the transfer objects and the gateways that the module calls.
using System;
using System.Collections.Generic;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Data.Contracts.TransferObjects.Benutzer;
using CYLATRO.Data.Contracts.TransferObjects.Environment;
using CYLATRO.Data.Contracts.TransferObjects.License;

namespace CYLATRO.Data.Contracts
{
    public interface IConnectionProfile
    {
        MandantKey MandantKey { get; }
    }

    public sealed record ConnectionProfile(MandantKey MandantKey) : IConnectionProfile;
}

namespace CYLATRO.Data.Contracts.Keys
{
    public sealed record BenutzerKey(int Value);

    public sealed record MandantKey(int Value);

    public sealed record FirmaKey(int Value);

    public sealed record LicenseKey(string Value);

    public sealed record BerechtigungKey(string BenutzerRecht);

    public sealed record GlobalSettingKey(string SettingName);
}

namespace CYLATRO.Data.Contracts.TransferObjects.Benutzer
{
    public sealed record BenutzerDto(BenutzerKey BenutzerKey, string BenutzerDisplayName, string BenutzerEmail);

    public sealed record BerechtigungDto(BerechtigungKey BerechtigungKey);
}

namespace CYLATRO.Data.Contracts.TransferObjects.Environment
{
    public sealed record GlobalSettingDto(GlobalSettingKey GlobalSettingKey, string SettingValue);
}

namespace CYLATRO.Data.Contracts.TransferObjects.License
{
    public enum LicenseProductType
    {
        Wawi
    }

    public sealed record VerifiedLizenzDto(string LicenseKey, LicenseProductType ApplicationType, int Limited, bool Active,
        DateTime? Created, DateTime? Expires, Dictionary<string, string> Requirements);
}

namespace CYLATRO.Data.Contracts.Gateways.Benutzer
{
    public interface IBenutzerDataGateway
    {
        FirmaKey GetBenutzerFirmaKey(BenutzerKey benutzerKey, MandantKey mandantKey);
        BenutzerDto GetBenutzerByKey(BenutzerKey benutzerKey);
        BenutzerKey GetBenutzerKeyByLogin(string login, string password);
    }

    public interface IBerechtigungDataGateway
    {
        List<BenutzerDto> GetAllAdmins();
        List<BerechtigungDto> GetAllBerechtigungen();
        List<BerechtigungDto> GetBenutzerBerechtigungen(BenutzerKey benutzerKey);
    }
}

namespace CYLATRO.Data.Contracts.Gateways.Environment
{
    public interface ISettingsDataGateway
    {
        List<GlobalSettingDto> GetAllGlobalSettings();
    }
}

namespace CYLATRO.Data.Contracts.Gateways.License
{
    public interface ILizenzDataGateway
    {
        List<VerifiedLizenzDto> GetVerifiedLizenzen();
        string GetWawiLicenseAuthId();
    }
}
