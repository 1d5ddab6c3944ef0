/*
 * Places a bubble near the player on a random obstacle lane, raised by an offset taken from its z
 * scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BossBubbleControl : MonoBehaviour {
	/* Variable */

	private float fl_OffSet;

	/* Method */

	private void Start() {
	}

	private void Update() {
	}

	private void Destroy() {
		Destroy(gameObject);
	}

	/// <summary>
	/// 정보 설정
	/// </summary>
	public void setData() {
		// Half the z scale times cos 45° times 10. For example, a z scale of 1 gives about 3.54,
		// which is added to both y and z.
		fl_OffSet = transform.localScale.z / 2 * Mathf.Cos(45 * Mathf.Deg2Rad) * 10;

		float fl_XPos = GoToWorkManager.userControl.transform.localPosition.x + UnityEngine.Random.Range(-5f, 10f);
		float fl_ZPos = Params.fl_ConstructionObstacleZPosList[UnityEngine.Random.Range(0, 3)];
		transform.localPosition = new Vector3(fl_XPos, fl_OffSet, fl_ZPos + fl_OffSet);
		
	}
}
