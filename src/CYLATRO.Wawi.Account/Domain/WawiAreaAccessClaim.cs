/*
 * A user claim naming one access right as a string, which is set once at construction.
 */
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account.Domain
{
    internal sealed class WawiAreaAccessClaim : IUserClaim
    {
        internal WawiAreaAccessClaim(string benutzerRecht)
        {
            BenutzerRecht = benutzerRecht;
        }

        public string BenutzerRecht { get; private set; }
    }
}
