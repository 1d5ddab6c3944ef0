/*
 * Drops a rock onto one lane once the player gets close. setData places the body on its lane and
 * lifts the rock. FixedUpdate latches a falling flag when the player's position plus three
 * quarters of max speed passes the body. It then lowers the rock each physics step and, on
 * landing, plays the attack animation and enables the collider.
 */
using UnityEngine;

public class AngelTurtleDropRockControl : MonoBehaviour {
	/* Variable */

    public GameObject go_Collider;
    public Transform tf_Rock;
	private float fl_Height;
	private bool bl_Falling;
	private float fl_Distance = 5, fl_Gravity = 30;

    private void Start() {
	}

	private void FixedUpdate() {
        if(GoToWorkManager.userControl.getXPos() + GoToWorkManager.userControl.getMaxSpeed() * 0.75f > transform.localPosition.x) {
            if (!bl_Falling) bl_Falling = true;
        }
        
        if (tf_Rock.localPosition.y > 0 && bl_Falling) {
            tf_Rock.localPosition -= new Vector3(0, fl_Gravity * Time.fixedDeltaTime, fl_Gravity * Time.fixedDeltaTime);
            if (tf_Rock.localPosition.y <= 0) {
                tf_Rock.localPosition = new Vector3(0, 0, -0.5f);
                GetComponent<Animator>().SetTrigger("Attack");

				go_Collider.SetActive(true);
            }
        }
	}

	public void setData(float fl_Pos, int it_ZPos) {
		// 30 / 2 * 0.8 * 0.8 = 9.6, so the rock starts at y 9.6 and z 9.1. Since y and z drop by
		// the same amount each step, z stays y - 0.5 and the rock lands at z -0.5.
		fl_Height = fl_Gravity / 2 * 0.8f * 0.8f;
		transform.localPosition = new Vector3(fl_Pos, 0, Params.fl_ZPosList[it_ZPos] + 0.02f);
		tf_Rock.localPosition = new Vector3(0, fl_Height, fl_Height - 0.5f);

		tf_Rock.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;
	}

	public void Remove() {
        Destroy(gameObject);
	}
}
