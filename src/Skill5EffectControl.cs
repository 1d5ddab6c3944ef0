using UnityEngine;

public class Skill5EffectControl : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Removes the whole effect object; it is called from outside this class.
	/// </summary>
	public void Remove() {
		Destroy(gameObject);
	}
}
