// Plain stand-in for the Chartboost ads plugin: the two components Tracking.Init adds. No ads are
// shown; each one logs that it started.
using UnityEngine;

namespace ChartboostSDK
{
    public class Chartboost : MonoBehaviour
    {
        private void Start() { Debug.Log("[Chartboost] started (stand-in: no ads)"); }
    }
}

public class ChartboostManager : MonoBehaviour
{
    private void Start() { Debug.Log("[ChartboostManager] started (stand-in: no ads)"); }
}
