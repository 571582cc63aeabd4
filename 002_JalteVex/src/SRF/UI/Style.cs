using System;
using UnityEngine;

namespace SRF.UI
{
	/// <summary>
	/// A single definition for a UI style, which has all of the colors needed for a button and an image
	/// </summary>
	[Serializable]
	public class Style
	{
		public Sprite Image;
		public Color ActiveColor = Color.white;
		public Color DisabledColor = Color.white;
		public Color HoverColor = Color.white;
		public Color NormalColor = Color.white;

		/// <summary>
		/// Returns a separate Style, so editing the copy leaves this one unchanged.
		/// </summary>
		public Style Copy()
		{
			var s = new Style();
			s.CopyFrom(this);
			return s;
		}	

		/// <summary>
		/// A field added to Style must be copied here too, or Copy leaves it at its default.
		/// </summary>
		public void CopyFrom(Style style)
		{
			Image = style.Image;
			NormalColor = style.NormalColor;
			HoverColor = style.HoverColor;
			ActiveColor = style.ActiveColor;
			DisabledColor = style.DisabledColor;
		}
	}
}
