/*
 * Plays a timed splash screen. All child images start transparent, fade in together, stay on
 * screen, fade out, and then the MainMenu scene is loaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SplashSceneView : MonoBehaviour
{
	[SerializeField] private float startDelay;
	[SerializeField] private float fadeInSpeed;
	[SerializeField] private float displayTime;
	[SerializeField] private float fadeOutSpeed;
	[SerializeField] private float intervalTime;

    private UnityEngine.UI.Image[] images;
	// Use this for initialization
	private void Start()
	{
		images = GetComponentsInChildren<UnityEngine.UI.Image>();

		foreach(UnityEngine.UI.Image image in images)
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
		}

		StartCoroutine(PlaySplashSequence());
	}

	private IEnumerator PlaySplashSequence()
	{
		yield return new WaitForSeconds(startDelay);

		foreach(UnityEngine.UI.Image image in images)
		{
			image.DOFade(1.0f, fadeInSpeed);       
		}

		// The speed fields are durations in seconds. The fade-out is not waited for, so if
		// intervalTime is shorter than fadeOutSpeed (e.g. 0.5 against 1), MainMenu loads halfway
		// through the fade.
		yield return new WaitForSeconds(fadeInSpeed + displayTime);

		foreach(UnityEngine.UI.Image image in images)
		{
			image.DOFade(0.0f, fadeOutSpeed);      
		}      

		yield return new WaitForSeconds(intervalTime);

		SceneManager.LoadScene("MainMenu");
	}
}
