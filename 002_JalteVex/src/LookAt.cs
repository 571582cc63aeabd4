/*
 * Turns this object to face target on every OnRenderObject call, in edit mode as well, and does
 * nothing while target is unset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{
	public Transform target;


	void OnRenderObject()
	{
		if(target != null)
			transform.LookAt( target );
	}
}
