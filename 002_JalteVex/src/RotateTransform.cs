/*
 * Spins the transform each frame around rotationAxis, scaled by rotationSpeed and Time.deltaTime
 * so the speed is per second.
 */
using UnityEngine;

public class RotateTransform : MonoBehaviour
{
    [SerializeField] private Vector3 rotationAxis = Vector3.zero;
    [SerializeField] private float rotationSpeed = 1f;

   
    void Update ()
    {
        if(gameObject.activeSelf)
            transform.Rotate(rotationAxis * rotationSpeed * Time.deltaTime);

    }
}
