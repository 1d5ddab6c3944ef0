/*
 * Runs a scripted first-play tutorial and the start, stop and widget logic of a running stage.
 * Tutorial progress lives in it_UserTutorialSort: Tutorial1Person sets it to 1,
 * OnClickBlockButton, Tutorial1 and the dialog callbacks advance it, and Fever and Skill check for
 * steps 10 and 7. Tutorial1 compares pc_Before and mc_Before against the player's x to decide when
 * the next dialog opens. bl_Run is cleared whenever a dialog opens and set again when it closes or
 * a button is pressed. A stage starts with StageLevel, which may show a dialog, then CountDown,
 * which picks music and calls StartRun to start the user and enemy runners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GoToWorkManager : MonoBehaviour
{
	public void Tutorial1()
	{
		if (pc_Before != null)
		{
			// The difference is also below 8 when the person is already behind the player, so this
			// fires once the gap drops under 8 on either side. Example: person at x=20 and player
			// at x=13 gives 7 and fires.
			if (pc_Before.transform.localPosition.x - userControl.transform.localPosition.x < 8f && it_UserTutorialSort == 2)
			{
				bl_Run = false;
				(Instantiate (oj_Dialog) as GameObject).GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, it_UserTutorialSort
				, delegate {
					tf_MoveUp.gameObject.SetActive(true);
					tf_MoveDown.gameObject.SetActive(true);
					setEnableMoveUp(true);
					setEnableMoveDown(true);
					tf_Block.gameObject.SetActive(true);
					go_BlockButton.SetActive(false);
					// Later siblings draw on top, so the two move buttons sit above the block
					// overlay that was just shown.
					tf_MoveUp.SetAsLastSibling();
					tf_MoveDown.SetAsLastSibling();
				});
				// The step is advanced at once rather than in the callback, so later Tutorial1
				// calls skip this branch while the dialog is still open.
				it_UserTutorialSort++;
				return;
			}
		}
		if (mc_Before != null)
		{
			if (mc_Before.transform.localPosition.x - userControl.transform.localPosition.x < 8f && it_UserTutorialSort == 4)
			{
				bl_Run = false;
				(Instantiate (oj_Dialog) as GameObject).GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, it_UserTutorialSort
				, delegate {
					tf_Block.gameObject.SetActive(true);
					go_BlockButton.SetActive(false);
					tf_Block.SetAsLastSibling();
					// Only the direction that makes sense is exposed: at Z position 2 only down,
					// at 0 only up. Any other value exposes neither button.
					if (userControl.getZPos() == 2)
					{
						tf_MoveDown.SetAsLastSibling();
						setEnableMoveDown(true);
					}
					else if (userControl.getZPos() == 0)
					{
						tf_MoveUp.SetAsLastSibling();
						setEnableMoveUp(true);
					}
				});
				it_UserTutorialSort++;
				return;
			}
		}
		if (mc_Before != null)
		{
			// This fires at step 5, after the player has passed the first tutorial monster. It
			// spawns a second monster and replaces mc_Before but does not advance the step.
			// Tutorial1Skill, called from the hit callback, advances it.
			if (mc_Before.transform.localPosition.x < userControl.transform.localPosition.x && it_UserTutorialSort == 5)
			{
				GameObject go = Instantiate(oj_MonsterList[0], tf_Characters) as GameObject;
				// A hit on this monster adds 50 fever, against 6 for the first tutorial monster,
				// and then opens the skill tutorial.
				go.GetComponent<MonsterControl>().setData(Params.MonsterSort.Hentai, 1, (int it_AddMonsterFever) => {
					it_HitMonsterCount++;
					AddFever(50);
					Tutorial1Skill();
				}
				, () => {
					AddCombo(2);
				});
				go.GetComponent<MonsterControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
				mc_Before = go.GetComponent<MonsterControl>();
				return;
			}
		}
		if (pc_Before != null)
		{
			// This is the skill prompt at step 6, with a tighter 3-unit gap. It is the last check,
			// so it has no return.
			if (pc_Before.transform.localPosition.x - userControl.transform.localPosition.x < 3f && it_UserTutorialSort == 6)
			{
				bl_Run = false;
				(Instantiate (oj_Dialog) as GameObject).GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, it_UserTutorialSort
				, delegate {
					tf_Block.gameObject.SetActive(true);
					tf_Skill.gameObject.SetActive(true);
					tf_Block.SetAsLastSibling();
					tf_Skill.SetAsLastSibling();
				});
				it_UserTutorialSort++;
			}
		}
	}
	#region 튜토리얼1
	/// <summary>
	/// This acts only at step 1, which Tutorial1Person sets. It undoes the dimmed fever-gauge
	/// styling, resumes running, spawns the first tutorial person and moves to step 2, so the first
	/// branch of Tutorial1 can fire.
	/// </summary>
	public void OnClickBlockButton()
	{
		if (it_UserTutorialSort == 1)
		{
			tf_Block.gameObject.SetActive(false);
			tf_Block.transform.GetChild(1).gameObject.SetActive(false);
			// These lines reverse the values set in Tutorial1Person: grey 100 back to white, scale
			// 1.2 back to 1, and the dark outline back to (221, 0, 20).
			tf_FeverGage.GetComponent<Image>().color = Color.white;
			tf_FeverGage.transform.GetChild(0).GetComponent<Image>().color = Color.white;
			tf_FeverGage.transform.GetChild(1).GetComponent<Image>().color = Color.white;
			tf_FeverGage.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = Color.white;
			tf_FeverGage.transform.GetChild(2).GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			tf_FeverGage.transform.GetChild(3).GetComponent<Outline>().effectColor = new Color32(221, 0, 20, 255);
			bl_Run = true;
			userControl.Run();

			GameObject go = Instantiate(oj_PeopleList[UnityEngine.Random.Range(0, oj_PeopleList.Length)], tf_Characters) as GameObject;
			// A hit on this person adds 2 fever and starts the monster tutorial through
			// Tutorial1Monster.
			go.GetComponent<PeopleControl>().setData(Params.PeopleSort.People, 1, weatherSort, en_StageList[it_CurrentStage], (int it_AddPersonFever) => {
				AddFever(2);
				Tutorial1Monster();
			}
			, () => {
				AddCombo(2);
			});
			go.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
			pc_Before = go.GetComponent<PeopleControl>();
			it_UserTutorialSort++;
		}
	}
	/// <summary>
	/// This is the tutorial entry point. It resets the step to 1 and pauses. When the dialog
	/// closes, it shows the block overlay with its child 1 and raises a darkened fever gauge, with
	/// child 2 scaled by 1.2, above the overlay.
	/// </summary>
	public void Tutorial1Person()
	{
		bl_Run = false;
		it_UserTutorialSort = 1;
		(Instantiate (oj_Dialog) as GameObject).GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, it_UserTutorialSort
		, delegate {
			tf_Block.gameObject.SetActive(true);
			tf_Block.transform.GetChild(1).gameObject.SetActive(true);
			tf_Block.SetAsLastSibling();
			// The overlay is raised first and the gauge second, so the gauge ends up on top.
			tf_FeverGage.SetAsLastSibling();
			tf_FeverGage.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			tf_FeverGage.transform.GetChild(0).GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			tf_FeverGage.transform.GetChild(1).GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			tf_FeverGage.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			tf_FeverGage.transform.GetChild(2).GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			tf_FeverGage.transform.GetChild(3).GetComponent<Outline>().effectColor = new Color32(87, 0, 8, 255);
		});
	}
	/// <summary>
	/// The step here is advanced inside the callback. Traced path: 3 is shown, then 4 on close;
	/// Tutorial1 later turns 4 into 5; the monster hit opens Tutorial1Skill, showing 5 and then 6.
	/// </summary>
	public void Tutorial1Monster()
	{
		bl_Run = false;
		(Instantiate (oj_Dialog) as GameObject).GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, it_UserTutorialSort
		, delegate {
			bl_Run = true;
			GameObject go = Instantiate(oj_MonsterList[0], tf_Characters) as GameObject;
			go.GetComponent<MonsterControl>().setData(Params.MonsterSort.Hentai, 1, (int it_AddMonsterFever) => {
				it_HitMonsterCount++;
				AddFever(6);
				Tutorial1Skill();
			}
			, () => {
				AddCombo(2);
			});
			go.GetComponent<MonsterControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
			mc_Before = go.GetComponent<MonsterControl>();
			it_UserTutorialSort++;
		});
	}
	public void Tutorial1Skill()
	{
		bl_Run = false;
		(Instantiate (oj_Dialog) as GameObject).GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, it_UserTutorialSort
		, delegate {
			bl_Run = true;
			GameObject go = null;
			// Three people are spawned with index 0, 1 and 2. pc_Before keeps only the last one,
			// the one with index 2.
			for (int i = 0; i < 3; i++)
			{
				go = Instantiate(oj_PeopleList[UnityEngine.Random.Range(0, oj_PeopleList.Length)], tf_Characters) as GameObject;
				go.GetComponent<PeopleControl>().setData(Params.PeopleSort.People, i, weatherSort, en_StageList[it_CurrentStage], (int it_AddPeopleFever) => {
					AddFever(2);
					// Any of the three hits adds fever, but bl_Tutorial1Manhole lets the manhole
					// sequence start only once.
					if (!bl_Tutorial1Manhole)
					{
						StartCoroutine("Tutorial1Manhole");
						bl_Tutorial1Manhole = true;
					}
				}
				, () => {
					AddCombo(2);
				});
				go.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
			}
			pc_Before = go.GetComponent<PeopleControl>();
			it_UserTutorialSort++;
		});
	}
	/// <summary>
	/// This is the timed tail of the tutorial. The manhole dialog (step 7, then 8 on close) leads
	/// to Tutorial1Manhole2, which waits 1s and starts TimeMachine. TimeMachine shows step 8 and
	/// advances to 9 at once; Fever shows step 9 and advances to 10 at once. Fever() then checks
	/// for step 10.
	/// </summary>
	public IEnumerator Tutorial1Manhole()
	{
		yield return new WaitForSeconds(2f);
		bl_Run = false;
		GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
		go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, it_UserTutorialSort
		, delegate {
			bl_Run = true;
			it_UserTutorialSort++;
			StartCoroutine("Tutorial1Manhole2");
		});
	}
	public IEnumerator Tutorial1Manhole2()
	{
		yield return new WaitForSeconds(1f);
		StartCoroutine("Tutorial1TimeMachine");
	}
	public IEnumerator Tutorial1TimeMachine()
	{
		yield return new WaitForSeconds(2f);
		bl_Run = false;
		GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
		go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, it_UserTutorialSort
		, delegate {
			bl_Run = true;
			StartCoroutine("Tutorial1Fever");
		});
		it_UserTutorialSort++;
	}
	public IEnumerator Tutorial1Fever()
	{
		yield return new WaitForSeconds(3f);
		bl_Run = false;
		GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
		go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, it_UserTutorialSort
		, delegate {
			// When it_UserFury is 0 or more, 100 scaled by the fury factor reaches the cap. That
			// sets fl_FeverCount to exactly 100, which Fever() requires.
			AddFever(100);
			tf_Block.gameObject.SetActive(true);
			go_Fever.SetActive(true);
			tf_Block.SetAsLastSibling();
			tf_FeverGage.SetAsLastSibling();
			go_Fever.transform.SetAsLastSibling();
		});
		it_UserTutorialSort++;
	}
	#endregion
	public void StartRun()
	{
		if (!bl_Start)
		{
			bl_Start = true;
		}
		BackKeyControl.setEnable(true);
		// && binds tighter than ||, so this reads (Boss and stage 2) or (AngelCom and difficulty
		// divisible by 5). Difficulty 10 takes the boss branch. The user is not started here;
		// BossRun starts it later.
		if (gameSort == Params.GameSort.Boss && it_CurrentStage == 2 ||
			(gameSort == Params.GameSort.AngelCom && stageData.it_Difficulty % 5 == 0))
		{
			audioControl.PlayBGM(Params.AudioClip.Boss);
			bossControl.gameObject.SetActive(true);
			CameraControl("CameraBossZoomIn");
		}
		else
		{
			// Stage 2 takes precedence over the AngelCom check. The base-clip check skips PlayBGM
			// when that clip is already set.
			if (it_CurrentStage == 2 && audioControl.getBaseAudioClip() != Params.AudioClip.PlayOverTime)
			{
				audioControl.PlayBGM(Params.AudioClip.PlayOverTime);
			}
			else if (gameSort == Params.GameSort.AngelCom && stageData.it_Difficulty > 1 && stageData.it_Difficulty % 5 == 1)
			{
				audioControl.PlayBGM(Params.AudioClip.PVP);
			}
			// At devil rank 2 with 0 EXE, a subway dialog opens first. The same start steps as the
			// else branch then run only when the dialog closes.
			if (en_StageList[it_CurrentStage] == Params.Stage.SubWay && saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Subway, false, 0, 
				delegate {
					bl_Run = true;
					setEnableMoveUp(true);
					setEnableMoveDown(true);
					setEnableFever(true);
					setEnableSkill(true);
					userControl.Run();
					if (EnermyControlList != null)
					{
						for (int i = 0; i < EnermyControlList.Length; i++)
						{
							EnermyControlList[i].Run();
						}
					}
					// Both casts test for the enums' zero values. Small cars are spawned only for
					// those values and only on the four listed stages.
					if ((int)roadSort == 0 && (int)gameSort == 0)
					{
						if (en_StageList[it_CurrentStage] == Params.Stage.Man || 
							en_StageList[it_CurrentStage] == Params.Stage.FallingRock || 
							en_StageList[it_CurrentStage] == Params.Stage.Construction ||
							en_StageList[it_CurrentStage] == Params.Stage.Zoo)
						{
							StartCoroutine("MakeSmallCar");
						}
					}
				});
			}
			else
			{
				bl_Run = true;
				setEnableMoveUp(true);
				setEnableMoveDown(true);
				setEnableFever(true);
				setEnableSkill(true);
				userControl.Run();
				if (EnermyControlList != null)
				{
					for (int i = 0; i < EnermyControlList.Length; i++)
					{
						EnermyControlList[i].Run();
					}
				}
				if ((int)roadSort == 0 && (int)gameSort == 0)
				{
					if (en_StageList[it_CurrentStage] == Params.Stage.Man || 
						en_StageList[it_CurrentStage] == Params.Stage.FallingRock || 
						en_StageList[it_CurrentStage] == Params.Stage.Construction ||
						en_StageList[it_CurrentStage] == Params.Stage.Zoo)
					{
						StartCoroutine("MakeSmallCar");
					}
				}
			}
		}
	}
	/// <summary>
	/// This resumes running and fires the map HP animation. Ground, background and building layers
	/// are swapped for the boss layers only on the Boss stage-2 case, not on AngelCom boss rounds.
	/// </summary>
	public void BossGroundShow()
	{
		bl_Run = true;
		am_MapHP.SetTrigger("Change");
		//배경 바꾸기
		if (gameSort == Params.GameSort.Boss && it_CurrentStage == 2)
		{
			tf_Grounds.gameObject.SetActive(false);
			tf_Backgrounds.gameObject.SetActive(false);
			tf_Buildings.gameObject.SetActive(false);
			tf_BossGrounds.gameObject.SetActive(true);
			tf_BossBuildings.gameObject.SetActive(true);
		}
	}
	public void BossSpeach()
	{
		// The opening speech plays when the rank is not -1 and EXE is exactly 100 below its
		// maximum. For example, max 600 with EXE 500 plays the speech; otherwise the boss goes
		// straight to TransformStart.
		if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1 && 
			saveData.getUserDevilkingData().it_UserDevilkingMaxEXE - 100 == saveData.getUserDevilkingData().it_UserDevilkingEXE)
		{
			bossControl.InitialSpeach();
		}
		else
		{
			bossControl.TransformStart();
		}
	}
	public void BossRun()
	{
		// This sets bl_BossStageStart rather than bl_Run; BossGroundShow is the method that sets
		// bl_Run.
		bl_BossStageStart = true;
		setEnableMoveUp(true);
		setEnableMoveDown(true);
		setEnableFever(true);
		setEnableSkill(true);
		userControl.Run();
		bossControl.Run();
	}
	public void StopRun()
	{
		bl_Run = false;
		setEnableMoveUp(false);
		setEnableMoveDown(false);
		setEnableFever(false);
		setEnableSkill(false);
		// The stop argument is stage index × map count × 20. For example, stage 1 with 5 maps
		// gives 100, and stage 0 gives 0. Each enemy gets the same value.
		userControl.Stop((float)it_CurrentStage * stageData.it_MapCount * 20f);
		if (EnermyControlList != null)
		{
			for (int i = 0; i < EnermyControlList.Length; i++)
			{
				EnermyControlList[i].Stop((float)it_CurrentStage * stageData.it_MapCount * 20f);
			}
		}
	}

	public void VisibleResult()
	{
		RemoveAll();
		am_NextStage.SetTrigger("NextStageLMOut");
		SetResult ();
	}

	public void SetResult()
	{
	}
	#region Widget
	public void AddFever(int it_AddFever)
	{
		// The gain is scaled by the fury percentage. For example, fury 25 with a gain of 2 adds 2
		// × 1.25 = 2.5.
		fl_FeverCount += it_AddFever * (1f + ((float)stageData.it_UserFury / 100f));
		// Reaching 100 clamps the count to exactly 100 and marks the user as full. The fever
		// button is shown unless the player is in a tunnel or pigeon state, and the full indicator
		// is shown if it is not already active.
		if (fl_FeverCount >= 100)
		{
			fl_FeverCount = 100;
			userControl.FeverFull(true);
			if (!userControl.isTunnel() && !userControl.isPigeon())
			{
				go_Fever.SetActive(true);
			}
			if (!go_FeverFull.activeSelf)
			{
				go_FeverFull.SetActive(true);
			}
		}
	}
	public void AddCombo(int it_AddGage)
	{
		it_Combo++;
		// it_Combo is incremented first, so the multiplier uses the new count. For example, a
		// combo that becomes 4 with a gain of 2 adds (4 × 0.04 + 1) × 2 = 2.32.
		fl_ComboGage += ((float)it_Combo * 0.04f + 1) * it_AddGage;
		if (it_Combo > 0)
		{
			StartCoroutine ("ComboTextChange");
		}
		else
		{
			tx_Combo.text = string.Empty;
		}
	}
	#endregion
	public void Fever()
	{
		// The exact == 100 test works because AddFever clamps to 100.
		if (fl_FeverCount == 100 && userControl.isFeverEnable() && bl_Fever)
		{
			audioControl.PlayButtonClick();
			// At tutorial step 10, set at the end of Tutorial1Fever, this clears the overlay and
			// resumes running so that the fever below is actually used.
			if (it_UserTutorialWatch == 1 && it_UserTutorialSort == 10)
			{
				pc_Before = null;
				bl_Run = true;
				tf_Block.gameObject.SetActive(false);
			}
			// Fever is used only while running: the count goes back to 0 and the full indicator is
			// hidden.
			if (bl_Run)
			{
				go_FeverFull.SetActive(false);
				fl_FeverCount = 0;
				userControl.OnFever();
				go_Fever.GetComponent<Animator>().SetTrigger("Use");
				audioControl.SubPlayEffectSound(Params.AudioClip.FeverActive);
			}
		}
	}
	public void Skill()
	{
		if (userControl.isSkillEnable() && bl_Skill)
		{
			audioControl.PlayButtonClick();
			// Step 7 is reached after the skill prompt in Tutorial1. setEnableSkill(false) leaves
			// bl_Skill false, so later taps are ignored until skill is enabled again, for example
			// by StartRun.
			if (it_UserTutorialWatch == 1 && it_UserTutorialSort == 7)
			{
				pc_Before = null;
				bl_Run = true;
				tf_Block.gameObject.SetActive(false);
				setEnableSkill(false);
			}
			if (bl_Run)
			{
				go_SkillEnable.SetActive(false);
				userControl.Skill();
				// This is set when the player's x differs from fl_SkillPos by more than 5. For
				// example, fl_SkillPos 10 and x 16 sets it.
				if (Mathf.Abs(userControl.getXPos() - fl_SkillPos) > 5f)
				{
					bl_AngelSkillUse = true;
				}
				// For skill index 8, the skill icon is reloaded for the current skin and the
				// mana-lack marker is hidden.
				if (stageData.it_UserSkillIdx == 8)
				{
					im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, 
						saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
					go_ManaLack.SetActive(false);
				}
			}
		}
	}

	public void HitTiming()
	{
		audioControl.SubPlayEffectSound(Params.AudioClip.Hit);
		tf_TimingGage.GetChild(2).GetComponent<Animator>().SetTrigger("Click");
		// The timing is judged only while the player is moving downward. A fill from 0.3 to 0.55
		// inclusive counts as a hit and calls Pigeon; any other fill ends the pigeon state.
		if (userControl.getCurrentSpeed().y < 0)
		{
			if (tf_TimingGage.GetChild(1).GetComponent<Image>().fillAmount >= 0.3f && tf_TimingGage.GetChild(1).GetComponent<Image>().fillAmount <= 0.55f)
			{
				userControl.Pigeon();
			}
			else
			{
				userControl.PigeonFinish();
			}
		}
	}

	public void HitTimingMove()
	{
		if (userControl.isPigeon())
		{
			// The fill is the player's y as a fraction of the maximum pigeon height. For example,
			// y at half of Params.fl_PigeonMaxYPos gives 0.5, which is inside the hit window.
			tf_TimingGage.GetChild(1).GetComponent<Image>().fillAmount = userControl.getYPos() / Params.fl_PigeonMaxYPos;
		}
	}

	public void SkillTouchUp()
	{
		// Skill 9 is a held skill; lifting the touch while it is active ends it.
		if (userControl.getSkillIdx() == 9 && userControl.getUserState() == Params.UnitState.Skill)
		{
			userControl.FinishSkill();
		}
	}
	public void OnClickUserTimeMachine()
	{
		// bl_TimeMachineUse limits the +10 time bonus to a single use.
		if (!bl_TimeMachineUse)
		{
			audioControl.SubPlayEffectSound(Params.AudioClip.TimeMachineUse);
			bl_TimeMachineUse = true;
			fl_Time += 10;
		}
	}

	/// <summary>
	/// After 0.5s, non-Versus games show the start banner for 2s. The rank and EXE pairs are then
	/// checked in order; they are all distinct, so at most one story dialog opens, and its close
	/// starts CountDown. With no match, CountDown starts at once.
	/// </summary>
	private IEnumerator StageLevel()
	{
		yield return new WaitForSeconds(0.5f);
		if (gameSort != Params.GameSort.Versus)
		{
			go_StageStart.SetActive(true);
			yield return new WaitForSeconds(2f);
			go_StageStart.SetActive(false);
			if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Rain, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.FallingRock, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Night, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Wind, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Construction, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Zoo, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State7, false, 0, 
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 3,
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 0,
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
			{
				GameObject go = Instantiate(oj_Dialog) as GameObject;
				go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 3,
				delegate {
					StartCoroutine("CountDown");
				});
			}
			else
			{
				StartCoroutine("CountDown");
			}
		}
		else
		{
			StartCoroutine("CountDown");
		}
	}

	/// <summary>
	/// CountDown plays the start effect and sound, waits 2s, picks music by gameSort and calls
	/// StartRun, which may replace that music. It then enables the pause button and every control.
	/// In the boss and subway-dialog cases, this enables the buttons while bl_Run is still false.
	/// </summary>
	private IEnumerator CountDown()
	{
		ps_CountDownStart.Play(true);
		audioControl.SubPlayEffectSound(Params.AudioClip.CountDown);
		yield return new WaitForSeconds(2f);

		//전투러니시작
		if (gameSort == Params.GameSort.Versus)
		{
			audioControl.PlayBGM(Params.AudioClip.PVP);
		}
		else if (gameSort == 0 || gameSort == Params.GameSort.Boss)
		{
			audioControl.PlayBGM(Params.AudioClip.Play);
		}
		else if (gameSort == Params.GameSort.AngelCom)
		{
			audioControl.PlayBGM(Params.AudioClip.PVP);
		}
		StartRun();
		go_Pause.SetActive(true);
		setEnableFever(true);
		setEnableSkill(true);
		setEnableMoveUp(true);
		setEnableMoveDown(true);
	}
	private IEnumerator FinishCountDown()
	{
		im_CountDown.GetComponent<RectTransform>().localScale = new Vector2 (1,1);
		im_CountDown.gameObject.SetActive (true);
		// The loop runs for i = 3, 2, 1 and 0. It loads the matching digit sprite for 3 to 1,
		// plays the sound at 2 and hides the image at 0. Each step waits 1s, so the whole sequence
		// takes about 4s.
		for (int i = 3; i > -1; i--)
		{
			if (i > 0)
			{
				im_CountDown.GetComponent<RectTransform>().localScale = new Vector2 (1,1);
				im_CountDown.sprite = Resources.Load("Images/UIs/Icons/" + i, typeof(Sprite)) as Sprite;
				if (i == 2)
				{
					audioControl.SubPlayEffectSound(Params.AudioClip.CountDown);
				}
			}
			else
			{
				im_CountDown.gameObject.SetActive (false);
			}
			yield return new WaitForSeconds(1f);
		}
	}


	public void setEnableMoveUp(bool bl_Enable)
	{
		// The white or gray tint of child 0 is only visual; bl_MoveUp holds the actual enabled
		// state.
		if (bl_Enable)
		{
			tf_MoveUp.GetChild(0).GetComponent<Image>().color = Color.white;
		}
		else
		{
			tf_MoveUp.GetChild(0).GetComponent<Image>().color = Color.gray;
		}
		bl_MoveUp = bl_Enable;
	}

	public void setEnableMoveDown(bool bl_Enable)
	{
		if (bl_Enable)
		{
			tf_MoveDown.GetChild(0).GetComponent<Image>().color = Color.white;
		}
		else
		{
			tf_MoveDown.GetChild(0).GetComponent<Image>().color = Color.gray;
		}
		bl_MoveDown = bl_Enable;
	}
	public void setEnableSkill(bool bl_Enable)
	{
		bl_Skill = bl_Enable;
		// go_SkillEnable is shown exactly when the skill is disabled, acting as a cover over the
		// skill button.
		go_SkillEnable.SetActive(!bl_Skill);
	}
	public void setEnableFever(bool bl_Enable)
	{
		bl_Fever = bl_Enable;
	}
}
