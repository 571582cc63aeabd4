/*
 * Eases the LayoutElement's preferred width toward the child's preferred width, closing
 * Time.deltaTime × UpdateSpeed of the gap each frame (at the default of 2 and 60 fps, about 3.3%),
 * and stops writing once the widths are within 0.01.
 */
using UnityEngine;
using UnityEngine.UI;

public class WidthBasedOnChild : MonoBehaviour {

    [SerializeField] private LayoutElement myLayoutElement;
    [SerializeField] private RectTransform child;

    [SerializeField]private float UpdateSpeed = 2;

    void Update() {
        float w = LayoutUtility.GetPreferredWidth(child);
        if (Mathf.Abs(myLayoutElement.preferredWidth - w) > 0.01f) {
            myLayoutElement.preferredWidth = Mathf.Lerp(myLayoutElement.preferredWidth, w, Time.deltaTime* UpdateSpeed);
        }
    }
}
