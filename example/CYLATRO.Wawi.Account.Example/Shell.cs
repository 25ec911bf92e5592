// Plays the Wawi shell: the stand-ins in a Unity container, the Wawi database with two users, the module loaded.
using CYLATRO.Data.Contracts.Gateways.Benutzer;
using CYLATRO.Data.Contracts.Gateways.Environment;
using CYLATRO.Data.Contracts.Gateways.License;
using CYLATRO.Data.Sql;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.Contracts.Services;
using Unity;

namespace CYLATRO.Wawi.Account.Example;

public sealed class Shell
{
    /// <summary>
    /// Database is registered as the user gateway, the rights gateway and the settings gateway, so
    /// the host and the module read and write the same rows and GlobalSettings.
    /// </summary>
    public readonly WawiDatabase Database = new();
    public readonly EventAggregator EventAggregator = new();
    public readonly ResourceService Resources = new();
    public readonly UnityContainer Container = new();
    public readonly AccountModule Module;

    public Shell()
    {
        Database.Berechtigungen.AddRange(["Artikel", "Auftraege", "Versand", "Einstellungen"]);
        // The users are added before the module loads, so they exist for any later login.
        Database.Benutzer.Add(new BenutzerRow(1, "admin", "geheim", "Anna Admin", "anna@example.com", true, new() { [1] = 10 }, []));
        Database.Benutzer.Add(new BenutzerRow(2, "lager", "kiste42", "Lars Lager", "lars@example.com", false,
            new() { [1] = 20, [2] = 21 }, ["Artikel", "Versand"]));
        Container.RegisterInstance<IEventAggregator>(EventAggregator);
        Container.RegisterInstance<IBenutzerDataGateway>(Database);
        Container.RegisterInstance<IBerechtigungDataGateway>(Database);
        Container.RegisterInstance<ISettingsDataGateway>(Database);
        // Resources is registered as an instance, so the table the host prints is the one the
        // module fills.
        Container.RegisterInstance<IResourceService>(Resources);
        // Without a lifetime manager, Unity builds a new LizenzDataGateway on each resolve.
        Container.RegisterType<ILizenzDataGateway, LizenzDataGateway>();
        // Initialize runs only after every registration, so anything it resolves is already in the
        // container.
        Module = new AccountModule(new TypeRegistrar(Container), EventAggregator);
        Module.Initialize();
    }
}
