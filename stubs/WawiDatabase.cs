// Stand-in for the shell's SQL data layer: WawiDatabase answers the Benutzer, Berechtigung and settings gateways
// over in-memory rows that the host fills; LizenzDataGateway stands in for the maker's licence server and verifies
// no licence, ever: an empty list and no auth id.
using System.Collections.Generic;
using System.Linq;
using CYLATRO.Data.Contracts.Gateways.Benutzer;
using CYLATRO.Data.Contracts.Gateways.Environment;
using CYLATRO.Data.Contracts.Gateways.License;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Data.Contracts.TransferObjects.Benutzer;
using CYLATRO.Data.Contracts.TransferObjects.Environment;
using CYLATRO.Data.Contracts.TransferObjects.License;

namespace CYLATRO.Data.Sql
{
    public sealed record BenutzerRow(int Key, string Login, string Password, string Name, string Email, bool IsAdmin,
        Dictionary<int, int> FirmaByMandant, List<string> Rechte);

    public sealed class WawiDatabase : IBenutzerDataGateway, IBerechtigungDataGateway, ISettingsDataGateway
    {
        public List<BenutzerRow> Benutzer { get; } = new();

        public List<string> Berechtigungen { get; } = new();

        public Dictionary<string, string> GlobalSettings { get; } = new();

        public FirmaKey GetBenutzerFirmaKey(BenutzerKey benutzerKey, MandantKey mandantKey) =>
            Row(benutzerKey).FirmaByMandant.TryGetValue(mandantKey.Value, out int firma) ? new FirmaKey(firma) : null;

        public BenutzerDto GetBenutzerByKey(BenutzerKey benutzerKey) => Dto(Row(benutzerKey));

        public BenutzerKey GetBenutzerKeyByLogin(string login, string password) =>
            Benutzer.Where(row => row.Login == login && row.Password == password).Select(row => new BenutzerKey(row.Key)).FirstOrDefault();

        public List<BenutzerDto> GetAllAdmins() => Benutzer.Where(row => row.IsAdmin).Select(Dto).ToList();

        public List<BerechtigungDto> GetAllBerechtigungen() => Berechtigungen.Select(Berechtigung).ToList();

        public List<BerechtigungDto> GetBenutzerBerechtigungen(BenutzerKey benutzerKey) => Row(benutzerKey).Rechte.Select(Berechtigung).ToList();

        public List<GlobalSettingDto> GetAllGlobalSettings() =>
            GlobalSettings.Select(setting => new GlobalSettingDto(new GlobalSettingKey(setting.Key), setting.Value)).ToList();

        private BenutzerRow Row(BenutzerKey benutzerKey) => Benutzer.Single(row => row.Key == benutzerKey.Value);

        private static BenutzerDto Dto(BenutzerRow row) => new(new BenutzerKey(row.Key), row.Name, row.Email);

        private static BerechtigungDto Berechtigung(string recht) => new(new BerechtigungKey(recht));
    }

    public sealed class LizenzDataGateway : ILizenzDataGateway
    {
        public List<VerifiedLizenzDto> GetVerifiedLizenzen() => new();

        public string GetWawiLicenseAuthId() => null;
    }
}
