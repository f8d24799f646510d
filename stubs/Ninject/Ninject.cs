// Stand-in for Ninject, Ninject.Web.Common and its MVC integration (none is served): a kernel of bindings,
// a bootstrapper that makes it MVC's dependency resolver, and the http modules that NinjectWebCommon registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        BindingSyntax<T> Bind<T>();
        object TryGet(Type service);
        IEnumerable<object> GetAll(Type service);
    }

    public class BindingSyntax<T>
    {
        readonly StandardKernel kernel;

        internal BindingSyntax(StandardKernel kernel) => this.kernel = kernel;

        public void To<TImplementation>() where TImplementation : T => kernel.Add(typeof(T), () => kernel.Create(typeof(TImplementation)));

        public void ToMethod(Func<IKernel, T> method) => kernel.Add(typeof(T), () => method(kernel));
    }

    public class StandardKernel : IKernel
    {
        readonly Dictionary<Type, List<Func<object>>> bindings = new Dictionary<Type, List<Func<object>>>();

        public BindingSyntax<T> Bind<T>() => new BindingSyntax<T>(this);

        internal void Add(Type service, Func<object> create)
        {
            if (!bindings.ContainsKey(service))
                bindings[service] = new List<Func<object>>();
            bindings[service].Add(create);
        }

        public object TryGet(Type service) => bindings.ContainsKey(service) ? bindings[service][0]()
            : service.IsAbstract || service.IsInterface ? null : Create(service);

        public IEnumerable<object> GetAll(Type service) =>
            bindings.ContainsKey(service) ? bindings[service].Select(create => create()).ToList() : new List<object>();

        internal object Create(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            // A constructor parameter with no binding and no concrete type gets null here, where
            // Ninject throws an ActivationException; Ninject also picks the constructor with the
            // most parameters it can resolve, not simply the longest.
            return constructor.Invoke(constructor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray());
        }

        public void Dispose() => bindings.Clear();
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper : IDependencyResolver
    {
        static IKernel kernel;

        public IKernel Kernel => kernel;

        public void Initialize(Func<IKernel> createKernel)
        {
            kernel = createKernel();
            DependencyResolver.SetResolver(this);
        }

        public void ShutDown() => kernel.Dispose();

        public object GetService(Type serviceType) => kernel.TryGet(serviceType);

        public IEnumerable<object> GetServices(Type serviceType) => kernel.GetAll(serviceType);
    }

    // Nothing is scoped to a request, so there is nothing to release when one ends.
    public class OnePerRequestHttpModule : IHttpModule
    {
        public virtual void Init(HttpApplication context) { }

        public void Dispose() { }
    }

    public class HttpApplicationInitializationHttpModule : OnePerRequestHttpModule { }

    public class NinjectHttpModule : OnePerRequestHttpModule
    {
        public override void Init(HttpApplication context)
        {
            foreach (IHttpModule module in new Bootstrapper().Kernel.GetAll(typeof(IHttpModule)))
                module.Init(context);
        }
    }
}
