/*
 * Finds a named UI style by key and, when the key is absent and searchParent is true, walks up the
 * Parent chain; returns null if no sheet in the chain has the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRF.UI
{
	[Serializable]
	public class StyleSheet : ScriptableObject
	{
		[SerializeField]
		public StyleSheet Parent;

		[SerializeField]
		List<string> _keys = new List<string>();

		[SerializeField]
		List<Style> _styles = new List<Style>();

		public Style GetStyle(string key, bool searchParent = true)
		{
			// IndexOf returns the first matching key, so with duplicate keys the earlier style
			// wins, and _styles must stay index-aligned with _keys.
			var index = _keys.IndexOf(key);
			if (index < 0)
			{
				if (searchParent && Parent != null)
				{
					return Parent.GetStyle(key, true);
				}

				return null;
			}
			return _styles[index];
		}
	}
}
