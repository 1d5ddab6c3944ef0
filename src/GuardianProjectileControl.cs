using UnityEngine;

/// <summary>
/// Lightning column; Remove is meant to be called from its animation.
/// </summary>
public class GuardianProjectileControl : MonoBehaviour {
	/* Variable */

	public Transform tf_GuardianProjectileCollider;	// 수호신 번개 콜라이더

	/* Method */

	private void Start() {
	}

	private void Update() {
	}

	/// <summary>
	/// 프리팹 제거
	/// </summary>
	public void Remove() {
        Destroy(gameObject);
	}
}
