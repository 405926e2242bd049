// The other spellings of the account type (one definition: LoginUI.E_LoginType). Written for the
// .NET build: no file of the game defined them.

// AccountSystem.AccountType (AndroidGooglePlus, AndroidNaver) and GlobalEnums.eLoginType (Tracking) are
// written with the Weldato SDK stand-in (stubs/Plugins/Sdk/Weldato.cs), with the same numbers.

/// <summary>AchieveUI's spelling.</summary>
public enum NetDefaultKeyValue
{
	GOOGLEACCOUNT = (int)LoginUI.E_LoginType.Google,
}

/// <summary>TestAndroidLib's spelling.</summary>
public enum EPLAY_ACCOUNT
{
	EPlay_Account_GUEST_ANDROID = (int)LoginUI.E_LoginType.Guest,
}

/// <summary>ChattingUI compares these uncast with the int AccountType: Facebook and Google user ids.</summary>
public static class LOGIN_MODE
{
	public const int k_FUID = (int)LoginUI.E_LoginType.Facebook;
	public const int k_GGID = (int)LoginUI.E_LoginType.Google;
}

/// <summary>OptionUI compares these uncast with the int AccountType.</summary>
public static class Constants
{
	public const int FACEBOOK = (int)LoginUI.E_LoginType.Facebook;
	public const int GOOGLE = (int)LoginUI.E_LoginType.Google;
	public const int GUEST = (int)LoginUI.E_LoginType.Guest;
}
