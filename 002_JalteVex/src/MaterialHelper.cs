/*
 * Static utilities for the materials and UVs of a transform's hierarchy. GetAllRenderers is the
 * shared collector: ChangeMaterials, MakeMaterialBackups and GetAllMaterials all work on the
 * renderers it returns. A MaterialBackup made before ChangeMaterials can be passed to
 * RestoreMaterials to put the old materials back. The three mapUV methods compute one UV per
 * vertex of every child mesh, rescale the set to 0..1 with NormalizeUVMap, and write it to uv2 or
 * uv.
 */
using UnityEngine;
using BRAROZA;
using System.Collections.Generic;

public static class MaterialHelper 
{
	/// <summary>
	/// getShaderTextureABAB is a flat list of pairs, shader name then texture property, e.g.
	/// {shaderA, propA, shaderB, propB}. An odd length or an empty setTextureProperty returns null
	/// before anything changes. Each material is replaced by material (or a copy of it), taking the
	/// texture from the first pair that names its shader into setTextureProperty. With no matching
	/// pair, the slot gets the material unchanged.
	/// </summary>
	public static Material[] ChangeMaterials(Transform target, Material material, string [] getShaderTextureABAB, string setTextureProperty, bool makeMaterialCopy= true, string [] excludeShaderNames = null)
	{
		if(getShaderTextureABAB == null || getShaderTextureABAB.Length % 2 != 0)
		{
			Log.DoWarning(DebugPriority.HIGH, "getShaderTextureABAB is NULL or getShaderTextureABAB.Length isn't an even number",null);
			return null; 
		}
		
		if(setTextureProperty == null || setTextureProperty == string.Empty)
		{
			Log.DoWarning(DebugPriority.HIGH, "setTextureProperty not set!",null);
			return null; 
		}
		
		List<Material> resultMaterials= new List<Material>();
		
		Renderer [] renderers= GetAllRenderers(target);
		
		foreach(Renderer render in renderers)
		{
			Material [] shaderMaterials= new Material[render.materials.Length];
			
			int i= render.materials.Length;
			while(--i>-1)
			{
				Material originalMaterial= render.materials[i];
				
				// BinarySearch needs excludeShaderNames to be sorted. Materials whose shader is
				// listed keep their original material.
				if( excludeShaderNames!=null &&  System.Array.BinarySearch(excludeShaderNames,originalMaterial.shader.name)>-1)
				{
					shaderMaterials[i]= originalMaterial;
					continue;
				}
				
				// Without a copy every slot shares the one material, so each SetTexture overrides
				// the one before it.
				Material copyMaterial= (makeMaterialCopy) ?  Object.Instantiate(material) as Material : material;
				
				Texture texture = null;
				
				for(int j=0;j<getShaderTextureABAB.Length ;j+=2)
				{
					if(originalMaterial.shader.name == getShaderTextureABAB[j])
					{
						texture= originalMaterial.GetTexture( getShaderTextureABAB[j+1] );
						break;
					}
				}
				
				if(texture!=null)
				{
					copyMaterial.SetTexture(setTextureProperty, texture);
				}
				
				shaderMaterials[i]= copyMaterial;
			}
			
			
			// The array is assigned back whole because changing elements of the array read from
			// render.materials does not change the renderer.
			render.materials= shaderMaterials;
			
			resultMaterials.AddRange(shaderMaterials);
		}
		
		// The result holds every slot of every renderer in renderer order, excluded originals
		// included.
		return resultMaterials.ToArray();
	}
	
	/// <summary>
	/// Covers MeshRenderers only, since the optional renderer kinds are left off. Each renderer is
	/// stored with the materials array read at this moment.
	/// </summary>
	public static Dictionary<Renderer,Material[]> MakeMaterialBackups(Transform target)
	{
		Renderer [] renderers= GetAllRenderers(target);
		
		Dictionary<Renderer,Material[]> dictionary= new Dictionary<Renderer, Material[]>(renderers.Length);
		
		foreach(Renderer render in renderers)
		{
			dictionary.Add(render, render.materials);
		}
		
		return dictionary;
	}
	
