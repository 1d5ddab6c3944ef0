/*
 * Handles the server's JSON replies for five request kinds: a quiz answer, a normal work run
 * result, an angel company run result, a PVE race result, and any other request name, which is
 * ignored. OnHttpRequest parses the body, branches first on the request name and then on the
 * header code, and copies the returned values into the shared saveData store, the stageData run
 * state and the jo_ResultData field. It then fills the result panels under tf_ResultNew,
 * tf_AngelResult and tf_PVEResult by fixed child indices, plays a sound, fires an animator
 * trigger, and starts a follow-up coroutine by name. Error codes open a popup that either closes
 * the quiz or reloads the "Loading" scene.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class GoToWorkManager : MonoBehaviour
{
    /// <summary>
    /// Callback for a finished web request; st_Url is the request name used for branching here, not
    /// a full address. The branches touch saveData, stageData, audioControl, am_UI and the panel
    /// transforms, so these must be set before any reply arrives. A header code that no branch
    /// checks, such as FAIL on a quiz answer, falls through and nothing happens.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        // Every reply is expected to be a JSON object with a "Header" holding "Code" and "Message"
        // and a "Data" object. Newtonsoft's JObject.Parse throws on text that is not a JSON
        // object, so a malformed body stops the handler before any state changes.
        JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);
        
        // Quiz reply: on OK the reward is granted locally, and on ALREADY or NOT_EXISTS only a
        // message is shown. All three cases end with a popup whose button calls
        // dc_Quiz.FinishQuiz, so the quiz closes the same way whatever the outcome.
        if (st_Url == "QuizAnswer")
        {
            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // it_QuizRewardSort selects the reward: 0 to 3 each add one of a shop item, and 4
                // adds money. Any other value grants nothing and leaves st_Text empty, but the
                // quiz count, sound and popup below still run.
                int it_QuizRewardSort = (int)jo_Json["Data"]["it_QuizRewardSort"];
                string st_Text = string.Empty;
                if (it_QuizRewardSort == 0)
                {
                    // Adds one to the stored count of the item and builds the popup text from the
                    // item's shop name plus the localized "obtained" suffix.
                    saveData.setUserShopCount(Params.ShopSort.Reinforce, saveData.getUserShopCount(1) + 1);
                    st_Text = Params.getShopName(Params.ShopSort.Reinforce) + Language.getWord(Language.Scene.GoToWork, " 획득!");
                }
                else if (it_QuizRewardSort == 1)
                {
                    saveData.setUserShopCount(Params.ShopSort.MemoryInitialize, saveData.getUserShopCount(2) + 1);
                    st_Text = Params.getShopName(Params.ShopSort.MemoryInitialize) + Language.getWord(Language.Scene.GoToWork, " 획득!");
                }
                else if (it_QuizRewardSort == 2)
                {
                    saveData.setUserShopCount(Params.ShopSort.ComBoost, saveData.getUserShopCount(4) + 1);
                    st_Text = Params.getShopName(Params.ShopSort.ComBoost) + Language.getWord(Language.Scene.GoToWork, " 획득!");
                }
                else if (it_QuizRewardSort == 3)
                {
                    saveData.setUserShopCount(Params.ShopSort.FatigueRecovery, saveData.getUserShopCount(0) + 1);
                    st_Text = Params.getShopName(Params.ShopSort.FatigueRecovery) + Language.getWord(Language.Scene.GoToWork, " 획득!");
                }
                else if (it_QuizRewardSort == 4)
                {
                    // Money is added to the local total rather than replaced by a server total.
                    // For example a reward count of 50 adds 50 to lg_UserMoney, and the popup
                    // shows the number through Util.getUnitNumber followed by the localized unit
                    // word.
                    saveData.getUserData().lg_UserMoney += (int)jo_Json["Data"]["it_QuizRewardCount"];
                    st_Text = Language.getWord(Language.Scene.GoToWork, "추가 재산 ") + Util.getUnitNumber((int)jo_Json["Data"]["it_QuizRewardCount"]) + Language.getWord(Language.Scene.GoToWork, "만") + Language.getWord(Language.Scene.GoToWork, " 획득!");
                }
                // The user's quiz count is replaced by the server's value, not incremented, so it
                // follows the server even if local state had drifted.
                saveData.getUserData().it_UserQuizCount = (int)jo_Json["Data"]["it_UserQuizCount"];

                audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                
                // Popups are created fresh from the Resources prefab and parented under the scene
                // object named "UI". NoClose mode means the confirm button is the only way out, so
                // the click action must finish the quiz.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "퀴즈"), st_Text, Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    dc_Quiz.FinishQuiz();
                });
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                // The server reports that this quiz was already answered; no reward is applied and
                // the quiz is closed through the same popup path.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "퀴즈"), Language.getWord(Language.Scene.GoToWork, "이미 퀴즈를 맞추셨어요!"), Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    dc_Quiz.FinishQuiz();
                });
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // The server reports that the quiz no longer exists; handled like the ALREADY
                // case, with a different message.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "퀴즈"), Language.getWord(Language.Scene.GoToWork, "이미 지난 퀴즈입니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    dc_Quiz.FinishQuiz();
                });
            }
        }
        else if (st_Url == "GoToWorkResult_v5")
        {
            // Work-run result. On OK, Data["it_Result"] equal to 1 is treated as success and any
            // other value as failure. NOT_EXISTS and ERROR show a popup that restarts from the
            // "Loading" scene.
            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Data is kept in the jo_ResultData field so it outlives this call; the rest of
                // the branch reads from it, and it refers to the same object as jo_Json["Data"].
                jo_ResultData = (JObject)jo_Json["Data"];

                #region final result -------------------------------------------
                // The new-style result panel is turned on before it is filled, for both success
                // and failure.
                tf_ResultNew.gameObject.SetActive(true);
                if ((int)jo_ResultData["it_Result"] == 1)
                {
                    // Per-company counter in PlayerPrefs under "Com" plus the company index, used
                    // only while the devil king rank is -1. A value of -1 freezes it: success
                    // resets any positive value to 0, and failure adds one. For example three
                    // failures take it from 0 to 3, and a later success sets it back to 0.
                    if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                    {
                        int count = PlayerPrefs.GetInt("Com" + (int)jo_ResultData["it_ComIdx"], 0);
                        if (count != -1 && count != 0)
                        {
                            PlayerPrefs.SetInt("Com" + (int)jo_ResultData["it_ComIdx"], 0);
                        }
                    }

                    JToken token;
                    // The daily-mission time and four related fields arrive only together, so they
                    // are updated only when the time key is present. The run, combo and
                    // Domperignon counts below are read unconditionally, so the success response
                    // must always carry them.
                    if (((JObject)jo_Json["Data"]).TryGetValue("dt_UserDailyMissionTime", out token))
                    {
                        saveData.getUserData().dt_UserDailyMissionTime = (string)token;
                        saveData.getUserData().it_UserDailyMissionPVE = (int)jo_Json["Data"]["it_UserDailyMissionPVE"];
                        saveData.getUserData().it_UserDailyMissionRuleTheWorld = (int)jo_Json["Data"]["it_UserDailyMissionRuleTheWorld"];
                        saveData.getUserData().it_UserDailyMissionInsentive = (int)jo_Json["Data"]["it_UserDailyMissionInsentive"];
                        saveData.getUserData().it_UserDailyMissionIdx = (int)jo_Json["Data"]["it_UserDailyMissionIdx"];
                    }
                    saveData.getUserData().it_UserDailyMissionRun = (int)jo_Json["Data"]["it_UserDailyMissionRun"];
                    saveData.getUserData().it_UserDailyMissionCombo = (int)jo_Json["Data"]["it_UserDailyMissionCombo"];
                    saveData.getUserData().it_UserDomperignonCount = (int)jo_Json["Data"]["it_UserDomperignonCount"];
                    // Each entry names a user character and its new buff count. The count is
                    // written onto the matching character record looked up by user character
                    // index.
                    JArray ja_UserChrBuffCountList = (JArray)jo_Json["Data"]["ja_UserChrBuffCountList"];
                    for (int i = 0; i < ja_UserChrBuffCountList.Count; i++)
                    {
                        saveData.getUserChrDataByUserChrIdx((int)ja_UserChrBuffCountList[i]["it_UserChrIdx"]).it_UserChrBuffCount = (int)ja_UserChrBuffCountList[i]["it_UserChrBuffCount"];
                    }

                    // A teal tint and the success icon are used, with the icon path suffixed by
                    // the user's area code so each region loads its own localized image.
                    im_ResultText.color = new Color(0.0f, 0.8274f, 0.6549f);
                    im_ResultText.sprite = Resources.Load("Images/UIs/Icons/ResultSuccess" + Language.getUserArea(), typeof(Sprite)) as Sprite;

                    // The base track is stopped before the success effect plays, so the effect is
                    // not mixed with the running music.
                    audioControl.StopBase();
                    audioControl.SubPlayEffectSound(Params.AudioClip.Success);

                    // combo check
                    int rankType = 0;
                    // Empty-bodied loop that turns fl_ComboGage into a rank tier from 0 to 6. j
                    // holds the running threshold: after each step rankType rises by one and j
                    // grows by the new rankType times 5, giving thresholds 5, 15, 30, 50, 75 and
                    // 105. For example a gauge of 40 passes 5, 15 and 30 but not 50, so rankType
                    // ends at 3 (A). The rankType < 6 test caps the result at 6.
                    for (int j = 0 ; (j + ((rankType + 1) * 5) <= fl_ComboGage) && rankType < 6; rankType++, j += rankType * 5);

                    // Each tier builds a rich-text line with the rank letter in its own colour at
                    // size 150, the localized rank word, then the combo count it_Combo at size 80.
                    // The closing tags sit inside the localized strings, so those translations
                    // must keep them.
                    string rank = "D";
                    switch (rankType)
                    {
                        case 0:
                            rank = "<color=#718C00><size=150>D</size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#718C00>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");
                            break;
                        case 1:
                            rank = "<color=#FEA000><size=150>C</size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#FEA000>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");
                            break;
                        case 2:
                            rank = "<color=#FF5500><size=150>B</size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#FF5500>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");
                            break;
                        case 3:
                            rank = "<color=#EE0F00><size=150>A</size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#EE0F00>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");
                            break;
                        case 4:
                            rank = "<color=#FF037E><size=150>S</size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#FF037E>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");
                            break;
                        case 5:
                            rank = "<color=#FF037E><size=150>SS</size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#FF037E>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");
                            break;
                        // The top tier puts blank spaces where the letter would go and activates
                        // the first child of the rank text object, so that child is shown in the
                        // letter's place.
                        case 6:
                            rank = "<color=#FF037E><size=150>     </size></color> " + Language.getWord(Language.Scene.GoToWork, "랭크") + " <size=80><color=#FF037E>" + it_Combo + Language.getWord(Language.Scene.GoToWork, "</color></size> 콤보 ");

                            tf_ResultNew.GetChild(2).GetChild(0).gameObject.SetActive(true);
                            break;
                    }
                    // The summary appends the hard or normal mode label (it_UserGoToWorkHard equal
                    // to 1 means hard), the company base experience gained and the time left,
                    // formatted to one decimal place.
                    tf_ResultNew.GetChild(2).GetComponent<Text>().text =  rank + (((int)jo_ResultData["it_UserGoToWorkHard"] == 1) ? Language.getWord(Language.Scene.GoToWork, "<color=#FF037E>하드모드") : Language.getWord(Language.Scene.GoToWork, "<color=#FEA000>일반모드")) + "</color>" + Language.getWord(Language.Scene.GoToWork, "\r\n 회사 기본 경험치 <color=#FEA000>") + (int)jo_ResultData["it_AddComExe"] + "</color>" + Language.getWord(Language.Scene.GoToWork, "\r\n 남은 시간 <color=#FEA000>") + Util.getFloatNumber((float)jo_ResultData["fl_LeftTime"], 1) + Language.getWord(Language.Scene.GoToWork, "초") + "</color>";
                    // Salary, bonus stage money and leftover-time money are shown through
                    // Util.getUnitNumber followed by the localized unit word; the values come from
                    // this result, not from saveData.
                    tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 ") + Util.getUnitNumber((long)jo_ResultData["lg_ComMoney"]) + Language.getWord(Language.Scene.GoToWork, "만");
                    tf_ResultNew.GetChild(7).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "보너스 스테이지 <color=#FEA000>+") + Util.getUnitNumber((long)jo_ResultData["lg_UserBonusMoney"]) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                    // Companies whose it_ComSort is -1 cannot grow, so they show a fixed message
                    // instead of a percentage. The same check below decides whether their size and
                    // pay are updated. For example fl_ComGrow 0.0312 displays as 3.12 with two
                    // decimals.
                    if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                        tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 ") + Util.getFloatNumber((float)jo_ResultData["fl_ComGrow"] * 100.0f, 2) + "%";
                    else
                        tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");
                    // The devil king growth is this run's added experience as a share of the
                    // maximum, to four decimals. The float cast on the divisor avoids integer
                    // division: 50 added of 20000 gives 0.25.
                    tf_ResultNew.GetChild(11).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕 성장 ") + Util.getFloatNumber((int)jo_ResultData["it_AddUserDevilkingEXE"] / (float)jo_ResultData["it_DevilkingMaxEXE"] * 100.0f, 4) + "%";
                    tf_ResultNew.GetChild(8).GetComponent<Text>().text =  Language.getWord(Language.Scene.GoToWork, "남은 시간 <color=#FEA000>+") + Util.getUnitNumber((long)jo_ResultData["lg_LeftTimeMoney"]) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                    // The item badge shows how many entries are in the gained-item list, not the
                    // sum of any quantities.
                    tf_ResultNew.GetChild(9).GetChild(0).GetChild(0).GetComponent<Text>().text = "<color=#FEA000>x" + ((JArray)jo_ResultData["ja_UserGetItemList"]).Count + Language.getWord(Language.Scene.GoToWork, "개") + "</color>";
                    
                    // Material and weapon lists are replaced wholesale from their JSON text only
                    // when the response includes them. When the weapon list is present the
                    // response must also carry st_NotifWeaponList.
                    if (jo_ResultData.TryGetValue("ja_UserMaterialList", out token))
                    {
                        saveData.setUserMaterialList(jo_ResultData["ja_UserMaterialList"].ToString());
                    }
                    if (jo_ResultData.TryGetValue("ja_WeaponList", out token))
                    {
                        saveData.setWeaponList(jo_ResultData["ja_WeaponList"].ToString());
                        saveData.getNotifData().st_NotifWeaponList = jo_ResultData["st_NotifWeaponList"].ToString();
                    }

                    // The currencies are overwritten with server totals rather than adjusted by
                    // deltas, so the local values match the server after every successful run.
                    saveData.getUserData().lg_UserMoney = (long)jo_ResultData["lg_UserMoney"];
                    saveData.getUserData().it_UserSkinPiece = (int)jo_ResultData["it_UserSkinPiece"];
                    saveData.getUserData().it_UserPVETicket = (int)jo_ResultData["it_UserPVETicket"];
                    saveData.getUserData().it_UserDevilGold = (int)jo_ResultData["it_UserDevilGold"];
                    saveData.getUserData().it_UserAngelEvidence = (int)jo_ResultData["it_UserAngelEvidence"];

                    if (jo_ResultData.TryGetValue("it_UserDevilkingUsableSkillIdx", out token))
                    {
                        saveData.getUserDevilkingData().it_UserDevilkingUsableSkillIdx = (int)token;
                    }
                    
                    // A devil king with a rank (not -1) shows a fixed company image (path index
                    // 7), its own company title and its rank name. Otherwise the played company's
                    // level image, level number and the devil king's fame are shown.
                    if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
                    {
                        tf_ResultNew.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(7), typeof(Sprite)) as Sprite;
                        tf_ResultNew.GetChild(3).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "돔페리뇽의 회사");
                        // The experience bar is filled from the stored experience before it is
                        // replaced with the server value below, so it shows the value from before
                        // this run.
                        tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
                        tf_ResultNew.GetChild(4).GetChild(1).GetComponent<Text>().text = Params.getUserDevilkingRank(saveData.getUserDevilkingData().it_UserDevilkingRank);
                    }
                    else
                    {
                        tf_ResultNew.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComLevel), typeof(Sprite)) as Sprite;
                        tf_ResultNew.GetChild(3).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 레벨 ") + saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComLevel;
                        tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
                        tf_ResultNew.GetChild(4).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "명성 ") + saveData.getUserDevilkingData().it_UserDevilkingFame;
                    }
                    
                    // The new experience total is written only after both panel variants have read
                    // the old value above.
                    saveData.getUserDevilkingData().it_UserDevilkingEXE = (int)jo_ResultData["it_UserDevilkingEXE"];

                    // The company size bar also uses the stored size from before the update that
                    // follows. The size and pay are then replaced only for companies that can
                    // grow, while the play count is always replaced.
                    tf_ResultNew.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).lg_ComCurrentSize / (float)saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).lg_ComMaxSize;

                    if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                    {
                        saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).lg_ComCurrentSize = (long)jo_ResultData["lg_ComCurrentSize"];
                        saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).lg_ComPay = (long)jo_ResultData["lg_ComPay"];
                    }
                    saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComPlayCount = (int)jo_ResultData["it_ComPlayCount"];

                    // Picks the result figure's animation. A real character (it_UserChrIdx not -1)
                    // uses its own skin and also gets its run count updated. A ranked devil king
                    // uses the fixed codes 1001 for rank 0, 1002 for ranks 1 and 2, 1003 for rank
                    // 3 and 1004 for higher ranks. An unranked devil king uses the skin index
                    // mapped through Params.getSkinIdx with character -1.
                    if ((int)jo_Json["Data"]["it_UserChrIdx"] != -1)
                    {
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_ChrIdx, saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_UserChrSkinIdx));
                        saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_UserChrRunCount = (int)jo_ResultData["it_UserChrRunCount"];
                    }
                    else if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
                    {
                        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                        {
                            tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1000);
                        }
                        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 0)
                        {
                            tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1001);
                        }
                        else if(saveData.getUserDevilkingData().it_UserDevilkingRank < 3)
                        {
                            tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1002);
                        }
                        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 3)
                        {
                            tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1003);
                        }
                        else
                        {
                            tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1004);
                        }
                        
                    }
                    else
                    {
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx));
                    }

                    // Optional fields: the tutorial flag, a caught character's active state, and
                    // the time machine ticket count are applied only when the response includes
                    // them. When it_CatchUserChrIdx is present, it_CatchUserChrActive must be
                    // present too.
                    if (jo_ResultData.TryGetValue("it_UserTutorialWatch", out token))
                        saveData.getUserData().it_UserTutorialWatch = (int)token;
                    
                    if (jo_ResultData.TryGetValue("it_CatchUserChrIdx", out token))
                        saveData.getUserChrDataByUserChrIdx((int)token).it_UserChrActive = (int)jo_ResultData["it_CatchUserChrActive"];

                    if (jo_ResultData.TryGetValue("it_UserTimeMachineCount", out token))
                        saveData.setUserShopCount(Params.ShopSort.TimeMachineTicket, (int)token);

                    // The UI animator trigger starts the success panel animation, and the AddBuff
                    // coroutine is started by method name, so renaming that method breaks this
                    // call with no compile error.
                    am_UI.SetTrigger("UIResultNew");
                    StartCoroutine("AddBuff");
                }
                else
                {
                    // Failure path: the per-company counter described above rises by one unless it
                    // is frozen at -1. Only the icon, sound, trigger and FailFinish coroutine
                    // follow; no saveData values are changed here.
                    if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                    {
                        int count = PlayerPrefs.GetInt("Com" + (int)jo_ResultData["it_ComIdx"], 0);
                        if (count != -1)
                        {
                            count++;
                            PlayerPrefs.SetInt("Com" + (int)jo_ResultData["it_ComIdx"], count);
                        }   
                    }

                    im_ResultText.color = new Color(0.9686f, 0.2392f, 0.0156f);
                    im_ResultText.sprite = Resources.Load("Images/UIs/Icons/ResultFail" + Language.getUserArea(), typeof(Sprite)) as Sprite;

                    audioControl.StopBase();
                    audioControl.SubPlayEffectSound(Params.AudioClip.Fail);

                    am_UI.SetTrigger("UIResultNewFail");
                    StartCoroutine("FailFinish");
                }
                #endregion -----------------------------------

            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // NOT_EXISTS is told apart by the exact header message text: a missing time
                // machine ticket or a missing company. Both restart at the "Loading" scene, and
                // any other message under this code shows no popup.
                if (jo_Json["Header"]["Message"].ToString() == "TimeMachineTicket Not Exists")
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "타임머신"), Language.getWord(Language.Scene.GoToWork, "타임머신 아이템이 확인되지 않습니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                    {
                        SceneManager.LoadScene("Loading");
                    });
                }
                else if (jo_Json["Header"]["Message"].ToString() == "Com Not Exists")
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "회사 출근"), Language.getWord(Language.Scene.GoToWork, "회사가 확인되지 않습니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                    {
                        SceneManager.LoadScene("Loading");
                    });
                }
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                // An ERROR on the run result means the server rejected the run; the player is told
                // and the game restarts from the "Loading" scene.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "회사 출근"), Language.getWord(Language.Scene.GoToWork, "확인되지 않은 달리기 입니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    SceneManager.LoadScene("Loading");
                });
            }
        }
        else if (st_Url == "GoToAngelComResult")
        {
            // Angel company result. Only OK updates state; NOT_EXISTS with the "Com Not Exists"
            // message, ERROR and FAIL each restart through the "Loading" scene.
            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                jo_ResultData = (JObject)jo_Json["Data"];

                tf_AngelResult.gameObject.SetActive(true);

                JToken token;
                // Material and weapon lists are optional as in the work result. When weapons are
                // present the notification data is also set from jo_NotifData here.
                if (jo_ResultData.TryGetValue("ja_UserMaterialList", out token))
                {
                    saveData.setUserMaterialList(jo_ResultData["ja_UserMaterialList"].ToString());
                }
                if (jo_ResultData.TryGetValue("ja_WeaponList", out token))
                {
                    saveData.setWeaponList(jo_ResultData["ja_WeaponList"].ToString());

                    saveData.setNotifData(jo_ResultData["jo_NotifData"].ToString());
                }

                // Each shop entry's it_ShopIdx is cast straight to Params.ShopSort, so the server
                // indices must match that enum's numbering.
                JArray ja_UserShopList = (JArray)jo_Json["Data"]["ja_UserShopList"];
                for (int i = 0; i < ja_UserShopList.Count; i++)
                {
                    saveData.setUserShopCount((Params.ShopSort)(int)ja_UserShopList[i]["it_ShopIdx"], (int)ja_UserShopList[i]["it_ShopCount"]);
                }

                // Notification data is set from jo_NotifData in every OK reply, so the response
                // must always include it.
                saveData.setNotifData(jo_Json["Data"]["jo_NotifData"].ToString());

                if (((JObject)jo_Json["Data"]).TryGetValue("dt_UserADFreeFinishTime", out token))
                {
                    saveData.getUserData().dt_UserADFreeFinishTime = (string)token;
                }
            
                // Money is replaced with the server total, as in the other results.
                saveData.getUserData().lg_UserMoney = (long)jo_ResultData["lg_UserMoney"];

                // The best-record line is built from the stored best floor and distance before
                // they may be updated below, so it shows the record as it stood before this run.
                tf_AngelResult.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "최고기록 - {0}층, {1}m"), saveData.getUserData().it_UserGoToAngelMaxFloor, Util.getFloatNumber(saveData.getUserData().fl_UserGoToAngelMaxDistance, 1));
                
                // One mini icon per entry in the run's character order, placed at child i + 1 of
                // the second child. A devil king entry (it_ChrIdx -1) uses the devil king's skin,
                // and any other character uses the skin of the user's copy of that character.
                for (int i = 0; i < stageData.ja_ChrOrderList.Length; i++)
                {
                    if (stageData.ja_ChrOrderList[i].it_ChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
                        tf_AngelResult.GetChild(1).GetChild(i + 1).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
                    else
                    {
                        int it_ChrSkin;
                        if (stageData.ja_ChrOrderList[i].it_ChrIdx == -1)
                            it_ChrSkin = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
                        else
                            it_ChrSkin = saveData.getUserChrDataByChrIdx((Params.ChrSort)stageData.ja_ChrOrderList[i].it_ChrIdx).it_UserChrSkinIdx;

                        tf_AngelResult.GetChild(1).GetChild(i + 1).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(stageData.ja_ChrOrderList[i].it_ChrIdx, it_ChrSkin), typeof(Sprite)) as Sprite;
                    }
                }

                // The best floor and distance are replaced only when the response carries the
                // floor key, and the distance key must then be present too.
                if (((JObject)jo_Json["Data"]).TryGetValue("it_UserGoToAngelMaxFloor", out token))
                {
                    saveData.getUserData().it_UserGoToAngelMaxFloor = (int)jo_ResultData["it_UserGoToAngelMaxFloor"];
                    saveData.getUserData().fl_UserGoToAngelMaxDistance = (float)jo_ResultData["fl_UserGoToAngelMaxDistance"];
                }

                // The AngelResult coroutine is started by name after all panel text and icons are
                // set.
                StartCoroutine("AngelResult");
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                if (jo_Json["Header"]["Message"].ToString() == "Com Not Exists")
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "천사의 탑"), Language.getWord(Language.Scene.GoToWork, "회사가 확인되지 않습니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                    {
                        SceneManager.LoadScene("Loading");
                    });
                }
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "천사의 탑"), Language.getWord(Language.Scene.GoToWork, "확인되지 않은 달리기 입니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    SceneManager.LoadScene("Loading");
                });
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.FAIL)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "천사의 탑"), Language.getWord(Language.Scene.GoToWork, "확인되지 않은 달리기 입니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    SceneManager.LoadScene("Loading");
                });
            }
        }
        else if (st_Url == "GoToPVEResult_v2")
        {
            // The PVE panel is activated before the header code is checked, so it is already on
            // even when the ERROR popup appears.
            go_PVEResult.SetActive(true);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                JToken token;
                // The daily-mission time and its related counters are updated only when the time
                // key is present. The PVE mission count is read unconditionally.
                if (jo_Json["Data"].ToObject<JObject>().TryGetValue("dt_UserDailyMissionTime", out token))
                {
                    saveData.getUserData().dt_UserDailyMissionTime = (string)token;
                    saveData.getUserData().it_UserDailyMissionRun = (int)jo_Json["Data"]["it_UserDailyMissionRun"];
                    saveData.getUserData().it_UserDailyMissionCombo = (int)jo_Json["Data"]["it_UserDailyMissionCombo"];
                    saveData.getUserData().it_UserDailyMissionRuleTheWorld = (int)jo_Json["Data"]["it_UserDailyMissionRuleTheWorld"];
                    saveData.getUserData().it_UserDailyMissionInsentive = (int)jo_Json["Data"]["it_UserDailyMissionInsentive"];
                    saveData.getUserData().it_UserDailyMissionIdx = (int)jo_Json["Data"]["it_UserDailyMissionIdx"];
                }
                saveData.getUserData().it_UserDailyMissionPVE = (int)jo_Json["Data"]["it_UserDailyMissionPVE"];

                // Uses the same teal tint as a work success, with the "finish" icon shown whatever
                // the placement.
                im_ResultText.color = new Color(0.0f, 0.8274f, 0.6549f);
                im_ResultText.sprite = Resources.Load("Images/UIs/Icons/ResultFinish" + Language.getUserArea(), typeof(Sprite)) as Sprite;

                saveData.getUserData().dt_UserPVETime = (string)jo_Json["Data"]["dt_UserPVETime"];
                saveData.getUserData().db_UserDevilPoint = (double)jo_Json["Data"]["db_UserDevilPoint"];
                saveData.getUserData().it_UserDevilRank = (int)jo_Json["Data"]["it_UserDevilRank"];
                // The per-character rank list is indexed by it_ChrIdx + 1, so a devil king entry
                // (-1) maps to slot 0 and character 0 maps to slot 1.
                saveData.getUserData().ja_UserChrRankList[(int)jo_Json["Data"]["it_ChrIdx"] + 1].db_UserChrDevilPoint = (double)jo_Json["Data"]["db_UserChrDevilPoint"];
                saveData.getUserData().ja_UserChrRankList[(int)jo_Json["Data"]["it_ChrIdx"] + 1].it_UserChrDevilRank = (int)jo_Json["Data"]["it_UserChrDevilRank"];
                
                // ja_UserPVERankList is a list of teams, each a list of members, ordered by
                // placement. count flattens them into consecutive slots starting at child 1, while
                // each slot's rank label uses the team index i + 1. For example [[A],[B,C]] fills
                // slots 1, 2 and 3 with labels 1, 2 and 2.
                JArray ja_Teams = (JArray)jo_Json["Data"]["ja_UserPVERankList"];
                int count = 0;
                for (int i = 0; i < ja_Teams.Count; i++)
                {
                    JArray ja_Team = (JArray)ja_Teams[i];
                    for (int j = 0; j < ja_Team.Count; j++)
                    {
                        JObject jo_Member = (JObject)ja_Team[j];
                        int it_UserIdx = (int)jo_Member["it_UserIdx"];
                        // Money is set from the response total on every member iteration; the
                        // value is the same each time.
                        saveData.getUserData().lg_UserMoney = (long)jo_Json["Data"]["lg_UserMoney"];

                        // The player's own entry is drawn from local data: the devil king or the
                        // character chosen for this stage, and the devil king's name. Other racers
                        // come from stageData.getYourData by user index.
                        if (it_UserIdx == saveData.getUserData().it_UserIdx)
                        {
                            // The animation codes match the work result: 1001 for rank 0, 1002 for
                            // ranks 1 and 2, 1003 for rank 3, 1004 above that, and the mapped
                            // devil king skin when unranked.
                            if (stageData.it_UserChrIdx == -1)
                            {
                                if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
                                {
                                    if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1000);
                                    }
                                    else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1001);
                                    }
                                    else if (saveData.getUserDevilkingData().it_UserDevilkingRank < 3)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1002);
                                    }
                                    else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1003);
                                    }
                                    else
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1004);
                                    }    
                                }
                                else
                                {
                                    tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx));    
                                }
                            }
                            else
                            {
                                tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx));   
                            }
                            
                            
                            // The name line is followed by the race distance at size 25 with three
                            // decimals, e.g. 123.4567 shown as 123.457m through
                            // Util.getFloatNumber.
                            tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserDevilkingData().st_UserDevilkingName + "\r\n<size=25>" + Util.getFloatNumber((float)jo_Member["fl_UserPVEDistance"], 3) + "m</size>";
                        }
                        else
                        {
                            // Other racers take their character, devil king rank, skin and name
                            // from the YourData record that stageData holds for their user index;
                            // the same rank-to-code mapping applies.
                            YourData tmp_YourData = stageData.getYourData(it_UserIdx);
                            
                            if (tmp_YourData.it_YourChrIdx == -1)
                            {
                                if (tmp_YourData.it_YourDevilkingRank != -1)
                                {
                                    if (tmp_YourData.it_YourDevilkingRank == -1)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1000);
                                    }
                                    else if(tmp_YourData.it_YourDevilkingRank == 0)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1001);
                                    }
                                    else if(tmp_YourData.it_YourDevilkingRank < 3)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1002);
                                    }
                                    else if(tmp_YourData.it_YourDevilkingRank == 3)
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1003);
                                    }
                                    else
                                    {
                                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1004);
                                    }        
                                }
                                else
                                {
                                    tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(-1, tmp_YourData.it_YourSkinIdx));   
                                }
                            }
                            else
                            {
                                tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetComponent<Animator>().SetInteger("it_ChrSkin", Params.getSkinIdx(tmp_YourData.it_YourChrIdx, tmp_YourData.it_YourSkinIdx));   
                            }
                            
                            tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetChild(0).GetChild(0).GetComponent<Text>().text = tmp_YourData.st_YourDevilkingName + "\r\n<size=25>" + Util.getFloatNumber((float)jo_Member["fl_UserPVEDistance"], 3) + "m</size>";
                        }
                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(count + 1).GetChild(1).GetComponent<Text>().text = (i + 1) + "";
                        count++;
                    }
                }
                
                // it_Result is the zero-based placement, so it is shown plus one. Its slot, child
                // it_Result + 1 of the same container as the member slots, has its label
                // recoloured and rewritten as a place number. This matches the member slot only
                // when each team before it has one member.
                tf_PVEResult.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등"), (int)jo_Json["Data"]["it_Result"] + 1);
                tf_PVEResult.GetChild(0).GetChild(0).GetChild((int)jo_Json["Data"]["it_Result"] + 1).GetChild(1).GetComponent<Text>().color = new Color32(254, 176, 48, 255);
                tf_PVEResult.GetChild(0).GetChild(0).GetChild((int)jo_Json["Data"]["it_Result"] + 1).GetChild(1).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등"), (int)jo_Json["Data"]["it_Result"] + 1);
                // Total money is read from saveData, which was set from the response in the loop,
                // so with an empty rank list it shows the old total.
                tf_PVEResult.GetChild(0).GetChild(1).GetChild(3).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 재산 <color=#FEB030FF>") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                // The prize shown shrinks by quarters of lg_UserGoToPVEMoney using integer
                // division before multiplying. For a value of 1000: first place 1000, second 750,
                // third 500, fourth 250, fifth 0. For a value of 10, second place is 10 / 4 * 3 =
                // 6, not 7. First to third place also move the container's first child to a fixed
                // position, and fourth and fifth hide it.
                switch ((int)jo_Json["Data"]["it_Result"])
                {
                    case 0:
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등 상금 <color=#B60400FF>"), 1) + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"]) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "재산 <color=#FEB030FF>+") + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"]) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 69.6f, 0);
                        break;
                    case 1:
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등 상금 <color=#B60400FF>"), 2) + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"] / 4 * 3) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "재산 <color=#FEB030FF>+") + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"] / 4 * 3) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(-149.53f, -9.7f, 0);
                        break;
                    case 2:
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등 상금 <color=#B60400FF>"), 3) + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"] / 4 * 2) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "재산 <color=#FEB030FF>+") + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"] / 4 * 2) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(146.96f, -36.20001f, 0);
                        break;
                    case 3:
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등 상금 <color=#B60400FF>"), 4) + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"] / 4) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "재산 <color=#FEB030FF>+") + Util.getUnitNumber((long)jo_Json["Data"]["lg_UserGoToPVEMoney"] / 4) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
                        break;
                    case 4:
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}등 상금 <color=#B60400FF>"), 5) + 0 + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "재산 <color=#FEB030FF>+") + 0 + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                        tf_PVEResult.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
                        break;
                }
                
                // Places 1 to 3 (it_Result 0 to 2) count as a win with the success sound; anything
                // else plays the lose trigger and fail sound. FinishPVEResult is started by name
                // in both cases.
                if ((int)jo_Json["Data"]["it_Result"] < 3)
                {
                    am_UI.SetTrigger("UIPVEResultWin");

                    audioControl.StopBase();
                    audioControl.SubPlayEffectSound(Params.AudioClip.Success);
                }
                else
                {
                    am_UI.SetTrigger("UIPVEResultLose");

                    audioControl.StopBase();
                    audioControl.SubPlayEffectSound(Params.AudioClip.Fail);
                }
                StartCoroutine("FinishPVEResult");
            }
            else if (jo_Json["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                // An ERROR on the PVE result shows the same rejected-run message and restarts from
                // the "Loading" scene; the panel activated above stays on behind the popup.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "회사 출근"), Language.getWord(Language.Scene.GoToWork, "확인되지 않은 달리기 입니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.GoToWork, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() => 
                {
                    SceneManager.LoadScene("Loading");
                });
            }
        }
    }
}
