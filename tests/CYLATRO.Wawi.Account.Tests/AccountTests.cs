using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Gateways.Benutzer;
using CYLATRO.Data.Contracts.Gateways.Environment;
using CYLATRO.Data.Contracts.Gateways.License;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Data.Sql;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Environment;
using CYLATRO.Wawi.Contracts.Events;
using CYLATRO.Wawi.Contracts.Messaging.Messages;
using CYLATRO.Wawi.Contracts.Services;
using Unity;
using Xunit;

namespace CYLATRO.Wawi.Account.Tests;

// Plays the shell: the stand-ins in a Unity container, then AccountModule.Initialize.
internal sealed class Shell
{
    internal static readonly WawiLoginCredentials Admin = new("admin", "geheim");
    internal static readonly WawiLoginCredentials Lager = new("lager", "kiste42");

    internal readonly WawiDatabase Database = new();
    internal readonly EventAggregator EventAggregator = new();
    internal readonly ResourceService Resources = new();
    internal readonly UnityContainer Container = new();

    internal Shell()
    {
        Database.Berechtigungen.AddRange(["Artikel", "Auftraege", "Versand"]);
        Database.Benutzer.Add(new BenutzerRow(1, "admin", "geheim", "Anna Admin", "anna@example.com", true, new() { [1] = 10 }, []));
        Database.Benutzer.Add(new BenutzerRow(2, "lager", "kiste42", "Lars Lager", "lars@example.com", false, new() { [1] = 20, [2] = 21 }, ["Versand"]));
        Container.RegisterInstance<IEventAggregator>(EventAggregator);
        Container.RegisterInstance<IBenutzerDataGateway>(Database);
        Container.RegisterInstance<IBerechtigungDataGateway>(Database);
        Container.RegisterInstance<ISettingsDataGateway>(Database);
        Container.RegisterInstance<IResourceService>(Resources);
        Container.RegisterType<ILizenzDataGateway, LizenzDataGateway>();
        new AccountModule(new TypeRegistrar(Container), EventAggregator).Initialize();
    }

    internal IUserAccountController Controller() => Container.Resolve<IUserAccountController>();

    internal static ConnectionProfile Mandant(int mandant) => new(new MandantKey(mandant));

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
        shell.EventAggregator.SendMessage(new GlobalSettingsChanged());

