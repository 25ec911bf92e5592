/*
 * Carries the outcome of a login from UserAccountController to subscribers of its
 * CurrentUserAccountChanged event. It holds the account, the product licenses, the client machine
 * name, the connected MandantKey and the license auth id. Every value is set once in the
 * constructor and has a private setter.
 */
using System;
using System.Collections.Generic;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account;

internal sealed class CurrentUserAccountChangedEventArgs : EventArgs
{
    internal IUserAccount CurrentUserAccount { get; private set; }

    internal List<IProductLicense> Licenses { get; private set; }

    internal MandantKey ConnectedMandantKey { get; private set; }

    internal string MachineName { get; private set; }

    internal string WawiLicenseAuthId { get; private set; }

    /// <summary>
    /// The constructor takes machineName before connectedMandantKey, which differs from the
    /// property order. Licenses keeps the list reference it is given rather than a copy.
    /// </summary>
    internal CurrentUserAccountChangedEventArgs(IUserAccount currentUserAccount, List<IProductLicense> licenses,
        string machineName, MandantKey connectedMandantKey, string wawiLicenseAuthId)
    {
        CurrentUserAccount = currentUserAccount;
        Licenses = licenses;
        MachineName = machineName;
        ConnectedMandantKey = connectedMandantKey;
        WawiLicenseAuthId = wawiLicenseAuthId;
    }
}
