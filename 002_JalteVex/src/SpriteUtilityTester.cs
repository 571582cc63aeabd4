/*
 * Draws the testResult render texture at the top-left corner at its own pixel size, only while the
 * debug OnGUI switch is on and doRender is set.
 */
using UnityEngine;

public class SpriteUtilityTester : MonoBehaviour {
    public RenderTexture testResult;
    public SpriteRenderer testSprite;
    bool doRender = false;

	void Start () {
	    
	}

    void OnGUI() {
        if(!DalneRix.Instance.debugMaster.ShowOnGUI) {
            return;
        }

        if(doRender && testResult != null) {
            GUI.DrawTexture(new Rect(0.0f, 0.0f, (float)testResult.width, (float)testResult.height), testResult);
        }
    }
}
