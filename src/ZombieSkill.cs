/*
 * While GoToWorkManager.bl_Run is true, this trigger makes any People, Angel or Monster collider
 * it touches crash through FeverCrash. Targets whose isCrash already reports true are skipped. The
 * Start, Update, stay and exit hooks are empty.
 */
using UnityEngine;

public class ZombieSkill : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider col)
    {
        if (GoToWorkManager.bl_Run)
        {
            if (col.tag == "People")
            {
                PeopleControl peopleControl = col.GetComponent<PeopleControl>();
                // The isCrash check stops an already crashed target from being crashed again when
                // it re-enters the trigger.
                if (!peopleControl.isCrash())
                {
                    // Crash
                    peopleControl.FeverCrash();
                }
            }
            if (col.tag == "Angel")
            {
                AngelControl angelControl = col.GetComponent<AngelControl>();
                if (!angelControl.isCrash())
                {
                    // Crash
                    angelControl.FeverCrash();
                }
            }
            else if (col.tag == "Monster")
            {
                MonsterControl monsterControl = col.GetComponent<MonsterControl>();
                if (!monsterControl.isCrash())
                {
                    // Crash
                    monsterControl.FeverCrash();
                }
            }
        }
    }

    void OnTriggerStay(Collider col)
    {

    }

    void OnTriggerExit(Collider col)
    {

    }
}
