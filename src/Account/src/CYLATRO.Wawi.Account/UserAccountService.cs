/*
 * Relays the controller's CurrentUserAccountChanged events to this service's own subscribers, as
 * UserProfileEventArgs holding the same account. It subscribes in the constructor and never
 * unsubscribes, so the controller keeps the service alive; with no subscribers the relay does
 * nothing.
 */
using System;
using System.Runtime.CompilerServices;
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account;

internal sealed class UserAccountService : IUserAccountService
{
    public event EventHandler<UserProfileEventArgs> CurrentUserAccountChanged;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UserAccountService(IUserAccountController userAccountController)
    {
        userAccountController.CurrentUserAccountChanged += UserAccountControllerOnCurrentUserAccountChanged;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UserAccountControllerOnCurrentUserAccountChanged(object sender, CurrentUserAccountChangedEventArgs e)
    {
        CurrentUserAccountChanged?.Invoke(this, new UserProfileEventArgs(e.CurrentUserAccount));
    }
}
