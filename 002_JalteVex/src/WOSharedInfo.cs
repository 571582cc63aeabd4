/*
 * Serializable base class whose two strings, FullName and SummarizedDescription, are inherited by
 * every shared-info subclass.
 */
using UnityEngine;
using System;

[Serializable]
public class WOSharedInfo
{
	public string FullName;
	public string SummarizedDescription;
}
