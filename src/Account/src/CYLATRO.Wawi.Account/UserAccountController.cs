/*
 * Drives login for the account feature. ConnectAuthorized asks the model to log in and, on
 * success, publishes the resulting UserLoggedIn through the event aggregator. The profile routes
 * that message back to HandleCurrentUserAccountChanged, which loads the account, the licenses and
 * the license auth id from the model and raises CurrentUserAccountChanged with them. The
 * controller registers itself with the aggregator in its constructor and unregisters in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Mvvm.Controller;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Events;

namespace CYLATRO.Wawi.Account;

internal sealed class UserAccountController : ControllerBase, IUserAccountController
{
    private readonly UserAccountModel userAccountModel;

    private readonly IEventAggregator eventAggregator;

    public event EventHandler<CurrentUserAccountChangedEventArgs> CurrentUserAccountChanged;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UserAccountController(UserAccountModel model, IEventAggregator eventAggregator)
    {
        this.eventAggregator = eventAggregator;
        // Registration here lets the aggregator hand UserLoggedIn to this instance, and it stays
        // registered until Dispose runs.
        this.eventAggregator.Register(this);
        userAccountModel = model;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool isDisposing)
    {
        base.Dispose(isDisposing);
        // Unregistering happens after the base dispose, so this instance is no longer subscribed
        // once disposal ends.
        eventAggregator.Unregister(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void HandleCurrentUserAccountChanged(UserLoggedIn message)
    {
        // The message is unpacked into user key, Mandant key and machine name, and the two private
        // overloads below only forward these values.
        HandleCurrentUserAccountChanged(message.CurrentLoggedBenutzerKey, message.CurrentLoggedMandantKey,
            message.ClientMachineName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HandleCurrentUserAccountChanged(BenutzerKey benutzerKey, MandantKey mandantKey, string clientMachineName)
    {
        HandleCurrentUserAccountChangedInternal(benutzerKey, mandantKey, clientMachineName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HandleCurrentUserAccountChangedInternal(BenutzerKey benutzerKey, MandantKey mandantKey,
        string clientMachineName)
    {
        // The three model lookups all finish before the event is raised, so subscribers receive
        // every value together. The license calls take no arguments, unlike GetUserAccount.
        UserAccount account = userAccountModel.GetUserAccount(benutzerKey, mandantKey);
        List<IProductLicense> licenses = userAccountModel.GetLicenses();
        string wawiLicenseAuthId = userAccountModel.GetWawiLicenseAuthId();
        OnCurrentUserAccountChanged(account, licenses, clientMachineName, mandantKey, wawiLicenseAuthId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCurrentUserAccountChanged(UserAccount currentUserAccount, List<IProductLicense> licenses,
        string machineName, MandantKey currentMandantKey, string wawiLicenseAuthId)
    {
        // Copying the delegate to a local before the null check means a handler removed on another
        // thread between the check and the call cannot cause a null dereference.
        EventHandler<CurrentUserAccountChangedEventArgs> handler = CurrentUserAccountChanged;
        handler?.Invoke(this, new CurrentUserAccountChangedEventArgs(currentUserAccount, licenses, machineName,
            currentMandantKey, wawiLicenseAuthId));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CredentialCheckResult ConnectAuthorized(IConnectionProfile connectionProfile,
        IWawiLoginCredentials loginCredentials)
    {
        CredentialCheckResult result = userAccountModel.ConnectAuthorized(connectionProfile, loginCredentials);
        // Only a successful result publishes UserLoggedIn. A failed result goes back to the caller
        // without any message.
        if (result.Successful)
        {
            eventAggregator.SendMessage(result.UserLoggedIn);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CredentialCheckResult CheckUserCredentials(IConnectionProfile connectionProfile,
        IWawiLoginCredentials loginCredentials)
    {
        // This checks credentials without publishing anything, so no account-change event follows.
        return userAccountModel.CheckUserCredentials(connectionProfile, loginCredentials);
    }
}