        Shell.Reloaded(shell.Container.Resolve<IWawiEnvironment>(), null);
    }

    [Fact]
    public void CheckUserCredentials_AcceptsOnlyAKnownLoginWithItsPassword_AndSendsNothing()
    {
        var shell = new Shell();
        IUserAccountController controller = shell.Controller();
        int changes = 0;
        controller.CurrentUserAccountChanged += (_, _) => changes++;
        bool Check(string login, string password) =>
            controller.CheckUserCredentials(Shell.Mandant(1), new WawiLoginCredentials(login, password)).Successful;

        Assert.True(Check("lager", "kiste42"));
        Assert.False(Check("lager", "geheim"));
        Assert.False(Check("niemand", "geheim"));
        Assert.False(Check("", ""));
        Assert.Equal(0, changes);
    }

    [Fact]
    public void ConnectAuthorized_SendsUserLoggedInOnlyOnSuccess()
    {
        var shell = new Shell();
        IUserAccountController controller = shell.Controller();
        int changes = 0;
        controller.CurrentUserAccountChanged += (_, _) => changes++;

        CredentialCheckResult failed = controller.ConnectAuthorized(Shell.Mandant(2), new WawiLoginCredentials("lager", "falsch"));
        Assert.False(failed.Successful);
        Assert.Null(failed.UserLoggedIn);
        Assert.Equal(0, changes);

        CredentialCheckResult result = controller.ConnectAuthorized(Shell.Mandant(2), Shell.Lager);
        Assert.True(result.Successful);
        Assert.Equal(new UserLoggedIn(new BenutzerKey(2), new MandantKey(2), Environment.MachineName), result.UserLoggedIn);
        Assert.Equal(1, changes);
    }

    [Fact]
    public void Login_BuildsTheCurrentUserAccount_WithAllRightsForAnAdminAndOwnRightsForOthers()
    {
        var shell = new Shell();
        IUserAccountController controller = shell.Controller();
        CurrentUserAccountChangedEventArgs changed = null;
        controller.CurrentUserAccountChanged += (_, e) => changed = e;
        UserProfileEventArgs published = null;
        shell.Container.Resolve<IUserAccountService>().CurrentUserAccountChanged += (_, e) => published = e;
        static IEnumerable<string> Rights(IUserAccount account) =>
            ((UserAccount)account).UserClaims.Cast<WawiAreaAccessClaim>().Select(claim => claim.BenutzerRecht);

        controller.ConnectAuthorized(Shell.Mandant(2), Shell.Lager);
        IUserAccount lager = published.AuthorizedUserAccount;
        Assert.Equal((2, 21, false, "Lars Lager", "lars@example.com"),
            (lager.BenutzerKey.Value, lager.PrimaryBenutzerFirmaKey.Value, lager.UserIsAdmin, lager.UserDisplayName, lager.UserMailAdress));
        Assert.Equal(["Versand"], Rights(lager));
        Assert.Equal(new MandantKey(2), changed.ConnectedMandantKey);
        Assert.Equal(Environment.MachineName, changed.MachineName);
        Assert.Empty(changed.Licenses);
        Assert.Null(changed.WawiLicenseAuthId);

        controller.ConnectAuthorized(Shell.Mandant(1), Shell.Admin);
        Assert.True(changed.CurrentUserAccount.UserIsAdmin);
        Assert.Equal(["Artikel", "Auftraege", "Versand"], Rights(published.AuthorizedUserAccount));
    }

    [Fact]
    public void GlobalSettings_AreAppliedAfterLogin_AndReplacedOnGlobalSettingsChanged()
    {
        var shell = new Shell();
        Dictionary<string, object> resources = shell.Resources.Resources;
        shell.Database.GlobalSettings["UseBackDrops"] = "1";
        shell.Database.GlobalSettings["TrackingUpdateAmount"] = "viele";
        shell.Database.GlobalSettings["TrackingMaxAgeToUpdate"] = "30";
        shell.Database.GlobalSettings["IsTechPreview"] = "1";
        var environment = shell.Container.Resolve<IWawiEnvironment>();

        shell.Controller().ConnectAuthorized(Shell.Mandant(1), Shell.Admin);
        ITrackingSettings first = Shell.Reloaded(environment, null);
        Assert.Equal((5, 2, 30, "", false),
            (first.UpdateAmount, first.MinAgeToUpdateInHours, first.MaxAgeToUpdateInDays, first.TrackingEndpoint, first.TrackingEnabled));
        Assert.Equal(true, resources["BackDropsVisibilityKey"]);
        Assert.Equal(new Duration(TimeSpan.FromMilliseconds(100)), resources["AutoUpdateIntervalKey"]);
        Assert.Equal(false, resources["IsLargeIconSizeSetKey"]);

        shell.Database.GlobalSettings["UseBackDrops"] = "0";
        shell.Database.GlobalSettings["AutoUpdatePluginInternal"] = "250";
        shell.Database.GlobalSettings["IconSizeIntKey"] = "1";
        shell.Database.GlobalSettings["TrackingEndpoint"] = "https://tracking.example.com";
        shell.Database.GlobalSettings["TrackingEnabled"] = "1";
        shell.EventAggregator.SendMessage(new GlobalSettingsChanged());
        ITrackingSettings second = Shell.Reloaded(environment, first);
        Assert.Equal(("https://tracking.example.com", true), (second.TrackingEndpoint, second.TrackingEnabled));
        Assert.Equal(false, resources["BackDropsVisibilityKey"]);
        Assert.Equal(new Duration(TimeSpan.FromMilliseconds(250)), resources["AutoUpdateIntervalKey"]);
        Assert.Equal(true, resources["IsLargeIconSizeSetKey"]);
        Assert.Equal([new Uri("CYLATRO.UserInterface.TechPreviewIcon.xaml", UriKind.Relative)], shell.Resources.Dictionaries);
    }
}
