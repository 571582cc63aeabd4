/*
 * Base for popups: Close plays a whoosh and forwards this popup and the destroy flag to
 * OnCloseHandler, which the owner must assign beforehand. Background taps do nothing unless a
 * subclass overrides OnBackgroundTap.
 */
using UnityEngine;

public abstract class BasePopup : MonoBehaviour
{
	public delegate void PopupCloseHandler(BasePopup popup, bool destroyPopup);

	public PopupCloseHandler OnCloseHandler;

	public virtual void OnShown()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FastWhoosh");
	}

	public void Close(bool destroyPopup = true)
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FastWhoosh");
		OnCloseHandler(this, destroyPopup);
	}

	public virtual void OnBackgroundTap()
	{
	}
}
