/*
 * Makes a monster start its crash when this object's trigger collider touches a collider tagged
 * Monster, through that object's IntroMonsterControl.
 */
using UnityEngine;

public class IntroDevilkingControl : MonoBehaviour {
    void Start () {
		
	}
	
	void Update () {
		
	}

    private void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Monster")
        {
            IntroMonsterControl introMonsterControl = col.GetComponent<IntroMonsterControl>();
            introMonsterControl.Crach();
        }
    }
}
