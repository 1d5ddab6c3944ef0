/*
 * Dragon boss: its load step adds nothing, and its Attack ends immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonControl : BossControl {
	/* Method */

	public override void LoadData(Params.Boss boss) {
	}

	public override IEnumerator Attack() {
		yield break;
	}
}
