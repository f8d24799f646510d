// Stand-in for WebActivatorEx (not served): runs the PreApplicationStartMethods that the site's assemblies
// name before the application starts, and their ApplicationShutdownMethods when its domain unloads.
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;

[assembly: PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    public class BaseActivationMethodAttribute : Attribute
    {
        readonly Type type;
        readonly string methodName;

        public BaseActivationMethodAttribute(Type type, string methodName)
        {
            this.type = type;
            this.methodName = methodName;
        }

        /// <summary>
        /// This stub has no Order property and runs the methods in the order the assemblies and
        /// attributes are returned, unlike WebActivatorEx, which sorts them by Order.
        /// </summary>
        public void InvokeMethod() => type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
    }

    public sealed class PreApplicationStartMethodAttribute : BaseActivationMethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    public sealed class ApplicationShutdownMethodAttribute : BaseActivationMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            Invoke<PreApplicationStartMethodAttribute>();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Invoke<ApplicationShutdownMethodAttribute>();
        }

        static void Invoke<T>() where T : BaseActivationMethodAttribute
        {
            foreach (Assembly assembly in BuildManager.GetReferencedAssemblies().Cast<Assembly>())
                foreach (T attribute in assembly.GetCustomAttributes(typeof(T), false))
                    attribute.InvokeMethod();
        }
    }
}
