/*
 * Drives the account module through a Shell host. Each test builds a fresh Shell, resolves the
 * user account controller from its Unity container and logs in with credentials and Mandant
 * profiles. It then checks the results, the CurrentUserAccountChanged events and what lands in the
 * environment and the resource table. Login gathers the shared helpers. Reloaded polls, so
 * settings that are loaded after SendMessage or ConnectAuthorized returns are still seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Account.Example;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Environment;
using CYLATRO.Wawi.Contracts.Events;
using CYLATRO.Wawi.Contracts.Messaging.Messages;
using Unity;
using Xunit;

namespace CYLATRO.Wawi.Account.Tests;

internal static class Login
{
    internal static readonly WawiLoginCredentials Admin = new("admin", "geheim");
    internal static readonly WawiLoginCredentials Lager = new("lager", "kiste42");

    internal static IUserAccountController Controller(this Shell shell) => shell.Container.Resolve<IUserAccountController>();

    internal static ConnectionProfile Mandant(int mandant) => new(new MandantKey(mandant));

    /// <summary>
    /// Polls for up to 5000 ms until TrackingSettings is a different object than previous.
    /// Interfaces cannot overload !=, so this compares references: passing null waits for the first
    /// load, and passing the last result waits for the next one. On timeout the test fails with
    /// "settings not loaded".
    /// </summary>
    internal static ITrackingSettings Reloaded(IWawiEnvironment environment, ITrackingSettings previous)
    {
        Assert.True(SpinWait.SpinUntil(() => environment.TrackingSettings != previous, 5000), "settings not loaded");
        return environment.TrackingSettings;
    }
}

public class AccountTests
{
    [Fact]
    public void Initialize_CreatesTheSingletonsAtOnce_SoTheyListenFromTheStart()
    {
        var shell = new Shell();
        // The message goes out before anything resolves IWawiEnvironment. So the test passes only
        // if an instance that answers the message was already created while the Shell was built.
        shell.EventAggregator.SendMessage(new GlobalSettingsChanged());

        Login.Reloaded(shell.Container.Resolve<IWawiEnvironment>(), null);
    }

    [Fact]
    public void CheckUserCredentials_AcceptsOnlyAKnownLoginWithItsPassword_AndSendsNothing()
    {
        var shell = new Shell();
        IUserAccountController controller = shell.Controller();
        int changes = 0;
        controller.CurrentUserAccountChanged += (_, _) => changes++;
        // Each check uses Mandant 1 and reads only Successful.
        bool Check(string login, string password) =>
            controller.CheckUserCredentials(Login.Mandant(1), new WawiLoginCredentials(login, password)).Successful;

        Assert.True(Check("lager", "kiste42"));
        Assert.False(Check("lager", "geheim"));
        Assert.False(Check("niemand", "geheim"));
        // Empty login and password are expected to fail, not throw.
        Assert.False(Check("", ""));
        // Checking credentials alone is expected to raise no CurrentUserAccountChanged event.
        Assert.Equal(0, changes);
    }

    [Fact]
    public void ConnectAuthorized_SendsUserLoggedInOnlyOnSuccess()
    {
        var shell = new Shell();
        IUserAccountController controller = shell.Controller();
        int changes = 0;
        controller.CurrentUserAccountChanged += (_, _) => changes++;

        // A wrong password must give a result without UserLoggedIn and leave the event count at
        // zero.
        CredentialCheckResult failed = controller.ConnectAuthorized(Login.Mandant(2), new WawiLoginCredentials("lager", "falsch"));
        Assert.False(failed.Successful);
        Assert.Null(failed.UserLoggedIn);
        Assert.Equal(0, changes);

        CredentialCheckResult result = controller.ConnectAuthorized(Login.Mandant(2), Login.Lager);
        Assert.True(result.Successful);
        // Records compare by value, so a fresh UserLoggedIn with BenutzerKey 2, MandantKey 2 and
        // this machine's name matches the result. The event count must then be exactly one.
        Assert.Equal(new UserLoggedIn(new BenutzerKey(2), new MandantKey(2), Environment.MachineName), result.UserLoggedIn);
        Assert.Equal(1, changes);
    }

    [Fact]
    public void Login_BuildsTheCurrentUserAccount_WithAllRightsForAnAdminAndOwnRightsForOthers()
    {
        var shell = new Shell();
        IUserAccountController controller = shell.Controller();
        CurrentUserAccountChangedEventArgs changed = null;
        // Each handler keeps only the latest event args, so after the second login both hold the
        // admin's.
        controller.CurrentUserAccountChanged += (_, e) => changed = e;
        UserProfileEventArgs published = null;
        shell.Container.Resolve<IUserAccountService>().CurrentUserAccountChanged += (_, e) => published = e;
        // The casts throw if the account is not a UserAccount or holds a claim of another type,
        // which fails the test.
        static IEnumerable<string> Rights(IUserAccount account) =>
            ((UserAccount)account).UserClaims.Cast<WawiAreaAccessClaim>().Select(claim => claim.BenutzerRecht);

        controller.ConnectAuthorized(Login.Mandant(2), Login.Lager);
        IUserAccount lager = published.AuthorizedUserAccount;
        // Lager logged into Mandant 2 is expected to carry Firma 21, the Firma tied to that
        // Mandant.
        Assert.Equal((2, 21, false, "Lars Lager", "lars@example.com"),
            (lager.BenutzerKey.Value, lager.PrimaryBenutzerFirmaKey.Value, lager.UserIsAdmin, lager.UserDisplayName, lager.UserMailAdress));
        // Assert.Equal compares sequences in order, so the claims must keep the order of the
        // user's rights.
        Assert.Equal(["Artikel", "Versand"], Rights(lager));
        Assert.Equal(new MandantKey(2), changed.ConnectedMandantKey);
        Assert.Equal(Environment.MachineName, changed.MachineName);
        // No licences and a null auth id are what LizenzDataGateway returns.
        Assert.Empty(changed.Licenses);
        Assert.Null(changed.WawiLicenseAuthId);

        controller.ConnectAuthorized(Login.Mandant(1), Login.Admin);
        Assert.True(changed.CurrentUserAccount.UserIsAdmin);
        // The admin gets all four rights, not only own ones, and in this order.
        Assert.Equal(["Artikel", "Auftraege", "Versand", "Einstellungen"], Rights(published.AuthorizedUserAccount));
    }

    [Fact]
    public void GlobalSettings_AreAppliedAfterLogin_AndReplacedOnGlobalSettingsChanged()
    {
        var shell = new Shell();
        Dictionary<string, object> resources = shell.Resources.Resources;
        shell.Database.GlobalSettings["UseBackDrops"] = "1";
        // Not a number. The expected UpdateAmount of 5 below shows a fallback rather than an
        // exception.
        shell.Database.GlobalSettings["TrackingUpdateAmount"] = "viele";
        shell.Database.GlobalSettings["TrackingMaxAgeToUpdate"] = "30";
        shell.Database.GlobalSettings["IsTechPreview"] = "1";
        var environment = shell.Container.Resolve<IWawiEnvironment>();

        shell.Controller().ConnectAuthorized(Login.Mandant(1), Login.Admin);
        // Login starts the first load, so this waits from null.
        ITrackingSettings first = Login.Reloaded(environment, null);
        // Unset keys are expected to give 2 hours, an empty endpoint and disabled tracking. The 30
        // comes from TrackingMaxAgeToUpdate.
        Assert.Equal((5, 2, 30, "", false),
            (first.UpdateAmount, first.MinAgeToUpdateInHours, first.MaxAgeToUpdateInDays, first.TrackingEndpoint, first.TrackingEnabled));
        // "1" becomes true. The unset update interval gives a Duration of 100 ms, and the unset
        // icon size gives false.
        Assert.Equal(true, resources["BackDropsVisibilityKey"]);
        Assert.Equal(new Duration(TimeSpan.FromMilliseconds(100)), resources["AutoUpdateIntervalKey"]);
        Assert.Equal(false, resources["IsLargeIconSizeSetKey"]);

        // The second round overwrites keys already written. The stub's AddResource uses
        // Dictionary.Add, which throws on an existing key, so these values have to be replaced.
        shell.Database.GlobalSettings["UseBackDrops"] = "0";
        shell.Database.GlobalSettings["AutoUpdatePluginInternal"] = "250";
        shell.Database.GlobalSettings["IconSizeIntKey"] = "1";
        shell.Database.GlobalSettings["TrackingEndpoint"] = "https://tracking.example.com";
        shell.Database.GlobalSettings["TrackingEnabled"] = "1";
        shell.EventAggregator.SendMessage(new GlobalSettingsChanged());
        // Waiting against first needs a new settings object, not an update in place.
        ITrackingSettings second = Login.Reloaded(environment, first);
        Assert.Equal(("https://tracking.example.com", true), (second.TrackingEndpoint, second.TrackingEnabled));
        Assert.Equal(false, resources["BackDropsVisibilityKey"]);
        // AutoUpdatePluginInternal "250" becomes a Duration of 250 ms.
        Assert.Equal(new Duration(TimeSpan.FromMilliseconds(250)), resources["AutoUpdateIntervalKey"]);
        Assert.Equal(true, resources["IsLargeIconSizeSetKey"]);
        // IsTechPreview stayed "1" through both loads, yet the dictionary list holds its Uri only
        // once.
        Assert.Equal([new Uri("CYLATRO.UserInterface.TechPreviewIcon.xaml", UriKind.Relative)], shell.Resources.Dictionaries);
    }
}
