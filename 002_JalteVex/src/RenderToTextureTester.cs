/*
 * Debug driver for a RenderToTextureViewer. Keys in Update step through the store library's
 * airplanes, buildings, airports and miscellaneous items and show each one in the viewer. Return
 * buys the active item, or sells it when left shift is held, and Escape disables the viewer. OnGUI
 * draws the viewer's result when the debug GUI flag is on. Showing an airplane or misc item starts
 * a chain that saves a screenshot two seconds later and then moves on to the next misc item.
 */
using UnityEngine;
using System.Collections;

public class RenderToTextureTester : MonoBehaviour
{
    /// <summary>
    /// Found once in Start and shared by all the input handlers.
    /// </summary>
    RenderToTextureViewer viewer;
    /// <summary>
    /// Each index points at the next item to show in its list and wraps to 0 after the last one.
    /// </summary>
    int idxBuildings;
    int idxAirplanes;
    int idxMisc;
    int idxAirports;
    /// <summary>
    /// Counts buys and sells together. Even values pass true and odd values pass false, so the flag
    /// alternates with each press.
    /// </summary>
    int idxBuy;
    void Start()
    {
        viewer = (RenderToTextureViewer)FindObjectOfType(typeof(RenderToTextureViewer));

        // Captures use the screen size as it is at Start.
        viewer.captureWidth = Screen.width;
        viewer.captureHeight = Screen.height;

    }


    private void OnGUI()
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI) return;

        if (viewer == null) return;
        RenderTexture result = viewer.GetResult();
        if (result != null)
        {
            // Drawn at the top-left at the texture's own size, without scaling to the screen.
            GUI.DrawTexture(new Rect(0, 0, result.width, result.height), result);
        }

        // Set on every GUI pass, so the whole screen acts as the drag area.
        viewer.SetDragRect(new Rect(0, 0, Screen.width, Screen.height));
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            ActivateNextAirplane();
        }
        else if (Input.GetKeyUp(KeyCode.RightShift))
        {
            ActivateNextBuilding();
        }
        else if (Input.GetKeyUp(KeyCode.Backspace))
        {
            ActivateNextAirport();
        }
        else if (Input.GetKeyUp(KeyCode.A))
        {
            ActivateNextMisc();
        }
        else if (Input.GetKeyUp(KeyCode.Return))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                viewer.SellActiveItem(idxBuy % 2f == 0f);
                idxBuy++;
            }
            else
            {
                viewer.BuyActiveItem(idxBuy % 2f == 0f);
                idxBuy++;
            }
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            BRAROZA.Log.Do(BRAROZA.DebugPriority.Important, "Escape key captured from Render to Texture Tester");
            viewer.Disable();
        }
    }

    void ActivateNextAirplane()
    {
        AEStoreLibrary storeLibrary = (AEStoreLibrary)FindObjectOfType(typeof(AEStoreLibrary));

        if (storeLibrary != null)
        {
            AEStoreItem item = storeLibrary.Airplanes[idxAirplanes];
            idxAirplanes++;

            if (idxAirplanes >= storeLibrary.Airplanes.Count)
            {
                idxAirplanes = 0;
            }

            viewer.ActivateStoreItem(AEStoreItemType.Airplanes,item.VisualIdentifier, false);
            StartCoroutine(WaitAndCapture(item.Title));
        }
    }

    void ActivateNextMisc()
    {
        AEStoreLibrary storeLibrary = (AEStoreLibrary)FindObjectOfType(typeof(AEStoreLibrary));
        if (storeLibrary != null)
        {
            AEStoreItem item = storeLibrary.Miscellaneous[idxMisc];
            idxMisc++;

            if (idxMisc >= storeLibrary.Miscellaneous.Count)
            {
                idxMisc = 0;
                BRAROZA.Log.Do(BRAROZA.DebugPriority.Important, "LOOPED THROUGH ALL MISC");
            }
            viewer.ActivateStoreItem(AEStoreItemType.Miscellaneous, item.VisualIdentifier, false);
            StartCoroutine(WaitAndCapture(item.Title));
        }
    }

    IEnumerator WaitAndCapture(string name)
    {
        yield return new WaitForSeconds(2f);
        // Slashes in item titles would otherwise be read as folders in the file path.
        name = name.Replace('/', '_');
        Application.CaptureScreenshot("C:/TestScreenshots/" + name + ".png");
        BRAROZA.Log.Do(BRAROZA.DebugPriority.Important, "Captured screenshot");
        // This starts another WaitAndCapture, so captures repeat every two seconds through the
        // misc list and wrap at its end.
        ActivateNextMisc();
    }


    void ActivateNextBuilding()
    {
        AEStoreLibrary storeLibrary = (AEStoreLibrary)FindObjectOfType(typeof(AEStoreLibrary));
        if (storeLibrary != null)
        {
            AEStoreItem item = storeLibrary.Buildings[idxBuildings];
            idxBuildings++;
            if (idxBuildings >= storeLibrary.Buildings.Count)
            {
                idxBuildings = 0;
            }

            // The flag uses the index after the increment and wrap. With 3 buildings, items 0, 1
            // and 2 pass false, true and true.
            viewer.ActivateStoreItem(AEStoreItemType.Buildings, item.VisualIdentifier, idxBuildings % 2f == 0f);
        }
    }

    void ActivateNextAirport()
    {
        AEStoreLibrary storeLibrary = (AEStoreLibrary)FindObjectOfType(typeof(AEStoreLibrary));

        if (storeLibrary != null)
        {
            AEStoreItem item = storeLibrary.Airports[idxAirports];
            idxAirports++;

            if (idxAirports >= storeLibrary.Airports.Count)
            {
                idxAirports = 0;
            }

            viewer.ActivateStoreItem(AEStoreItemType.Airports,item.VisualIdentifier, idxAirports % 2f == 0f);
            
        }
    }
}
