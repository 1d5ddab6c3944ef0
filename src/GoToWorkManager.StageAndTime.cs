using UnityEngine;
using UnityEngine.UI;

public partial class GoToWorkManager : MonoBehaviour {
	#region 이동 정지 때 실행

	void MoveStage() {
		// Difficulty grows with elapsed time (start time minus remaining time): 3.3166666 per
		// second plus 1, truncated. For example, 6 seconds elapsed gives (int)(19.9 + 1) = 20.
		stageData.it_Difficulty = (int)(3.3166666f * (stageData.fl_StartTime - fl_Time) + 1f); // -201208: 난이도 계산식 추가
		// The gap shrinks by 1/25 per difficulty level above 1, so difficulty 20 gives 15 - 19/25
		// = 14.24. Past difficulty 376 the gap goes below zero, because nothing here clamps it.
		stageData.fl_PeopleGap = 15f - ((stageData.it_Difficulty - 1) / 25f); // -201208: 난이도 계산식 추가

		if(gameSort == Params.GameSort.Versus) {
			// Each ground tile is 20 units wide. Once the player is more than one tile past it,
			// the tile jumps forward by the whole strip length (20 times the tile count), so the
			// loop stays seamless only while the tiles sit back to back at 20-unit spacing.
			for(int i = 0; i < tf_Grounds.childCount; i++) { // 맵 무한 반복
				if(tf_Grounds.GetChild(i).localPosition.x < userControl.transform.localPosition.x - 20f) { // 유저가 해당 맵을 통과했다면
					tf_Grounds.GetChild(i).localPosition = new Vector3(tf_Grounds.GetChild(i).localPosition.x + 20f * tf_Grounds.childCount, tf_Grounds.GetChild(i).localPosition.y, tf_Grounds.GetChild(i).localPosition.z); // 첫 번째 반복 맵의 위치로
				}
			}
		
			for(int i = 0; i < tf_Foregrounds.childCount; i++) { // 앞의 전봇대 무한 반복
				if(tf_Foregrounds.GetChild(i).localPosition.x < userControl.transform.localPosition.x - 20f) { // 유저가 통과했다면
					// The jump length uses the ground tile count, not the foreground count, so
					// foregrounds must be laid out over the same number of 20-unit slots as the
					// ground.
					tf_Foregrounds.GetChild(i).localPosition = new Vector3(tf_Foregrounds.GetChild(i).localPosition.x + 20f * tf_Grounds.childCount, tf_Foregrounds.GetChild(i).localPosition.y, tf_Foregrounds.GetChild(i).localPosition.z); // 다시 뒤로
				}
			}
		
			for(int i = 0; i < tf_Buildings.childCount; i++) { // 건물 무한 반복
				if(tf_Buildings.GetChild(i).localPosition.x < userControl.transform.localPosition.x - 20f) { // 유저가 통과했다면
					// Buildings also wrap by the ground strip length, so their layout has to match
					// the ground tile count.
					tf_Buildings.GetChild(i).localPosition = new Vector3(tf_Buildings.GetChild(i).localPosition.x + 20f * tf_Grounds.childCount, tf_Buildings.GetChild(i).localPosition.y, tf_Buildings.GetChild(i).localPosition.z); // 다시 뒤로
				}
			}

			for(int i = 0; i < tf_MonsterGroups.childCount; i++) { // 요괴들 무한 반복
				// Monster groups use a 15-unit spacing and their own child count. With 4 groups, a
				// passed group moves 60 units ahead.
				if (tf_MonsterGroups.GetChild(i).localPosition.x < userControl.transform.localPosition.x - 15f)
				{ // 유저가 통과했다면
					tf_MonsterGroups.GetChild(i).localPosition = new Vector3(tf_MonsterGroups.GetChild(i).localPosition.x + 15f * tf_MonsterGroups.childCount, tf_MonsterGroups.GetChild(i).localPosition.y, tf_MonsterGroups.GetChild(i).localPosition.z); // 다시 뒤로
				}
			}
		} else if(gameSort == Params.GameSort.Dracula || gameSort == Params.GameSort.Boss) {
			for(int i = 0; i < tf_BossGrounds.childCount; i++) { // 보스 맵 무한 반복
				if(tf_BossGrounds.GetChild(i).localPosition.x < userControl.transform.localPosition.x - 20f) { // 유저가 해당 맵을 통과했다면
					tf_BossGrounds.GetChild(i).localPosition = new Vector3(tf_BossGrounds.GetChild(i).localPosition.x + 20f * tf_BossGrounds.childCount, tf_BossGrounds.GetChild(i).localPosition.y, tf_BossGrounds.GetChild(i).localPosition.z); // 첫 번째 반복 맵의 위치로
				}
			}

			for(int i = 0; i < tf_BossBuildings.childCount; i++) { // 보스 건물 무한 반복
				if(tf_BossBuildings.GetChild(i).localPosition.x < userControl.transform.localPosition.x - 20f) { // 유저가 통과했다면
					// Boss buildings wrap by the boss ground strip length, so they must share the
					// boss ground's slot count.
					tf_BossBuildings.GetChild(i).localPosition = new Vector3(tf_BossBuildings.GetChild(i).localPosition.x + 20f * tf_BossGrounds.childCount, tf_BossBuildings.GetChild(i).localPosition.y, tf_BossBuildings.GetChild(i).localPosition.z); // 다시 뒤로
				}
			}
		}
	}

