/*
 * Holds shared connection settings, fixed limits and the screen resolution as static members, and
 * builds a platform ID string from the store type in GlobalInApp.m_eStoreType.
 */
using UnityEngine;
using System;

public class BiDefine
{
    public static string IP = "203.0.113.74";
    public static ushort PORT = 12001;

    public const string AB_RIJNKEY = "RIJNDAEL_KEY_PLACEHOLDER";

    public const  string SERVER_VERSION = "2.0.4";

    public const int MAX_MARKET_REFRESH = 15;

    public const  int MAX_EQUIP_PET = 4;

    public const int MAX_HEART = 2000;

    public const int RESOLUTION_WIDTH = 1280;
    public const int RESOLUTION_HEIGHT = 720;

    /// <summary>
    /// The ID is "0", then the partner digit "4", then a two-digit store code, so Naver gives
    /// "0407". A store type outside the switch leaves the code empty, giving "04".
    /// </summary>
    public static string GetPlaformID()
    {
        string packageName = string.Empty;
        string Partner = "4";

        switch (GlobalInApp.m_eStoreType)
        {
            case E_STORE_TYPE.None:
                packageName = "04";
                break;
            case E_STORE_TYPE.Tstore:
                packageName = "01";
                break;

            case E_STORE_TYPE.Naver:
                packageName = "07";
                break;

            case E_STORE_TYPE.Kt:
                packageName = "02";
                break;
            case E_STORE_TYPE.Googleplay:
                packageName = "04";
                break;
            case E_STORE_TYPE.Ios:
                packageName = "00";
                break;
        }
        string PlatformID = "0" +Partner+packageName;
        return PlatformID;
    }
}
