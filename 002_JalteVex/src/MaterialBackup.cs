/*
 * Pairs a transform with each renderer's materials, either snapshotted through
 * MaterialHelper.MakeMaterialBackups or supplied by the caller, so that
 * MaterialHelper.RestoreMaterials can reassign them later.
 */
using UnityEngine;
using System.Collections.Generic;


public class MaterialBackup 
{
	public Transform target;
	public Dictionary<Renderer,Material[]> materialLinkage;
	
	public MaterialBackup(Transform target)
	{
		this.target= target;
		
		this.materialLinkage= MaterialHelper.MakeMaterialBackups(target);
	}
	
	public MaterialBackup(Transform target,Dictionary<Renderer,Material[]> materialLinkage)
	{
		this.target= target;
		
		this.materialLinkage= materialLinkage;
	}
}
