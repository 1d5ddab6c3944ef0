/*
 * Relabels its child UI through Language.changeWords when it starts. The close button plays a
 * click, if an audio object exists, and starts the "Finish" animation. Close only deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionControl : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Language.changeWords(Language.Scene.Prefabs, this.transform);
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void OnClickClose()
    {
		GameObject go = GameObject.Find("Audio(Clone)");
		if (go != null)
		{
			AudioControl audioControl = go.GetComponent<AudioControl>();
			audioControl.PlayButtonClick();
		}

		GetComponent<Animator>().SetTrigger("Finish");
	}

	public void Close()
    {
		gameObject.SetActive(false);
    }
}
