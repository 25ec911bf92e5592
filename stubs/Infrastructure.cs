// Stand-in for the maker's infrastructure assemblies (modularity, IoC, event aggregation, MVVM controllers),
// which are not here: the called members only. TypeRegistrar hands on to the shell's Unity container;
// EventAggregator runs the matching pipelines synchronously, where the shell would dispatch them.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace CYLATRO.Infrastructure.Modularity
{
    public interface IModule
    {
        void Initialize();
        void Shutdown();
    }
}

namespace CYLATRO.Infrastructure.Ioc
{
    public interface ITypeRegistrar
    {
        void RegisterType<T>();
        void RegisterType<TFrom, TTo>() where TTo : TFrom;
        void RegisterTypeInstance<TFrom, TTo>(bool createNow) where TTo : TFrom;
    }

    public sealed class TypeRegistrar(IUnityContainer container) : ITypeRegistrar
    {
        public void RegisterType<T>() => container.RegisterType<T>();

        public void RegisterType<TFrom, TTo>() where TTo : TFrom => container.RegisterType<TFrom, TTo>();

        public void RegisterTypeInstance<TFrom, TTo>(bool createNow) where TTo : TFrom
        {
            container.RegisterSingleton<TFrom, TTo>();
            if (createNow)
            {
                container.Resolve<TFrom>();
            }
        }
    }
}

namespace CYLATRO.Infrastructure.EventAggregation
{
    public interface IEventAggregator
    {
        void Register(object instance);
        void Unregister(object instance);
        void SendMessage<T>(T message);
    }

    public interface IEventAggregatorConfiguration
    {
        void AddProfile(EventAggregatorProfileBase profile);
    }

    public interface IPipelineExpression
    {
        Action Match(object instance, object message);
    }

    public sealed class Pipeline<TInstance>
    {
        public IPipelineExpression Receive<TMessage>(Func<TInstance, TMessage, Action> action) => new Expression<TMessage>(action);

        private sealed class Expression<TMessage>(Func<TInstance, TMessage, Action> action) : IPipelineExpression
        {
            public Action Match(object instance, object message) =>
                instance is TInstance target && message is TMessage received ? action(target, received) : null;
        }
    }

    public abstract class EventAggregatorProfileBase
    {
        public abstract IEnumerable<IPipelineExpression> GetPipelines();

        protected Pipeline<TInstance> CreatePipeline<TInstance>() => new();
    }

    public sealed class EventAggregator : IEventAggregator, IEventAggregatorConfiguration
    {
        private readonly List<IPipelineExpression> pipelines = new();
        private readonly List<object> instances = new();

        public void AddProfile(EventAggregatorProfileBase profile) => pipelines.AddRange(profile.GetPipelines());

        public void Register(object instance) => instances.Add(instance);

        public void Unregister(object instance) => instances.Remove(instance);

        public void SendMessage<T>(T message)
        {
            foreach (object instance in instances.ToArray())
            {
                foreach (Action action in pipelines.Select(pipeline => pipeline.Match(instance, message)).Where(action => action != null))
                {
                    action();
                }
            }
        }
    }
}

namespace CYLATRO.Mvvm.Controller
{
    public interface IController
    {
    }

    public abstract class ControllerBase : IController, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }
}
