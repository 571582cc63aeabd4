/*
 * Plays a scripted airshow. Start plays the attached audio and runs the sequence items one after
 * another, and any key press loads the MainMenu scene. For each item, airplane prefabs and a
 * particle prefab are cloned under the matching root objects, and the child Animation plays the
 * clip named after the item's type. The airplane clones are destroyed once the animation stops.
 * The show ends after the last item.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


[Serializable]
public class AirshowSequence{

    public AirshowSequenceItem[] Items;
}

[Serializable]
public class AirshowSequenceItem {
    public AirshowSequenceType Type;
    public GameObject[] Airplanes;
    public Transform[] RootObjects;
    public GameObject ShowLogo;
    public float AnimationSpeed = 0.5f;
}

[Serializable]
public class AirshowManager : MonoBehaviour {


    public AirshowSequence sequence;
    [SerializeField]
    GameObject Particles;
    GameObject planeMotionAlt;
    Animation pathAnim;
    int currentIndex;

    Vector3 airplaneOffsetPos = Vector3.zero;
    [SerializeField]
    Vector3 airplaneOffsetRot = Vector3.zero;

    float tempSpeed;

    void Update()
    {
        if (Input.anyKey)
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine; the sequence needs at least one item, since
    /// index 0 is read before the length check.
    /// </summary>
    public IEnumerator Start() {

        var source = transform.gameObject.GetComponent<AudioSource>();
        source.Play();

        pathAnim = GetComponentInChildren<Animation>();

        while (enabled)
        {
            var iter = PerformAirshowItem(currentIndex);
            // Stepping the item's enumerator by hand and yielding each value makes the outer loop
            // wait on whatever the item waits on.
            while (iter.MoveNext())
            {
                yield return iter.Current;
            }

            currentIndex++;
            if (currentIndex >= sequence.Items.Length)
                yield break;

            yield return null;
        }
    }

    IEnumerator PerformAirshowItem(int idx)
    {
        var item = sequence.Items[idx];
        AirshowSequenceType AirshowType = item.Type;
        tempSpeed = item.AnimationSpeed;

        // Each airplane needs a root object at the same index; on a mismatch the item is skipped
        // and the show moves on.
        if (item.Airplanes.Length != item.RootObjects.Length)
        {
            Debug.Log("Please make sure they are equal @"+idx);
            yield break;
        }

        var instances = new GameObject[item.Airplanes.Length];

        for (var i = 0; i < item.Airplanes.Length; i++)
        {
            if (item.Airplanes[i] == null)
                continue;

            var clone = (GameObject)GameObject.Instantiate(item.Airplanes[i]);
            GameObject Motion = (GameObject)GameObject.Instantiate(Particles);
            Motion.transform.parent = item.RootObjects[i];
            Motion.transform.localPosition = airplaneOffsetPos;
            Motion.transform.localEulerAngles = airplaneOffsetRot;

            clone.transform.parent = item.RootObjects[i];
            clone.transform.localPosition = airplaneOffsetPos;
            clone.transform.localEulerAngles = airplaneOffsetRot;
            instances[i] = clone;
        }

        // find animation named
        var name = AirshowType.ToString();
        var state = pathAnim[name];
        // If no clip has the type's name, nothing plays and the wait below ends at once unless a
        // clip is still playing.
        if (state != null)
        {
            state.speed = tempSpeed;
            pathAnim.Play(name);

            if (item.ShowLogo != null)
            {
                item.ShowLogo.gameObject.SetActive(true);
            }
        }

        while (pathAnim.isPlaying)
        {
            yield return null;
        }

        foreach (var airplane in instances)
        {
            if (airplane == null)
                continue;

            GameObject.Destroy(airplane);
        }
    }
}
