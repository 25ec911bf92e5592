/*
 * Holds a user's key, primary company key, admin flag, display name, mail address and access
 * claims, all assigned once in the constructor.
 */
using System.Collections.Generic;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account.Domain
{
    internal sealed class UserAccount : IUserAccount
    {
        internal UserAccount(
            BenutzerKey benutzerKey,
            FirmaKey primaryUserFirmaKey,
            IEnumerable<IUserClaim> userClaims,
            bool userIsAdmin,
            string userDisplayName,
            string userMailAdress)
        {
            BenutzerKey = benutzerKey;
            PrimaryBenutzerFirmaKey = primaryUserFirmaKey;
            UserIsAdmin = userIsAdmin;
            UserDisplayName = userDisplayName;
            UserMailAdress = userMailAdress;

            // Copying into a HashSet enumerates a lazy claim query exactly once and drops
            // duplicates by IUserClaim equality.
            UserClaims = new HashSet<IUserClaim>(userClaims);
        }

        public BenutzerKey BenutzerKey { get; private set; }
        public FirmaKey PrimaryBenutzerFirmaKey { get; private set; }
        public bool UserIsAdmin { get; private set; }
        public string UserDisplayName { get; }
        public string UserMailAdress { get; }
        /// <summary>
        /// Internal and mutable, so code within this assembly can still add or remove claims after
        /// construction.
        /// </summary>
        internal HashSet<IUserClaim> UserClaims { get; private set; }
    }
}
