/*
 * A clickable story entry that plays the shared click sound, then loads Intro or opens a Dialog
 * set up from its two public numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoryItemControl : MonoBehaviour
{
	public int it_DialogSort;
	public int it_Sort;
	private AudioControl audioControl;
	// Start is called before the first frame update
	void Start()
	{
		// Reuses an audio object already in the scene, or creates one from the prefab and calls
		// DontDestory on it.
		GameObject audio = GameObject.Find("Audio(Clone)");
		if (audio == null)
		{
			audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
			audioControl = audio.GetComponent<AudioControl>();
			audioControl.DontDestory();
		}
		else
		{
			audioControl = audio.GetComponent<AudioControl>();
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnClickShow()
	{
		audioControl.PlayButtonClick();
		// The pair 0/0 loads the Intro scene; any other pair is cast to DialogSort and passed with
		// it_Sort.
		if (it_DialogSort == 0 && it_Sort == 0)
		{
			SceneManager.LoadScene("Intro");
		}
		else
		{
			GameObject dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
			dialog.GetComponent<DialogControl>().SetData((DialogControl.DialogSort)it_DialogSort, false, it_Sort, null);
			dialog.GetComponent<DialogControl>().setSkip(true);
		}	
	}
}
