/*
 * Fills the profile achievement panel: each child row of tf_Content is matched by position to an
 * entry in the title and reward tables, which are kept in parallel. setData reads the user's
 * progress from SaveData and sets each row's medal, title, progress bar, reward icons and claim
 * button. Rows whose reward can be claimed move to the top, and their button posts the achievement
 * index to the server. Close only hides the panel. setData must run before any claim button is
 * clicked, because the click handlers use the audioControl it looks up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileAchieveControl : MonoBehaviour {
    /// <summary>
    /// Parent of the achievement rows. There must be at least one child per title, in title order.
    /// Each row has a medal image (child 0), a title text (1), a progress group whose child 0 is a
    /// fill image and child 1 a text (2), a claim button with a label (3), and up to two reward
    /// icons with a label (5 for the first reward, 4 for the second).
    /// </summary>
    public Transform tf_Content;
    //SE,BGM 세팅값
    private AudioControl audioControl;
    /// <summary>
    /// Achievement titles, one per row index. Each title is also the key passed to
    /// Language.getWord, so changing the text here changes the lookup key. The index comments mark
    /// every fifth entry; there are 57 entries, numbered 0 to 56.
    /// </summary>
    string[] st_AchieveList = { "친구 30명 달성",                   //0
                                "트위터와 페이스북 친구 연동",
                                "친구 협력",
                                "페이스북에 자랑하기",
                                "트위터에 자랑하기",
                                "마왕의 홀로 서기! 회사 첫 설립",  //5
                                "회사 첫 매각",
                                "회사 첫 레벨 15",
                                "회사 첫 레벨 30",
                                "회사 5번의 레벨 30",
                                "회사 10번의 레벨 30",              //10
                                "회사 50번의 레벨 30",
                                "회사 100번의 레벨 30",
                                "10회 출근",
                                "30회 출근",
                                "50회 출근",                       //15
                                "100회 출근",
                                "300회 출근",
                                "500회 출근",
                                "1000회 출근",
                                "3000회 출근",                      //20
                                "5000회 출근",
                                "10000회 출근",
                                "마왕 명성 5",
                                "마왕 명성 10",
                                "마왕 명성 15",                     //25
                                "마왕 명성 20",
                                "마왕 명성 25",
                                "마왕 명성 30",
                                "세계정복 투자하기",
                                "세계정복 상위 90%",                //30
                                "세계정복 상위 70%",
                                "세계정복 상위 40%",
                                "세계정복 상위 20%",
                                "세계정복 상위 10%",
                                "세계정복 상위 5%",                 //35
                                "세계정복 상위 1%",
                                "세계정복 3등",
                                "세계정복 2등",
                                "세계정복 1등",
                                "세계정복 2주 연속 1등",             //40
                                "세계정복 3주 연속 1등",
                                "세계정복 5주 연속 1등",
                                "세계정복 10주 연속 1등",
                                "경쟁전 시즌 첫 브론즈 입성",
                                "경쟁전 시즌 첫 실버 입성",          //45
                                "경쟁전 시즌 첫 골드 입성",
                                "경쟁전 시즌 첫 플래티넘 입성",
                                "경쟁전 시즌 첫 다이아 입성",
                                "경쟁전 시즌 첫 챌린저 입성",
                                "아스마다 퀴즈 10번 맞추기",          //50
                                "아스마다 퀴즈 30번 맞추기",
                                "아스마다 퀴즈 50번 맞추기",
                                "아스마다 퀴즈 100번 맞추기",
                                "아스마다 퀴즈 300번 맞추기",
                                "아스마다 퀴즈 500번 맞추기",
                                "아스마다 퀴즈 1000번 맞추기" };  //56
    /// <summary>
    /// Rewards for each achievement, at the same index as st_AchieveList. Each entry has two slots,
    /// and each slot is either null (no icon shown) or a {type code, value} pair. Both are passed
    /// to Params.getAchievePath for the icon, and setData decodes them into label text.
    /// </summary>
    int[][][] it_AchieveRewardList = {  new int[][]{new int[]{1, 20}, null },
                                        new int[][]{new int[]{1, 20}, null },
                                        new int[][]{new int[]{14, 1 }, null },
                                        new int[][]{new int[]{40, 1103 }, null },
                                        new int[][]{new int[]{40, 1104 }, null },
                                        new int[][]{new int[]{14, 1 }, null },//5
                                        new int[][]{new int[]{15, 1 }, null },
                                        new int[][]{new int[]{1, 15 }, null },
                                        new int[][]{new int[]{1, 30 }, null },
                                        new int[][]{new int[]{1, 60 }, null },
                                        new int[][]{new int[]{1, 60 }, null },//10
                                        new int[][]{new int[]{1, 60 }, null },
                                        new int[][]{new int[]{1, 60 }, null },
                                        new int[][]{new int[]{0, 100 }, null },
                                        new int[][]{new int[]{0, 300 }, null },
                                        new int[][]{new int[]{0, 500 }, null },//15
                                        new int[][]{new int[]{0, 1000 }, null },
                                        new int[][]{new int[]{0, 3000 }, null },
                                        new int[][]{new int[]{0, 5000 }, null },
                                        new int[][]{new int[]{0, 10000 }, null },
                                        new int[][]{new int[]{0, 30000 }, null },//20
                                        new int[][]{new int[]{0, 50000 }, null },
                                        new int[][]{new int[]{0, 100000 }, null },
                                        new int[][]{new int[]{16, 3 }, null },
                                        new int[][]{new int[]{10, 2 }, null },
                                        new int[][]{new int[]{11, 1 }, null },//25
                                        new int[][]{new int[]{12, 1 }, null },
                                        new int[][]{new int[]{14, 1 }, null },
                                        new int[][]{new int[]{15, 1 }, null },
                                        new int[][]{new int[]{16, 1 }, null },
                                        new int[][]{new int[]{16, 2 }, null },//30
                                        new int[][]{new int[]{10, 1 }, null },
                                        new int[][]{new int[]{10, 2 }, null },
                                        new int[][]{new int[]{11, 1 }, null },
                                        new int[][]{new int[]{11, 2 }, null },
                                        new int[][]{new int[]{14, 1 }, null },//35
                                        new int[][]{new int[]{14, 2 }, null },
                                        new int[][]{new int[]{15, 1 }, null },
                                        new int[][]{new int[]{15, 1 }, new int[]{14, 1 }},
                                        new int[][]{new int[]{40, 1014 }, null },
                                        new int[][]{new int[]{15, 1 }, new int[]{14, 3 }},//40
                                        new int[][]{new int[]{40, 1011 }, null },
                                        new int[][]{new int[]{40, 1303 }, null },
                                        new int[][]{new int[]{40, 1013 }, null },
                                        new int[][]{new int[]{11, 1 }, null },
                                        new int[][]{new int[]{11, 1 }, null },//45
                                        new int[][]{new int[]{11, 1 }, null },
                                        new int[][]{new int[]{11, 1 }, new int[]{12, 1 }},
                                        new int[][]{new int[]{11, 2 }, null },
                                        new int[][]{new int[]{11, 2 }, new int[]{12, 1 }},
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 100}},//50
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 300}},
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 500}},
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 1000}},
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 3000}},
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 5000}},//55
                                        new int[][]{new int[]{1, 20 }, new int[]{0, 10000}}
                                    };

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Only deactivates the panel; no row state is reset.
	/// </summary>
	public void Close(){
		gameObject.SetActive (false);
	}
    
	/// <summary>
	/// Rebuilds every row from current save data. This relies on the rows still being in title
	/// order when it starts, since row i is treated as achievement i.
	/// </summary>
	public void setData() {
		//오디오
		GameObject go_Audio = GameObject.Find("Audio(Clone)");
		if (go_Audio == null) {
			go_Audio = Instantiate (Resources.Load ("Prefabs/UIs/Audio") as GameObject) as GameObject;
			audioControl = go_Audio.GetComponent<AudioControl> ();
			audioControl.DontDestory ();
		} else {
			audioControl = go_Audio.GetComponent<AudioControl> ();
		}
        // Claimed achievement indices are stored as one comma-separated string. The empty check
        // stops Split from adding a single "" entry when nothing has been claimed.
        ArrayList al_UserAchieveList = new ArrayList();
        if (SaveData.Instance().getUserData().st_UserAchieveList != string.Empty) {
            al_UserAchieveList.AddRange(SaveData.Instance().getUserData().st_UserAchieveList.Split(','));
        }
        for (int i = 0; i < st_AchieveList.Length; i++) {
            tf_Content.GetChild(i).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, st_AchieveList[i]);
            // Disabled by default; it is enabled further down only for rows whose target is met
            // but whose reward has not been claimed.
            tf_Content.GetChild(i).GetChild(3).GetComponent<Button>().interactable = false;
            int it_Count = 0;
            // Each branch picks the medal sprite (a group number plus the index within that group)
            // and the saved value that measures progress for this row.
            if (i == 0) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserFriendCount;
            } else if (i == 1) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                // Progress here is the number of linked accounts (0 to 2): one for each non-empty
                // sync time.
                if (SaveData.Instance().getUserData().dt_UserFacebookSyncTime != string.Empty) {
                    it_Count++;
                }
                if (SaveData.Instance().getUserData().dt_UserTwitterSyncTime != string.Empty) {
                    it_Count++;
                }
            } else if (i == 2) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                // A null cooperation list counts as zero instead of being dereferenced.
                it_Count = SaveData.Instance().getUserData().ja_CooperationList == null ? 0 : SaveData.Instance().getUserData().ja_CooperationList.Length;
            } else if (i == 3) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserFacebookUpload;
            } else if (i == 4) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserTwitterUpload;
            } else if (i == 5) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserComCount;
            } else if (i == 6) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(0, i), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserComSellCount;
            } else if (i > 6 && i < 9) {
                // Rows 7–12 share medal group 1, with the index continuing across both ranges. For
                // example, i = 7 gives index 0 and i = 9 gives index 2, after rows 7 and 8 used 0
                // and 1.
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(1, i - 7), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserComMaxLevel;
            } else if (i > 8 && i < 13) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(1, i - 7), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserComLevel30Count;
            } else if (i > 12 && i < 23) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(2, i - 13), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserComRunCount;
            } else if (i > 22 && i < 29) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(3, i - 23), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserDevilkingData().it_UserDevilkingFame;
            } else if (i == 29) {
                // Rows 29–43 share medal group 4, with index i − 29, so they run from 0 to 14
                // across the three branches.
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(4, i - 29), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserRuleTheWorldCount;
            } else if (i > 29 && i < 40) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(4, i - 29), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserRuleTheWorldMaxRank;
            } else if (i > 39 && i < 44) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(4, i - 29), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserRuleTheWorldWinCount;
            } else if (i > 43 && i < 50) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(5, i - 44), typeof(Sprite)) as Sprite;
                // A saved rank of −1 leaves the count at 0. Otherwise each row counts as done (1)
                // when its offset is at or below the rank. For example, rank 2 marks rows 44, 45
                // and 46 done and rows 47–49 not done.
                if (SaveData.Instance().getUserData().it_UserDevilRank != -1) {
                    it_Count = (i - 44) <= SaveData.Instance().getUserData().it_UserDevilRank ? 1 : 0;
                }
            } else if (i > 49) {
                tf_Content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(6, i - 50), typeof(Sprite)) as Sprite;
                it_Count = SaveData.Instance().getUserData().it_UserQuizCount;
            }
            // For the ranking rows (30–39), a saved value of −1 shows the placeholder text from
            // the "세계 정복 정산 전" key and an empty bar instead of "-1 / target".
            if (i > 29 && i < 40 && it_Count == -1) {
                tf_Content.GetChild(i).GetChild(2).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "세계 정복 정산 전");
                tf_Content.GetChild(i).GetChild(2).GetChild(0).GetComponent<Image>().fillAmount = 0;
            } else {
                // The text is "count / target". The fill is their ratio; for example, 15 of 30
                // gives 0.5. A count above the target gives a ratio over 1.
                tf_Content.GetChild(i).GetChild(2).GetChild(1).GetComponent<Text>().text = it_Count + " / " + Params.it_AchieveCountList[i];
                tf_Content.GetChild(i).GetChild(2).GetChild(0).GetComponent<Image>().fillAmount = (float)it_Count / (float)Params.it_AchieveCountList[i];
            }
            // j = 0 handles the first reward slot in child 5, and j = 1 handles the second in
            // child 4. A null slot hides its child.
            for (int j = 0; j < 2; j++) {
                tf_Content.GetChild(i).GetChild(5 - j).gameObject.SetActive(it_AchieveRewardList[i][j] != null);
                if (it_AchieveRewardList[i][j] != null) {
                    tf_Content.GetChild(i).GetChild(5 - j).GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(it_AchieveRewardList[i][j][0], it_AchieveRewardList[i][j][1]), typeof(Sprite)) as Sprite;
                    // Type 0 labels the value with the "재산" word, Util.getUnitNumber and the "만"
                    // suffix. Type 1 uses the "마계석" word and the "개" suffix.
                    if(it_AchieveRewardList[i][j][0] == 0) {
                    tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "재산") + "\r\n" + Util.getUnitNumber(it_AchieveRewardList[i][j][1]) + Language.getWord(Language.Scene.Profile, "만");
                    } else if(it_AchieveRewardList[i][j][0] == 1) {
                        tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "마계석") + "\r\n" + Util.getUnitNumber(it_AchieveRewardList[i][j][1]) + Language.getWord(Language.Scene.Profile, "개");
                    } else if (it_AchieveRewardList[i][j][0] == 1) {
                        tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "스킨 조각") + "\r\n" + Util.getUnitNumber(it_AchieveRewardList[i][j][1]) + Language.getWord(Language.Scene.Profile, "개");
                    } else if (it_AchieveRewardList[i][j][0] == 1) {
                        tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "경쟁전 티켓") + "\r\n" + Util.getUnitNumber(it_AchieveRewardList[i][j][1]) + Language.getWord(Language.Scene.Profile, "개");
                    } else if(it_AchieveRewardList[i][j][0] /10 == 1) {
                        tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Params.getShopName((Params.ShopSort)(it_AchieveRewardList[i][j][0] % 10)) + "\r\n" + it_AchieveRewardList[i][j][1] + Language.getWord(Language.Scene.Profile, "개");
                    } else if (it_AchieveRewardList[i][j][0] /10 == 3) {
                        tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)(it_AchieveRewardList[i][j][1]));
                    } else if (it_AchieveRewardList[i][j][0] /10 == 4) {
                        tf_Content.GetChild(i).GetChild(5 - j).GetChild(0).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)(it_AchieveRewardList[i][j][1] / 100 - 11)) + "\r\n" + Language.getWord(Language.Scene.Profile, "스킨");
                    }
                }
            }
            // The claimed list holds strings, so the index is turned into a string before
            // Contains. Claimed rows keep the button disabled.
            if (al_UserAchieveList.Contains(Params.it_AchieveIdxList[i] + string.Empty)) {
                tf_Content.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "보상 완료");
            } else if (it_Count >= Params.it_AchieveCountList[Params.it_AchieveIdxList[i]]) {
                tf_Content.GetChild(i).GetChild(3).GetComponent<Button>().interactable = true;
                int it_AchieveIdx = Params.it_AchieveIdxList[i];
                // Clearing the listeners first stops a second setData call from stacking handlers,
                // which would post once per stacked handler.
                tf_Content.GetChild(i).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                // Copying the index into the local it_AchieveIdx before this delegate makes each
                // handler capture its own row's value. The loop variable i is shared across
                // iterations, so using it directly would give every handler the same final value.
                tf_Content.GetChild(i).GetChild(3).GetComponent<Button>().onClick.AddListener(delegate () {
                    audioControl.PlayButtonClick();
                    //성취 보상받기 요청
                    WWWForm wwf = new WWWForm();
                    wwf.AddField("it_AchieveIdx", it_AchieveIdx + string.Empty);
                    // Sends the index as the "it_AchieveIdx" form field. Nothing in this method
                    // updates the row after the request; the panel changes only on the next
                    // setData call.
                    WWWHelper.Instance.post("AchieveReward", null, true, wwf);
                });
                tf_Content.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "보상 받기");
                // Moving row i to the front shifts only rows 0 to i−1 down by one. Rows after i
                // keep their indices, so the rest of the loop still reaches each remaining row at
                // its original position.
                tf_Content.GetChild(i).SetAsFirstSibling();
            } else {
                // Rows not yet reached keep the disabled button and show the not-achieved label.
                tf_Content.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "달성 전");
            }
        }
    }
}
