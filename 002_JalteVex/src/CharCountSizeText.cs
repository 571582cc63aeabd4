/*
 * Sets the LayoutElement's preferred width to SizePerChar times the Text's character count,
 * recomputing only when the length changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharCountSizeText : MonoBehaviour {

    public int SizePerChar = 25;

    private Text textComponent;
    private LayoutElement layoutElement;
    private int charCount;

    void Awake () {
		textComponent = gameObject.GetComponent<Text>();
		layoutElement = gameObject.GetComponent<LayoutElement>();
        // Seeded from the initial text, so no width is written until the length first differs;
        // then, for example, 4 characters at 25 give 100.
        charCount = textComponent.text.Length;
	}

    void Update()
    {
        if (charCount != textComponent.text.Length)
        {
            UpdateSize();
        }
    }

    void UpdateSize()
    {
        charCount = textComponent.text.Length;
        layoutElement.preferredWidth = SizePerChar * charCount;
    }
}
