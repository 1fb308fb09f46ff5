/*
 * Builds the Autofac registrations shared by every device program: the parsed command line, the
 * camera connector factory, each IService class found in the program's assemblies, and every
 * option page. Assemblies are taken from those already loaded into the app domain, so a device
 * assembly must be loaded before the container is built for its services to be registered.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Profiles
{
    /// <summary>
    /// Registers every concrete <see cref="IService"/> of the program's parts and the command line.
    /// </summary>
    public class CoreModule : Autofac.Module
    {
        private readonly CommandLineOptions options;

        public CoreModule(string[] args)
        {
            // Parsed once, when the module is made, and registered as an instance, so every
            // consumer gets the same options.
            options = CommandLineOptions.Parse(args);
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterInstance(options);
            builder.RegisterType<CameraConnectorFactory>().AsSelf().SingleInstance();

            var assemblies = ProgramAssemblies();
            // Abstract types, interfaces and open generic types are left out, since Autofac cannot
            // construct them.
            var services = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(IService).IsAssignableFrom(t));
            foreach (var type in services)
            {
                Register(builder, type, assemblies);
            }
            builder.RegisterAssemblyTypes(assemblies).AssignableTo<Mars.Common.Options.IOptionPage>().As<Mars.Common.Options.IOptionPage>();
        }

        /// <summary>As the program's own interfaces it implements (not the framework's, such as a form's), keyed where it says so.</summary>
        private static void Register(ContainerBuilder builder, Type type, Assembly[] assemblies)
        {
            var meta = type.GetServiceAttribute<ServiceMetaAttribute>();
            var registration = builder.RegisterType(type).PropertiesAutowired();
            // A keyed type is registered only under its key and service type, not under its
            // interfaces.
            if (ServiceKeyAttribute.IsKeyed(type))
            {
                registration.Keyed(ServiceKeyAttribute.GetKey(type), ServiceKeyAttribute.GetServiceType(type));
            }
            else
            {
                // Interfaces from outside the program's assemblies, such as those of Windows
                // Forms, are left out, so a form does not take over framework services.
                registration.As(type.GetInterfaces().Where(i => i != typeof(IService) && assemblies.Contains(i.Assembly)).ToArray());
            }
            // RegisterSelf also makes the concrete type resolvable as itself; Shared makes the
            // container hand out one instance.
            if (meta.RegisterSelf)
            {
                registration.AsSelf();
            }
            if (meta.Shared)
            {
                registration.SingleInstance();
            }
        }

        /// <summary>This assembly and the loaded ones built on it (the device program's).</summary>
        private static Assembly[] ProgramAssemblies()
        {
            var core = typeof(CoreModule).Assembly;
            // An assembly counts if it is Core itself or directly references an assembly with
            // Core's name.
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == core || a.GetReferencedAssemblies().Any(n => n.Name == core.GetName().Name))
                .ToArray();
        }
    }
}
