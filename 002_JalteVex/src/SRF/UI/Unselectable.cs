using UnityEngine;
using UnityEngine.EventSystems;

namespace SRF.UI
{
	/// <summary>
	/// Component for buttons and UI elements that shouldn't be selectable
	/// </summary>
	[AddComponentMenu("SRF/UI/Unselectable")]
	public sealed class Unselectable : SRMonoBehaviour, ISelectHandler
	{
		private bool _suspectedSelected;

		public void OnSelect(BaseEventData eventData)
		{
			// Only flags the selection here; Update clears it on a later frame.
			_suspectedSelected = true;
		}

		void Update()
		{
			if (!_suspectedSelected)
				return;

			// Clears only while this object is still selected, so a newer selection elsewhere
			// stays.
			if (EventSystem.current.currentSelectedGameObject == CachedGameObject)
			{
				EventSystem.current.SetSelectedGameObject(null);
			}
			_suspectedSelected = false;
		}
	}
}
