/*
 * Shows this object only while a TutorialView, EventPopupView or ObjectiveOverlayView is open. It
 * hides itself in Start, then listens to the UI's view-opened and view-closed events and switches
 * itself on or off when a matching view type opens or closes.
 */
using UnityEngine;

public class AdvisorEnabler : MonoBehaviour
{
	private void Start()
	{
		AMCore.Instance.UI.OnViewClosed += OnViewClosed;
		AMCore.Instance.UI.OnViewOpened += OnViewOpened;
		base.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		if (AMCore.Instance.UI != null)
		{
			AMCore.Instance.UI.OnViewClosed -= OnViewClosed;
			AMCore.Instance.UI.OnViewOpened -= OnViewOpened;
		}
	}

	private void OnViewOpened(BaseView obj)
	{
		// The exact type is compared, so subclasses of these views do not match.
		if (obj.GetType() == typeof(TutorialView) || obj.GetType() == typeof(EventPopupView) || obj.GetType() == typeof(ObjectiveOverlayView))
		{
			base.gameObject.SetActive(true);
		}
	}

	private void OnViewClosed(BaseView obj)
	{
		if (obj.GetType() == typeof(TutorialView) || obj.GetType() == typeof(EventPopupView) || obj.GetType() == typeof(ObjectiveOverlayView))
		{
			base.gameObject.SetActive(false);
		}
	}
}
