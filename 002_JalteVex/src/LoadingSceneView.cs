/*
 * Fades the loading screen in and out through a canvas group, shows a random localized tip and an
 * optional header, and shows build info only in debug builds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used by LoadScene, contains functions for moving between scenes and updating the different views between loading (build number and tips are updated each time the game loads)
/// </summary>
[System.Serializable]
public class LoadingSceneTip
{
	public string dictionaryKey;
	public int dictionaryKeyAmount;
}

public class LoadingSceneView : MonoBehaviour
{
	public bool Visible;
	[SerializeField] private CanvasGroup canvasGroup;
	[SerializeField] private Text tipsLabel;
    [SerializeField] private Text headerLabel;
    [SerializeField] private Text buildInfoLabel;
    [SerializeField] private Image airplaneImage;
    [SerializeField] private LoadingSceneTip[] tips;
    [SerializeField] private CanvasGroup headerLabelCanvasGroup;
    

    [SerializeField] private float fadeDuration = 1f;

    void Start()
    {
        tipsLabel.color = new Color(1, 1, 1, 0);
        tipsLabel.DOFade(1, 0.6f).SetDelay(0.8f);
        headerLabelCanvasGroup.alpha = 0;
        SetRandomTip();
    }

    public void SetHeaderLabelWithKey(string dictionaryKey)
    {
        headerLabel.text = DictionaryDeserializer.GetText(dictionaryKey);
        // Alpha resets to 0 so each new header fades in from nothing.
        headerLabelCanvasGroup.alpha = 0;
        headerLabelCanvasGroup.DOFade(1, 0.2f);
    }

	public void Show()
	{
        buildInfoLabel.gameObject.SetActive(BuildParameters.DebugBuild);
        buildInfoLabel.text = "build v" + BuildParameters.BUNDLE_VERSION + " #" + BuildParameters.BUILD_NUMBER;
        
        canvasGroup.DOKill(false);
		// Visible changes only when the fade finishes; a later Show or Hide kills the pending
		// fade, so its callback does not fire.
		canvasGroup.DOFade(1, fadeDuration).OnComplete(()=> Visible = true);
	}
	
	public void Hide()
	{
        canvasGroup.DOKill(false);
		canvasGroup.DOFade(0, fadeDuration).OnComplete(()=> Visible = false);
    }

    private void SetRandomTip()
    {
        int index = Random.Range(0,tips.Length);
		// The tip key is dictionaryKey plus an index below dictionaryKeyAmount; with an amount of
		// 3, the suffix is 0, 1 or 2.
		string tipDictionaryKey = tips[index].dictionaryKey + Random.Range (0, tips[index].dictionaryKeyAmount);
		tipsLabel.text = DictionaryDeserializer.GetText(tipDictionaryKey);
    }
}
