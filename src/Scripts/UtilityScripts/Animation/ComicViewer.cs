/*
 * Plays comic pages as a slideshow, with the next page set on nextComicRenderer. Each page holds 3
 * seconds and then fades over 2. Four seconds after the last page appears, the scene changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicViewer : MonoBehaviour {
	public string nextScene;
	public Image comicRenderer;
	public Image nextComicRenderer;
	public Sprite[] comicPages;

	private int currentPage;
	private LTDescr alphaTween;

	// Use this for initialization
	void Start () {
		currentPage = 0;
		comicRenderer.sprite = comicPages[currentPage];
		FadeToNext();
	}
	
	private void FadeToNext() {
		if (currentPage + 1 >= comicPages.Length) {
			LeanTween.delayedCall(4, Next);
		} else {
			alphaTween = LeanTween.alphaCanvas(comicRenderer.GetComponent<CanvasGroup>(), 0, 2).setDelay(3).setOnComplete(Next);
			nextComicRenderer.sprite = comicPages[currentPage + 1];
		}
	}

	/// <summary>
	/// Public so it can also skip ahead; it cancels the running fade and puts the new page back on
	/// the opaque front image.
	/// </summary>
	public void Next() {
		if (currentPage + 1 >= comicPages.Length) {
			LeanTween.cancelAll();
			SceneManagerCustom.instance.ChangeScene(nextScene);
		} else {
			LeanTween.cancel(alphaTween.id);
			currentPage++;
			comicRenderer.GetComponent<CanvasGroup>().alpha = 1;
			comicRenderer.sprite = comicPages[currentPage];
			FadeToNext();
		}
	}
}
