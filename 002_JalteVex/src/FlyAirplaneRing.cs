using UnityEngine;

/// <summary>
/// One stunt ring of the fly-the-airplane minigame (prefab "Prefabs/misc/StuntRing"). FlyAirplane
/// owns the game state kept here (collected, active, marked for deletion, index in flight order);
/// the ring itself handles its looks. It starts small and opens up to its full prefab size as the
/// airplane nears once it is active, plays its "end" clip when flown through and then marks itself
/// for deletion, and its tinted material copy is released in Dispose before the ring is destroyed.
/// </summary>
public class FlyAirplaneRing : MonoBehaviour
{
    [HideInInspector]
    public bool collected;

    [HideInInspector]
    public bool isActive;

    [HideInInspector]
    public bool markedForDeletion;

    [HideInInspector]
    public int originalIndexNumber;

    [SerializeField]
    private Animation ringAnimation;

    [SerializeField]
    private Renderer ringRenderer;

    /// <summary>
    /// Size of a ring that is not open yet, as a share of the prefab size.
    /// </summary>
    [SerializeField]
    private float closedScale = 0.25f;

    private Vector3 fullScale;
    private Material material;

    void Awake()
    {
        fullScale = transform.localScale;
        transform.localScale = fullScale * closedScale;
        // Each ring tints its own copy of the material, so colouring one ring leaves the others.
        material = new Material(ringRenderer.sharedMaterial);
        ringRenderer.material = material;
    }

    /// <summary>
    /// A ring flown through is done once its "end" clip has played; FlyAirplane then removes it, so
    /// the rings after it move up into the three that can be collected.
    /// </summary>
    void Update()
    {
        if (collected && !ringAnimation.isPlaying)
        {
            markedForDeletion = true;
        }
    }

    public void Activate()
    {
        isActive = true;
    }

    /// <summary>
    /// FlyAirplane passes 0 when the airplane is far and up to 0.5 when it reaches the ring; the
    /// ring is fully open at 0.5.
    /// </summary>
    public void SetAnimationPercentage(float percentage)
    {
        float open = Mathf.Clamp01(percentage * 2f);
        transform.localScale = fullScale * Mathf.Lerp(closedScale, 1f, open);
    }

    public void PlayAnimation(string animationName)
    {
        ringAnimation.Play(animationName, PlayMode.StopAll);
    }

    public void SetColor(Color color)
    {
        material.color = color;
    }

    public void Dispose()
    {
        isActive = false;
        Destroy(material);
    }
}
