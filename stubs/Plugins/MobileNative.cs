// Stand-in for the mobile native plug-ins (device calls): singletons, immersive mode, local
// notifications, iOS settings, the advertising id, native popups and the preloader. There is no
// device here: each call logs itself, and the popup showing (MNPopup.Current) is answered by the
// start or a test with Answer(result).
using System;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    /// <summary>Finds the scene's one T, or creates it.</summary>
    public static T Instance
    {
        get
        {
            if (!instance) instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
            return instance;
        }
    }
}

public class AN_PlusShareResult
{
    public readonly bool IsSucceeded;
    public AN_PlusShareResult(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

public class GP_AdvertisingIdLoadResult
{
    public readonly bool IsSucceeded;
    public string id;
    public bool isLimitAdTrackingEnabled;
    public GP_AdvertisingIdLoadResult(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

public static class AN_GooglePlayUtilsProxy
{
    // This machine's advertising id, made once a run.
    static readonly string advertisingId = Guid.NewGuid().ToString();

    /// <summary>Answers as the device does: "id|flag" sent to the GooglePlayUtils object.</summary>
    public static void GetAdvertisingId()
    {
        SA_Singleton<GooglePlayUtils>.Instance.SendMessage("OnAdvertisingIdLoaded", advertisingId + "|false");
    }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
    public void EnableImmersiveMode() { Debug.Log("Immersive mode enabled"); }
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    public void CancelAllLocalNotifications() { Debug.Log("Local notifications cancelled"); }
}

public class IOSNativeSettings : ScriptableObject
{
    public static readonly IOSNativeSettings Instance = new IOSNativeSettings();
    public string AppleId = "";
}

public enum MNDialogResult { YES, NO, RATED, REMIND, DECLINED }

public abstract class MNPopup
{
    /// <summary>The popup showing now, if any.</summary>
    public static MNPopup Current;

    protected void Show(string text)
    {
        Current = this;
        Debug.Log("Popup: " + text);
    }

    /// <summary>Presses a button of the popup.</summary>
    public void Answer(MNDialogResult result)
    {
        if (Current == this) Current = null;
        Complete(result);
    }

    protected abstract void Complete(MNDialogResult result);
}

public class MobileNativeMessage : MNPopup
{
    public event Action OnComplete;
    public MobileNativeMessage(string title, string message, string ok) { Show(title + " / " + message + " [" + ok + "]"); }
    protected override void Complete(MNDialogResult result) { if (OnComplete != null) OnComplete(); }
}

public class MobileNativeDialog : MNPopup
{
    public Action<MNDialogResult> OnComplete;
    public MobileNativeDialog(string title, string message, string yes, string no) { Show(title + " / " + message + " [" + yes + "] [" + no + "]"); }
    protected override void Complete(MNDialogResult result) { if (OnComplete != null) OnComplete(result); }
}

public class MobileNativeRateUs : MNPopup
{
    public Action<MNDialogResult> OnComplete;
    readonly string text;
    string url, appleId;

    public MobileNativeRateUs(string title, string message, string yes, string later, string no)
    {
        text = title + " / " + message + " [" + yes + "] [" + later + "] [" + no + "]";
    }

    public void SetAndroidAppUrl(string url) { this.url = url; }
    public void SetAppleId(string appleId) { this.appleId = appleId; }
    public void Start() { Show(text + " " + url + " " + appleId); }
    protected override void Complete(MNDialogResult result) { if (OnComplete != null) OnComplete(result); }
}

public static class MNP
{
    public static void ShowPreloader(string title, string message) { Debug.Log("Preloader shown: " + title + " / " + message); }
    public static void HidePreloader() { Debug.Log("Preloader hidden"); }
}