	public static void RestoreMaterials(MaterialBackup backup)
	{
		foreach(KeyValuePair<Renderer,Material[]> pair in backup.materialLinkage)
		{
			// Renderers destroyed since the backup compare equal to null and are skipped.
			if(pair.Key!=null)
			{
				pair.Key.materials= pair.Value;
			}
		}
	}

	/// <summary>
	/// MeshRenderers are always collected; the other kinds are collected only when flagged. A
	/// renderer is dropped when its transform is, or lies under, any exception transform.
	/// </summary>
	public static Renderer [] GetAllRenderers(Transform from, List<Transform> exeptions=null, bool addParticleSystems= false, bool addTrailRenderers= false, bool addLineRenderers= false)
	{
		List<Renderer>  result= new List<Renderer>();

		MeshRenderer [] meshRenderers= from.GetComponentsInChildren<MeshRenderer>();

		result.AddRange(meshRenderers);
		
		if(addParticleSystems)
		{
			result.AddRange(from.GetComponentsInChildren<ParticleSystemRenderer>() );
			result.AddRange(from.GetComponentsInChildren<ParticleRenderer>() );
		}
		
		if(addTrailRenderers)
		{
			result.AddRange(from.GetComponentsInChildren<TrailRenderer>() );
		}

		if(addLineRenderers)
		{
			result.AddRange(from.GetComponentsInChildren<LineRenderer>() );
		}

		if(exeptions!=null)
		{
			result.RemoveAll(r => exeptions.Exists(t => r.transform.IsChildOf(t)));
		}

		return result.ToArray();
	}
	
	public static Material [] GetAllMaterials(GameObject from, List<Transform> exeptions=null,bool addParticleSystems= false, bool addTrailRenderers= false, bool addLineRenderers= false)
	{
	
		Renderer [] renderers= GetAllRenderers(from.transform ,exeptions ,addParticleSystems ,addTrailRenderers ,addLineRenderers);
		
		List<Material> resultMats= new List<Material>();
		
		foreach(Renderer render in renderers)
		{
			resultMats.AddRange(render.materials);
		}
		
		return resultMats.ToArray();
	}
	
	public static void SetGameObjectColor (GameObject gameObject, Color color, string shaderName=null)
	{
		if(gameObject==null)
		{
			return;
		}
		
		Shader shader= null;
		
		// If Shader.Find cannot resolve the name, every material keeps its shader; the color is
		// set either way.
		if(shaderName!=null && shaderName!=string.Empty)
		{
			shader= Shader.Find(shaderName);
		}
		
		Material [] materials= GetAllMaterials(gameObject);
		
		foreach(Material mat in materials)
		{
			if(shader!=null)
			{
				mat.shader= shader;
			}
			
			mat.color= color;
		}
	}

