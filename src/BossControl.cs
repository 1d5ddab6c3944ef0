using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base boss: follows lanes, takes damage on crash, slides back by a fixed distance per hit and
/// runs the subclass Attack coroutine.
/// </summary>
public abstract class BossControl : MonoBehaviour {
	/* Variable */

	public TransformControl transformControl;   // 연출 조정
    public Transform tf_Projectiles;    // 투사체 부모 Transform
	private float fl_BossSpeed;     // 보스 이동 속력
	private float fl_BossAccel;     // 보스 이동 가속도
    private int it_Pos = 1; // 라인 위치
    private int it_BossHP = 5;  // 보스 체력
	private bool bl_CrashMotion = true; // 보스 밀리는 연출 활성화 여부
	private bool bl_Transform = true;   // 초반 변신 연출 활성화 여부
	protected Params.Boss boss; // 보스 타입
	private Params.UnitState unitState;  // 상태 변화
	
	public delegate void OnFixedUpdate();   // 업데이트 딜리게이트
	private OnFixedUpdate onFixedUpdate;    // 업데이트 변수

	public delegate void CameraControl(string st_Trigger);  // 카메라 조정 딜리게이트
	private CameraControl cameraControl;    // 카메라 조정 변수

	public delegate void UIControl(string st_Trigger);  // UI 조정 딜리게이트
	private UIControl uiControl;    // UI 조정 변수

	public delegate void BossDie();     // 보스 처치 시 발생 딜리게이트
	private BossDie bossDie;    // 보스 처치 변수

	private int it_BossPos;     // 보스 위치
	private float fl_BossStartXPos;     // 보스가 서 있는 시작 X 좌표
	private float fl_CrashMoveDistanceX;    // 보스가 밀려나는 거리
	private UnityEngine.Object oj_Dialog;   // 정보 오브젝트
	private bool bl_BossInfinity;   // 무한 보스 여부

	public OnCrashAfter onCrashAfter;   // 충돌 이후 결과 딜리게이트

	public delegate void OnCrashAfter();    // 충돌 이후 결과 딜리게이트

	/// <summary>
	/// 데이터 로드
	/// </summary>
	/// <param name="boss"></param>
	public abstract void LoadData(Params.Boss boss);

	/// <summary>
	/// 공격 코루틴
	/// </summary>
	/// <returns></returns>
	public abstract IEnumerator Attack();

	private void Start() {
		oj_Dialog = Resources.Load("Prefabs/UIs/Dialog");
	}

	private void FixedUpdate() {
		if (GoToWorkManager.bl_Run) {
			if (bl_BossInfinity || it_BossHP != 0) {
				if (unitState == Params.UnitState.Invincible) {
					// While invincible after a hit the boss slides forward at 80 units per second
					// until it reaches its next knockback slot.
					transform.localPosition = new Vector3(transform.localPosition.x + 80 * Time.fixedDeltaTime, transform.localPosition.y, Params.fl_ZPosList[it_Pos]);
					// Slot n sits at start X plus n times the knockback distance; for example
					// start 30, distance 5, after 2 hits is 40.
					if (transform.localPosition.x >= fl_BossStartXPos + it_BossPos * fl_CrashMoveDistanceX) {
						transform.localPosition = new Vector3(fl_BossStartXPos + it_BossPos * fl_CrashMoveDistanceX, transform.localPosition.y, Params.fl_ZPosList[it_Pos]);
						unitState = Params.UnitState.Normal;
						// Clamping before resetting the state means the boss never overshoots its
						// slot; onCrashAfter then lets subclasses resume attacking.
						if (bl_CrashMotion && onCrashAfter != null) onCrashAfter();
					}
				}
			}

			if (onFixedUpdate != null) onFixedUpdate();
		}
	}

	public void setData(bool bl_BossInfinity, Params.Boss boss, int it_BossHP, float fl_BossStartXPos, float fl_CrashMoveDistanceX, bool bl_Transform, Transform tf_Projectile, CameraControl cameraControl, UIControl uiControl, BossDie bossDie) {
		this.bl_BossInfinity = bl_BossInfinity;

		// 리스너 설정
		this.cameraControl = cameraControl;
		this.uiControl = uiControl;
		this.boss = boss;

		// 보스 이동 속력 설정
		fl_BossSpeed = GoToWorkManager.userControl.getMaxSpeed() / 4 * 3;
		fl_BossAccel = fl_BossSpeed * 1.5f * Time.fixedDeltaTime;

		// 보스 체력 설정
		this.it_BossHP = it_BossHP;
		this.fl_BossStartXPos = fl_BossStartXPos;
		this.fl_CrashMoveDistanceX = fl_CrashMoveDistanceX;
		this.bl_Transform = bl_Transform;

		this.bossDie = bossDie;

		// Projectiles are parented to the scene object named "Projectiles", which must exist
		// before setData is called.
		this.tf_Projectiles = UnityEngine.GameObject.Find("Projectiles").transform;

		// LoadData runs after the fields are set, so subclasses can register callbacks that depend
		// on them.
		LoadData(boss);

		transform.localPosition = new Vector3(fl_BossStartXPos, 0, Params.fl_ZPosList[it_Pos]);
		// With no transform intro the boss attacks at once; otherwise attacking starts from
		// TransformFinish.
		if (!bl_Transform) {
			GetComponent<Animator>().SetTrigger("Attack");
			StartCoroutine("Attack");
		}
	}

