//
// Scroll main texture based on time
using UnityEngine;

public class ScrollingUVstep : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";
    public float interval = 0;

    Vector2 uvOffset = Vector2.zero;
    float time = 0;

    void LateUpdate()
    {
        time += Time.deltaTime;

        // Moves the offset by the whole uvAnimationRate once per interval instead of smoothly;
        // with interval 0 it steps on every frame with a positive deltaTime.
        if (time > interval)
        {
            // Resetting to 0 drops any time past the interval.
            time = 0;

            uvOffset += uvAnimationRate;
            if (GetComponent<Renderer>().enabled)
            {
                // The shared material is changed, so every object using it scrolls in step.
                GetComponent<Renderer>().sharedMaterial.SetTextureOffset(textureName, uvOffset);
            }



            if (uvOffset.y == 1)
            {
                uvOffset = Vector2.zero;
            }

        }

        
    }
}
