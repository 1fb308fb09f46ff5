/*
 * Registers one device program's parts in Autofac: its application information, camera list,
 * controller, main form and its single presenter. The constructor also hands the information to
 * AppInfo, so it is set as soon as the module is made, before the container is built.
 */
using System.Linq;
using Autofac;
using Mars.Common;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.Core.UI.InfoBar;

namespace Mars.inPhoto.Core.Profiles
{
    /// <summary>
    /// Registers one device program: its information, camera list, controller, the main window and the presenter.
    /// </summary>
    public class InphotoModule<TCameraList, TApplicationController> : Module
        where TCameraList : ICameraList
        where TApplicationController : IApplicationController
    {
        private readonly ApplicationInformation info;

        public InphotoModule(ApplicationInformation info)
        {
            this.info = info;
            AppInfo.Setup(info);
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterInstance(info);
            builder.RegisterType<TCameraList>().As<ICameraList>().SingleInstance();
            // The controller is resolvable both as itself and as IApplicationController, sharing
            // one instance, with its properties filled after construction.
            builder.RegisterType<TApplicationController>().AsSelf().As<IApplicationController>().SingleInstance().PropertiesAutowired();
            // One MainForm instance serves both IMainForm and IInfoBarControls, and the
            // constructor taking IHotKeyManager is the one used.
            builder.RegisterType<MainForm>().As<IMainForm, IInfoBarControls>().SingleInstance()
                .UsingConstructor(typeof(UI.HotKeys.IHotKeyManager));

            // Single throws unless the controller's assembly has exactly one concrete
            // MainFormPresenterBase subclass.
            var presenter = typeof(TApplicationController).Assembly.GetTypes()
                .Single(t => typeof(MainFormPresenterBase).IsAssignableFrom(t) && !t.IsAbstract);
            // Circular property dependencies are allowed, so the presenter and the services
            // injected into it can refer to each other.
            builder.RegisterType(presenter).AsSelf().AsImplementedInterfaces().SingleInstance()
                .PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
        }
    }
}