	public void setOnFixedUpdate(OnFixedUpdate onFixedUpdate) {
		// Handlers are added with +=, so calling a setter twice registers the callback twice.
		this.onFixedUpdate += onFixedUpdate;
	}

	public void setOnAttackStart(TransformControl.OnAttackStart onAttackStart) {
		transformControl.onAttackStart += onAttackStart;
	}

	public void setOnAttackEffectStart(TransformControl.OnAttackEffectStart onAttackEffectStart) {
		transformControl.onAttackEffectStart += onAttackEffectStart;
	}

	public void setOnAttackEffectFinish(TransformControl.OnAttackEffectFinish onAttackEffectFinish) {
		transformControl.onAttackEffectFinish += onAttackEffectFinish;
	}

	public void setOnAttackFinish(TransformControl.OnAttackFinish onAttackFinish) {
		transformControl.onAttackFinish += onAttackFinish;
	}

	public void setOnCrash(TransformControl.OnCrash onCrash) {
		transformControl.onCrash += onCrash;
	}

	public void setOnRemove(TransformControl.OnRemove onRemove) {
		transformControl.onRemove += onRemove;
	}

	public void setOnCrashAfter(OnCrashAfter onCrashAfter) {
        this.onCrashAfter += onCrashAfter;
    }

	// 변신 종료
	private void TransformFinish() {
		// Called at the end of the transform intro; it starts the attack loop before any dialog.
		StartCoroutine("Attack");
		// 대사 활성화
		if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank == 1
			&& SaveData.Instance().getUserDevilkingData().it_UserDevilkingEXE == 300) {
			cameraControl("CameraBossZoom");

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 4,
			() => {
				cameraControl("CameraBossZoomOut");
			});
		}

		// This check stands apart from the rank 1 case; its else zooms out whenever this condition
		// fails, including right after the rank 1 dialog zooms in.
		if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank == 3
					&& SaveData.Instance().getUserDevilkingData().it_UserDevilkingEXE == 700) {
			cameraControl("CameraBossZoom");

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 8,
			() => {
				cameraControl("CameraBossZoomOut");
			});
		}

		else cameraControl("CameraBossZoomOut");
    }

	public int getZPos() {
		return it_Pos;
	}

	/// <summary>
	/// 초기 대사
	/// </summary>
	public void InitialSpeach() {
		// Only the listed bosses get a dialog; for any other boss the dialog object is still
		// created but no transform is started.
		GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
		if (boss == Params.Boss.Dragon) {
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 3,
			() => {
				TransformStart();
			});
		}

		else if (boss == Params.Boss.Beelzebub) {
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State8, false, 0,
			() => {
				TransformStart();
			});
		}

		else if (boss == Params.Boss.Poseidon) {
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 7,
			() => {
				TransformStart();
			});
		}

		else if (boss == Params.Boss.Guardian) {
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 5,
			() => {
				TransformStart();
			});
		}

		else if (boss == Params.Boss.Domperignon) {
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 13,
			() => {
				TransformStart();
			});
		}
	}

	/// <summary>
	/// 변신 시작
	/// </summary>
	public void TransformStart() {
		GetComponent<Animator>().SetTrigger("Transform");
		cameraControl("CameraBossShake");
    }

	public void Run() {
		GoToWorkManager.bl_Run = true;
	}

	public void Stop() {
		GoToWorkManager.bl_Run = false;
	}

	/// <summary>
	/// 캐릭터에게 크래시 당할 시 보스가 밀리는 효과 On / Off
	/// </summary>
	/// <param name="bl_Enable"></param>
	public void SetCrashMotion(bool bl_Enable) {
		bl_CrashMotion = bl_Enable;
	}

	/// <summary>
	/// 보스와 캐릭터 충돌
	/// </summary>
	public void Crash() {
        // Damage applies only in the Normal state, so repeated contacts during the knockback slide
        // are ignored.
        if (unitState == Params.UnitState.Normal) {
			it_BossHP -= GoToWorkManager.userControl.getPower();
			if(uiControl != null) uiControl("BossHP");

            unitState = Params.UnitState.Invincible;
            // Infinite bosses never die; their HP may go negative and they keep being knocked
            // back.
            if (it_BossHP <= 0 && !bl_BossInfinity) {
				it_BossHP = 0;
                transformControl.Remove();

				// 보스 처치 시 진행 메소드
				if (bossDie != null) bossDie();
			} else {
				// Each surviving hit moves the target slot one knockback distance further.
				it_BossPos++;
				// With crash motion off the boss still becomes invincible and slides to the next
				// slot, but no crash animation, onCrash or onCrashAfter handler runs.
				if (bl_CrashMotion) transformControl.Crash();
            }
                
            
        }
	}

	/// <summary>
	///  유닛 상태 반환
	/// </summary>
	/// <returns></returns>
	public Params.UnitState getBossState() {
		return unitState;
	}

	/// <summary>
	/// 보스 대형기 따까리에게 파괴시 진행되는 메소드
	/// </summary>
	public void EnableBigAttack() {
	}

	private void OnTriggerStay(Collider col) {
	}

	private void OnTriggerExit(Collider col) {
	}

	public int getBossHP() {
		return it_BossHP;
	}

	public void Destroy() {
		Destroy(gameObject);
	}

	public bool isCrash() {
		return unitState == Params.UnitState.Invincible;
	}
}
