/*
 * Wires Ninject dependency injection into the ASP.NET application, starting it before the
 * application starts and shutting it down at exit. The assembly attributes make WebActivatorEx
 * call Start and Stop; Start registers two HTTP modules and passes CreateKernel to the shared
 * bootstrapper, which builds the kernel. CreateKernel adds infrastructure bindings, then
 * RegisterServices maps each repository interface to its concrete class so controllers receive
 * repositories through their constructors.
 */
using System;
using System.Web;

using Microsoft.Web.Infrastructure.DynamicModuleHelper;

using Ninject;
using Ninject.Web.Common;
using Eshopping.Models;

[assembly: WebActivatorEx.PreApplicationStartMethod(typeof(Eshopping.App_Start.NinjectWebCommon), "Start")]
[assembly: WebActivatorEx.ApplicationShutdownMethodAttribute(typeof(Eshopping.App_Start.NinjectWebCommon), "Stop")]

namespace Eshopping.App_Start
{
    public static class NinjectWebCommon 
    {
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();


        /// <summary>
        /// Starts the application
        /// </summary>
        public static void Start() 
        {
            // These calls run in the pre-start hook; OnePerRequestHttpModule lets objects scoped
            // to a request be disposed when the request ends.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestHttpModule));
            DynamicModuleUtility.RegisterModule(typeof(NinjectHttpModule));
            bootstrapper.Initialize(CreateKernel);
        }
        
        /// <summary>
        /// Stops the application.
        /// </summary>
        public static void Stop()
        {
            bootstrapper.ShutDown();
        }
        
        /// <summary>
        /// Creates the kernel that will manage your application.
        /// </summary>
        /// <returns>The created kernel.</returns>
        private static IKernel CreateKernel()
        {
            var kernel = new StandardKernel();
            try
            {
               kernel.Bind<Func<IKernel>>().ToMethod(ctx => () => new Bootstrapper().Kernel);
               kernel.Bind<IHttpModule>().To<HttpApplicationInitializationHttpModule>();

                RegisterServices(kernel);
                return kernel;
            }
            catch
            {
                // If any binding throws, the kernel is disposed before the exception is rethrown,
                // so startup fails without leaving a half-built kernel.
                kernel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Bind All Interface with the Respective Services Class
        /// </summary>

        private static void RegisterServices(IKernel kernel)
        {
            // No scope is given, so Ninject's transient default applies and each controller gets
            // fresh repository instances.
            kernel.Bind<IItemRepository>().To<ItemRepository>();
            kernel.Bind<IUserRepository>().To<UserRepository>();
            kernel.Bind<IAdminRepository>().To<AdminRepository>();
            kernel.Bind<ICartRepository>().To<CartRepository>();
            kernel.Bind<IWishListRepository>().To<WishListRepository>();
            kernel.Bind<IHomeRepository>().To<HomeRepository>();

        }        
    }
}
