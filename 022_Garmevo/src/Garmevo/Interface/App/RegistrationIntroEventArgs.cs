using System;

namespace Garmevo.Interface.App
{
	public class RegFlowSelection
	{
		/// <summary>
		/// None is 0, so a zeroed or default field reads as no flow selected; the later values
		/// follow in order.
		/// </summary>
		public enum RegistrationType
		{
			None = 0,
			NewReg,
			UpgradeReg,
			ConvertReg,
			RestoreReg,
			IAMSignUp,
			IAMSignIn,
			ActivationUpgradeorDowngrade
		};
	}
	/// <summary>
	/// Registration intro payload; the two window handles are native HWNDs for parenting the UI.
	/// </summary>
	public class RegistrationIntroEventArgs : EventArgs
	{
		public RegFlowSelection.RegistrationType RegFlowEnum;
		public IntPtr hParentWindow;
		public IntPtr hChildWindow;
		public string UserName;
		public bool UserSignedUp;
	}
}
