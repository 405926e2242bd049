/// <summary>
/// The game's language (PackageBuildMgr.sLocalizationLanguage, saved as its number in PlayerPrefs
/// "Language", 0 by default). English and German are other names of US and DE.
/// </summary>
public enum BiLocalizationLanguage
{
	KOR = 0,
	US = 1,
	FR = 2,
	DE = 3,

	English = US,
	German = DE,
}

/// <summary>
/// The language column names of LocalizationData (header ID|KOR|US|FR|DE).
/// </summary>
public enum ColumnsName
{
	KOR = 0,
	US,
	FR,
	DE,
}
