/*
 * Bridges Unity to an Android in-app payment plugin that is reached through the current activity.
 * AndroidBridge is a persistent singleton that takes the activity in Start, forwards payment and
 * purchase-history requests to it, and gets results back as string callbacks. A successful
 * purchase takes two callbacks in order: PurchaseCompleteReceipt parses the receipt and stores an
 * order id and two JSON payloads in fields, then PurchaseComplete passes those stored values to
 * InApp.BuyComplete. PurchaseFail cancels instead. NIAPResult holds one plugin result whose fields
 * cannot change after construction.
 */
using UnityEngine;
using System;

public class NIAPResult
{
    private string requestType;
    private string resultType;
    private string result;
    private string extraValue;

    /**
     * 
     * @param requestType
     *            요청한 Action Emun Const String에 준하는 String
     * @param resultType
     *            0(성공), 1(실패), 2(취소)
     * @param result
     *            결과값
     * @param extraValue
     *            추가정보가 담긴 String
     */
    public NIAPResult(string requestType, string resultType, string result, string extraValue)
    {
        this.requestType = requestType;
        this.resultType = resultType;
        this.result = result;
        this.extraValue = extraValue;
    }

    public string getResult()
    {
        return result;
    }

    public string getExtraValue()
    {
        return extraValue;
    }

    public string getRequestType()
    {
        return requestType;
    }

    public string getResultType()
    {
        return resultType;
    }

    /// <summary>
    /// Writes one key:value pair per line, in the order requestType, resultType, result,
    /// extraValue.
    /// </summary>
    public override string ToString()
    {
        return "requestType:" + getRequestType() + "\n" +
                "resultType:" + getResultType() + "\n" +
                "result:" + getResult() + "\n" +
                "extraValue:" + getExtraValue();
    }
}
/// <summary>
/// SKTInApp ( Android T-Store API)
/// </summary>
public class AndroidBridge : MonoBehaviour
{
    private AndroidJavaObject AndroidPlugin; // 안드로이드 플러그인

    #region Instance
    private static AndroidBridge instance;
    /// <summary>
    /// Returns the stored instance, else one found in the scene, else a new GameObject carrying
    /// this component.
    /// </summary>
    public static AndroidBridge Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AndroidBridge)) as AndroidBridge;
            }

            if (instance == null)
            {
                GameObject obj = new GameObject("AndroidBridge");
                instance = obj.AddComponent(typeof(AndroidBridge)) as AndroidBridge;
            }

            return instance;
        }
    }
    void Start()
    {
        // Attaches the current thread to the Java VM before Initiate makes its JNI calls.
        AndroidJNI.AttachCurrentThread();
        Initiate();
    }
    #endregion
    void OnEnable()
    {
        // The first bridge to be enabled becomes the instance and survives scene loads; later ones
        // leave instance untouched.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    /// <summary>
    /// 안드로이드 플러그인을 dispose 합니다.
    /// </summary>
    void Destroy()
    {
        if (AndroidPlugin != null)
        {
            AndroidPlugin.Dispose();
        }
    }
    /// <summary>
    /// 매 프레임마다 호출됩니다.
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// 안드로이드 플러그인을 생성한 후 반환합니다.
    /// </summary>
    int Initiate()
    {
        // Stores UnityPlayer.currentActivity as the plugin and returns 0 when it is obtained, -1
        // when it is null.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (jc != null)
        {
            AndroidPlugin = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
            jc.Dispose();

            if (AndroidPlugin == null)
            {
                return -1;
            }

            return 0;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// These three fields carry one purchase from PurchaseCompleteReceipt to PurchaseComplete. They
    /// stay empty until a receipt arrives and keep the last receipt's values after that.
    /// </summary>
    string param1 = string.Empty;
    string param2 = string.Empty;
    string orderid = string.Empty;

    public void CommandComplete(string strParam)
    {

    }
    //
    // 결재 완료
    //
    public void PurchaseComplete(string strParam)
    {
        // Uses the values stored by the last PurchaseCompleteReceipt; strParam is not read.
        BiSingleton<InApp>.Instance.BuyComplete(orderid, param1, param2, default(PurchaseItem));
    }//public void PurchaseComplete()
    ///////////////////////////////////////////////////
    //
    // 결제 호출
    // ProductId : 상품 아이디
    // InApppId  : 인앱 아이디
    //
    public int CallPaymentRequest(string ProductId, string InApppId)
    {
        // Returns the plugin's result code, or 0 when no activity was obtained.
        if (AndroidPlugin != null)
        {
            int nResult = AndroidPlugin.Call<int>("PaymentRequest", new object[] { ProductId, InApppId });
            return nResult;
        }
        return 0;
    }
    /// <summary>
    /// 구매 가능 여부 확인.
    /// </summary>
    int CallCommandRequest(string ProductId, string InApppId)
    {
        if (AndroidPlugin != null)
        {
            // Requests purchase history with the two ids, a command name and a trailing 0; returns
            // 0 when there is no plugin.
            int nResult = AndroidPlugin.Call<int>("CommandRequest", new object[] { ProductId, InApppId, "request_purchase_history", 0 });
            return nResult;
        }
        return 0;

    }//public int CallCommandRequest()
    ///////////////////////////////////////////////////
    public void PurchaseCompleteReceipt(string strParam)
    {
        //결제결과
        string[] split = strParam.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Expects three comma-separated fields: transaction id, app id and signed data. Empty
        // fields are dropped before indexing, and fewer than three fields throws.
        string trxid = split[0];
        string appid = split[1];
        string signdata = split[2];

        System.DateTime nowTime = System.DateTime.Now;
        // The order id joins GameID, the time as yyMMddhhmmss (hh is the 12-hour clock), the
        // unpadded millisecond, and a random number from 10 to 98, because Range excludes its int
        // upper bound.
        orderid = GlobalInApp.GameID + nowTime.ToString("yyMMddhhmmss") + nowTime.Millisecond.ToString() + UnityEngine.Random.Range(10, 99).ToString();
        string nGateway = NetDataManager.Instance.GateWayIDX.ToString().ToString();
        // Price and cubic come from the entry chosen by GlobalInApp.m_eSelectInApp, so that
        // selection must still match this purchase.
        string money = GlobalInApp.m_Price[GlobalInApp.m_eSelectInApp].ToString();
        string cubic = GlobalInApp.m_cubic[GlobalInApp.m_eSelectInApp].ToString();

        SimpleJSON.JSONNode firstNode = SimpleJSON.JSON.Parse("{}");
        firstNode["orderid"] = orderid;
        firstNode["accountid"] = nGateway;
        firstNode["amount"] = money;
        firstNode["cubic"] = cubic;

        SimpleJSON.JSONNode secondNode = SimpleJSON.JSON.Parse("{}");
        secondNode["txid"] = trxid;
        secondNode["appid"] = appid;


        // %2b is the percent-encoding of '+', so a later URL decoding yields '+' rather than a
        // space.
        signdata = signdata.Replace("+", "%2b");
        secondNode["signdata"] = signdata;

        param1 = firstNode.ToString();
        param2 = secondNode.ToString();
    }//public void PurchaseCompleteReceipt(string strParam)
    ///////////////////////////////////////////////////
    //
    // 결재 실패
    //
    public void PurchaseFail(string strParam)
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>> PurchaseFail :" + strParam);
        // strParam is only logged; InApp.BuyCancle is called whatever it contains.
        BiSingleton<InApp>.Instance.BuyCancle();
    }//public void PurchaseFail(string strParam)
}
