/*
 * Connects two incoming messages to handler methods. A UserLoggedIn reaches
 * UserAccountController.HandleCurrentUserAccountChanged, and a GlobalSettingsChanged reaches
 * WawiEnvironment.HandleGlobalSettingsChanged. For each pipeline, the receive callback returns a
 * deferred action instead of calling the handler directly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Wawi.Contracts.Events;
using CYLATRO.Wawi.Contracts.Messaging.Messages;

namespace CYLATRO.Wawi.Account;

internal sealed class AccountEventAggregatorProfile : EventAggregatorProfileBase
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerable<IPipelineExpression> GetPipelines()
    {
        yield return CreatePipeline<UserAccountController>()
            .Receive<UserLoggedIn>((instance, message) => () => instance.HandleCurrentUserAccountChanged(message));

        yield return CreatePipeline<WawiEnvironment>()
            .Receive<GlobalSettingsChanged>((instance, message) => () => instance.HandleGlobalSettingsChanged(message));
    }
}
