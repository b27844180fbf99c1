// Stand-ins for the third-party assets that the scripts call: the car controller and its camera
// (RCC_Camera, RCC_CarControllerV3), the minimap (bl_MiniMapItem) and the ad services (AdmobScript,
// UnityAdsHelper, AdsController). No car physics, minimap or network: each ad writes one line.
using UnityEngine;

public class RCC_Camera : MonoBehaviour { }

public class RCC_CarControllerV3 : MonoBehaviour
{
    /// <summary>The example drives the car only while this is true.</summary>
    public bool canControl = true;
}

public class bl_MiniMapItem : MonoBehaviour
{
    /// <summary>Takes the item off the minimap.</summary>
    public void DestroyItem(bool inmediate) => enabled = false;
}

public class AdmobScript : MonoBehaviour
{
    public static AdmobScript instance;

    void Awake() => instance = this;

    public void ShowInterstital() => Debug.Log("Ad: AdMob interstitial would show");
}

public static class UnityAdsHelper
{
    public static void ShowAd() => Debug.Log("Ad: Unity ad would show");
}

public class AdsController : MonoBehaviour
{
    public static AdsController instance;

    void Awake() => instance = this;

    public void ShowBannerTL() => Debug.Log("Ad: banner would show at the top left");
}
