// The named localization keys: Localize.KEY, LanguageIndex and eLanguage.

/// <summary>
/// Named localization keys. They are passed uncast to BiLocalization.Get(int), so they are int
/// constants. The numbers are this project's (nothing in the code fixes them): they sit in a range
/// no numbered key of the code uses (100001..201422), and a LocalizationData row with the number
/// gives the text; without one the label shows the number, as for any missing key.
/// </summary>
public static class Localize
{
	public static class KEY
	{
		public const int LOGINID = 900001;
		public const int WEMELOGINID = 900002;
		public const int OPTION_CHANGE_FACEBOOK = 900003;
		public const int OPTION_CHANGE_GOOGLE = 900004;
		public const int OPTION_DATA = 900005;
		public const int OPTION_CHECK_BGM = 900006;
		public const int OPTION_CHECK_SE = 900007;
		public const int OPTION_CHECK_SHADOW = 900008;
		public const int OPTION_CHECK_CIRCLE = 900009;
		public const int OPTION_CHECK_FADETEXT = 900010;
		public const int OPTION_SETTING_HUNGRYAPP = 900011;
		public const int OPTION_SETTING_HELP = 900012;
		public const int OPTION_SETTING_CAFE = 900013;
		public const int OPTION_SETTING_INFO = 900014;
		public const int PRM_0010409 = 900015;
		public const int OPTION_SETTING_ASKING = 900016;
		public const int OPTION_SETTING_POLICY = 900017;
		public const int OPTION_SETTING_SERVERCHANGE = 900018;
		public const int OPTION_SETTING_TIPS_OFF = 900019;
		public const int OPTION_SETTING_TIPS_ON = 900020;
		public const int OPTION_SETTING_RESIGN = 900021;
		public const int OPTION_SETTING_LANGUAGE = 900022;
		public const int OPTION_USERLOGOUT = 900023;
		public const int OPTION_USERUNREGISTER = 900024;
	}
}

/// <summary>
/// Named localization keys of the chat window (int constants, as Localize.KEY).
/// </summary>
public static class LanguageIndex
{
	public const int ChannelInfo = 900101;
	public const int ChattingSubmit = 900102;
	public const int ChatToggle = 900103;
	public const int OverChatting = 900104;
	public const int SameChatting = 900105;
}

/// <summary>
/// Named localization keys cast with (int) by the network code; the value is the number in the name.
/// </summary>
public enum eLanguage
{
	LANG_1227_PLEASE_WAIT = 1227,
	LANG_1238_RAID_TIMEOVER = 1238,
	LANG_1250_RECONNECT = 1250,
}
