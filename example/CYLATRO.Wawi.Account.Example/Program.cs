// The start: plays the Wawi shell's part for the account module.
// dotnet run --project example/CYLATRO.Wawi.Account.Example -- <login> <password> [Name=Value ...]
using System;
using System.Linq;
using System.Threading;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Gateways.Benutzer;
using CYLATRO.Data.Contracts.Gateways.Environment;
using CYLATRO.Data.Contracts.Gateways.License;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Data.Sql;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.Account;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Environment;
using CYLATRO.Wawi.Contracts.Messaging.Messages;
using CYLATRO.Wawi.Contracts.Services;
using Unity;

if (args.Length < 2)
{
    Console.WriteLine("usage: <login> <password> [Name=Value ...]");
    return 2;
}

var database = new WawiDatabase();
database.Berechtigungen.AddRange(["Artikel", "Auftraege", "Versand", "Einstellungen"]);
database.Benutzer.Add(new BenutzerRow(1, "admin", "geheim", "Anna Admin", "anna@example.com", true, new() { [1] = 10 }, []));
database.Benutzer.Add(new BenutzerRow(2, "lager", "kiste42", "Lars Lager", "lars@example.com", false, new() { [1] = 20 }, ["Artikel", "Versand"]));
database.GlobalSettings["UseBackDrops"] = "1";
database.GlobalSettings["AutoUpdatePluginInternal"] = "250";
database.GlobalSettings["TrackingUpdateAmount"] = "10";
database.GlobalSettings["TrackingEndpoint"] = "https://tracking.example.com";

var container = new UnityContainer();
var eventAggregator = new EventAggregator();
var resources = new ResourceService();
container.RegisterInstance<IEventAggregator>(eventAggregator);
container.RegisterInstance<IBenutzerDataGateway>(database);
container.RegisterInstance<IBerechtigungDataGateway>(database);
container.RegisterInstance<ISettingsDataGateway>(database);
container.RegisterInstance<IResourceService>(resources);
container.RegisterType<ILizenzDataGateway, LizenzDataGateway>();

var module = new AccountModule(new TypeRegistrar(container), eventAggregator);
module.Initialize();
var controller = container.Resolve<IUserAccountController>();
controller.CurrentUserAccountChanged += (_, e) =>
{
    var account = (UserAccount)e.CurrentUserAccount;
    var rights = account.UserClaims.Cast<WawiAreaAccessClaim>().Select(claim => claim.BenutzerRecht);
    Console.WriteLine($"account: {account.UserDisplayName} <{account.UserMailAdress}>, admin {account.UserIsAdmin}, firma {account.PrimaryBenutzerFirmaKey?.Value}");
    Console.WriteLine($"rights: {string.Join(", ", rights)}");
    Console.WriteLine($"mandant: {e.ConnectedMandantKey.Value}, machine: {e.MachineName}");
    Console.WriteLine($"licences: {e.Licenses.Count}, auth id: {e.WawiLicenseAuthId ?? "(none)"}");
};

var profile = new ConnectionProfile(new MandantKey(1));
var credentials = new WawiLoginCredentials(args[0], args[1]);
Console.WriteLine($"check: {controller.CheckUserCredentials(profile, credentials).Successful}");
CredentialCheckResult result = controller.ConnectAuthorized(profile, credentials);
Console.WriteLine($"login: {result.Successful}");
if (!result.Successful)
{
    Console.WriteLine("login failed: unknown login or wrong password");
    module.Shutdown();
    return 1;
}

var environment = container.Resolve<IWawiEnvironment>();
ITrackingSettings shown = PrintSettings(null);
foreach (string[] setting in args.Skip(2).Select(arg => arg.Split('=', 2)))
{
    database.GlobalSettings[setting[0]] = setting.ElementAtOrDefault(1) ?? string.Empty;
}

if (args.Length > 2)
{
    Console.WriteLine("-- GlobalSettingsChanged");
    eventAggregator.SendMessage(new GlobalSettingsChanged());
    PrintSettings(shown);
}

module.Shutdown();
return 0;

ITrackingSettings PrintSettings(ITrackingSettings previous)
{
    SpinWait.SpinUntil(() => environment.TrackingSettings != previous, 5000);
    ITrackingSettings tracking = environment.TrackingSettings;
    Console.WriteLine($"tracking: amount {tracking.UpdateAmount}, min age {tracking.MinAgeToUpdateInHours} h, max age {tracking.MaxAgeToUpdateInDays} d, endpoint '{tracking.TrackingEndpoint}', enabled {tracking.TrackingEnabled}");
    foreach (var resource in resources.Resources)
    {
        Console.WriteLine($"resource {resource.Key}: {resource.Value}");
    }

    Console.WriteLine($"dictionaries: {string.Join(", ", resources.Dictionaries)}");
    return tracking;
}
