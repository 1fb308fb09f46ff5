/*
 * Base for an inPhoto application that wires an Autofac container and starts a bootstrapper. Run
 * registers the core module with the command-line arguments, an application module built from this
 * object's settings, the custom modules, the derived class's icon, and the bootstrapper as a
 * singleton. It then builds the container and runs the bootstrapper. IsCli and AllowUIwithCli must
 * be set before Run, because they are read while the application module is created.
 */
using System.Collections.Generic;
using Autofac;
using Autofac.Builder;
using Autofac.Core;

using Mars.Common.Logging;
using Mars.inPhoto.Core.Services;

using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Icon = System.Drawing.Icon;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Interfaces;
using Mars.Common;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Core {
	public abstract partial class InphotoApplication<TCameraList, TApplicationController> : IApplication 
		where TCameraList : ICameraList 
		where TApplicationController : IApplicationController {

		#region private fields
		private const string DefaultName = "inPhoto";
		private readonly List<IModule> modules = new List<IModule>();
		private readonly DeviceType deviceType;
		private readonly string name;
		#endregion

		/// <summary>
		/// Derived classes supply the application code and the icon, and Run registers the icon as
		/// an instance.
		/// </summary>
		protected abstract byte GetAppCode();
		protected abstract Icon GetAppIcon();

		public bool IsCli { get; set; }
		public bool AllowUIwithCli { get; set; }


		protected InphotoApplication(DeviceType deviceType)
			: this(deviceType, DefaultName) {
		}

		protected InphotoApplication(DeviceType deviceType, string name) {
			this.name = name;
			this.deviceType = deviceType;
		}

		public void Run<TBootstrapper>(string[] args) where TBootstrapper : IBootstrapper {
			var builder = new ContainerBuilder();

			RegisterDefaultModules(builder, args);
			// Custom modules are registered after the defaults, so they can replace default
			// services, since Autofac's last registration for a service wins.
			RegisterCustomModules(builder);

			builder.RegisterInstance(GetAppIcon()).AsSelf();
			builder.RegisterType<TBootstrapper>().As<IBootstrapper>().SingleInstance();

			var context = builder.Build();
			context.Resolve<IBootstrapper>().Run();
		}

		private void RegisterDefaultModules(ContainerBuilder builder, string[] args) {
			builder.RegisterModule(new CoreModule(args));
			builder.RegisterModule(CreateAppModule());
		}

		public void AddModule(IModule module) {
			modules.Add(module);
		}

		protected virtual InphotoModule<TCameraList, TApplicationController> CreateAppModule() {
			return new InphotoModule<TCameraList, TApplicationController>(GetAppInfo());
		}

		protected ApplicationInformation GetAppInfo() {
			return new ApplicationInformation(name,
							deviceType,
							 GetProductType(),
							 IsCli,
							 AllowUIwithCli,
							 GetAppCode(),
							 GetModulesSettings()); 
		}

		/// <summary>
		/// These settings objects go into ApplicationInformation, and overrides may add or replace
		/// entries.
		/// </summary>
		protected virtual ModuleAppSettings[] GetModulesSettings() {
			return new ModuleAppSettings[]{
				new CoreModuleAppSettings(),
				new ImageProcessorModule.IMPModuleAppSettings(),
				new Mars.Common.Profiles.CommonModuleAppSettings(),
				new inPhoto.Voice.VoiceModuleAppSettings(),
				new BackgroundCorrection.BackgroundCorrectionAppSettings()
			};
		}

		/// <summary>
		/// This product type is reported in ApplicationInformation unless a derived class overrides
		/// it.
		/// </summary>
		protected virtual ProductType GetProductType() {
			return ProductType.SLAPStandard;
		}
	}
}
