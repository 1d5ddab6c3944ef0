/*
 * Replays a recorded opponent run on a lane-based track. setData turns stat numbers into speed,
 * acceleration, fever and crash multipliers, loads a JSON move list and tints the reinforcement
 * particles. After Run is called, FixedUpdate calls RunUpdate each physics step, but only while
 * GoToWorkManager.bl_Run is also set. RunUpdate fires every recorded event whose time has passed,
 * picks a speed from the flying, tunnel and unit-state flags, advances position, integrates
 * vertical flight and counts down the fever timers. Skill events run as one coroutine held in
 * ct_Skill, and Stop or Finish halt stepping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class EnermyControl : MonoBehaviour
{
	/// <summary>
	/// The x component is the stored horizontal speed that events overwrite and normal running
	/// accelerates. The y component is the vertical speed while flying.
	/// </summary>
	Vector2 v2_CurrentSpeed = new Vector2();

	/// <summary>
	/// Lane index into Params.fl_ZPosList. UpZPos and DownZPos clamp it to the valid index range.
	/// </summary>
	int it_Pos = 1;

	public Canvas canvas;
	public UnityEngine.UI.Text tx_Enermy;
	public SpriteRenderer sr_Enermy;

	public ParticleSystem ps_ReinforceEffect;
	public ParticleSystem ps_ReinforceEffect2;

	bool bl_ChangeZPos;

	Params.UnitState unitState;

	private float fl_MaxSpeed;
	private float fl_Accel;
	private float fl_Avoid;
	private float fl_Fury;
	private float fl_Strength;
	private int it_MaxMana;
	private float fl_SkillSpeed;
	private float fl_InvincibleTime;

	private bool bl_Run;
	private bool bl_Fly;
	private bool bl_Pigeon;
	private bool bl_Tunnel;

	/// <summary>
	/// Each entry is an array: [0] is a time in seconds compared against fl_Time, and [1] is a
	/// Params.MoveSort value. it_MoveIndex points at the next entry not yet played.
	/// </summary>
	JArray ja_MoveList;
	int it_MoveIndex;

	int it_PigeonCount;

	/// <summary>
	/// Absolute distance travelled. The rendered local x is this minus fl_StageX, which Stop sets.
	/// </summary>
	float fl_PositionX;
	float fl_StageX;
	float fl_FeverTime;
	float fl_MiniFeverTime;
	/// <summary>
	/// Replay clock. It advances only inside RunUpdate, so while stepping is halted, no recorded
	/// events come due.
	/// </summary>
	float fl_Time;

	/// <summary>
	/// Flying speed multiplier used while bl_Pigeon is set. It is reset to 1 by the first pigeon
	/// event and raised by 1 on each later one.
	/// </summary>
	float fl_PigeonFactor = 1.0f;

	/// <summary>
	/// Handle of the running skill coroutine, so a new skill can stop the previous one. Skill
	/// clears it when it ends.
	/// </summary>
	Coroutine ct_Skill;


	// Use this for initialization
	void Start () {
		
	}

	void FixedUpdate () {
		if(bl_Run && GoToWorkManager.bl_Run) {
			RunUpdate();
		}
	}

	public void RunUpdate() {
		// Events are applied first, so anything due at this time already affects this step's
		// speed.
		AutoMove();

		/** 속도 **/
		float fl_RealSpeed = 0f;

		// While flying, the stored speed is overwritten each step with no acceleration. In fever
		// it is max speed times 3.75, so a max speed of 4 gives 15.
		if(bl_Fly) {
			if(unitState == Params.UnitState.Fever) {
				v2_CurrentSpeed.x = fl_MaxSpeed * 2.5f * 1.5f;
			}else {
				if(bl_Pigeon) {
					v2_CurrentSpeed.x = fl_MaxSpeed * fl_PigeonFactor;
				}else {
					v2_CurrentSpeed.x = fl_MaxSpeed * 1.5f;
				}
			}
			
			fl_RealSpeed = v2_CurrentSpeed.x + GoToWorkManager.fl_WindSpeed;
		}else {
			// The tunnel decays the stored speed by dividing it by 1.2 each step until it reaches
			// max/10. Real speed is floored at max/10 and gets no wind. With max 4, TunnelMove
			// sets 16, then the next step gives 13.33, and the floor is 0.4.
			if(bl_Tunnel) {
				if(v2_CurrentSpeed.x > fl_MaxSpeed / 10f) {
					v2_CurrentSpeed.x /= 1.2f;
					fl_RealSpeed = v2_CurrentSpeed.x;
				}
				if(fl_RealSpeed < fl_MaxSpeed / 10f) {
					fl_RealSpeed = fl_MaxSpeed / 10f;
				}
			}else {
				// Acceleration is fl_Accel per second, clamped at max speed. A negative speed left
				// by Crash climbs back to max here.
				if(unitState == Params.UnitState.Normal || unitState == Params.UnitState.Invincible) {
					v2_CurrentSpeed.x += fl_Accel * Time.fixedDeltaTime;
					if(v2_CurrentSpeed.x > fl_MaxSpeed) {
						v2_CurrentSpeed.x = fl_MaxSpeed;
					}

					fl_RealSpeed = v2_CurrentSpeed.x + GoToWorkManager.fl_WindSpeed;
				}else if(unitState == Params.UnitState.Fever) {
					// Fever overwrites the stored speed with 2.5 times max. When the state returns
					// to Normal, the clamp drops it to max on the next step.
					v2_CurrentSpeed.x = fl_MaxSpeed * 2.5f;

					fl_RealSpeed = v2_CurrentSpeed.x + GoToWorkManager.fl_WindSpeed;
				}else if(unitState == Params.UnitState.Skill) {
					/** Skill speed **/
					fl_RealSpeed = fl_SkillSpeed;
				}else if(unitState == Params.UnitState.Stun) {
					// The stored speed is left as it is. The Stun coroutine already zeroed it.
					fl_RealSpeed = 0f;
				}
			}
		}

		fl_PositionX += fl_RealSpeed * Time.fixedDeltaTime;
		/*************/

		/** Y 포지션 **/
		float fl_YPos = 0f;
		if(bl_Fly) {
			// Vertical motion uses a gravity of -20 units per second squared. Dropping below zero
			// lands the unit and clears both the flying and pigeon flags.
			fl_YPos = transform.localPosition.y + v2_CurrentSpeed.y * Time.fixedDeltaTime;
			if(fl_YPos < 0f) {
				fl_YPos = 0f;
				v2_CurrentSpeed.y = 0f;
				bl_Fly = false;
				if(bl_Pigeon) {
					bl_Pigeon = false;
				}
			}else {
				v2_CurrentSpeed.y += -20f * Time.fixedDeltaTime;
			}
		}else {				
			fl_YPos = 0f;
		}
		/*************/

		float fl_ZPos = Params.fl_ZPosList[it_Pos] + 0.02f;
		// The sorting layer follows the current lane so the canvas and both particle renderers
		// draw at that lane's depth. It is reassigned every step because events can change lanes.
		canvas.sortingLayerName = "Line" + it_Pos;
		ps_ReinforceEffect.GetComponent<ParticleSystemRenderer>().sortingLayerName = "Line" + it_Pos;
		ps_ReinforceEffect2.GetComponent<ParticleSystemRenderer>().sortingLayerName = "Line" + it_Pos;

		transform.localPosition = new Vector3(fl_PositionX - fl_StageX, fl_YPos, fl_ZPos);

		/** Fever Time 활성 여부 **/
		FeverActiveTime();
		/*********************/

		fl_Time += Time.fixedDeltaTime;
	}

	/// <summary>
	/// Stats map linearly around 20. A max-speed stat of 40 gives 4 + 20 × 0.075 = 5.5. A fury of
	/// 30 gives a 1.3 multiplier on fever durations. A strength of 30 gives 0.7, which scales crash
	/// knockback and stun time. An empty PVE string leaves the move list null, so AutoMove does
	/// nothing.
	/// </summary>
	public void setData(YourData yourData) {
		// Places the unit at its current lane before any RunUpdate has run.
		transform.localPosition = new Vector3(fl_PositionX - fl_StageX, 0f, Params.fl_ZPosList[it_Pos] + 0.02f);
		JArray ja_NewMoveList = null;
		if(yourData.st_YourPVEData != string.Empty) {
			ja_NewMoveList = JArray.Parse(yourData.st_YourPVEData);
		}
		fl_MaxSpeed = 4f + (yourData.it_YourMaxSpeed - 20) * 0.075f;
		fl_Accel = 4f + (yourData.it_YourAccel - 20) * 0.075f;
		fl_Fury = 1f + yourData.it_YourFury / 100f;
		fl_Strength = 1f - yourData.it_YourStrength / 100f;
		ja_MoveList = ja_NewMoveList;
		tx_Enermy.text = yourData.st_YourDevilkingName;
		sr_Enermy.sprite = Resources.Load(Params.getEnermySkinPath(yourData), typeof(Sprite)) as Sprite;

		ps_ReinforceEffect.gameObject.SetActive(true);
		ps_ReinforceEffect2.gameObject.SetActive(true);
		// Tiers are tested from 5 times the reinforce value down to 2 times, so the highest tier
		// reached wins. Only the first effect's end colour differs between tiers; the second
		// effect's start colour is the same in every tier.
		if(yourData.it_YourAddMaxSpeed >= Params.getChrReinforce(yourData.it_YourChrIdx)[2][0] * 5) {
			Gradient gradient = new Gradient();
			gradient.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 48), 0.1f), new GradientColorKey(new Color32(255, 0, 255, 48), 0.6f) };
			var col = ps_ReinforceEffect.colorOverLifetime;
			col.color = gradient;

			var col2 = ps_ReinforceEffect2.main;
			col2.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
		}else if(yourData.it_YourAddMaxSpeed >= Params.getChrReinforce(yourData.it_YourChrIdx)[2][0] * 4) {
			Gradient gradient = new Gradient();
			gradient.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 48), 0.1f), new GradientColorKey(new Color32(93, 0, 255, 48), 0.6f) };
			var col = ps_ReinforceEffect.colorOverLifetime;
			col.color = gradient;

			var col2 = ps_ReinforceEffect2.main;
			col2.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
		}else if(yourData.it_YourAddMaxSpeed >= Params.getChrReinforce(yourData.it_YourChrIdx)[2][0] * 3) {
			Gradient gradient = new Gradient();
			gradient.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 48), 0.1f), new GradientColorKey(new Color32(0, 202, 255, 48), 0.6f) };
			var col = ps_ReinforceEffect.colorOverLifetime;
			col.color = gradient;

 			var col2 = ps_ReinforceEffect2.main;
			col2.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
		}else if(yourData.it_YourAddMaxSpeed >= Params.getChrReinforce(yourData.it_YourChrIdx)[2][0] * 2) {
			Gradient gradient = new Gradient();
			gradient.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 48), 0.1f), new GradientColorKey(new Color32(255, 0, 0, 48), 0.6f) };
			var col = ps_ReinforceEffect.colorOverLifetime;
			col.color = gradient;

			var col2 = ps_ReinforceEffect2.main;
			col2.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
		}else {
			// Below the lowest tier, only the first effect is hidden; the second stays active.
			ps_ReinforceEffect.gameObject.SetActive(false);
		}
	}
		
	/// <summary>
	/// After handling one due event, it recurses. This way every event with a time at or before
	/// fl_Time fires in the same step, in list order.
	/// </summary>
	public void AutoMove() {
		if(ja_MoveList != null && it_MoveIndex < ja_MoveList.Count && fl_Time >= (float)ja_MoveList[it_MoveIndex][0]) {
			switch((Params.MoveSort)(int)ja_MoveList[it_MoveIndex][1]) {
			case Params.MoveSort.MoveDown:
				DownZPos();
				break;
			case Params.MoveSort.MoveUp:
				UpZPos();
				break;
			case Params.MoveSort.Crash:
				Crash();
				break;
			case Params.MoveSort.BigCrash:
				BigCrash();
				break;
			case Params.MoveSort.Fever:
				Fever();
				break;
			case Params.MoveSort.MiniFever:
				MiniFever();
				break;
			case Params.MoveSort.Fly :
				bl_Fly = true;
				// Starts a flight with the manhole vertical speed. Horizontal flying speed is set
				// in RunUpdate.
				v2_CurrentSpeed.y = Params.v2_ManholeSpeed.y;
				break;
			case Params.MoveSort.Stun:
				// Stun is started by name and is not stored in ct_Skill, so a new skill does not
				// stop it.
				StartCoroutine("Stun");
				break;
			case Params.MoveSort.BossHit:
				// Clears both fever timers and forces Normal at once, instead of waiting for
				// FeverActiveTime.
				fl_FeverTime = 0f;
				fl_MiniFeverTime = 0f;
				unitState = Params.UnitState.Normal;
				break;
			case Params.MoveSort.Skill0:
				// The previous skill coroutine is stopped before a new one starts, so only one
				// changes the state at a time. A stopped coroutine never reaches its own reset of
				// state and ct_Skill.
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill0));
				break;
			case Params.MoveSort.Skill1:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill1));
				break;
			case Params.MoveSort.Skill2:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill2));
				break;
			case Params.MoveSort.Skill3:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill3));
				break;
			case Params.MoveSort.Skill4:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill4));
				break;
			case Params.MoveSort.Skill5:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill5));
				break;
			case Params.MoveSort.Skill6:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill6));
				break;
			case Params.MoveSort.Skill7:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill7));
				break;
			case Params.MoveSort.Skill8_0:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill8_0));
				break;
			case Params.MoveSort.Skill8_1:
				if(ct_Skill != null) {
					StopCoroutine(ct_Skill);
				}
				ct_Skill = StartCoroutine(Skill(Params.MoveSort.Skill8_1));
				break;
			case Params.MoveSort.Skill9_0:
				// Skill9 runs without a coroutine. 9_0 enters Skill at 0.75 times max speed. 9_1
				// returns to Normal, carrying that skill speed over as the stored speed.
				unitState = Params.UnitState.Skill;
				setSkillSpeed(3);
				break;
			case Params.MoveSort.Skill9_1:
				unitState = Params.UnitState.Normal;
				v2_CurrentSpeed.x = fl_SkillSpeed;
				break;
			case Params.MoveSort.TunnelStart:
				bl_Tunnel = true;
				break;
			case Params.MoveSort.TunnelClick:
				TunnelMove();
				break;
			case Params.MoveSort.TunnelFinish:
				bl_Tunnel = false;
				v2_CurrentSpeed.x = fl_MaxSpeed;
				break;
			case Params.MoveSort.Pigeon:
				// The first pigeon starts a flight and resets the counter and the factor. Any
				// further pigeon while still airborne goes to Pigeon.
				if(!bl_Pigeon) {
					bl_Fly = true;
					bl_Pigeon = true;
					v2_CurrentSpeed.y = Params.v2_PigeonSpeed.y;
					it_PigeonCount = 0;
					fl_PigeonFactor = 1f;
				}else {
					/** 2번째 전설 비둘기 **/
					Pigeon();
				}
				break;
			}
			// The index is advanced before recursing so the same entry is never replayed.
			it_MoveIndex++;
			AutoMove();
		}
	}

	void OnTriggerStay(Collider col) {
	}

	void OnTriggerExit(Collider col) {
	}

	public float getXPos() {
		return fl_PositionX;
	}

	public void ChangeMapPos() {
		// Reapplies x after fl_StageX changes, keeping the current height and depth.
		transform.localPosition = new Vector3(fl_PositionX - fl_StageX, transform.localPosition.y, transform.localPosition.z);
	}

	/*** 이벤트 ***/
	public int getZPos() {
		return it_Pos;
	}

	public void UpZPos() {
		it_Pos++;
		if(it_Pos > Params.fl_ZPosList.Length - 1) {
			it_Pos = Params.fl_ZPosList.Length - 1;
		}
	}

	public void DownZPos() {
		it_Pos--;
		if(it_Pos < 0) {
			it_Pos = 0;
		}
	}

	/** 이벤트 **/
	public void Crash() {
		// Knockback sets a negative stored speed, for example -2 × 0.7 = -1.4. Normal acceleration
		// then brings it back up.
		v2_CurrentSpeed.x = -2f * fl_Strength;
	}

	/** 이벤트 **/
	public void BigCrash() {
		v2_CurrentSpeed.x = -5f * fl_Strength;
	}

	/** 이벤트 **/
	public IEnumerator Stun() {
		/** 스턴 **/
		unitState = Params.UnitState.Stun;
		v2_CurrentSpeed.x = 0f;
		// The stun lasts fl_Strength seconds, in scaled time, because it uses WaitForSeconds.
		yield return new WaitForSeconds(1f * fl_Strength);
		unitState = Params.UnitState.Normal;
	}

	/** 이벤트 **/
	public void Fever() {
		unitState = Params.UnitState.Fever;
		// With a fury multiplier of 1.3, fever lasts 3.9 seconds.
		fl_FeverTime = 3f * fl_Fury;
	}

	/** 이벤트 **/
	public void MiniFever() {
		unitState = Params.UnitState.Fever;
		fl_MiniFeverTime = 0.5f * fl_Fury;
	}

	/// <summary>
	/// Both timers count down independently and clamp at exactly 0, which is what the equality
	/// checks rely on. Fever ends only when both have run out.
	/// </summary>
	private void FeverActiveTime() {
		if(unitState == Params.UnitState.Fever) {
			if(fl_FeverTime != 0f) {
				fl_FeverTime -= Time.fixedDeltaTime;
				if(fl_FeverTime <= 0f) {
					fl_FeverTime = 0f;
				}
			}

			if(fl_MiniFeverTime != 0f) {
				fl_MiniFeverTime -= Time.fixedDeltaTime;
				if(fl_MiniFeverTime <= 0f) {
					fl_MiniFeverTime = 0f;
				}
			}

			if(fl_FeverTime == 0f && fl_MiniFeverTime == 0f) {
				unitState = Params.UnitState.Normal;
			}
		}
	}

	public IEnumerator Skill(Params.MoveSort moveSort) {
		// Each case sets skill speed in timed phases. Most cases finish by copying the final skill
		// speed into the stored speed, so normal running resumes from there.
		unitState = Params.UnitState.Skill;

		switch(moveSort) {
		case Params.MoveSort.Skill0:
			setSkillSpeed(3);
			yield return new WaitForSeconds(0.51f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill1:
			setSkillSpeed(1);
			// With max speed 4, the phases run at 4 for about 0.47 s, then 32 for about 0.12 s,
			// then 0 for 0.25 s, and the unit ends stopped.
			yield return new WaitForSeconds(0.46666667f);
			setSkillSpeed(2);
			yield return new WaitForSeconds(0.11666667f);
			setSkillSpeed(0);
			yield return new WaitForSeconds(0.25f);
			v2_CurrentSpeed.x = 0f;
			break;
		case Params.MoveSort.Skill2:
			setSkillSpeed(1);
			yield return new WaitForSeconds(3f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill3:
			setSkillSpeed(4);
			yield return new WaitForSeconds(0.8333333f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill4:
			setSkillSpeed(5);
			yield return new WaitForSeconds(0.8333333f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill5:
			setSkillSpeed(3);
			yield return new WaitForSeconds(0.5833333f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill6:
			setSkillSpeed(3);
			yield return new WaitForSeconds(0.5f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill7:
			setSkillSpeed(0);
			yield return new WaitForSeconds(0.5f);
			setSkillSpeed(6);
			yield return new WaitForSeconds(0.75f);
			v2_CurrentSpeed.x = fl_SkillSpeed;
			break;
		case Params.MoveSort.Skill8_0:
			setSkillSpeed(1);
			yield return new WaitForSeconds(0.46666667f);
			setSkillSpeed(2);
			yield return new WaitForSeconds(0.11666667f);
			setSkillSpeed(0);
			yield return new WaitForSeconds(0.41666666f);
			v2_CurrentSpeed.x = 0f;
			break;
		case Params.MoveSort.Skill8_1:
			setSkillSpeed(0);
			yield return new WaitForSeconds(0.6666667f);
			v2_CurrentSpeed.x = 0f;
			break;
		default:
			// An unlisted skill just waits one frame before resetting.
			yield return null;
			break;
		}

		unitState = Params.UnitState.Normal;
		ct_Skill = null;
	}

	/// <summary>
	/// Codes 0 to 6 choose a skill speed. Any other code leaves fl_SkillSpeed unchanged. Code 5
	/// keeps whatever speed is currently stored.
	/// </summary>
	private void setSkillSpeed(int it_SkillSpeedSort) {
		switch(it_SkillSpeedSort) {
		case 0:
			/** 스킬 스피드 0 **/
			fl_SkillSpeed = 0f;
			break;
		case 1:
			/** 스킬 스피드 MaxSpeed **/
			fl_SkillSpeed = fl_MaxSpeed;
			break;
		case 2:
			/** 스킬 스피드 MaxSpeed * 8 **/
			fl_SkillSpeed = fl_MaxSpeed * 8f;
			break;
		case 3:
			/** 스킬 스피드 MaxSpeed * 0.75f **/
			fl_SkillSpeed = fl_MaxSpeed * 3f / 4f;
			break;
		case 4:
			/** 스킬 스피드 MaxSpeed * 0.8f **/
			fl_SkillSpeed = fl_MaxSpeed * 4f / 5f;
			break;
		case 5:
			/** 스킬 스피드 GetCurrentSpeed **/
			fl_SkillSpeed = v2_CurrentSpeed.x;
			break;
		case 6:
			/** 스킬 스피드 MaxSpeed * 1.5f **/
			fl_SkillSpeed = fl_MaxSpeed * 1.5f;
			break;
		}
	}

	public Params.UnitState getUnitState() {
		return unitState;
	}

	public void Run() {
		bl_Run = true;
	}

	/// <summary>
	/// Records the stage offset used when turning fl_PositionX into local x.
	/// </summary>
	public void Stop(float fl_StageX) {
		bl_Run = false;
		this.fl_StageX = fl_StageX;
	}

	public void Finish() {
		bl_Run = false;
	}

	public void Pigeon() {
		it_PigeonCount++;
		// Each extra pigeon raises the multiplier by one (2x, then 3x). Abs flips a falling
		// vertical speed upward, so the flight continues.
		fl_PigeonFactor++;
		v2_CurrentSpeed.y = Mathf.Abs(v2_CurrentSpeed.y);

		if(it_PigeonCount == 2) {
			bl_Pigeon = true;
		}
	}

	public void TunnelMove() {
		// Sets a burst of 4 times max speed, which the tunnel branch of RunUpdate then decays.
		v2_CurrentSpeed.x = fl_MaxSpeed * 4f;
	}
}
