using UnityEngine;

namespace TALNETRO
{
    /// <summary>
    /// Opens another app's page in the store, reached through Singleton&lt;AppstoreHandler&gt;.
    /// </summary>
    public class AppstoreHandler : MonoBehaviour
    {
        public void openAppInStore(string appId)
        {
            OpenAppStore.Open(appId, appId);
        }
    }
}
