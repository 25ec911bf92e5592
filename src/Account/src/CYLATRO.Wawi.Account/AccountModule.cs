/*
 * Sets up the account feature as a module. The constructor only stores the given type registrar
 * and event aggregator configuration. Initialize then adds the account event profile before it
 * registers the controller, model, domain services and environment with the container. Shutdown
 * does nothing.
 */
using System.Runtime.CompilerServices;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Infrastructure.Modularity;
using CYLATRO.Wawi.Account.Domain;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Environment;

namespace CYLATRO.Wawi.Account;

public sealed class AccountModule : IModule
{
    private readonly ITypeRegistrar typeRegistrar;

    private readonly IEventAggregatorConfiguration eventAggregatorConfiguration;

    public static string Name => nameof(AccountModule);

    /// <summary>
    /// This is the location of the assembly that defines this class, and it is read again on each
    /// access.
    /// </summary>
    public static string FileName => typeof(AccountModule).Assembly.Location;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AccountModule(ITypeRegistrar typeRegistrar, IEventAggregatorConfiguration eventAggregatorConfiguration)
    {
        this.typeRegistrar = typeRegistrar;
        this.eventAggregatorConfiguration = eventAggregatorConfiguration;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RegisterTypes(ITypeRegistrar registrar)
    {
        registrar.RegisterType<UserAccountController>();
        // The controller is registered both as its concrete type and against
        // IUserAccountController, so it can be requested either way.
        registrar.RegisterType<IUserAccountController, UserAccountController>();
        registrar.RegisterType<UserAccountModel>();
        registrar.RegisterType<LoginService>();
        registrar.RegisterType<LicenseDomainService>();
        registrar.RegisterType<UserAccountDomainService>();
        // These three calls map interfaces to implementations through RegisterTypeInstance with
        // true, unlike the plain RegisterType calls above. UserSettingsService is named through
        // its UserSettings qualifier.
        registrar.RegisterTypeInstance<IUserSettingsService, UserSettings.UserSettingsService>(true);
        registrar.RegisterTypeInstance<IUserAccountService, UserAccountService>(true);
        registrar.RegisterTypeInstance<IWawiEnvironment, WawiEnvironment>(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RegisterProfiles(IEventAggregatorConfiguration config)
    {
        config.AddProfile(new AccountEventAggregatorProfile());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize()
    {
        // The profile is added before the types are registered. It names UserAccountController and
        // WawiEnvironment as receivers, and both are registered in the following call.
        RegisterProfiles(eventAggregatorConfiguration);
        RegisterTypes(typeRegistrar);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Shutdown()
    {
    }
}
