/*
 * Drops a lock marker onto the globe at worldPosition and later lifts it off again. FromObject
 * instantiates the lock prefab under a parent and returns its AirportFXLock. The caller must set
 * worldPosition and delay before Start runs, because Start aligns the marker to the surface and
 * starts the drop-in from those values. UnlockAirport plays the rise-out, which ends by destroying
 * the object.
 */
using UnityEngine;
using System.Collections;

public class AirportFXLock : MonoBehaviour {
    public Vector3 worldPosition;
    public float delay;

    private Transform myTransform;

    public static AirportFXLock FromObject(Transform parent) {
        GameObject instance = (GameObject)Instantiate(AMCore.Instance.libraries.worldEvents.AirportLock, Vector3.zero, Quaternion.identity);
        instance.transform.parent = parent;

        AirportFXLock lockFx = instance.GetComponentInChildren<AirportFXLock>();
        if (lockFx == null) {
            lockFx = instance.AddComponent<AirportFXLock>();
        }
        return lockFx;
    }

    void Awake() {
        myTransform = transform;
    }

    void Start() {
        // Make sure AirportFx is aligned to surface normal
        myTransform.rotation = Quaternion.LookRotation(Vector3.Cross(worldPosition, Vector3.up), worldPosition.normalized);
        StartCoroutine(AnimateDropIn());
    }

    public void UnlockAirport() {
        StartCoroutine(AnimateDropOut());
    }

    IEnumerator AnimateDropIn() {
        if (delay > 0) {
            if (GetComponent<Renderer>() != null) {
                GetComponent<Renderer>().enabled = false;
            }
            yield return new WaitForSeconds(delay);
            if (GetComponent<Renderer>() != null) {
                GetComponent<Renderer>().enabled = true;
            }
        }
        Vector3 startPos = worldPosition + worldPosition.normalized * 10f;
        myTransform.position = startPos;
        
        float lerpT = 0f;
        while (lerpT < 1f) {
            // Dividing by 1.5 makes the drop last 1.5 seconds; scale reaches 1 when lerpT hits
            // 0.5, about 0.75 seconds in.
            lerpT += Time.deltaTime / 1.5f;
            myTransform.position = Vector3.Lerp(startPos, worldPosition, MathHelper.LerpBounce(lerpT));

            float scale = Mathf.Clamp01(lerpT * 2f);
            myTransform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame();
        }
        // lerpT can pass 1 on the last frame, so the position is snapped onto the surface.
        myTransform.position = worldPosition;
    }

    IEnumerator AnimateDropOut() {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        Vector3 endPos = worldPosition + worldPosition.normalized * 15f;
        
        myTransform.position = worldPosition;
        float lerpT = 0f;
        while (lerpT < 1f) {
            lerpT += Time.deltaTime / 1.5f;

            float easeT = MathHelper.EaseInQ(lerpT, 0, 1, 1);
            myTransform.position = Vector3.Lerp(worldPosition, endPos, easeT);
            float scale = 1f - Mathf.Clamp01(easeT);
            myTransform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
}
