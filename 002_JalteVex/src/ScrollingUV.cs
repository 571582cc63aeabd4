//
// Scroll main texture based on time
using UnityEngine;

public class ScrollingUV : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;

    void LateUpdate()
    {
        // The offset keeps growing while the renderer is disabled, so scrolling resumes where time
        // has carried it.
        uvOffset += (uvAnimationRate * Time.deltaTime);
        if (GetComponent<Renderer>().enabled)
        {
            // Reading materials gives this renderer its own material copies, so objects that share
            // the material do not scroll.
            GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
        if (uvOffset.y == 1)
        {
            uvOffset = Vector2.zero;
        }
    }
}
