/*
 * Each frame, in edit mode as well, sets the far clip plane of the first camera on this object or
 * its children to the distance to Target plus Ofset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoCameraClippingDist : MonoBehaviour
{
    public Transform Target;

    public float Ofset;

    Camera cam;

    Transform camTransform;

    // Use this for initialization
    void Start()
    {
        // The camera is looked up once, so one added later is not used.
        cam = gameObject.GetComponentInChildren<Camera>();
        if (cam != null)
        {
            camTransform = cam.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Target != null && cam != null)
        {
            cam.farClipPlane = (Target.position - camTransform.position).magnitude + Ofset;
        }
    }
}
