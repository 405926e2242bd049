/*
 * Sends purchase and digital-item requests to an Android store plugin and turns its purchase
 * callback into a call to InApp. Each request gets UnityPlayer.currentActivity, calls a static
 * Java method on it, and releases both JNI references through using blocks. OnResultPurchase
 * builds an order id and two JSON payloads from the callback and the selected GlobalInApp entry,
 * and OnError cancels the purchase.
 */
using UnityEngine;

/// <summary>
/// KTInApp ( Android KTStore API)
/// </summary>
public class KTInAppManager : MonoBehaviour
{
    private static KTInAppManager instance = new KTInAppManager ();
    /// <summary>
    /// Returns the stored instance, else one found in the scene, else a new GameObject carrying
    /// this component.
    /// </summary>
    public static KTInAppManager Instance
    {
        get 
        {
            if (instance == null) 
            {
                instance = FindObjectOfType (typeof(KTInAppManager)) as KTInAppManager;
            }
            if (instance == null) 
            {
                GameObject obj = new GameObject ("KTInAppManager");
                instance = obj.AddComponent (typeof(KTInAppManager)) as KTInAppManager;
            }
            return instance;
        }
    }
    void OnEnable()
    {
        // Keeps this component's object alive across scene loads.
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    public void buyPurchase(string app_id, string dig_id)
    {
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // CallStatic invokes a static method of the activity's Java class; the bool it
                // returns is ignored.
                jo.CallStatic<bool>("buyPurchase", new object[] { app_id, dig_id});
            }
        }
    }

    public void GetDIPurchaseListInfo(string app_id)
    {
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.CallStatic("GetDIPurchaseList", new object[] { app_id });
            }	        
        }
    }

    public void GetDIInformationDetail(string app_id, string dig_id)
    {
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.CallStatic("GetDIInformation", new object[] { app_id, dig_id });
            }	        
        }
    }

    public void RequestDIApproveUse(string app_id, string dig_id)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.CallStatic("RequestDIApproveUse", new object[] { app_id, dig_id });
            }
        }
    }

    public void OnResultPurchase(string msg)
    {
        //결제결과
        string[] split = msg.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
        // Needs at least three non-empty comma-separated fields, of which field 0 is the
        // transaction id.
        string tr_id = split[0];
        string ext_text = split[2];

        System.DateTime nowTime = System.DateTime.Now;
        // Same scheme as in AndroidBridge: GameID, yyMMddhhmmss, the unpadded millisecond and a
        // random 10 to 98.
        string strOrderid = GlobalInApp.GameID + nowTime.ToString("yyMMddhhmmss") + nowTime.Millisecond.ToString() + Random.Range(10, 99).ToString();
        string nGateway = NetDataManager.Instance.GateWayIDX.ToString();
        string money = GlobalInApp.m_Price[GlobalInApp.m_eSelectInApp].ToString();
        string cubic = GlobalInApp.m_cubic[GlobalInApp.m_eSelectInApp].ToString();

        SimpleJSON.JSONNode firstNode = SimpleJSON.JSON.Parse("{}");
        firstNode["orderid"] = strOrderid;
        firstNode["accountid"] = nGateway;
        firstNode["amount"] = money;
        firstNode["cubic"] = cubic;

        SimpleJSON.JSONNode secondNode = SimpleJSON.JSON.Parse("{}");
        secondNode["tr_id"] = tr_id;

        // Amount and cubic come from the entry chosen by GlobalInApp.m_eSelectInApp; the payloads
        // go straight to BuyComplete with a default PurchaseItem.
        BiSingleton<InApp>.Instance.BuyComplete(strOrderid, firstNode.ToString(), secondNode.ToString(), default(PurchaseItem));
    }

    public void OnResultAPI(string msg)
    {
        //API 결과
    }
    public void OnError(string msg)
    {
        //에러 ㅜㅜ
        BiSingleton<InApp>.Instance.BuyCancle();
    }
}
