/*
 * One tappable column header. Set uses the data title both as the sort tag and as the localization
 * key, sizes the column, loads its icon from Resources and starts unhighlighted. DisplaySorting
 * shows the arrow and the pressed colour. A pointer press plays a click and reports the sort tag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class StatisticsListHeaderItem : MonoBehaviour, IPointerDownHandler 
{
	public Action<string> OnTap;

	[SerializeField] private LayoutElement layoutElement = null;
	[SerializeField] private Text textLabel = null;
	[SerializeField] private Image icon = null;
	[SerializeField] private Image background = null;
    [SerializeField] private Image arrow = null;

	[SerializeField] private Color defaultButtonColor;
	[SerializeField] private Color pressedButtonColor;
    
    public string SortTag;

	public void Set(StatsData data)
	{
        SortTag = data.title;
		textLabel.text = DictionaryDeserializer.GetText(data.title);
		layoutElement.preferredWidth = data.width;
        icon.sprite = Resources.Load<Sprite>("Textures/UI/Stats/" + data.picPath);

        DisplaySorting(false, false);
	}

    public void DisplaySorting(bool highlight, bool reverse)
    {
        if(highlight == true)
        {
            // Only the X scale is set, to 1 or -1, so a reverse sort mirrors the arrow
            // horizontally. Y and Z keep their current values.
            float xFlip = reverse ? -1.0f : 1.0f;
            arrow.rectTransform.localScale = new Vector3(xFlip, arrow.rectTransform.localScale.y, arrow.rectTransform.localScale.z);
            arrow.gameObject.SetActive(true);
            background.color = pressedButtonColor;
        }
        else
        {
            arrow.gameObject.SetActive(false);
            background.color = defaultButtonColor;
        }
    }

	public void OnPointerDown(PointerEventData eventData)
	{
		DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.GenericButton);

		if(OnTap != null)
		{
			OnTap(SortTag);
		}
	}	
}
