using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChangeControl : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	private string st_SceneName;

	public void setScene(string st_SceneName)
	{
		this.st_SceneName = st_SceneName;
	}

	/// <summary>
	/// Fires the named trigger on the Animator on this object, so that component must be present.
	/// </summary>
	public void Animate(string st_Trigger)
	{
		GetComponent<Animator>().SetTrigger(st_Trigger);
	}

	/// <summary>
	/// Loads whatever setScene last stored; called before setScene it passes null.
	/// </summary>
	public void Move()
	{
		SceneManager.LoadScene(st_SceneName);
	}
}
