using UnityEngine;

/// <summary>
/// Relays animation events for the boss to registered callbacks; the private methods are meant to
/// be called by animation events.
/// </summary>
public class TransformControl : MonoBehaviour {
	/* Variable */

	public Animator am_Boss; // 연출 자체
	public BossControl bossControl;	// 보스 조정

	// 공격 시작 딜리게이트 및 변수
	public delegate void OnAttackStart();
	public OnAttackStart onAttackStart;

	// 공격 연출 시작 딜리게이트 및 변수
	public delegate void OnAttackEffectStart();
	public OnAttackEffectStart onAttackEffectStart;

	// 공격 연출 종료 딜리게이트 및 변수
	public delegate void OnAttackEffectFinish();
	public OnAttackEffectFinish onAttackEffectFinish;

	// 공격 종료 딜리게이트 및 변수
	public delegate void OnAttackFinish();
	public OnAttackFinish onAttackFinish;

	// 충돌 딜리게이트 및 변수
	public delegate void OnCrash();
	public OnCrash onCrash;

	// 제거 딜리게이트 및 변수
	public delegate void OnRemove();
	public OnRemove onRemove;

	/* Method */
	private void Start() {
	}

	private void Update() {
	}

	/// <summary>
	/// 보스 공격시작
	/// </summary>
	public void AttackStart() {
		// The animator trigger fires before the callbacks, so handlers see the attack already
		// started.
		am_Boss.SetTrigger("Attack");
		if (onAttackStart != null) onAttackStart();
	}

	/// <summary>
	/// 보스 공격연출시작
	/// </summary>
	private void AttackEffectStart() {
		if(onAttackEffectStart != null) onAttackEffectStart();
	}

	/// <summary>
	/// 보스 공격연출종료
	/// </summary>
	private void AttackEffectFinish() {
		if (onAttackEffectFinish != null) onAttackEffectFinish();
	}

	/// <summary>
	/// 보스 공격종료
	/// </summary>
	private void AttackFinish() {
		if (onAttackFinish != null) onAttackFinish();
		// Every attack end also calls EnableBigAttack on the boss.
		bossControl.EnableBigAttack();
	}

	public void Crash() {
		if (onCrash != null) onCrash();
		am_Boss.SetTrigger("Crash");
	}

	// 제거
	public void Remove() {
		if (onRemove != null) onRemove();
		// Removal uses the same Crash animation as a hit; handlers run first so attack loops stop
		// before it plays.
		am_Boss.SetTrigger("Crash");
	}
}
