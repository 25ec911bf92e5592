/*
 * Assembles a UserAccount from a user key and MandantKey by combining the company, user and
 * permission data from two gateways. Admins receive every permission as a claim, and other users
 * receive only the permissions assigned to them. The admin flag must be computed before the
 * claims, because it decides which permission query runs.
 */
using System.Linq;
using CYLATRO.Data.Contracts.Gateways.Benutzer;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Domain;

namespace CYLATRO.Wawi.Account.Domain
{
    internal sealed class UserAccountDomainService : IDomainService
    {
        private readonly IBerechtigungDataGateway _berechtigungenDataGateway;
        private readonly IBenutzerDataGateway _benutzerDataGateway;

        public UserAccountDomainService(IBerechtigungDataGateway berechtigungenDataGateway, IBenutzerDataGateway benutzerDataGateway)
        {
            _berechtigungenDataGateway = berechtigungenDataGateway;
            _benutzerDataGateway = benutzerDataGateway;
        }

        internal UserAccount GetUserAccount(BenutzerKey benutzerKey, MandantKey mandantKey)
        {
            // Only the primary company lookup uses mandantKey; the other lookups depend on the
            // user key alone.
            var primaryFirmaKey = _benutzerDataGateway.GetBenutzerFirmaKey(benutzerKey, mandantKey);

            // get user
            var benutzerDto = _benutzerDataGateway.GetBenutzerByKey(benutzerKey);

            // if the user is an admin we get all berechtigungen
            var benutzerIsAdmin = _berechtigungenDataGateway.GetAllAdmins().Any(user => user.BenutzerKey == benutzerKey);
            // Each permission becomes a WawiAreaAccessClaim of its BenutzerRecht; this Select is
            // lazy and runs when the UserAccount constructor copies it.
            var claims = (benutzerIsAdmin ? _berechtigungenDataGateway.GetAllBerechtigungen() : _berechtigungenDataGateway.GetBenutzerBerechtigungen(benutzerKey))
                .Select(claim => new WawiAreaAccessClaim(claim.BerechtigungKey.BenutzerRecht));

            return new UserAccount(benutzerKey, primaryFirmaKey, claims, benutzerIsAdmin, benutzerDto.BenutzerDisplayName, benutzerDto.BenutzerEmail);
        }
    }
}
