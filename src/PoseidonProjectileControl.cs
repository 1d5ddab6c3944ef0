using UnityEngine;

/// <summary>
/// Wave that plays at half base volume and draws on the layer of its lane.
/// </summary>
public class PoseidonProjectileControl : MonoBehaviour {
	/* Method */

	// Start is called before the first frame update
	private void Start() {
		GetComponent<AudioControl>().setBaseVolume(0.5f);
	}

	// Update is called once per frame
	private void Update() {
	}

	/// <summary>
	/// 설정값 반영
	/// </summary>
	/// <param name="it_Line"></param>
	public void setLine(int it_Line) {
		// 겜오버 판정 요소 설정값 반영
		transform.GetChild(0).GetComponent<Canvas>().sortingLayerName = "Line" + it_Line;

		// 스프라이드 그래픽 관련 요소 설정값 반영
		for (int i = 2; i < transform.childCount; i++) {
			transform.GetChild(i).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Line;
		}
	}

	public void Remove() {
        Destroy(gameObject);
	}
}
