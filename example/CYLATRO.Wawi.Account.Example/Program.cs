// The start: plays the Wawi shell's part for the account module.
// dotnet run --project example/CYLATRO.Wawi.Account.Example -- <login> <password> [Name=Value ...]
using System;
using System.Linq;
using System.Threading;
using CYLATRO.Data.Contracts;
using CYLATRO.Data.Contracts.Keys;
using CYLATRO.Wawi.Account;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Account.Example;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Environment;
using CYLATRO.Wawi.Contracts.Messaging.Messages;
using Unity;

// Exits with code 2 before any shell is built when the login or the password is missing.
if (args.Length < 2)
{
    Console.WriteLine("usage: <login> <password> [Name=Value ...]");
    return 2;
}

var shell = new Shell();
// These global settings are written into the in-memory database before the controller is resolved
// and before login, so they are already there for anything that reads them during the connect.
shell.Database.GlobalSettings["UseBackDrops"] = "1";
shell.Database.GlobalSettings["AutoUpdatePluginInternal"] = "250";
shell.Database.GlobalSettings["TrackingUpdateAmount"] = "10";
shell.Database.GlobalSettings["TrackingEndpoint"] = "https://tracking.example.com";

var controller = shell.Container.Resolve<IUserAccountController>();
// The handler is attached before ConnectAuthorized, so an account change raised during login is
// printed.
controller.CurrentUserAccountChanged += (_, e) =>
{
    var account = (UserAccount)e.CurrentUserAccount;
    // Cast throws InvalidCastException if the account holds a claim of any type other than
    // WawiAreaAccessClaim.
    var rights = account.UserClaims.Cast<WawiAreaAccessClaim>().Select(claim => claim.BenutzerRecht);
    // The ?. prints an empty firma when the account has no primary firma key.
    Console.WriteLine($"account: {account.UserDisplayName} <{account.UserMailAdress}>, admin {account.UserIsAdmin}, firma {account.PrimaryBenutzerFirmaKey?.Value}");
    Console.WriteLine($"rights: {string.Join(", ", rights)}");
    Console.WriteLine($"mandant: {e.ConnectedMandantKey.Value}, machine: {e.MachineName}");
    Console.WriteLine($"licences: {e.Licenses.Count}, auth id: {e.WawiLicenseAuthId ?? "(none)"}");
};

var profile = new ConnectionProfile(new MandantKey(1));
var credentials = new WawiLoginCredentials(args[0], args[1]);
// The check result is only printed; the login itself happens in ConnectAuthorized, with the same
// profile for Mandant 1 and the same credentials.
Console.WriteLine($"check: {controller.CheckUserCredentials(profile, credentials).Successful}");
CredentialCheckResult result = controller.ConnectAuthorized(profile, credentials);
Console.WriteLine($"login: {result.Successful}");
// On a failed login the module is still shut down before the run exits with code 1.
if (!result.Successful)
{
    Console.WriteLine("login failed: unknown login or wrong password");
    shell.Module.Shutdown();
    return 1;
}

var environment = shell.Container.Resolve<IWawiEnvironment>();
// Passing null waits until the environment has any tracking settings at all; the returned object
// is kept so that a later change can be detected by reference.
ITrackingSettings shown = PrintSettings(null);
// Each extra argument is split at its first '=' only, so "A=b=c" sets A to "b=c", and a bare "A"
// sets A to an empty string.
foreach (string[] setting in args.Skip(2).Select(arg => arg.Split('=', 2)))
{
    shell.Database.GlobalSettings[setting[0]] = setting.ElementAtOrDefault(1) ?? string.Empty;
}

// The change message is sent only when overrides were given; PrintSettings(shown) then waits for
// the environment to hold a different settings object.
if (args.Length > 2)
{
    Console.WriteLine("-- GlobalSettingsChanged");
    shell.EventAggregator.SendMessage(new GlobalSettingsChanged());
    PrintSettings(shown);
}

shell.Module.Shutdown();
return 0;

ITrackingSettings PrintSettings(ITrackingSettings previous)
{
    // SpinUntil gives up after 5000 ms and its result is ignored, so on a timeout the settings are
    // printed as they stand.
    SpinWait.SpinUntil(() => environment.TrackingSettings != previous, 5000);
    ITrackingSettings tracking = environment.TrackingSettings;
    Console.WriteLine($"tracking: amount {tracking.UpdateAmount}, min age {tracking.MinAgeToUpdateInHours} h, max age {tracking.MaxAgeToUpdateInDays} d, endpoint '{tracking.TrackingEndpoint}', enabled {tracking.TrackingEnabled}");
    foreach (var resource in shell.Resources.Resources)
    {
        Console.WriteLine($"resource {resource.Key}: {resource.Value}");
    }

    Console.WriteLine($"dictionaries: {string.Join(", ", shell.Resources.Dictionaries)}");
    return tracking;
}