	/// <summary>
	/// Wraps UVs around the axis through origin along up. U is the angle between a vertex's offset
	/// from the axis and a reference direction, north, perpendicular to up; V is the distance along
	/// the axis; both are unsigned. A vertex at 90 degrees from north and 2 units along the axis
	/// gets (0.5, 2) before normalizing.
	/// </summary>
	public static void mapUV_Cylindrical(GameObject target, Vector3 origin, Vector3 up, bool assignToUV2= true ) 
	{
		up.Normalize();
		
		Vector3 north= Vector3.right;
		
		//this works for all directions expect the exact up vectors
		if(up!=Vector3.up)
		{
			// The cross product with Vector3.up is zero when up equals it, so north falls back to
			// Vector3.right in that case.
			north= Vector3.Cross(up,Vector3.up);
		}
		
		MeshFilter [] filters= target.GetComponentsInChildren<MeshFilter>();		
		
		foreach(MeshFilter filter in filters)
		{
			//caching matters for performance!
			Mesh mesh= null;
			
			// In play mode filter.mesh gives the filter its own mesh instance; outside play mode
			// the shared mesh asset is edited directly.
			if(Application.isPlaying)
			{
				mesh= filter.mesh;
			}
			else
			{
				mesh= filter.sharedMesh;
			}
			

			Vector3 [] vertices = mesh.vertices;
			
			Vector2 [] uvs= new Vector2[vertices.Length];
			
			Transform objT= filter.transform;
			
			int i= uvs.Length;
			
			while(--i>-1)
			{
				// Vertices are taken to world space, so origin and up are world values.
				Vector3 vertex= objT.TransformPoint(vertices[i]);
				Vector3 dif= vertex - origin;
				
				Vector3 proj=  ProjectVector(dif,up);
				
				Vector3 projPoint=  origin + proj;
				
				Vector3 oppVect= vertex-projPoint;
				
				float height= proj.magnitude;
				float width=  Vector3.Angle(oppVect, north);
				
				// Vector3.Angle is at most 180 degrees, so U lies in 0..1 here.
				uvs[i]= new Vector2(width/180, height);
			}
			
			NormalizeUVMap(uvs);
			
			if(assignToUV2)
			{
				mesh.uv2= uvs;
			}
			else
			{
				mesh.uv= uvs;
			}
		}
	}

	/// <summary>
	/// Maps each vertex by its direction from the mesh's own origin in local space: U comes from
	/// the angle around Y and V from the angle down from +Y.
	/// </summary>
	public static void mapUV_Spherical(GameObject target, bool  assignToUV2= true)
	{
		MeshFilter [] filters= target.GetComponentsInChildren<MeshFilter>();

		foreach(MeshFilter filter in filters)
		{
			//caching matters for performance!
			Mesh mesh= null;
			
			if(Application.isPlaying)
			{
				mesh= filter.mesh;
			}
			else
			{
				mesh= filter.sharedMesh;
			}
			

			Vector3 [] vertices = mesh.vertices;
			
			Vector2 [] uvs= new Vector2[vertices.Length];
			
			int i= uvs.Length;
			
			while(--i>-1)
			{
				Vector3 dir= vertices[i].normalized;
	
				Vector2 uvResult= new Vector2(0,0);
				
				// Atan2 gives -pi..pi, so U = (angle + pi) / (2 pi) lies in 0..1. V simplifies to
				// acos(y) / pi, also 0..1. Direction (0,0,1) gives (0.5, 0.5).
				uvResult.x = (Mathf.Atan2(dir.x, dir.z) + Mathf.PI) / Mathf.PI/2f;
				uvResult.y = (Mathf.Acos(dir.y) + Mathf.PI) / Mathf.PI - 1;
				
				uvs[i]= new Vector2(uvResult.x,uvResult.y);
	
			}
			
			NormalizeUVMap(uvs);
			
			if(assignToUV2)
			{
				mesh.uv2= uvs;
			}
			else
			{
				mesh.uv= uvs;
			}
		}
	}

	
	/// <summary>
	/// Projects vertices onto a plane facing forward through origin. U is the distance along a
	/// right axis turned by rotationZ degrees, V is the distance along the up axis, and both are
	/// unsigned. rotationZ 0 gives (1,0,0), which the look rotation turns into the right axis of
	/// the forward-facing frame.
	/// </summary>
	public static void mapUV_Planar(GameObject target, Vector3 origin, Vector3 forward, float rotationZ, bool assignToUV2= true)
	{
		Quaternion rotation=  Quaternion.LookRotation(forward, Vector3.up);
		
		Vector3 rotatedRight= new Vector3( Mathf.Cos(rotationZ * Mathf.Deg2Rad), 0, Mathf.Sin(rotationZ * Mathf.Deg2Rad) );

		rotatedRight= rotation * rotatedRight;
		
		Vector3 up= Vector3.Cross(forward, rotatedRight) ;
	
		forward.Normalize();
		up.Normalize();
		rotatedRight.Normalize();
		
		// Draws the three axes in the Scene view for 20 seconds: forward in red, up in green,
		// right in white.
		Debug.DrawRay(origin, forward, Color.red, 20);
		Debug.DrawRay(origin, up, Color.green, 20);
		Debug.DrawRay(origin, rotatedRight, Color.white, 20);
	
		MeshFilter [] filters= target.GetComponentsInChildren<MeshFilter>();
	
		foreach(MeshFilter filter in filters)
		{
			//caching matters for performance!
			Mesh mesh= null;
			
			if(Application.isPlaying)
			{
				mesh= filter.mesh;
			}
			else
			{
				mesh= filter.sharedMesh;
			}
			

			Vector3 [] vertices = mesh.vertices;
			
			Vector2 [] uvs= new Vector2[vertices.Length];
			
			Transform objT= filter.transform;
			
			int i= uvs.Length;
			
			while(--i>-1)
			{
				Vector3 vertex= objT.TransformPoint(vertices[i]);
				Vector3 dif= vertex - origin;
				
				Vector3 projedHorizontal=  ProjectVector(dif,rotatedRight);
				
				Vector3 projPoint=  origin + projedHorizontal;
				
				// dif2 is the offset with its part along the right axis removed, so V measures
				// only what remains along up.
				Vector3 dif2= vertex-projPoint;
				
				float mappedWidth= ProjectVector(dif,rotatedRight).magnitude;
				float mappedHeight= ProjectVector(dif2,up).magnitude;
				
	
				uvs[i]= new Vector2(mappedWidth, mappedHeight);
			}
			
			NormalizeUVMap(uvs);
			
			if(assignToUV2)
			{
				mesh.uv2= uvs;
			}
			else
			{
				mesh.uv= uvs;
			}
		}
	}

