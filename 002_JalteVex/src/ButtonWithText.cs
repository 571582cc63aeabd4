/*
 * Mirrors the Button's interactable state onto the alpha of every Graphic on this object and its
 * children, copying the alpha of the Button's normal or disabled color only on the frame the state
 * flips.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonWithText : MonoBehaviour {
	private Button button;
	private Graphic[] graphics;

	/// <summary>
	/// Set to true in Start, so a button that starts non-interactable is faded on the first Update.
	/// </summary>
	private bool isInteractable;

	private void Start()
	{
		graphics = GetComponentsInChildren<Graphic>();
		button = GetComponent<Button>();
		isInteractable = true;
	}

	private void Update()
	{
		if(button.interactable && !isInteractable)
		{
			isInteractable = true;
			foreach(Graphic g in graphics)
			{
				g.color = new Color(g.color.r, g.color.g, g.color.b, button.colors.normalColor.a);
			}
		}
		else if(!button.interactable && isInteractable)
		{
			isInteractable = false;
			foreach(Graphic g in graphics)
			{
				g.color = new Color(g.color.r, g.color.g, g.color.b, button.colors.disabledColor.a);
			}
		}
	}
}
