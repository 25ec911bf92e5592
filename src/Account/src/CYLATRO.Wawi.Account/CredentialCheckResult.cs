/*
 * Carries the outcome of one credential check: whether it succeeded and, after a successful
 * connect, the UserLoggedIn event; both are set once in the constructor.
 */
using System.Runtime.CompilerServices;
using CYLATRO.Wawi.Contracts.Events;

namespace CYLATRO.Wawi.Account;

internal sealed class CredentialCheckResult
{
    internal bool Successful { get; private set; }

    internal UserLoggedIn UserLoggedIn { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal CredentialCheckResult(bool successful, UserLoggedIn userLoggedIn)
    {
        Successful = successful;
        UserLoggedIn = userLoggedIn;
    }
}
