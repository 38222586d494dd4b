/*
 * Two int-backed enums of licensing message codes, one for errors and one for information. Neither
 * enum sets explicit values, so both are numbered 0 to 15 in declaration order. For example,
 * FT_ServerLost and FT_ConnectionLost are both 0, so a stored number needs its enum to be read.
 */
using REX.WoodenConstruction.Resources.Dialogs;

namespace FeatureTools
{
	public enum FT_MessageEvents_Errors: int
	{
		FT_ServerLost,
		FT_LicenseElementNotAvailable,
		FT_LicenseNotAvailable,
		FT_CouldNotBorrowLicense,
		FT_CouldNotReturnLicense,
		FT_OtherLicenseError,
		FT_BadHostID,
		FT_LicenseDoesNotMatchApplication,
		FT_ErrorInLicenseFile,
		FT_PlatformNotAllowedInLicense,
		FT_SoftwareAndLicenseVersionDoesNotMatch,
		FT_DongleError,
		FT_FeatureNotFoundInLicenseFiles,
		FT_LicenseFileReadError,
		FT_NetworkError,
		FT_LicenseMarked,
	}

	public enum FT_MessageEvents_Info:int
	{
		FT_ConnectionLost,
		FT_ReCheckoutFailed,
		FT_ReCheckoutSucceeded,
		FT_AlreadyBorrowed,
		FT_BadDate,
		FT_SystemDateChanged,
		FT_BorrowNotEnabledInLicense,
		FT_BorrowCanNotBeReturned,
		FT_BorrowPeriodTooLong,
		FT_NotEnoughLicensesLeft,
		FT_BorrowError,
		FT_TooEarlyDate_LicenseNotActiveYet,
		FT_TooLateDate_LicenseExpired,
		FT_TerminalServerNotAllowed,
		FT_VirtualMachinesNotAllowed,
		/// <summary>
		/// Is 15, the last value of this enum.
		/// </summary>
		FT_UnknowError
	}
}