	#endregion

	#region 게임 정지 때 실행

	void NextStage() {
		int oneMapWidth = 20; // 맵 하나당 20
		// A stage ends when the player's x covers the stage's map count times 20. For AngelCom it
		// also ends on every fifth floor once the boss HP reaches exactly 0.
		if(userControl.getXPos() >= stageData.it_MapCount * oneMapWidth // 유저가 해당 스테이지의 맵만큼 도달하거나
				|| (gameSort == Params.GameSort.AngelCom && stageData.it_Difficulty % 5 == 0 && bossControl != null && bossControl.getBossHP() == 0)) { // 관리자님이 처치되었다면
			// Only stages 0 and 1 advance here. On the third stage, or in the second tutorial,
			// Dracula mode goes to SuccessRun instead. Boss mode does nothing further.
			if(it_CurrentStage < 2 && it_UserTutorialWatch != 1) { // 마지막 스테이지가 아니고 2튜 스테이지가 아니라면
				if(gameSort == Params.GameSort.Dracula || gameSort == Params.GameSort.Boss) {
					// The banner reads the next stage's entry, so the stage list needs at least
					// it_CurrentStage + 2 entries. The order of the checks matters: leaving a
					// subway is tested before the plain "next stage" cases.
					if(en_StageList[it_CurrentStage + 1] == Params.Stage.SubWay) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "지하철로 내려가는 중...");
					} else if(en_StageList[it_CurrentStage] == Params.Stage.SubWay && en_StageList[it_CurrentStage + 1] == Params.Stage.Normal) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "지하철에서 올라가는 중...");
					} else if(en_StageList[it_CurrentStage] == Params.Stage.SubWay && en_StageList[it_CurrentStage + 1] == Params.Stage.FallingRock) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "낙석지역으로 올라가는 중...");
					} else if(en_StageList[it_CurrentStage] == Params.Stage.SubWay && en_StageList[it_CurrentStage + 1] == Params.Stage.Construction) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "공사지역으로 올라가는 중...");
					} else if(en_StageList[it_CurrentStage + 1] == Params.Stage.Normal) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "다음 골목으로 이동 중...");
					} else if(en_StageList[it_CurrentStage + 1] == Params.Stage.FallingRock) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "낙석지역으로 이동 중...");
					} else if(en_StageList[it_CurrentStage + 1] == Params.Stage.Construction) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "공사지역으로 이동 중...");
					} else if(en_StageList[it_CurrentStage + 1] == Params.Stage.Zoo) {
						tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "동물들이 동물원을 탈출했어요!");
					}
					// The stage index advances only for Dracula/Boss. AngelCom tracks progress
					// through difficulty instead.
					it_CurrentStage++; // 다음 스테이지로 이동
				} else if(gameSort == Params.GameSort.AngelCom) {
					// Records the x where each floor ended, before the angel obstacle state below
					// is reset for the new floor.
					al_StageDistanceList.Add(userControl.transform.localPosition.x);

					angelObstacleSort = Params.AngelObstacleSort.None;
					fl_AngelMakeXPos = -1f;
					fl_AngelObstaclePos = 10f;
					fl_SkillPos = -1f;
					fl_SkillFinishPos = -1f;

					stageData.it_Difficulty++;
					// Map count is half the difficulty (integer division) plus 5. For example,
					// difficulty 7 gives 3 + 5 = 8 maps, that is 160 units.
					stageData.it_MapCount = (stageData.it_Difficulty / 2) + 5;

					tx_NextStage.text = Language.getWord(Language.Scene.GoToWork, "천족의 회사 ") + stageData.it_Difficulty + Language.getWord(Language.Scene.GoToWork, "층");
					tx_AngelNextStage.text = Language.getWord(Language.Scene.GoToWork, "천족의 회사 ") + stageData.it_Difficulty + Language.getWord(Language.Scene.GoToWork, "층");
				}

				// Difficulty was already raised above, so this picks the boss banner when the
				// floor being entered is a multiple of 5.
				if(gameSort == Params.GameSort.AngelCom && stageData.it_Difficulty % 5 == 0) {
					am_NextStage.SetTrigger("AngelNextStageIn"); // 관리자님 층 배너 등장
				} else {
					am_NextStage.SetTrigger("NextStageIn"); // 다음 스테이지 배너 등장
				}

				// Running stops while the banner plays. Resuming is left to the banner flow.
				StopRun(); // 달리기 정지
			} else if(gameSort == Params.GameSort.Dracula) {
				SuccessRun();
			}
		}
	}
	// 바라바 단독 게임 - 164
	void SuccessRun() {
		// Clearing bl_Run first stops TimeChange from also ending the run and posting a second
		// result.
		bl_Run = false; // 게임 실행 여부 비활성화

		// 방향키 상태 변경
		setEnableMoveUp(false);
		setEnableMoveDown(false);

		userControl.Finish(); // 유저 마무리

		if(EnermyControlList != null) { // 만약 적 오브젝트 목록이 있다면
			for(int i = 0; i < EnermyControlList.Length; i++) {
				EnermyControlList[i].Finish(); // 모든 적 마무리
			}
		}

		if(draculaControl != null) { // 만약 뱀파이어 백작 오브젝트가 있다면
			draculaControl.Finish(); // 마무리
		}

		if(bossControl != null) { // 만약 보스 오브젝트가 있다면
			bossControl.Stop();
		}

		FinishButtons(); // 일시정지 비활성화

		WWWForm missionForm = new WWWForm();
		// Time used = start time plus every 10-second extension (each counted time machine, ticket
		// use, ad use) minus the time left. For example, 30 + 10 - 4 = 36.
		missionForm.AddField("fl_Time", stageData.fl_StartTime + (it_TimeMachineCount * 10) + (bl_TimeMachineUse ? 10 : 0) + (bl_AddTimeMachine ? 10 : 0) - fl_Time + "");
		// The distance adds the completed stages as full map lengths. For example, on stage 2 with
		// 8 maps: x + 2 * 20 * 8 = x + 320.
		missionForm.AddField("fl_Distance", (userControl.getXPos() + (it_CurrentStage * 20f * stageData.it_MapCount)) + "");
		missionForm.AddField("it_ComboCount", it_Combo + "");
		missionForm.AddField("fl_ComboGage", fl_ComboGage + "");
		missionForm.AddField("it_CatchUserChrIdx", it_CatchUserChrIdx + "");
		missionForm.AddField("it_TimeMachineCount", it_TimeMachineCount + "");
		missionForm.AddField("it_UserTimeMachineUse", bl_TimeMachineUse ? "1" : "0");
		missionForm.AddField("it_ADTimeMachineUse", bl_AddTimeMachine ? "1" : "0");
		missionForm.AddField("it_Bonus", it_MoneyCount + "");
		missionForm.AddField("it_GetItemCount", it_GetItemCount + "");
		missionForm.AddField("it_CatCrashCount", it_CatCrashCount + "");
		missionForm.AddField("st_SecretKey", stageData.st_SecretKey);
		// In the second tutorial the result is posted only after both dialogs close, so the post
		// waits on player input.
		if(it_UserTutorialWatch == 1) { // 만약 2튜 스테이지라면
			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, it_UserTutorialSort, delegate {
				audioControl.PlayBGM(Params.AudioClip.Main);

				GameObject go_Dialog1 = Instantiate(oj_Dialog) as GameObject;
				go_Dialog1.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, 11, delegate {
					wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
				});
			});
		} else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 4
				  && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400) { // 로리퀸 vs 바라바 / 바라바 (정상 &  쉬움) - 161 24v2
			audioControl.PlayBGM(Params.AudioClip.Main);

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 1, delegate {
				wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
			});
		} else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 2
				  && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700) { // 바미온 / 바미온 / 바미온
			audioControl.PlayBGM(Params.AudioClip.Main);

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State8, false, 1, delegate {
				wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
			});
		} else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 5
				  && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400) { // 타임머신 vs 바라바 / 바라바 (타임머신 VS 바라바 - 쉬움)
			audioControl.PlayBGM(Params.AudioClip.Intro);

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			// After this dialog the win is shown as a fail. The form is handed to the dialog
			// rather than posted here, so sending it depends on DialogControl.
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 4, delegate {
				// 타임머신 vs 바라바에서는 이기더라도 퀘스트 실패로 처리
				im_ResultText.color = new Color(0.9686f, 0.2392f, 0.0156f);
				im_ResultText.sprite = Resources.Load("Images/UIs/Icons/ResultFail" + Language.getUserArea(), typeof(Sprite)) as Sprite;

				audioControl.StopBase();
				audioControl.SubPlayBGM(Params.AudioClip.Fail);

				am_UI.SetTrigger("UIResultNewFail");

				StartCoroutine("FailFinish");
			});
			go_Dialog.GetComponent<DialogControl>().setMissionForm("GoToWorkResult_v5", missionForm);
		} else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 5
				  && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500) { // 타임머신 vs 바라바 / 바라바 (타임머신 VS 바라바 - 보통)
			audioControl.PlayBGM(Params.AudioClip.Intro);

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 8, delegate {
				// 타임머신 vs 바라바에서는 이기더라도 퀘스트 실패로 처리
				im_ResultText.color = new Color(0.9686f, 0.2392f, 0.0156f);
				im_ResultText.sprite = Resources.Load("Images/UIs/Icons/ResultFail" + Language.getUserArea(), typeof(Sprite)) as Sprite;

				audioControl.StopBase();
				audioControl.SubPlayBGM(Params.AudioClip.Fail);

				am_UI.SetTrigger("UIResultNewFail");

				StartCoroutine("FailFinish");
			});
			go_Dialog.GetComponent<DialogControl>().setMissionForm("GoToWorkResult_v5", missionForm);
		} else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 5
				  && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700) { // 바르바 vs 천진선 / 바라바 / 천진선
			audioControl.PlayBGM(Params.AudioClip.Intro);

			GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
			go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 14, delegate {
				wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
			});
		} else {
			wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
		}
	}
	#endregion

	#region 시간 변경
	public void TimeChange() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		// 텍스트
		sb.Append((int) fl_Time);
		sb.Append(" <size=55>");
		sb.Append(ChangFloatToTime(fl_Time).Split(new char[] { '.' })[1]);
		sb.Append("</size>");
		tx_Time.text = sb.ToString();

		// bl_FinishCountDown makes the countdown or warning start only once per run. For AngelCom
		// it is reset when the next character takes over.
		if(fl_Time <= 3f && !bl_FinishCountDown && gameSort == Params.GameSort.Versus) { // 시간이 3 이하라면
			bl_FinishCountDown = true;
			StartCoroutine("FinishCountDown"); // 끝나기 3초전 카운트 시작
		} else if(fl_Time <= 3f && !bl_FinishCountDown && gameSort == Params.GameSort.AngelCom) {
			bl_FinishCountDown = true;
			am_TimeWarning.SetTrigger("Active");
		} else {
			if(fl_Time <= 5f && it_TimeUpIndex == 0 && (gameSort == Params.GameSort.Dracula || gameSort == Params.GameSort.Boss)) { // 시간이 5 이하이고 서로 다른 시점에서 다르게 한 번씩만 실행한다면
				tx_Time.color = new Color(0.7137f, 0.1608f, 0f); // 채도를 올리고
				tx_Time.fontSize = 95; // 텍스트를 키움

				// True only in the frame where the time has just crossed a whole second, within
				// one fixed step. For example, with a 0.02 step, a time of 4.99 triggers and 4.95
				// does not, so the tick sounds once per second.
				if(fl_Time < (int)(fl_Time + 1f) && fl_Time >= (int)(fl_Time + 1f) - Time.fixedDeltaTime) { // 다음 초과 현재 초 사이의 시간이라면
					audioControl.SubPlayEffectSound(Params.AudioClip.TimeUp); // 사운드 재생
				}
			} else if(fl_Time > 5f) { // 시간이 5 초과라면
				// Going back above 5 seconds, for example after an extension, restores the normal
				// timer look.
				it_TimeUpIndex = 0;

				tx_Time.color = new Color(0f, 1f, 0.5921f); // 채도를 내리고
				tx_Time.fontSize = 85; // 텍스트를 내림

				StopCoroutine("TimeUp"); // 타임 엎 종료
			}
		}

		if(bl_Run) { // 만약 실행 중이라면
			// Because bl_Run guards this block and each branch clears it or rearms the time, the
			// end-of-time work runs once per expiry.
			if(fl_Time <= 0f) { // 남은 시간이 0초 이하라면
				if(gameSort == Params.GameSort.Versus) {
					bl_Run = false; // 게임 실행 종료

					// 방향키 상태 변경
					setEnableMoveUp(false);
					setEnableMoveDown(false);

					userControl.Finish(); // 유저 마무리

					if(EnermyControlList != null) { // 만약 적 오브젝트 목록이 있다면
						for(int i = 0; i < EnermyControlList.Length; i++) {
							EnermyControlList[i].Finish(); // 모든 적 마무리
						}
					}

					if(draculaControl != null) { // 만약 뱀파이어 백작 오브젝트가 있다면
						draculaControl.Finish(); // 마무리
					}

					if(bossControl != null) { // 만약 보스 오브젝트가 있다면
						bossControl.Stop();
					}

					FinishButtons(); // 일시정지 비활성화
					
					float fl_UserPVEDistance = userControl.getXPos();
					string st_UserPVEData = userControl.getMoveData();

					WWWForm missionForm = new WWWForm();
					// The PVE distance adds the completed stages as full map lengths, like the
					// work result.
					missionForm.AddField("fl_UserPVEDistance", (userControl.getXPos() + (it_CurrentStage * stageData.it_MapCount * 20f)) + "");
					missionForm.AddField("st_UserPVEData", userControl.getMoveData());
					missionForm.AddField("st_UserGoToPVEKey", stageData.st_SecretKey);
					wwwHelper.post("GoToPVEResult_v2", null, true, missionForm);
				} else if(gameSort == Params.GameSort.Dracula || gameSort == Params.GameSort.Boss) {
					bl_Run = false; // 게임 실행 종료

					// 방향키 상태 변경
					setEnableMoveUp(false);
					setEnableMoveDown(false);

					// Only one extension is offered per run. Once an ad or a ticket has been used,
					// running out of time ends the game.
					if(!bl_AddTimeMachine && !bl_TimeMachineUse) { // 만약 광고를 시청하지 않았고 타임머신을 사용하지 않았다면
						TimeMachine(); // 타임머신 관련 팝업 생성
					} else { // 만약 광고를 시청했다면
						userControl.Finish(); // 유저 마무리

						if(EnermyControlList != null) { // 만약 적 오브젝트 목록이 있다면
							for(int i = 0; i < EnermyControlList.Length; i++) {
								EnermyControlList[i].Finish(); // 모든 적 마무리
							}
						}

						if(draculaControl != null) { // 만약 뱀파이어 백작 오브젝트가 있다면
							draculaControl.Finish(); // 마무리
						}

						if(bossControl != null) { // 만약 보스 오브젝트가 있다면
							bossControl.Stop();
						}

						FinishButtons(); // 일시정지 비활성화

						WWWForm missionForm = new WWWForm();
						missionForm.AddField("fl_Time", stageData.fl_StartTime + (it_TimeMachineCount * 10) + (bl_TimeMachineUse ? 10 : 0) + (bl_AddTimeMachine ? 10 : 0) - fl_Time + "");
						// Boss runs report raw x, because the boss map does not advance stages.
						missionForm.AddField("fl_Distance", (userControl.getXPos() + (gameSort == Params.GameSort.Boss ? 0 : it_CurrentStage * 20f * stageData.it_MapCount)) + "");
						missionForm.AddField("it_ComboCount", it_Combo + "");
						missionForm.AddField("fl_ComboGage", fl_ComboGage + "");
						missionForm.AddField("it_CatchUserChrIdx", it_CatchUserChrIdx + "");
						missionForm.AddField("it_TimeMachineCount", it_TimeMachineCount + "");
						missionForm.AddField("it_UserTimeMachineUse", bl_TimeMachineUse ? "1" : "0");
						missionForm.AddField("it_ADTimeMachineUse", bl_AddTimeMachine ? "1" : "0");
						missionForm.AddField("it_Bonus", it_MoneyCount + "");
						missionForm.AddField("it_GetItemCount", it_GetItemCount + "");
						missionForm.AddField("it_CatCrashCount", it_CatCrashCount + "");
						missionForm.AddField("st_SecretKey", stageData.st_SecretKey);
						wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
					}
				} else if(gameSort == Params.GameSort.AngelCom) { // 천족의 회사
					// Hashtable.Add throws on a duplicate key, so each character index may appear
					// only once in the order list.
					ht_ChrDistanceList.Add(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx, userControl.getMoveDistance());

					stageData.it_ChrOrder++;
					if(stageData.it_ChrOrder < stageData.ja_ChrOrderList.Length) {
						// Lane and x are captured before MakeUser replaces the runner, so the next
						// character resumes at the same spot.
						int after_zPos = userControl.getZPos();

						userControl.FinishTime();

						// The time is based on the current character's strength.
						// For example, strength 50 gives 10 * 150 / 100 = 15 seconds.
						fl_Time = 10 * (stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrStrength + 100) / 100f; // 10 * (체력 + 100) / 100
						ChangeIconList();

						float xPos = userControl.getXPos();

						MakeUser();

						// A pending angel spawn is pushed one max speed ahead of its recorded x,
						// so the new runner does not start on top of it.
						if(fl_AngelMakeXPos != -1f) {
							angelObstacleSort = Params.AngelObstacleSort.None;
							fl_AngelObstaclePos = fl_AngelMakeXPos + userControl.getMaxSpeed();
							fl_AngelMakeXPos = -1f;
						}

						userControl.setZPos(after_zPos);
						userControl.ChangeMapPos(xPos);
						userControl.Run();

						// 방향키 상태 변경
						setEnableMoveUp(true);
						setEnableMoveDown(true);

						setEnableSkill(false);

						userControl.SetInvincibleGet(true);
						// A 3-second invincibility covers the handover.
						userControl.SetInvincible(3f);

						if(st_CameraTrigger == "CameraZoomIn") {
							CameraControl("CameraZoomOut");
						}

						bl_FinishCountDown = false;
						am_TimeWarning.SetTrigger("Initial");
					} else {
						bl_Run = false; // 게임 실행 종료

						// 방향키 상태 변경
						setEnableMoveUp(false);
						setEnableMoveDown(false);

						userControl.Finish(); // 유저 마무리

						if(EnermyControlList != null) { // 만약 적 오브젝트 목록이 있다면
							for(int i = 0; i < EnermyControlList.Length; i++) {
								EnermyControlList[i].Finish(); // 모든 적 마무리
							}
						}

						if(draculaControl != null) { // 만약 뱀파이어 백작 오브젝트가 있다면
							draculaControl.Finish(); // 마무리
						}

						if(bossControl != null) { // 만약 보스 오브젝트가 있다면
							bossControl.Stop();
						}

						FinishButtons(); // 일시정지 비활성화
						
						string st_UserChrDistanceList = "";
						for(int i = 0; i < stageData.ja_ChrOrderList.Length; i++) {
							if(i != 0) {
								st_UserChrDistanceList += ",";
							}
							// The distances are listed in the character order. The cast fails if a
							// character in the order never got an entry.
							st_UserChrDistanceList += (float)ht_ChrDistanceList[stageData.ja_ChrOrderList[i].it_ChrIdx] + "";
						}

						WWWForm missionForm = new WWWForm();
						missionForm.AddField("it_MaxStage", stageData.it_Difficulty + "");
						missionForm.AddField("st_UserChrDistanceList", st_UserChrDistanceList);
						missionForm.AddField("st_UserGoToAngelComKey", stageData.st_SecretKey);
						wwwHelper.post("GoToAngelComResult", null, true, missionForm);
					}
				}
			}
		}
	}
	#endregion

	#region 타임머신
	void TimeMachine() {
		// While the ad-free pass is active, the 10 seconds are granted without an ad or a ticket.
		if(Util.NowTime() <= Util.getParsedDate(saveData.getUserData().dt_UserADFreeFinishTime)) { // 광고 프리패스 종료 시간이 지나지 않았다면
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "광고 프리패스"), Language.getWord(Language.Scene.GoToWork, "광고 프리패스 남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getUserData().dt_UserADFreeFinishTime)), Language.getWord(Language.Scene.GoToWork, "확인")); // 팝업 띄우기
			go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
				audioControl.SubPlayEffectSound(Params.AudioClip.TimeMachineUse); // 타임머신 사운드 재생
				bl_TimeMachineUse = true; // 타임머신 사용 여부
				fl_Time += 10f; // 시간 10초 추가
	
				go_Pause.SetActive(true); // 일시정지 버튼 활성화
				// The run resumes by setting bl_Run again. The stopped user and enemies were not
				// finished, so they can go on.
				bl_Run = true; // 다시 게임 실행 시작
				if(bossControl != null) {
					bossControl.Run();
				}

				// 방향키 상태 변경
				setEnableMoveUp(true);
				setEnableMoveDown(true);

				if(go_PauseRun.activeSelf) // 만약 일시정지상태였다면
					PauseCancel(); // 일시정지 해제
	
				userControl.SetInvincible(1f); // 유저 무적 시간 부여
			});
		} else { // 광고 프리패스 효과가 없다면
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.AD, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "광고 보기"), Language.getWord(Language.Scene.GoToWork, "광고를 보고 타임머신을 작동시킬까요?"), Language.getWord(Language.Scene.GoToWork, "확인")); // 팝업 띄우기
			go_Popup.GetComponent<PopupControl>().setOnClickAction(ShowAD); // 광고 보기
			go_Popup.GetComponent<PopupControl>().setOnClickAction2(delegate {
				// The ticket count is only checked here. Any use of the ticket would happen
				// elsewhere.
				if(saveData.getUserShopCount(Params.ShopSort.TimeMachineTicket) > 0) { // 타임머신 티켓이 있다면
					audioControl.SubPlayEffectSound(Params.AudioClip.TimeMachineUse); // 타임머신 사운드 재생
					bl_TimeMachineUse = true; // 타임머신 사용 여부
					fl_Time += 10; // 시간 10초 추가

					go_Pause.SetActive(true); // 일시정지 버튼 활성화
					bl_Run = true; // 다시 게임 실행 시작
					if(bossControl != null) {
						bossControl.Run();
					}

					// 방향키 상태 변경
					setEnableMoveUp(true);
					setEnableMoveDown(true);

					if(go_PauseRun.activeSelf) // 만약 일시정지상태였다면
						PauseCancel(); // 일시정지 해제

					userControl.SetInvincible(1f); // 유저 무적 시간 부여
				} else {
					GameObject go_Popup1 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
					go_Popup1.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "타임머신"), Language.getWord(Language.Scene.GoToWork, "타임머신 티켓이 부족해요"), Language.getWord(Language.Scene.GoToWork, "확인")); // 타임머신 없다
					go_Popup1.GetComponent<PopupControl>().setOnClickAction(delegate {
						// It reopens the offer so the player can still watch an ad or close the
						// popup.
						TimeMachine();
					});
				}
			});
			// Closing ends the run and posts the result with no extension counted.
			go_Popup.GetComponent<PopupControl>().setOnClickClose(delegate {
				userControl.Finish(); // 유저 마무리

				if(EnermyControlList != null) { // 만약 적 오브젝트 목록이 있다면
					for(int i = 0; i < EnermyControlList.Length; i++) {
						EnermyControlList[i].Finish(); // 모든 적 마무리
					}
				}

				if(draculaControl != null) { // 만약 뱀파이어 백작 오브젝트가 있다면
					draculaControl.Finish(); // 마무리
				}

				if(bossControl != null) { // 만약 보스 오브젝트가 있다면
					bossControl.Stop();
				}

				FinishButtons(); // 일시정지 비활성화

				WWWForm missionForm = new WWWForm();
				missionForm.AddField("fl_Time", stageData.fl_StartTime + (it_TimeMachineCount * 10) + (bl_TimeMachineUse ? 10 : 0) + (bl_AddTimeMachine ? 10 : 0) - fl_Time + "");
				missionForm.AddField("fl_Distance", (userControl.getXPos() + (gameSort == Params.GameSort.Boss ? 0 : it_CurrentStage * 20f * stageData.it_MapCount)) + "");
				missionForm.AddField("it_ComboCount", it_Combo + "");
				missionForm.AddField("fl_ComboGage", fl_ComboGage + "");
				missionForm.AddField("it_CatchUserChrIdx", it_CatchUserChrIdx + "");
				missionForm.AddField("it_TimeMachineCount", it_TimeMachineCount + "");
				missionForm.AddField("it_UserTimeMachineUse", bl_TimeMachineUse ? "1" : "0");
				missionForm.AddField("it_ADTimeMachineUse", bl_AddTimeMachine ? "1" : "0");
				missionForm.AddField("it_Bonus", it_MoneyCount + "");
				missionForm.AddField("it_GetItemCount", it_GetItemCount + "");
				missionForm.AddField("it_CatCrashCount", it_CatCrashCount + "");
				missionForm.AddField("st_SecretKey", stageData.st_SecretKey);
				wwwHelper.post("GoToWorkResult_v5", null, true, missionForm);
			});
		}
	}
	#endregion

	#region 광고
	void ShowAD() {
		adsControl.Show();
	}
	#endregion

	#region 보너스 스테이지
	// 보너스 시간 변경
	void BonusTimeChange() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		// 텍스트
		sb.Append((int) fl_BonusTime);
		sb.Append(" <size=55>");
		sb.Append(ChangFloatToTime(fl_BonusTime).Split(new char[] { '.' })[1]);
		sb.Append("</size>");
		tx_Time.text = sb.ToString();

		// This is an exact float compare, so it relies on the bonus time being clamped to exactly
		// 0 elsewhere.
		if(fl_BonusTime == 0) { // 시간이 0초라면
			StartCoroutine(BonusStage(false)); // 보너스 끝내기
		} else if(fl_BonusTime <= 3 && !bl_FinishCountDown) { // 시간이 3초 이하라면
			bl_FinishCountDown = true;
			StartCoroutine("FinishCountDown"); // 끝나기 3초전 카운트 시작
		} else if(fl_BonusTime <= 5 && it_TimeUpIndex == 0) { // 시간이 5 이하이고 서로 다른 시점에서 다르게 한 번씩만 실행한다면
			tx_Time.color = new Color(0.7137f, 0.1608f, 0f); // 채도를 올리고
			tx_Time.fontSize = 95; // 텍스트를 키움

			if(fl_BonusTime < (int) (fl_BonusTime + 1f) && fl_BonusTime >= (int) (fl_BonusTime + 1f) - Time.fixedDeltaTime) { // 다음 초과 현재 초 사이의 시간이라면
				audioControl.SubPlayEffectSound(Params.AudioClip.TimeUp); // 사운드 재생
			}
		} else if(fl_BonusTime > 5) { // 시간이 5 초과라면
			it_TimeUpIndex = 0;

			tx_Time.color = new Color(0f, 1f, 0.5921f); // 채도를 내리고
			tx_Time.fontSize = 85; // 텍스트를 내림

			StopCoroutine("TimeUp"); // 타임 엎 종료
		}
	}
	#endregion
	#region 밤 배경 조명
	void NightLightControl() {
		float light_xPos = go_User.transform.localPosition.x + 2.8f; // playerBase 기반 +2.8
		for(int i = 0; i < tf_NightLight.childCount; i++) {
			// A light wraps once it is 20 units behind the player base (the +2.8 and -2.8 cancel),
			// then moves ahead by 60, which assumes three lights spaced 20 apart.
			if(tf_NightLight.GetChild(i).localPosition.x < light_xPos - 20 - 2.8f) { // -2.8은 playerBase -2.8
				tf_NightLight.GetChild(i).localPosition = new Vector3(tf_NightLight.GetChild(i).localPosition.x + (20 * 3), tf_NightLight.GetChild(i).localPosition.y, tf_NightLight.GetChild(i).localPosition.z);
			}
		}
	}
	#endregion
}