	/// <summary>
	/// Works in two passes: it finds the range on each axis, then shifts and scales into 0..1, so U
	/// values 2, 4 and 6 become 0, 0.5 and 1. It changes the caller's array in place.
	/// </summary>
	static void NormalizeUVMap(Vector2 [] uvs)
	{
		float minWidth= float.MaxValue;
		float minHeight= float.MaxValue;
		
		float maxWidth= float.MinValue;
		float maxHeight= float.MinValue;
		
		int i= uvs.Length;
		
		Vector2 uv;
		
		//determin the min/max uvs
		while(--i>-1)
		{
			uv= uvs[i];
			
			minWidth= Mathf.Min(minWidth,uv.x);
			minHeight= Mathf.Min(minHeight,uv.y);
			
			maxWidth= Mathf.Max(maxWidth,uv.x);
			maxHeight= Mathf.Max(maxHeight,uv.y);
		}
		
		float widthDif= maxWidth-minWidth;
		float heightDif= maxHeight - minHeight;
		
		//mapping the uvs to go from 0 to 1
		i= uvs.Length;
		while(--i>-1)
		{
			Vector2 oldUV= uvs[i];
			uvs[i]= new Vector2((oldUV.x-minWidth)/ widthDif ,(oldUV.y-minHeight)/ heightDif );
		}
	}

	/// <summary>
	/// Standard vector projection: the length times the cosine of the angle gives the signed length
	/// along the unit direction, so (3,4,0) onto (0,2,0) gives (0,4,0). direction is a struct copy,
	/// so normalizing it leaves the caller's vector unchanged.
	/// </summary>
	public static Vector3 ProjectVector(Vector3 projection, Vector3 direction) 
	{
		direction.Normalize();
		
		return direction * ( projection.magnitude * Mathf.Cos(Vector3.Angle (projection, direction)* Mathf.Deg2Rad ) );
	}

}
