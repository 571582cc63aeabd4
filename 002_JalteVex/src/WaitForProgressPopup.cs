/*
 * Create instantiates the popup from Resources, and on every frame Update spins its image
 * clockwise at 300 degrees per second, scaled by frame time.
 */
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;

public class WaitForProgressPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/WaitForProgressPopup";

    [SerializeField]
    private Image rotateImage;

    public static WaitForProgressPopup Create()
    {
        WaitForProgressPopup popup = Instantiate(Resources.Load<WaitForProgressPopup>(PREFAB_PATH));

        return popup;
    }

    void Update()
    {
        rotateImage.transform.Rotate(new Vector3(0, 0, -1) * 300 * Time.deltaTime);
    }
}
