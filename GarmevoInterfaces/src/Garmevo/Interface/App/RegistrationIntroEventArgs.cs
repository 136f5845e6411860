/*
 * Defines the registration flow kinds and an event payload carrying one, with window handles, a
 * user name and a signed-up flag.
 */
using System;

namespace Garmevo.Interface.App
{
	public class RegFlowSelection
	{
		public enum RegistrationType
		{
			/// <summary>
			/// Implicit values run on from zero: NewReg is 1, IAMSignIn 6 and
			/// easyTryNoOnlineService 14, so inserting a member shifts every later value.
			/// </summary>
			None = 0,
			NewReg,
			UpgradeReg,
			ConvertReg,
			RestoreReg,
			IAMSignUp,
			IAMSignIn,
			ActivationUpgradeorDowngrade,

			// Flows callers name that have no member above.
			ConvertAndUpdate,
			REGFLOWTYPE_INTUITIDONLY,
			E_REGISTRATION_TYPE_PRODUCT_ACTIVATION,
			E_REGISTRATION_TYPE_UPGRADE_WITH_CARD,
			E_REGISTRATION_TYPE_QCS_SERVICES,
			easySetup,
			easyTryNoOnlineService,

			// Other names callers use for the flows above.
			unspecified = None,
			/// <summary>
			/// Aliases share their target's value, so a switch cannot list an alias and its target
			/// as separate cases.
			/// </summary>
			E_REGISTRATION_TYPE_INVALID = None,
			NewUser = NewReg,
			E_REGISTRATION_TYPE_NEW_USER = NewReg,
			E_REGISTRATION_TYPE_UPGRADE = UpgradeReg,
			Convert = ConvertReg,
			Existing = IAMSignIn,
			ExistingUser = IAMSignIn,
			LicenseCodeRegistration = E_REGISTRATION_TYPE_PRODUCT_ACTIVATION
		};
	}
	public class RegistrationIntroEventArgs : EventArgs
	{
		public RegFlowSelection.RegistrationType RegFlowEnum;
		public IntPtr hParentWindow;
		public IntPtr hChildWindow;
		public string UserName;
		public bool UserSignedUp;
	}
}
