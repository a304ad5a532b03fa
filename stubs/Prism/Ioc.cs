// Stand-in for Prism.Core / Prism.DryIoc.Forms (not served here): the container registry and provider,
// with a small reflection-based container (constructor injection; registrations are singletons, unregistered classes are built anew).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(Ioc.IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry RegisterInstance<T>(T instance);
        IContainerRegistry RegisterForNavigation<TView>() where TView : Page;
        IContainerRegistry RegisterForNavigation<TView, TViewModel>() where TView : Page;
        IContainerRegistry RegisterForRegionNavigation<TView, TViewModel>() where TView : View;
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        T Resolve<T>();
    }

    internal sealed class Container : IContainerRegistry, IContainerProvider
    {
        private sealed class Registration
        {
            public Type Implementation;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly DryIoc.PrismApplication _app;

        // Navigation names (type names) to the view and its view model (null when none).
        internal readonly Dictionary<string, (Type View, Type ViewModel)> Pages = new Dictionary<string, (Type, Type)>();
        internal readonly Dictionary<string, (Type View, Type ViewModel)> RegionViews = new Dictionary<string, (Type, Type)>();

        public Container(DryIoc.PrismApplication app) => _app = app;

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
            => Add(typeof(TFrom), new Registration { Implementation = typeof(TTo) });

        public IContainerRegistry RegisterInstance<T>(T instance)
            => Add(typeof(T), new Registration { Implementation = instance.GetType(), Instance = instance });

        public IContainerRegistry RegisterForNavigation<TView>() where TView : Page
        {
            Pages[typeof(TView).Name] = (typeof(TView), null);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>() where TView : Page
        {
            Pages[typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
            return this;
        }

        public IContainerRegistry RegisterForRegionNavigation<TView, TViewModel>() where TView : View
        {
            RegionViews[typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
            return this;
        }

        public object Resolve(Type type) => Resolve(type, null);

        public T Resolve<T>() => (T)Resolve(typeof(T), null);

        // page: the page an INavigationService asked for (directly or deeper) is bound to; null for the app's.
        internal object Resolve(Type type, Page page)
        {
            if (type == typeof(INavigationService))
                return page == null ? _app.NavigationService : new PageNavigationService(_app, page);

            Registration registration;
            lock (_registrations)
                _registrations.TryGetValue(type, out registration);

            if (registration == null)
            {
                // An unregistered abstract type or interface throws InvalidOperationException in
                // this stub, whereas DryIoc throws its own ContainerException.
                if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || type.IsPrimitive || type == typeof(string))
                    throw new InvalidOperationException($"Unable to resolve {type.FullName}: it is not registered.");
                return Construct(type, page);
            }

            lock (registration)
                return registration.Instance ??= Construct(registration.Implementation, null);
        }

        private IContainerRegistry Add(Type type, Registration registration)
        {
            lock (_registrations)
                _registrations[type] = registration;
            return this;
        }

        private bool CanResolve(Type type)
        {
            lock (_registrations)
                return type == typeof(INavigationService) || _registrations.ContainsKey(type);
        }

        // Uses the constructor with most parameters among those whose parameters are all registered,
        // else the one with most parameters (its unregistered concrete parameters are built too).
        private object Construct(Type type, Page page)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
            if (constructors.Count == 0)
                throw new InvalidOperationException($"Unable to resolve {type.FullName}: it has no public constructor.");

            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType))) ?? constructors[0];
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, page)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
