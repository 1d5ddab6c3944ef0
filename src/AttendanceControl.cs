using UnityEngine;
using UnityEngine.UI;

public class AttendanceControl : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Removes the whole popup object, so nothing on it survives a reopen.
	/// </summary>
	public void Close()
    {
		Destroy(this.gameObject);
	}
}
