// Plain stand-in for the MobileAppTracking (MAT) plugin's MATManager component, with the members
// Tracking.cs calls. Nothing is sent; each event is logged.
using UnityEngine;

public class MATManager : MonoBehaviour
{
    public static MATManager instance;

    private void Awake() { instance = this; DontDestroyOnLoad(gameObject); }

    private void OnDestroy() { if (instance == this) instance = null; }

    public void Registration(int accountType, string accountId)
    {
        Debug.Log("[MAT] Registration type=" + accountType + " id=" + accountId);
    }

    public void TutorialComplete(int accountType, string accountId)
    {
        Debug.Log("[MAT] TutorialComplete type=" + accountType + " id=" + accountId);
    }

    public void Purchase(int accountType, string accountId, object productId, object price, object currencyCode,
        object orderId, object purchaseData, object signature)
    {
        Debug.Log("[MAT] Purchase type=" + accountType + " id=" + accountId + " product=" + productId + " price=" + price + " " + currencyCode + " order=" + orderId);
    }
}
