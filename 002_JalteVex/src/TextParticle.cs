/*
 * Draws a text label as a fading, rising GUI texture over a world position, then destroys itself.
 * Start renders the text to a texture once and unlocks either at once or after delay seconds.
 * While the label is locked, neither Update nor OnGUI does anything. Update advances the rise and
 * the fade, and Die removes the object and its texture when the lifespan ends.
 */
using UnityEngine;

public class TextParticle : MonoBehaviour {

	public float delay = 0;

	public Color labelColor = new Color(0.9f,0.9f,1f,1f);
	public string labelText = string.Empty;

	private float lifeSpanTime = 3f;
	private float elapsedLifeTime = 0f;
	private float alpha = 0;
	private float fadeInTime = 0.5f;
	private float ascendingTime = 8f;
	private Texture2D particleTexture;
	private Vector2 labelSize = Vector2.zero;
	private bool locked = true;
	private Vector2 ascendOffset = Vector2.zero;

	void Awake(){
	}

	void Start () {
		// The texture is built once here, so changing labelText or labelColor after Start has no effect.
		particleTexture = DalneRix.Instance.textureUtility.TextToTexture2D (labelText, labelColor, LCFontSize._32, LCFont.Noa,   -1);
		if (particleTexture != null)
			labelSize = new Vector2 (particleTexture.width, particleTexture.height);

		if (delay == 0) {
			locked = false;
		} else {
			Invoke ("Unlock", delay);
		}
	}
	void Unlock(){
		locked = false;
	}

	void Update () {
		if (locked)
			return;

		// The rise is in viewport units, which is 1/8 of the screen height per second.
		ascendOffset.y += Time.deltaTime / ascendingTime;

		handleLifeTime();
	}

	void handleLifeTime(){

		elapsedLifeTime += Time.deltaTime;
		if (elapsedLifeTime < fadeInTime) {
			alpha += Time.deltaTime / fadeInTime;
		} else {
			if(elapsedLifeTime > lifeSpanTime){
				Die ();
			} else {
				// Example: at 2 s, alpha = 1 − 2/2.5 = 0.2; it reaches 0 at 2.5 s, before Die runs
				// after 3 s.
				alpha = 1f - (elapsedLifeTime / (lifeSpanTime - fadeInTime));
			}
		}
	}

	void OnGUI(){
		if (!DalneRix.Instance.debugMaster.ShowOnGUI)
			return;

		if (locked)
			return;

		if (particleTexture == null)
			return;

		// Drawing only on Repaint events avoids drawing again for layout and input events.
		if (Event.current.type != EventType.Repaint)
			return;

		GUI.color = new Color (1, 1, 1, alpha);
		// labelSize is set from the texture in Start, giving the width, height and centring offset.
		float textHalfWidth = -labelSize.x / 2f;
		// convert to screen percentages
		Vector2 screenCoord = Camera.main.WorldToViewportPoint(this.transform.position);

		// apply ascend offset
		screenCoord += ascendOffset;

		// center text to aftercalculation 
		GUI.DrawTexture (new Rect ( textHalfWidth + (screenCoord.x * Screen.width), Screen.height - (screenCoord.y * Screen.height), labelSize.x, labelSize.y), particleTexture);
		GUI.color = Color.white;
	}
	private void Die(){
		// Cancels a pending Unlock before the object is destroyed.
		CancelInvoke ();
		Destroy (this.gameObject);
		if (particleTexture != null) {
			Destroy (particleTexture);
		}
	}
}
