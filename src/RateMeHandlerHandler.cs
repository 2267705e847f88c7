/*
 * A single persistent instance asks RatemeHandler to show its rating prompt on the second start
 * and on every second ShowLevel call.
 */
using WelbeVel.Rateme;
using WelbeVel.Common;
using UnityEngine;

public class RateMeHandlerHandler : MonoBehaviour
{
    public static RateMeHandlerHandler instance;

    public bool gonnaShow;

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            // A second copy destroys its own GameObject, so the first instance stays the only one.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        ShowStart();
    }

     public void ShowStart()
    {
        // StartedRHH goes from 0 to 1 on the first start; at 1 the prompt is shown and the value
        // becomes 2, after which nothing happens.
        if (PlayerPrefs.GetInt("StartedRHH", 0) == 1)
        {
            Singleton<RatemeHandler>.Instance.SecureShowNow();
            PlayerPrefs.SetInt("StartedRHH", 2);
        }
        else if (PlayerPrefs.GetInt("StartedRHH", 0) == 0)
        {
            PlayerPrefs.SetInt("StartedRHH", 1);
        }
    }
    


    public void ShowLevel()
    {
        if (gonnaShow)
        {
            Singleton<RatemeHandler>.Instance.SecureShowNow();
        }

        // The flag flips after each call, so the prompt appears on the second, fourth and so on,
        // counting from false.
        gonnaShow = !gonnaShow;
    }
}
