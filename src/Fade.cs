/*
 * Shows a child Image in startColor, waits initialDelay seconds, then lowers its alpha by one unit
 * per fadeDuration seconds and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour {

  public Color startColor;
	public float fadeDuration = 1.0f;
	public float initialDelay = 3.0f;
	private Image image;

	private float timeLeft = 0.5f;
	private Color defaultColor;

	void Start () {
		image = GetComponentInChildren<Image>();
		timeLeft = fadeDuration;
    image.color = startColor;
    defaultColor = image.color;
  }

	void Update () {
    if (initialDelay > 0.0f) {
			initialDelay -= Time.deltaTime;
		}
		else
		{
			// The fade stops at 0.05 rather than zero: from alpha 1 with fadeDuration 1, the
			// object is destroyed after about 0.95 s.
			if( defaultColor.a > 0.05f )
			{
				defaultColor.a = Mathf.MoveTowards (defaultColor.a, 0.0f, Time.deltaTime / fadeDuration);
				image.color = defaultColor;
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
