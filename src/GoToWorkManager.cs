/*
 * Fills the loading screen before a run and keeps the current character icons in step while
 * playing. setLoadingData reads gameSort, stageData and saveData and branches three ways. AngelCom
 * shows the character-order strip through ChangeIconList. Versus shows the player beside each
 * opponent with compared stats. Other modes show either a random fan-art image or the player's own
 * stat panel. ChangeIconList depends on stageData.it_ChrOrder pointing into ja_ChrOrderList, and
 * OnApplicationPause and OnDestroy handle pausing the run and cleanup.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GoToWorkManager : MonoBehaviour
{
	/// <summary>
	/// Sets every loading-screen element for the current gameSort; icons are loaded first and the
	/// panels after, and most branches only switch objects on or off, so panels untouched by a
	/// branch keep their earlier state.
	/// </summary>
	public void setLoadingData()
	{
		// 일단 비활성화하고 다른 맵은 해당 하는 것만 사용하게
		go_PVEMap.SetActive(gameSort == Params.GameSort.Versus);
		go_Map.SetActive(!(gameSort == Params.GameSort.Versus));

		// In AngelCom the icons follow the character order, so ChangeIconList sets them from the
		// entry at it_ChrOrder instead of the player's chosen character.
		if(gameSort == Params.GameSort.AngelCom)
		{
			ChangeIconList();
		}
		else if (stageData.it_UserChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
		{
			// A player with no selected character but a devilking rank other than -1 gets the
			// devilking mini icon, loaded from one path for all three icon images.
			im_ChrIcon.sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof (Sprite)) as Sprite;
			im_MapIcon.sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof (Sprite)) as Sprite;
			im_PVEIcon.sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
		}
		else
		{
			// 20.07.25 PVE 캐릭터별 개편
			int it_UserChrIdx = -1;
			int it_UserChrSkinIdx = 0;
			// Index -1 here means no regular character was chosen, so the path is built from
			// character -1 with the devilking's skin instead of a saved character's data.
			if(stageData.it_UserChrIdx == -1)
			{
				it_UserChrSkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
			}
			else
			{
				// The saved character is looked up by its user-character index, and both its
				// character index and its skin index feed the icon path.
				it_UserChrIdx = saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx;
				it_UserChrSkinIdx = saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx;
			}
			im_ChrIcon.sprite = Resources.Load(Params.getMiniIconPath(it_UserChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
			im_MapIcon.sprite = Resources.Load(Params.getMiniIconPath(it_UserChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
			im_PVEIcon.sprite = Resources.Load(Params.getMiniIconPath(it_UserChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
		}

		if(gameSort == Params.GameSort.AngelCom)
		{
			go_FanArt.SetActive(false);

			im_LoadingBackground.sprite = Resources.Load("Images/UIs/Background/PVELoadingBackground", typeof(Sprite)) as Sprite;

			tf_MyData.gameObject.SetActive(false);
			go_LoadingInfo.SetActive(false);
			go_LoadingVS.SetActive(false);

			// AngelCom hides all opponent panels; it only uses the character-order strip below.
			for(int i = 0; i < tf_YourDataList.Length; i++)
			{
				tf_YourDataList[i].gameObject.SetActive(false);
			}

			tf_ChrList.gameObject.SetActive(true);
			// Each child of tf_ChrList takes the entry with the same index in ja_ChrOrderList, so
			// the list needs at least as many entries as the strip has children or the index
			// throws.
			for (int i = 0; i < tf_ChrList.childCount; i++)
			{
				int it_UserChrSkinIdx = 0;
				// Entries with character index -1 take the devilking's skin; others take the skin
				// saved for that character.
				if(stageData.ja_ChrOrderList[i].it_ChrIdx == -1)
                {
					it_UserChrSkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
				}
				else
                {
					it_UserChrSkinIdx = saveData.getUserChrDataByChrIdx((Params.ChrSort)stageData.ja_ChrOrderList[i].it_ChrIdx).it_UserChrSkinIdx;
				}
				// The animator picks its look from the integer "it_ChrSkin", which
				// Params.getSkinIdx builds from the character and skin index.
				tf_ChrList.GetChild(i).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(stageData.ja_ChrOrderList[i].it_ChrIdx, it_UserChrSkinIdx));
			}
		}
		else
		{
			// 20.02.16 팬아트 로딩배경
			if (gameSort != Params.GameSort.Versus && Random.Range(0, 10) < 3 && Language.getUserArea() == 0)
			{
				go_FanArt.SetActive(true);
				// Random.Range with ints excludes the upper bound. The chance above is 3 in 10
				// (values 0, 1 or 2), and the image suffix here is 0 to 9. This branch only runs
				// outside Versus and when Language.getUserArea() returns 0.
				im_FanArt.sprite = Resources.Load("Images/UIs/Background/FanArt" + Random.Range(0, 10), typeof(Sprite)) as Sprite;
			}
			else
			{
				// Without fan art, the player's own panel is filled: name, portrait, the eight
				// stats and the rank.
				go_FanArt.SetActive(false);

				// My
				tf_MyData.GetChild(1).GetComponent<Text>().text = saveData.getUserDevilkingData().st_UserDevilkingName;
				// A ranked devilking with no selected character shows the devilking image for its
				// rank; otherwise the skin portrait of the chosen character or the devilking skin
				// is used.
				if(stageData.it_UserChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
				{
					tf_MyData.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
				}
				else
				{
					// 20.07.25 PVE 캐릭터별 개편
					int it_UserChrIdx = -1;
					int it_UserChrSkinIdx = 0;
					if(stageData.it_UserChrIdx == -1)
					{
						it_UserChrSkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
					}
					else
					{
						it_UserChrIdx = saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx;
						it_UserChrSkinIdx = saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx;
					}
					tf_MyData.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getSkinPath(it_UserChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                    // The horizontal pivot is mirrored as 1 minus the value from getPVESkinPivot,
                    // with a y pivot of 0. For example, 0.3 becomes 0.7.
                    tf_MyData.GetChild(0).GetComponent<RectTransform>().pivot = new Vector2(1 - Params.getPVESkinPivot(it_UserChrIdx), 0);
				}

				// Adding string.Empty turns each int stat into its text. Children 2 to 9 hold the
				// stats in a fixed order, so the panel's child order must match.
				tf_MyData.GetChild(2).GetChild(0).GetComponent<Text>().text = stageData.it_UserMaxSpeed + string.Empty;
				tf_MyData.GetChild(3).GetChild(0).GetComponent<Text>().text = stageData.it_UserAccel + string.Empty;
				tf_MyData.GetChild(4).GetChild(0).GetComponent<Text>().text = stageData.it_UserMana + string.Empty;
				tf_MyData.GetChild(5).GetChild(0).GetComponent<Text>().text = stageData.it_UserAvoid + string.Empty;
				tf_MyData.GetChild(6).GetChild(0).GetComponent<Text>().text = stageData.it_UserFury + string.Empty;
				tf_MyData.GetChild(7).GetChild(0).GetComponent<Text>().text = stageData.it_UserLucky + string.Empty;
				tf_MyData.GetChild(8).GetChild(0).GetComponent<Text>().text = stageData.it_UserStrength + string.Empty;
				tf_MyData.GetChild(9).GetChild(0).GetComponent<Text>().text = stageData.it_UserPower + string.Empty;

				// The rank icon is set even for rank -1. Only the caption differs: points or the
				// "not yet joined" word.
				tf_MyData.GetChild(10).GetComponent<Image>().sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().it_UserDevilRank), typeof(Sprite)) as Sprite;
				if (saveData.getUserData().it_UserDevilRank != -1)
				{
					// Points are cast to int, which drops the fraction. For example, 123.9 shows
					// as 123 followed by the localized point word.
					tf_MyData.GetChild(10).GetChild(0).GetComponent<Text>().text = (int)saveData.getUserData().db_UserDevilPoint + Language.getWord(Language.Scene.GoToWork, "점");
				}
				else
				{
					tf_MyData.GetChild(10).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "참가 전");
				}

				// The info panel and the VS panel are shown in opposite modes, and so are the two
				// background images below.
				go_LoadingInfo.SetActive(gameSort != Params.GameSort.Versus);
				go_LoadingVS.SetActive(gameSort == Params.GameSort.Versus);

				if (gameSort == Params.GameSort.Versus)
				{
					im_LoadingBackground.sprite = Resources.Load("Images/UIs/Background/PVELoadingBackground", typeof(Sprite)) as Sprite;
				}
				else
				{
					im_LoadingBackground.sprite = Resources.Load("Images/UIs/Background/PopupBackground", typeof(Sprite)) as Sprite;
				}


				// Your

				for (int i=0;i<tf_YourDataList.Length;i++)
				{
					// Opponent panels are only visible in Versus, and each panel i is filled from
					// ja_YourList[i]. The list therefore needs an entry for every panel when in
					// Versus.
					tf_YourDataList[i].gameObject.SetActive(gameSort == Params.GameSort.Versus);

					if (gameSort == Params.GameSort.Versus)
					{
						Transform tf = tf_YourDataList[i];

						tf.GetChild(1).GetComponent<Text>().text = stageData.ja_YourList[i].st_YourDevilkingName;
						// 캐릭터 스킨이미지 경로 추가 다르게
						if (stageData.ja_YourList[i].it_YourChrIdx == -1 && stageData.ja_YourList[i].it_YourDevilkingRank != -1)
						{
							// 20.04.10 데빌킹 계급에 따른 데빌킹 스킨개편
							if(stageData.ja_YourList[i].it_YourDevilkingRank == -1)
                            {
								tf.GetChild(0).GetComponent<Animator>().SetInteger("it_ChrSkin", 1000);
							}
							else if(stageData.ja_YourList[i].it_YourDevilkingRank == 0)
                            {
								// Ranked devilking opponents get a fixed animator value by rank
								// tier: 0 gives 1001, 1 or 2 give 1002, 3 gives 1003 and higher
								// ranks give 1004.
								tf.GetChild(0).GetComponent<Animator>().SetInteger("it_ChrSkin", 1001);
							}
							else if(stageData.ja_YourList[i].it_YourDevilkingRank < 3)
                            {
								tf.GetChild(0).GetComponent<Animator>().SetInteger("it_ChrSkin", 1002);
							}
							else if(stageData.ja_YourList[i].it_YourDevilkingRank == 3)
                            {
								tf.GetChild(0).GetComponent<Animator>().SetInteger("it_ChrSkin", 1003);
							}
							else
                            {
								tf.GetChild(0).GetComponent<Animator>().SetInteger("it_ChrSkin", 1004);
							}
						}
						else
						{
							// Any other opponent uses the same getSkinIdx mapping as the player's
							// own characters.
							tf.GetChild(0).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(stageData.ja_YourList[i].it_YourChrIdx, stageData.ja_YourList[i].it_YourSkinIdx));
						}

						tf.GetChild(2).GetChild(0).GetComponent<Text>().text = stageData.ja_YourList[i].it_YourMaxSpeed + string.Empty;
						// Each of the four compared stats takes one colour when the opponent's
						// value is higher than the player's, white when they are equal and a
						// second colour when it is lower. For example, opponent speed 12 against
						// player speed 10 gets the first colour.
						if (stageData.ja_YourList[i].it_YourMaxSpeed > stageData.it_UserMaxSpeed)
						{
							tf.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color32(182, 4, 0, 255);
						}
						else if (stageData.ja_YourList[i].it_YourMaxSpeed == stageData.it_UserMaxSpeed)
						{
							tf.GetChild(2).GetChild(0).GetComponent<Text>().color = Color.white;
						}
						else
						{
							tf.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color32(254, 176, 48, 255);
						}

						tf.GetChild(3).GetChild(0).GetComponent<Text>().text = stageData.ja_YourList[i].it_YourAccel + string.Empty;
						if (stageData.ja_YourList[i].it_YourAccel > stageData.it_UserAccel)
						{
							tf.GetChild(3).GetChild(0).GetComponent<Text>().color = new Color32(182, 4, 0, 255);
						}
						else if (stageData.ja_YourList[i].it_YourAccel == stageData.it_UserAccel)
						{
							tf.GetChild(3).GetChild(0).GetComponent<Text>().color = Color.white;
						}
						else
						{
							tf.GetChild(3).GetChild(0).GetComponent<Text>().color = new Color32(254, 176, 48, 255);
						}

						tf.GetChild(4).GetChild(0).GetComponent<Text>().text = stageData.ja_YourList[i].it_YourMana + string.Empty;
						if (stageData.ja_YourList[i].it_YourMana > stageData.it_UserMana)
						{
							tf.GetChild(4).GetChild(0).GetComponent<Text>().color = new Color32(182, 4, 0, 255);
						}
						else if (stageData.ja_YourList[i].it_YourMana == stageData.it_UserMana)
						{
							tf.GetChild(4).GetChild(0).GetComponent<Text>().color = Color.white;
						}
						else
						{
							tf.GetChild(4).GetChild(0).GetComponent<Text>().color = new Color32(254, 176, 48, 255);
						}

						tf.GetChild(5).GetChild(0).GetComponent<Text>().text = stageData.ja_YourList[i].it_YourAvoid + string.Empty;
						if (stageData.ja_YourList[i].it_YourAvoid > stageData.it_UserAvoid)
						{
							tf.GetChild(5).GetChild(0).GetComponent<Text>().color = new Color32(182, 4, 0, 255);
						}
						else if (stageData.ja_YourList[i].it_YourAvoid == stageData.it_UserAvoid)
						{
							tf.GetChild(5).GetChild(0).GetComponent<Text>().color = Color.white;
						}
						else
						{
							tf.GetChild(5).GetChild(0).GetComponent<Text>().color = new Color32(254, 176, 48, 255);
						}

						// The opponent rank caption follows the same rule as the player's:
						// truncated points, or the "not yet joined" word when the rank is -1.
						tf.GetChild(6).GetComponent<Image>().sprite = Resources.Load(Params.getDevilRankIconPath(stageData.ja_YourList[i].it_YourDevilRank), typeof(Sprite)) as Sprite;
						if (stageData.ja_YourList[i].it_YourDevilRank != -1)
						{
							tf.GetChild(6).GetChild(0).GetComponent<Text>().text = (int)stageData.ja_YourList[i].db_YourDevilPoint + Language.getWord(Language.Scene.GoToWork, "점");
						}
						else
						{
							tf.GetChild(6).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "참가 전");
						}
					}
				
				}
			}
		}
	}

	/// <summary>
	/// Unity calls this with true when the app loses focus. The run is paused only if it is running
	/// and no ad is showing. Resuming does nothing here.
	/// </summary>
	public void OnApplicationPause(bool bl_Paused)
	{
		if(bl_Run && bl_Paused)
		{
			// While an ad is on screen, the app can be paused by the ad itself, so the run is left
			// untouched.
			if (!adsControl.isShowing())
			{
				PauseRun();
			}
		}
		else
		{
			
		}
	}

	void OnDestroy()
	{
		// Unsubscribes the handler so that the helper no longer calls into this destroyed object.
		wwwHelper.OnHttpRequest -= OnHttpRequest;
		// Gives the device's own screen sleep setting back, reversing any override made while this
		// scene ran.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// Shows the character at stageData.it_ChrOrder as the current one: name, icons and skill
	/// image. The strip then lists the characters that follow, so it must be called again whenever
	/// it_ChrOrder changes.
	/// </summary>
	void ChangeIconList()
	{
		// Entries with index -1 show the player's devilking name; others show the character's name
		// from Params.
		tx_Name.text = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx == -1 ? saveData.getUserDevilkingData().st_UserDevilkingName : Params.getChrName((Params.ChrSort)(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx));
		if (stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
		{
			// 20.04.10 데빌킹 계급에 따른 데빌킹 스킨개편
			im_ChrIcon.sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
			im_MapIcon.sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
			// The skill image combines the entry's skill index with the skin that belongs to the
			// current character.
			im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrSkillIdx, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
		}
		else
		{
			int it_UserChrSkinIdx = 0;
			if(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx == -1)
			{
				it_UserChrSkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
			}
			else
			{
				it_UserChrSkinIdx = saveData.getUserChrDataByChrIdx((Params.ChrSort)stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx).it_UserChrSkinIdx;
			}
			im_ChrIcon.sprite = Resources.Load(Params.getMiniIconPath(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
			im_MapIcon.sprite = Resources.Load(Params.getMiniIconPath(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
			im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrSkillIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
		}

		// Icon
		for (int i = 0; i < tf_IconList.childCount; i++)
		{
			// The strip shows at most the characters left after the current one. For example, with
			// 5 entries and it_ChrOrder 1 there are 3 left, so i runs 0 to 2 and the rest are
			// hidden.
			if (i < (stageData.ja_ChrOrderList.Length - stageData.it_ChrOrder - 1))
			{
				// Children are filled from the last one backward. The next character goes in the
				// last child, so with 4 children entries 2, 3 and 4 land in children 3, 2 and 1.
				tf_IconList.GetChild(tf_IconList.childCount - i - 1).gameObject.SetActive(true);
				if (stageData.ja_ChrOrderList[stageData.it_ChrOrder + i + 1].it_ChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
				{
					// 20.04.10 데빌킹 계급에 따른 데빌킹 스킨개편
					tf_IconList.GetChild(tf_IconList.childCount - i - 1).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
				}
				else
				{
					int it_UserChrSkinIdx = 0;
					if(stageData.ja_ChrOrderList[stageData.it_ChrOrder + i + 1].it_ChrIdx == -1)
                    {
						it_UserChrSkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
					}
					else
                    {
						it_UserChrSkinIdx = saveData.getUserChrDataByChrIdx((Params.ChrSort)stageData.ja_ChrOrderList[stageData.it_ChrOrder + i + 1].it_ChrIdx).it_UserChrSkinIdx;
					}
					tf_IconList.GetChild(tf_IconList.childCount - i - 1).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(stageData.ja_ChrOrderList[stageData.it_ChrOrder + i + 1].it_ChrIdx, it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
				}
			}
			else
			{
				// Leftover children are hidden so that icons from an earlier call don't linger.
				tf_IconList.GetChild(tf_IconList.childCount - i - 1).gameObject.SetActive(false);
			}
		}
	}
}
