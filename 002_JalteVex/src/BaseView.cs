using UnityEngine;

/// <summary>
/// Base for UI views; IsShowing tracks whether the view is registered as open with the UI manager.
/// </summary>
public abstract class BaseView : MonoBehaviour
{
	public bool IsShowing { get; private set; }

	/// <summary>
	/// Show this instance
	/// </summary>
	public virtual void Show() 
	{
		IsShowing = true;
		AMCore.Instance.UI.ShowView(this);
	}

	/// <summary>
	/// Hide this instance
	/// </summary>
	public virtual void Hide()
	{
		IsShowing = false;
		AMCore.Instance.UI.HideView(this);
	}
}
