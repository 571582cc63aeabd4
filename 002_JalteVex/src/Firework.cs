using UnityEngine;

public class Firework : MonoBehaviour {

    float counter = 0;

    public float lifetime=6;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    counter+=Time.deltaTime;

        // Destroys itself after lifetime seconds of scaled time.
        if (counter >= lifetime)
        {
            Destroy(gameObject);
        }

	}
}
