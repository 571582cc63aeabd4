using System;
using UnityEngine;
using UnityEngine.UI;

namespace SRF.UI
{
	/// <summary>
	/// Modified version of unity text that fires an event after a mesh is regenerated and ready to read
	/// </summary>
	[AddComponentMenu("SRF/UI/SRText")]
	public class SRText : Text
	{

		public event Action<SRText> LayoutDirty;

		/// <summary>
		/// Raised after the base call, so handlers see the layout already marked dirty.
		/// </summary>
		public override void SetLayoutDirty()
		{
			base.SetLayoutDirty();

			//fire off the rebuilt event
			if (LayoutDirty != null)
			{
				LayoutDirty(this);
			}
		}
	}
}
