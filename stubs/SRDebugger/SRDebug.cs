// Stand-in for the SRDebugger in-game debug panel and the SRF base pieces the repo's SRF/UI files build on:
// SRDebug.Instance (ShowDebugPanel, HideDebugPanel, IsDebugPanelVisible), the SROptionsPropertyChanged delegate that
// SROptions' PropertyChanged event uses, and SRMonoBehaviour (cached GameObject/Transform). No panel is drawn: showing
// and hiding only switch IsDebugPanelVisible and log.
using UnityEngine;

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        bool IsDebugPanelVisible { get; }
        void ShowDebugPanel();
        void HideDebugPanel();
    }
}

public static class SRDebug
{
    private class DebugService : SRDebugger.Services.IDebugService
    {
        public bool IsDebugPanelVisible { get; private set; }

        public void ShowDebugPanel()
        {
            IsDebugPanelVisible = true;
            Debug.Log("[SRDebugger stand-in] debug panel shown (nothing drawn)");
        }

        public void HideDebugPanel()
        {
            IsDebugPanelVisible = false;
            Debug.Log("[SRDebugger stand-in] debug panel hidden");
        }
    }

    private static readonly DebugService service = new DebugService();

    public static SRDebugger.Services.IDebugService Instance { get { return service; } }
}

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public abstract class SRMonoBehaviour : MonoBehaviour
{
    private GameObject cachedGameObject;
    private Transform cachedTransform;

    public GameObject CachedGameObject
    {
        get
        {
            if (cachedGameObject == null) cachedGameObject = gameObject;
            return cachedGameObject;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null) cachedTransform = transform;
            return cachedTransform;
        }
    }
}
