using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class ImageFade : MonoBehaviour {

    Image image;
	void Awake () 
    {
        gameObject.SetActive(true);
        
	}
    /// <summary>
    /// Each enable restarts the sequence: hold for 1 s, fade alpha to 0 over 1 s, then deactivate.
    /// Callers only need SetActive(true).
    /// </summary>
    void OnEnable()
    {
        image = gameObject.GetComponent<Image>();
        // A previous fade left the alpha at 0, so it is set back to full first.
        image.CrossFadeAlpha(1f, 0f, false);

        StartCoroutine(FadeOut(1.0f));
    }
    IEnumerator FadeOut(float duration)
    {
        yield return new WaitForSeconds(duration);
        image.CrossFadeAlpha(0f, duration, false);
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}
