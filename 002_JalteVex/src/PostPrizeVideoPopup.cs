/*
 * Loads the popup prefab from its Resources path and returns a new instance; Create configures
 * nothing on it.
 */
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PostPrizeVideoPopup : MonoBehaviour
{
    private const string PREFAB_PATH = "Prefabs/Popups/PostPrizeVideoPopup";

    public static PostPrizeVideoPopup Create()
    {
        PostPrizeVideoPopup popup = Instantiate(Resources.Load<PostPrizeVideoPopup>(PREFAB_PATH));

        return popup;
    }
}
