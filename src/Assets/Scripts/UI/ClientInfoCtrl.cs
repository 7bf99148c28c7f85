/*
 * Once at Start, fills three localized labels: BuildId with the client info manager's version,
 * UserId with the locally stored user id, and Version with Unity's Application.version.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{
    public class ClientInfoCtrl : MonoBehaviour
    {
        public LocalizedText BuildId;
        public LocalizedText UserId;
        public LocalizedText Version;

        // Use this for initialization
        void Start()
        {
            BuildId.SetText(ClientInfoManager.Instance.Version);
            UserId.SetText(LocalDataManager.Instance.GetUserId());
            Version.SetText(Application.version);
        }
    }
}
