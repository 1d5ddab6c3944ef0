/*
 * Scrolls this object left each frame by its RectTransform x scale, wrapping from -1000 back to
 * 1000.
 */
using UnityEngine;

public class CloudControl : MonoBehaviour {
	void Start () {
		
	}

	void Update () {
        float x = transform.localPosition.x - GetComponent<RectTransform>().localScale.x;

        if (x <= -1000) {
            x = 1000;
        }

        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }
}
