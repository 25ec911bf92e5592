/*
 * Checks a login name and password against the user gateway and wraps the outcome in a
 * CredentialCheckResult. Both methods do the same lookup, and a null key means an unknown login or
 * a wrong password. Only ConnectAuthorized builds a UserLoggedIn event, from the found key, the
 * profile's Mandant key and the machine name.
 */
using System;
using System.Runtime.CompilerServices;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Gateways.Benutzer;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Events;

namespace CYLATRO.Wawi.Account;

internal sealed class LoginService
{
    private readonly IBenutzerDataGateway benutzerDataGateway;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LoginService(IBenutzerDataGateway benutzerDataGateway)
    {
        this.benutzerDataGateway = benutzerDataGateway;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CredentialCheckResult ConnectAuthorized(IConnectionProfile connectionProfile,
        IWawiLoginCredentials loginCredentials)
    {
        BenutzerKey benutzerKey = benutzerDataGateway.GetBenutzerKeyByLogin(loginCredentials.UserName, loginCredentials.Password);
        if (benutzerKey == null)
        {
            return new CredentialCheckResult(false, null);
        }

        // Environment.MachineName is read at call time, so the event records the host on which the
        // connect ran.
        return new CredentialCheckResult(true,
            new UserLoggedIn(benutzerKey, connectionProfile.MandantKey, Environment.MachineName));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CredentialCheckResult CheckUserCredentials(IConnectionProfile connectionProfile,
        IWawiLoginCredentials loginCredentials)
    {
        BenutzerKey benutzerKey = benutzerDataGateway.GetBenutzerKeyByLogin(loginCredentials.UserName, loginCredentials.Password);
        // UserLoggedIn stays null even on success, so a mere check gives the caller nothing to log
        // in with.
        return new CredentialCheckResult(benutzerKey != null, null);
    }
}
