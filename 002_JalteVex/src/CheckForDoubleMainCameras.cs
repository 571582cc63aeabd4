/*
 * Destroys this object in Awake when its child camera is not the main camera.
 */
using UnityEngine;

public class CheckForDoubleMainCameras : MonoBehaviour
{
    void Awake()
    {
        var cam = GetComponentInChildren<Camera>();
        if (cam != null && Camera.main != cam)
        {
            Destroy(gameObject);
        }
    }
}
