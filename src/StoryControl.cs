using UnityEngine;
using UnityEngine.UI;

public class StoryControl : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Closing only deactivates the panel, so it can be shown again with its state intact.
	/// </summary>
	public void Finish()
	{
		gameObject.SetActive(false);
	}
}
