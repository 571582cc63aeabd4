/*
 * Zooms a thumbnail photo into a full overlay with objective timeline text, then on any click
 * shrinks it back toward the same thumbnail and fades out. Close relies on the thumbnail stored by
 * Open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectiveOverlayPhotoView : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image image;
    [SerializeField] private CanvasGroup ownCanvasGroup;
	[SerializeField] private Text dateText;
	[SerializeField] private Text descriptionText;
     
    private Image currentThumbnailImage;

    public void Open(Image thumbnailImage, Objective objective)
    {
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX,"FastWhoosh");
        currentThumbnailImage = thumbnailImage;
        
        ownCanvasGroup.alpha = 0;
        gameObject.SetActive(true);
        ownCanvasGroup.DOFade(1, 0.1f);
        
        image.sprite = thumbnailImage.sprite;

        // Dividing width by height with a float cast keeps the fraction; a 1024 by 512 texture
        // gives 2.
        image.GetComponent<AspectRatioFitter>().aspectRatio = thumbnailImage.sprite.texture.width / (float)thumbnailImage.sprite.texture.height;
        image.transform.position = thumbnailImage.transform.position;
        // Starts at the thumbnail's screen spot at one eighth scale, then moves to the local
        // center at full size.
        image.transform.localScale = Vector3.one / 8;
        
        image.transform.DOLocalMove(Vector3.zero, 0.26f);
        image.transform.DOScale(Vector3.one, 0.26f);

		// Timeline text is looked up by year only when the objective has a tip title; otherwise
		// both labels are cleared.
		bool objectiveTimelineAvailable = !string.IsNullOrEmpty (objective.tip_title);

		if(objectiveTimelineAvailable){
			descriptionText.text = DictionaryDeserializer.GetText("Objective" + objective.year + "TimelineDescription");
			dateText.text = DictionaryDeserializer.GetText("Objective" + objective.year + "TimelineTitle");

		}
		else{
			descriptionText.text = string.Empty;
			dateText.text = string.Empty;
		}
    }

    public void Close()
    {
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX,"GenericButton");

        image.transform.DOMove(currentThumbnailImage.transform.position, 0.15f);
        image.transform.DOScale(Vector3.one / 5, 0.15f);

		ownCanvasGroup.DOFade(0, 0.15f).OnComplete(() => gameObject.SetActive(false));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Close();
    }
}
