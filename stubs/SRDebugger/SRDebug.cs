// Stand-in for the SRDebugger in-game debug panel and the SRF base pieces the repo's SRF/UI files build on:
// SRDebug.Instance (ShowDebugPanel, HideDebugPanel, IsDebugPanelVisible), the SROptionsPropertyChanged delegate that
// SROptions' PropertyChanged event uses, and SRMonoBehaviour (cached GameObject/Transform). No panel is drawn: showing
// and hiding only switch IsDebugPanelVisible and log. The panel's options are the game's SROptions.Current, as
// SRDebugger lists them; SRDebugger.StandIn.DebugPanel is how the start or a test taps them while the panel is shown.
using System;
using System.Linq;
using System.Reflection;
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

    // A host reset is a new process: the panel is closed.
    static SRDebug()
    {
        UnityEngine.StandIn.Host.Resetting += () => { if (service.IsDebugPanelVisible) service.HideDebugPanel(); };
    }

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

namespace SRDebugger.StandIn
{
    // Stand-in host API (no SRDebugger counterpart): a tap on an option of the shown panel. The options are the public
    // actions (methods without parameters) and properties of SROptions.Current.
    public static class DebugPanel
    {
        static object Options()
        {
            if (!SRDebug.Instance.IsDebugPanelVisible) throw new InvalidOperationException("The debug panel is not shown.");
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("SROptions")).First(t => t != null);
            return type.GetProperty("Current", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
        }

        /// <summary>A tap on the action's button.</summary>
        public static void Press(string action)
        {
            object options = Options();
            options.GetType().GetMethod(action, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(options, null);
        }

        /// <summary>A value entered in the property's field (a toggle, a number).</summary>
        public static void Set(string property, object value)
        {
            object options = Options();
            options.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance).SetValue(options, value, null);
        }
    }
}
