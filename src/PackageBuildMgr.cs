using System.Net.NetworkInformation;
using System.Xml.Serialization;
using UnityEngine;
public class PackageBuildMgr : MonoBehaviour
{
    public const string sPatchFtpPath = "Release";
    public static BiLocalizationLanguage sLocalizationLanguage = 0;

    public int currentversion;

    public static GameObject go;

    void Awake()
    {
        go = this.gameObject;
		#if UNITY_IPHONE || PLATFORM_ANDROID
		string currentLanguage = SystemPlugin.GetCountyCode();
		#endif
		if ( !PlayerPrefs.HasKey("Language") )
		{
			#if UNITY_IPHONE || PLATFORM_ANDROID
			switch( currentLanguage )
			{
				case "de":
				case "DE":
				case "de_DE":
					PlayerPrefs.SetInt("Language", (int)BiLocalizationLanguage.German );
					break;
	
				default :
					PlayerPrefs.SetInt("Language", (int)BiLocalizationLanguage.English );
					break;
			}
			#else
				PlayerPrefs.SetInt("Language", (int)BiLocalizationLanguage.English );
			#endif			
			PlayerPrefs.Save( );
		}
		
		sLocalizationLanguage = (BiLocalizationLanguage)PlayerPrefs.GetInt("Language", 0 );	
		
		GameObject localization = new GameObject("_BiLoalization");
        localization.AddComponent<BiLocalization>();
        BiLocalization.FirstLoad();
    }
}
