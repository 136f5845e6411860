/*
 * Four dashboard tile view models, each setting its header and menu flags in the constructor and
 * deriving ShowZeroData from the shared static MobileSyncMainPanelVm.MobileDataModel, so the
 * zero-data state shows whenever sync is off. None of them watches the model. After the shared
 * model changes, a caller must invoke the parameterless RaisePropertyChanged, which rereads the
 * model and raises change notifications so bindings refresh. The alerts tile also offers a command
 * that records a tracking event and opens the alert-editing menu, and the troubleshooting tile
 * shows the number of cloud datasets.
 */
using System;
using System.Windows;
using EvmeFen.Dashboard.ViewModel;
using EvmeFen.MobileandAlerts.Model;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace EvmeFen.MobileandAlerts.ViewModel.Tiles
{
	public class MobileInfoViewmodel : TilesViewModelBase
	{
		public MobileInfoViewmodel() : base()
		{
			this.TileHeader  = "Garmevo Mobile";
			this.ShowSubHeader = false;
			this.ShowTileMenu = false;
			// Read once here; later changes to SyncTurnedOn reach the tile only through
			// RaisePropertyChanged().
			this.ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
		}

		/// <summary>
		/// Rereads the sync state from the shared model, then notifies bindings of TileSubHeader
		/// and ShowZeroData through the string overload of RaisePropertyChanged.
		/// </summary>
		public void RaisePropertyChanged()
		{
			ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
			RaisePropertyChanged("TileSubHeader");
			RaisePropertyChanged("ShowZeroData");
		}
	}

	public class SyncAlertsViewmodel : TilesViewModelBase
	{
		public SyncAlertsViewmodel() : base()
		{
			this.TileHeader  = "Alerts";
			this.ShowSubHeader = false;
			this.ShowTileMenu = true;
			this.ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
			this.EditAlertsCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand((System.Action)OnEditAlertsCommand);
		}

		/// <summary>
		/// Records the tile click with the behavior tracker, then asks the app manager to run the
		/// edit-alerts menu command with no window handle. If no app manager resolves, only the
		/// tracking happens.
		/// </summary>
		private void  OnEditAlertsCommand()
		{
			const int CMiscellaneous_EditAlertsGroup = 6708;
			var iBehaviorTracker = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
			iBehaviorTracker.TrackUserEvent("mwDashboard:tileEditAlert");
			var qwAppManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
			qwAppManager?.DoGarmevoMenu(IntPtr.Zero, CMiscellaneous_EditAlertsGroup);		
		}
		public Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand EditAlertsCommand {get; set;}

		public void RaisePropertyChanged()
		{
			ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
			RaisePropertyChanged("TileSubHeader");
			RaisePropertyChanged("ShowZeroData");
		}
	}

	public class TroubleshootingViewmodel : TilesViewModelBase
	{
		private int totalDatasets;

		public TroubleshootingViewmodel() : base()
		{
			// The backing field is set directly, so the constructor builds the label text without
			// raising a notification.
			totalDatasets = MobileSyncMainPanelVm.MobileDataModel.TotalDatasets;

			this.TileHeader  = "Troubleshooting";
			this.ShowSubHeader = false;
			this.ShowTileMenu = false;
			this.ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
			this.AllCloudAccountsText = string.Format("Cloud accounts associated with this Garmevo ID ({0})", totalDatasets);
		}

		public int TotalDatasets 
		{ 
			get => totalDatasets; 
			// Setting the count rebuilds the label and raises its change notification, so with 3
			// datasets the text ends in "(3)".
			set
			{
				totalDatasets = value;
				AllCloudAccountsText = string.Format("Cloud accounts associated with this Garmevo ID ({0})", totalDatasets);
				RaisePropertyChanged("AllCloudAccountsText");
			}
		}

		public string AllCloudAccountsText { get; set; }

		public void RaisePropertyChanged()
		{
			// Assigning through the TotalDatasets setter refreshes the label and notifies it,
			// alongside the two properties raised below.
			TotalDatasets = MobileSyncMainPanelVm.MobileDataModel.TotalDatasets;
			ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
			RaisePropertyChanged("TileSubHeader");
			RaisePropertyChanged("ShowZeroData");
		}
	}

	public class WebInfoViewmodel : TilesViewModelBase
	{
		public WebInfoViewmodel() : base()
		{
			this.TileHeader  = "Garmevo on the Web";
			this.ShowSubHeader = false;
			this.ShowTileMenu = false;
			this.ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
		}

		public void RaisePropertyChanged()
		{
			ShowZeroData = !MobileSyncMainPanelVm.MobileDataModel.SyncTurnedOn;
			RaisePropertyChanged("TileSubHeader");
			RaisePropertyChanged("ShowZeroData");
		}
	}
}
