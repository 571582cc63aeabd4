/*
 * Shows this object only while the game layer equals showInLayer, activating or deactivating it at
 * both the start and the end of each layer change. The handlers still run while the object is
 * inactive, because the event subscription does not depend on active state. The state before the
 * first layer change is left untouched.
 */
using UnityEngine;

public class HideOnGameLayerChanged : MonoBehaviour {

    public GameLayerType showInLayer = GameLayerType.world;
    
	void Start () {
        if (AMCore.Instance.gameLayerManager != null) {
            AMCore.Instance.gameLayerManager.OnChangeLayerStart += OnChangeLayerStart;
            AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnChangeLayerComplete;
        }
	}

    void OnDestroy() {
        if (AMCore.Instance.gameLayerManager != null) {
            AMCore.Instance.gameLayerManager.OnChangeLayerStart -= OnChangeLayerStart;
            AMCore.Instance.gameLayerManager.OnChangeLayerComplete -= OnChangeLayerComplete;
        }
    }

    void OnChangeLayerStart(GameLayerType gameLayer) {
        gameObject.SetActive(gameLayer == showInLayer);
    }

    void OnChangeLayerComplete(GameLayerType gameLayer) {
        gameObject.SetActive(gameLayer == showInLayer);
    }
}
