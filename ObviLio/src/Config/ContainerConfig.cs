using Intuit.Dalvevik.Map.Factories;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using ObviLio.ExceptionHandler;
using ObviLio.Helpers;
using ObviLio.ViewModels;
using System;

namespace ObviLio.Config
{
	public static class ContainerConfig
	{
		public static void ConfigureContainer()
		{
			// Services are registered before view models because the view model factory resolves
			// them by key.
			ConfigureServices();
			ConfigureViewModels();
		}

		static Func<MainViewModel> GetMainViewModel;

		/// <summary>
		/// Configure ViewModels in the container here that need to be resolved 
		/// </summary>
		private static void ConfigureViewModels()
		{
			// The factory is registered, not a ready instance, so each call builds a new
			// MainViewModel and resolves the authentication service at that moment.
			IoC.Register<GenericFactory<MainViewModel>>("MainViewModelFactory", new GenericFactory<MainViewModel>(() =>
			{
				// This key must match the name AuthenticationServices is registered under in
				// ConfigureServices, which therefore has to run first.
				return new MainViewModel(IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices"));
			}));			
		}

		/// <summary>
		/// Configure Services in the container here that need to be resolved 
		/// </summary>
		private static void ConfigureServices()
		{
			// UnhandledExceptionHandler resolves the error report by this exact key, so renaming
			// it stops crash logging.
			IoC.Register<ErrorReportHandler>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport", new ErrorReportHandler()); 
			IoC.Register<AuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices", new AuthenticationServices());
			InsideQuicken.CAuthInterface objCAuthInterface = new InsideQuicken.CAuthInterface();
			IoC.Register("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth", objCAuthInterface);

			IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager", new QWAppManagerWrapper());
			IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker", new BehaviorTrackerWrapper());
			// Dialogs take the main window as their owner; MainWindow sets its handle once it has one.
			IoC.Register<IApplicationMainWindow>("IApplicationMainWindow", new ApplicationMainWindow());

			// The key here is the interface type's full name, produced by ToString, rather than a
			// literal string.
			IoC.Register<WebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
		}
	}
}
