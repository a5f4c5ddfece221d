/*
 * Scrolls the credits container upward at 250 units per second and hides the panel once it passes
 * local y 9100, resetting it to -800 for the next showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {

	public GameObject textContainer;

	// Update is called once per frame
	void Update () {
		textContainer.transform.Translate(new Vector3(0f, 250f * Time.deltaTime));

        if (textContainer.transform.localPosition.y > 9100)
            Hide();
    }

    public void Hide() {
        textContainer.transform.localPosition = new Vector3(0, -800);
        gameObject.SetActive(false);
    }
}
