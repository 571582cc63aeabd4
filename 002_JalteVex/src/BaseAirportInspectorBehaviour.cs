/*
 * Base for the inspector's mode behaviours: it finds the sibling AirportInspectorView lazily and
 * offers empty OnShow/OnHide hooks to override.
 */
using UnityEngine;

[RequireComponent(typeof(AirportInspectorView))]
public abstract class BaseAirportInspectorBehaviour : MonoBehaviour
{
	protected AirportInspectorView View
	{
		get
		{
			if (this.view == null)
			{
				this.view = base.GetComponent<AirportInspectorView>();
			}
			return this.view;
		}
	}

	public virtual void OnShow()
	{
	}

	public virtual void OnHide()
	{
	}

	private AirportInspectorView view;
}
