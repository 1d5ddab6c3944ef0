/*
 * Places an explosion piece ahead of a given position. While the shared run flag is set, it calls
 * FeverCrash on People, Monster or Angel colliders that have not already crashed. setData places
 * it and sets its sorting layer, and Finish destroys it.
 */
using UnityEngine;

public class Skill9ExplodeControl : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {

	}

	public void setData(Vector3 v3_UserPos, int it_Index, int it_ZPos) {
		// x is offset by 2.44 plus 1.5 per index, so index 2 lands 5.44 ahead. The height is fixed
		// at 0.
		transform.position = new Vector3(v3_UserPos.x + 2.44f + it_Index * 1.5f, 
			0f, v3_UserPos.z);
		GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;
	}

	public void Finish() {
		Destroy(gameObject);
	}

	void OnTriggerEnter(Collider col) {
		if(GoToWorkManager.bl_Run) {
			if(col.tag == "People") {
				PeopleControl peopleControl = col.GetComponent<PeopleControl>();
				// The isCrash check means each target is crashed only once, however many pieces
				// touch it.
				if(!peopleControl.isCrash()) {
					peopleControl.FeverCrash();
				}
			}else if(col.tag == "Monster") {
				MonsterControl monsterControl = col.GetComponent<MonsterControl>();
				if(!monsterControl.isCrash()) {
					monsterControl.FeverCrash();
				}
			}else if(col.tag == "Angel") {
				AngelControl angelControl = col.GetComponent<AngelControl>();
				if(!angelControl.isCrash()) {
					angelControl.FeverCrash();
				}
			}
		}
	}

	void OnTriggerStay(Collider col) {
	}

	void OnTriggerExit(Collider col) {
	}
}
