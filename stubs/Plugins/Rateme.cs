// Stand-in for the rate-me plug-in (WelbeVel): its singleton (found or created, as SA_Singleton) and
// the prompt, which only logs itself.
using UnityEngine;

namespace WelbeVel.Common
{
    public class Singleton<T> : SA_Singleton<T> where T : MonoBehaviour { }
}

namespace WelbeVel.Rateme
{
    public class RatemeHandler : WelbeVel.Common.Singleton<RatemeHandler>
    {
        public void SecureShowNow()
        {
            Debug.Log("Rate me prompt shown");
        }
    }
}
