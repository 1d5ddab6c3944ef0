/*
 * Runs the character screen: it shows each character's recruit missions, steps through the
 * characters left and right, opens and closes the reinforce panel, and switches the weapon
 * dialog's mode. Several guided tutorial steps are layered over these handlers. Each tutorial step
 * keeps a button's parent in tf_Origin, moves the button under go_Block while that overlay blocks
 * input, and moves it back on the next step. The left and right buttons set bl_Change and lock the
 * controls. FinishChange later copies the incoming sprite into place, clears bl_Change and reloads
 * the character through SetChrData. Selections and mission claims are sent to the server through
 * wwwHelper.post form requests.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class ChrManager : MonoBehaviour
{
    /// <summary>
    /// Shows recruit missions only for the first character not yet recruited. Every other character
    /// gets either a "coming soon" note or a note to recruit the previous one first. Up to three
    /// mission rows are filled in, each showing its progress, a claim button or a done label.
    /// </summary>
    public void setMission(Params.ChrSort chrSort)
    {
        // If every character already has active data, the loop below never breaks and Dracula
        // stays the pick.
        Params.ChrSort chrSort2 = Params.ChrSort.Dracula;
        // The loop casts each position to Params.ChrSort, so it walks the enum as if its values
        // ran 0, 1, 2 and so on. It stops at the first character with no save entry or with
        // it_UserChrActive == 0.
        for (var i=0;i<Enum.GetNames(typeof(Params.ChrSort)).Length;i++)
        {
            if (saveData.hasUserChrDataByChrIdx((Params.ChrSort)i) == false ||
                saveData.getUserChrDataByChrIdx((Params.ChrSort)i).it_UserChrActive == 0)
            {
                chrSort2 = (Params.ChrSort)i;
                break;
            }
        }

        // The mission panel appears only when the viewed character is that first unrecruited one
        // and has a list of mission targets. A null list sends control to the else branch at the
        // bottom.
        if (chrSort == chrSort2 && Params.getChrActiveCountList(chrSort) != null)
        {
            tf_Mission.gameObject.SetActive(true);
            tx_Schedule.gameObject.SetActive(false);
            go_NoGain.SetActive(true);
            // The panel has three fixed rows. Rows past the length of the target list are hidden,
            // so a character with two missions shows rows 0 and 1 only.
            for (var i = 0; i < 3; i++)
            {
                if (i < Params.getChrActiveCountList(chrSort).Length)
                {
                    tf_Mission.GetChild(i).gameObject.SetActive(true);
                    tf_Mission.GetChild(i).GetChild(0).GetComponent<Text>().text =
                        Params.getChrActiveList(chrSort)[i];
                    // chrState is true when this mission's own claim flag (it_UserChrActive1, 2 or
                    // 3, chosen by i) is 1. That means the reward was already taken. Any other i,
                    // or missing character data, leaves it false.
                    bool chrState = false;
                    if ((i == 0 && saveData.getUserChrDataByChrIdx(chrSort) != null &&
                         saveData.getUserChrDataByChrIdx(chrSort).it_UserChrActive1 == 1)
                        || (i == 1 && saveData.getUserChrDataByChrIdx(chrSort) != null &&
                            saveData.getUserChrDataByChrIdx(chrSort).it_UserChrActive2 == 1)
                        || (i == 2 && saveData.getUserChrDataByChrIdx(chrSort) != null &&
                            saveData.getUserChrDataByChrIdx(chrSort).it_UserChrActive3 == 1))
                    {
                        chrState = true;
                    }
                    // InitialNumber is the player's progress on mission i. It is compared at the
                    // end with the target Params.getChrActiveCountList(chrSort)[i]. Missions with
                    // a yes/no condition give 0 or 1, against what is presumably a target of 1.
                    int InitialNumber = 0;

                    if (chrSort == Params.ChrSort.Dracula)
                    {
                        // Met (1) when rank is -1, when rank is above 2, or when rank is exactly 2
                        // with EXE of at least 600. For example, rank 2 with EXE 550 gives 0, and
                        // rank 2 with EXE 600 gives 1.
                        if (i == 0)
                            InitialNumber =
                                saveData.getUserDevilkingData().it_UserDevilkingRank == -1 ||
                                saveData.getUserDevilkingData().it_UserDevilkingRank > 2 ||
                                (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 &&
                                 saveData.getUserDevilkingData().it_UserDevilkingEXE >= 600)
                                    ? 1
                                    : 0;
                        // Needs Dracula's first mission to be claimed and at least 4000 money. It
                        // is checked with hasUserChrDataByChrIdx first, so missing Dracula data
                        // gives 0 instead of a lookup.
                        if (i == 1)
                            InitialNumber = saveData.hasUserChrDataByChrIdx(Params.ChrSort.Dracula) &&
                                            saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive1 ==
                                            1 &&
                                            saveData.getUserData().lg_UserMoney >= 4000
                                ? 1
                                : 0;
                    }
                    else if (chrSort == Params.ChrSort.HumanFriend)
                    {
                        // HumanFriend compares raw counters with the targets, so a com count of 3
                        // against a target of 5 shows "3/5".
                        if (i == 0)
                            InitialNumber = saveData.getUserData().it_UserComCount;
                        else if (i == 1)
                            InitialNumber = saveData.getUserDevilkingData().it_UserDevilkingFame;
                        else if (i == 2)
                            InitialNumber = saveData.getUserData().it_UserRuleTheWorldCount;
                    }
                    else if (chrSort == Params.ChrSort.Zombie)
                    {
                        if (i == 0)
                            InitialNumber = saveData.getUserDevilkingData().it_UserDevilkingFame;
                        else if (i == 1)
                        {
                            // The daily counters are reset when the stored mission time falls in
                            // an earlier year, or on an earlier day of the year, than Korea's
                            // current time. For example, stored day 200 and today day 201 clears
                            // every daily counter, sets the mission index to -1 and restamps the
                            // time. The new stamp is taken from DateTime.UtcNow in the same text
                            // format that getParsedKoreaDate reads.
                            DateTime missionTime = Util.getParsedKoreaDate(saveData.getUserData().dt_UserDailyMissionTime);
                            if (missionTime.Year < Util.KoreaNowTime().Year ||
                                missionTime.DayOfYear < Util.KoreaNowTime().DayOfYear)
                            {
                                saveData.getUserData().it_UserDailyMissionRun = 0;
                                saveData.getUserData().it_UserDailyMissionCombo = 0;
                                saveData.getUserData().it_UserDailyMissionPVE = 0;
                                saveData.getUserData().it_UserDailyMissionRuleTheWorld = 0;
                                saveData.getUserData().it_UserDailyMissionInsentive = 0;
                                saveData.getUserData().it_UserDailyMissionIdx = -1;
                                saveData.getUserData().dt_UserDailyMissionTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                            }

                            // This is read after the possible reset, so a day change shows 0 PVE
                            // progress here and does not carry over the previous day's count.
                            InitialNumber = saveData.getUserData().it_UserDailyMissionPVE;
                        }
                        else if (i == 2)
                        {
                            // Progress is the number of entries in ja_ComList, not any level or
                            // value inside them.
                            InitialNumber = saveData.getUserData().ja_ComList.Length;
                        }
                    }
                    else if (chrSort == Params.ChrSort.Butler)
                    {
                        if (i == 0)
                            InitialNumber = saveData.getUserDevilkingData().it_UserDevilkingFame;
                        else if (i == 1)
                        {
                            // Same daily reset as the Zombie branch; here the counter shown
                            // afterwards is it_UserDailyMissionInsentive.
                            DateTime missionTime = Util.getParsedKoreaDate(saveData.getUserData().dt_UserDailyMissionTime);
                            Util.ChageTime(missionTime);
                            if (missionTime.Year < Util.KoreaNowTime().Year ||
                                missionTime.DayOfYear < Util.KoreaNowTime().DayOfYear)
                            {
                                saveData.getUserData().it_UserDailyMissionRun = 0;
                                saveData.getUserData().it_UserDailyMissionCombo = 0;
                                saveData.getUserData().it_UserDailyMissionPVE = 0;
                                saveData.getUserData().it_UserDailyMissionRuleTheWorld = 0;
                                saveData.getUserData().it_UserDailyMissionInsentive = 0;
                                saveData.getUserData().it_UserDailyMissionIdx = -1;
                                saveData.getUserData().dt_UserDailyMissionTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                            }

                            InitialNumber = saveData.getUserData().it_UserDailyMissionInsentive;
                        }
                        else if (i == 2)
                        {
                            // Met once the highest com sell level reached is 7 or more.
                            InitialNumber = saveData.getUserData().it_UserComSellMaxLevel >= 7 ? 1 : 0;
                        }
                    }
                    else if (chrSort == Params.ChrSort.Domperignon)
                    {
                        if (i == 0)
                            InitialNumber = saveData.getUserDevilkingData().it_UserDevilkingFame;
                        else if (i == 1)
                            InitialNumber = saveData.getUserData().ja_ComList.Length;
                        else if (i == 2)
                            InitialNumber = saveData.getUserData().it_UserDomperignonCount;
                    }
                    else if (chrSort == Params.ChrSort.Dragon)
                    {
                        // For Dragon, mission 1 reads Domperignon's level, so Domperignon's
                        // character data must exist here. Mission 2 is met when the best Rule The
                        // World rank stored is above 1.
                        if (i == 0)
                            InitialNumber = saveData.getUserDevilkingData().it_UserDevilkingFame;
                        else if (i == 1)
                            InitialNumber = saveData.getUserChrDataByChrIdx(Params.ChrSort.Domperignon).it_UserChrLevel;
                        else if (i == 2)
                            InitialNumber = saveData.getUserData().it_UserRuleTheWorldMaxRank > 1 ? 1 : 0;
                    }
                    else if (chrSort == Params.ChrSort.Asmodeus)
                    {
                        if (i == 0)
                            InitialNumber = saveData.getUserDevilkingData().it_UserDevilkingFame;
                        else if (i == 1)
                        {
                            // Sums it_ComLevel over every com in getComList(). For example, three
                            // coms at levels 2, 3 and 4 give 9.
                            int level = 0;
                            for (var j = 0; j < saveData.getComList().Length; j++)
                            {
                                level += saveData.getComList()[j].it_ComLevel;
                            }

                            InitialNumber = level;
                        }
                        else if (i == 2)
                        {
                            // Counts the weapons whose combined value rank*10+level is at least 2.
                            // For example, rank 0 level 1 gives 1 and is skipped, rank 0 level 2
                            // gives 2 and is counted, and rank 1 level 0 gives 10 and is counted.
                            for (var j = 0; j < saveData.getUserData().ja_WeaponList.Length; j++)
                            {
                                int weaponLevel = saveData.getUserData().ja_WeaponList[j].it_WeaponRank * 10 +
                                                  saveData.getUserData().ja_WeaponList[j].it_WeaponLevel;
                                if (weaponLevel >= 2)
                                    InitialNumber++;
                            }
                        }
                    }

                    // This branch covers a mission not claimed yet, and also the case where the
                    // character has no data at all. The else branch is reached only when data
                    // exists and the mission's claim flag is 1.
                    if (saveData.getUserChrDataByChrIdx(chrSort) == null ||
                        (saveData.getUserChrDataByChrIdx(chrSort) != null && chrState == false))
                    {
                        // Reaching the target makes the claim button clickable and labels it "달성!"
                        // (achieved). Below the target, the button stays locked and shows
                        // progress/target, such as "3/5".
                        if (InitialNumber >= Params.getChrActiveCountList(chrSort)[i])
                        {
                            tf_Mission.GetChild(i).GetChild(1).GetComponent<Button>().interactable = true;
                            tf_Mission.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text =
                                Language.getWord(Language.Scene.Chr, "달성!");
                        }
                        else
                        {
                            tf_Mission.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                            tf_Mission.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text = InitialNumber + "/" +
                                Params.getChrActiveCountList(chrSort)[i];
                        }
                    }
                    else
                    {
                        // The reward is already taken, so the button stays locked with the
                        // "achieved and completed" label.
                        tf_Mission.GetChild(i).GetChild(1).GetComponent<Button>().interactable = false;
                        tf_Mission.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text =
                            Language.getWord(Language.Scene.Chr, "달성 완료!");
                    }
                }
                else
                {
                    tf_Mission.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // With no target list the character has no missions yet, so both labels show the fixed
            // "coming soon" text, which does not go through Language.
            if (Params.getChrActiveCountList(chrSort) == null)
            {
                tf_Mission.gameObject.SetActive(false);
                tx_Yet.gameObject.SetActive(true);
                tx_Yet.text = "곧 공개 예정!";
                tx_Schedule.gameObject.SetActive(true);
                tx_Schedule.text = "곧 공개 예정!";
                go_NoGain.SetActive(false);
            }
            else
            {
                // This is a character that has missions but is not the first unrecruited one. Both
                // labels ask the player to recruit the previous character first, through
                // Language.getWord.
                tf_Mission.gameObject.SetActive(false);
                tx_Yet.gameObject.SetActive(true);
                tx_Yet.text = Language.getWord(Language.Scene.Chr,
                    "<size=60>이전 마왕군을 영입 후\r\n영입 미션이 표기 됩니다!</size>");
                tx_Schedule.gameObject.SetActive(true);
                tx_Schedule.text = Language.getWord(Language.Scene.Chr,
                    "<size=60>이전 마왕군을 영입 후\r\n영입 미션이 표기 됩니다!</size>");
                go_NoGain.SetActive(false);
            }
        }

        //TutorialEXE23 - 시가총액 버튼 튜토리얼
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && go_Block.activeSelf &&
            saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 &&
            saveData.getUserData().it_UserTutorialWatch == 6 && it_ChrIdx == 0)
        {
            // Keeps the button's current parent in tf_Origin and lifts the first mission button
            // under go_Block, so it stays reachable while the overlay blocks the rest.
            // OnClickRight later puts a button back under tf_Origin.
            tf_Origin = bt_FirstActive.transform.parent;
            bt_FirstActive.transform.SetParent(go_Block.transform);
        }
        
        //TutorialEXE28 - 공산주의 튜토리얼
        else if (saveData.getUserData().lg_UserMoney >= 4000 && it_ChrIdx == 0 &&
                 go_Block.activeSelf && saveData.hasUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx) &&
                 saveData.getUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx).it_UserChrActive1 == 1 &&
                 saveData.getUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx).it_UserChrActive2 == 0)
        {
            // Lifts the second mission button the same way. This happens only while Dracula's
            // first mission is claimed, its second is not, and the player has at least 4000 money.
            tf_Origin = bt_SecondActive.transform.parent;
            bt_SecondActive.transform.SetParent(go_Block.transform);
        }
    }
    
    private void Update()
    {
        
    }
    
    /// <summary>
    /// In character mode (bt_Skin visible), moves to the next character and starts the slide
    /// animation; otherwise it steps to the next skin. The index runs from -1 (the devil king's own
    /// slot) through the last character and wraps from the end back to -1.
    /// </summary>
    public void OnClickRight()
    {
        audioControl.PlayButtonClick();

        //TutorialEXE22 - 시가총액 랭킹 튜토리얼
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && go_Block.activeSelf &&
            saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 &&
            saveData.getUserData().it_UserTutorialWatch == 3)
        {
            // The tutorial branches form one else-if chain, so at most one of them applies per
            // click. Each one puts go_Right back under the parent stored in tf_Origin.
            go_Right.transform.SetParent(tf_Origin);
            go_Block.SetActive(false);
            am_Chr.enabled = true;
            // Tells the server that tutorial step 3 was watched; no callback is passed for the
            // reply.
            var form = new WWWForm();
            form.AddField("it_UserTutorialWatch", 3);
            wwwHelper.post("TutorialWatch", null, true, form);
        }
        
        //TutorialEXE23 - 시가총액 랭킹 튜토리얼
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && go_Block.activeSelf &&
                 saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 &&
                 saveData.getUserData().it_UserTutorialWatch == 6)
        {
            go_Right.transform.SetParent(tf_Origin);
            am_Chr.enabled = true;
        }
        
        //TutorialEXE28 - 드라큘라 튜토리얼 후처리
        else if (saveData.getUserData().lg_UserMoney >= 4000 && go_Block.activeSelf &&
                 saveData.hasUserChrDataByChrIdx((Params.ChrSort) Params.ChrSort.Dracula) &&
                 saveData.getUserChrDataByChrIdx((Params.ChrSort) Params.ChrSort.Dracula).it_UserChrActive1 == 1 &&
                 saveData.getUserChrDataByChrIdx((Params.ChrSort) Params.ChrSort.Dracula).it_UserChrActive2 == 0)
        {
            go_Right.transform.SetParent(tf_Origin);
            am_Chr.enabled = true;
        }
        
        //TutorialEXE21 - 입력 차단 해제
        else if(PlayerPrefs.HasKey("ChrBuff"))
        {
            // The ChrBuff key in PlayerPrefs ends the input block; the earlier branches are
            // checked first.
            go_Right.transform.SetParent(tf_Origin);
            go_Block.SetActive(false);
            am_Chr.enabled = true;
        }
        
        // bt_Skin is visible only in character mode. When it is hidden, the skin screen is open
        // and the arrows page through skins through SkinState instead.
        if (bt_Skin.IsActive())
        {
            // bl_Change stays true from here until FinishChange, so extra clicks during the slide
            // animation are ignored.
            if (!bl_Change)
            {
                InitializeADs();
                tx_BuffTime.text = String.Empty;
                tx_BuffTime.GetComponent<Animator>().SetTrigger("Initial");
                ct_ChrTimer = null;
                // Stopping by name matches the string-based StartCoroutine("ChrTimer") used when
                // the reinforce panel closes. ct_ChrTimer is cleared so that code restarts the
                // timer.
                StopCoroutine("ChrTimer");
                it_ChrIdx++;
                // Wraps past the last enum value to -1, the devil king slot. For example, with 7
                // characters, index 6 goes to 7 and then becomes -1.
                if (it_ChrIdx ==  Enum.GetNames(typeof(Params.ChrSort)).Length)
                {
                    it_ChrIdx = -1;
                }
                GetComponent<Animator>().SetTrigger("Right");
                bl_Change = true;
                // Every control is locked during the slide. FinishChange turns the arrows back on
                // and then calls SetChrData.
                im_ChrNow.raycastTarget = false;
                bt_UserChrMain.interactable = false;
                bt_Reinforce.interactable = false;
                im_Weapon.GetComponent<Button>().interactable = false;
                bt_Skin.interactable = false;
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
                go_Left.GetComponent<Button>().interactable = false;
                go_Right.GetComponent<Button>().interactable = false;
                // The pivot is set before the sprite so the incoming image lines up with the skin
                // it will show.
                im_ChrNext.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrIdx), 0);
                // Slot -1 is the devil king. At rank -1 the image comes from the skin table with
                // character index -1; otherwise it comes from the rank image path.
                if (it_ChrIdx == -1)
                {
                    if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                    {
                        im_ChrNext.sprite = Resources.Load(
                            Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx),
                                typeof(Sprite)) as
                            Sprite;
                    }
                    else
                    {
                        im_ChrNext.sprite = Resources.Load(
                                Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank),
                                typeof(Sprite)) as
                            Sprite;
                    }

                    im_ChrNext.color = Color.white;
                }
                else if (saveData.hasUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx) &&
                         saveData.getUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx).it_UserChrActive == 1)
                {
                    // A recruited character (active flag 1) shows its chosen skin in full color.
                    im_ChrNext.sprite = Resources.Load(
                        Params.getSkinPath(it_ChrIdx,
                            saveData.getUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx).it_UserChrSkinIdx),
                        typeof(Sprite)) as Sprite;
                    im_ChrNext.color = Color.white;
                }
                else
                {
                    // An unrecruited character shows its base sprite tinted black, as a
                    // silhouette.
                    im_ChrNext.sprite =
                        Resources.Load(Params.getChrPath((Params.ChrSort) it_ChrIdx), typeof(Sprite)) as
                        Sprite;
                    im_ChrNext.color = new Color(0, 0, 0);
                }
            }
        }
        else
        {
            // Skin mode: the index changes without bounds here, so SkinState handles any wrap or
            // clamp of it_SkinIdx.
            it_SkinIdx++;
            SkinState();
        }
    }
    
    /// <summary>
    /// Mirror of OnClickRight without the tutorial branches. It steps back from -1 to the last
    /// character.
    /// </summary>
    public void OnClickLeft()
    {
        audioControl.PlayButtonClick();

        if (bt_Skin.IsActive())
        {
            if (!bl_Change)
            {
                InitializeADs();
                tx_BuffTime.text = String.Empty;
                tx_BuffTime.GetComponent<Animator>().SetTrigger("Initial");
                ct_ChrTimer = null;
                StopCoroutine("ChrTimer");
                it_ChrIdx--;
                // Going below the devil king slot wraps to the last enum value. For example, with
                // 7 characters, -1 goes to -2 and then becomes 6.
                if (it_ChrIdx == -2)
                {
                    it_ChrIdx = Enum.GetNames(typeof(Params.ChrSort)).Length - 1;
                }
                GetComponent<Animator>().SetTrigger("Left");
                bl_Change = true;
                im_ChrNow.raycastTarget = false;
                bt_UserChrMain.interactable = false;
                bt_Reinforce.interactable = false;
                im_Weapon.GetComponent<Button>().interactable = false;
                bt_Skin.interactable = false;
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
                go_Left.GetComponent<Button>().interactable = false;
                go_Right.GetComponent<Button>().interactable = false;
                im_ChrNext.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrIdx), 0);
                if (it_ChrIdx == -1)
                {
                    if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                    {
                        im_ChrNext.sprite = Resources.Load(
                            Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx),
                                typeof(Sprite)) as
                            Sprite;
                    }
                    else
                    {
                        im_ChrNext.sprite = Resources.Load(
                                Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank),
                                typeof(Sprite)) as
                            Sprite;
                    }

                    im_ChrNext.color = Color.white;
                }
                else if (saveData.hasUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx) &&
                         saveData.getUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx).it_UserChrActive == 1)
                {
                    im_ChrNext.sprite = Resources.Load(
                        Params.getSkinPath(it_ChrIdx,
                            saveData.getUserChrDataByChrIdx((Params.ChrSort) it_ChrIdx).it_UserChrSkinIdx),
                        typeof(Sprite)) as Sprite;
                    im_ChrNext.color = Color.white;
                }
                else
                {
                    im_ChrNext.sprite =
                        Resources.Load(Params.getChrPath((Params.ChrSort) it_ChrIdx), typeof(Sprite)) as
                        Sprite;
                    im_ChrNext.color = new Color(0, 0, 0);
                }
            }
        }
        else
        {
            it_SkinIdx--;
            SkinState();
        }
    }

    /// <summary>
    /// Sends the viewed index, which is -1 for the devil king, as the main character choice; the
    /// reply is left to wwwHelper.
    /// </summary>
    public void OnClickUserChrMain()
    {
        audioControl.PlayButtonClick();
        var form = new WWWForm();
        form.AddField("it_ChrIdx", it_ChrIdx + string.Empty);
        wwwHelper.post("ChrMainSelect", null, true, form);
    }

    /// <summary>
    /// Ends a slide begun by OnClickLeft or OnClickRight. It copies the pivot and sprite of the
    /// incoming image to the current one, clears the incoming sprite for the next slide and lowers
    /// bl_Change before SetChrData refreshes the screen.
    /// </summary>
    public void FinishChange()
    {
        go_Left.GetComponent<Button>().interactable = true;
        go_Right.GetComponent<Button>().interactable = true;
        im_ChrNow.GetComponent<RectTransform>().pivot = im_ChrNext.GetComponent<RectTransform>().pivot;
        im_ChrNow.sprite = im_ChrNext.sprite;
        im_ChrNext.sprite = null;
        bl_Change = false;
        SetChrData();
    }

    /// <summary>
    /// Claims mission it_ChrActiveIdx for the viewed character. This is the button that setMission
    /// makes clickable once progress reaches the target.
    /// </summary>
    public void OnClickChrActive(int it_ChrActiveIdx)
    {
        audioControl.PlayButtonClick();
        var form = new WWWForm();
        form.AddField("it_ChrIdx", it_ChrIdx + string.Empty);
        form.AddField("it_ChrActiveIdx", it_ChrActiveIdx + string.Empty);

        wwwHelper.post("ChrActive_v2", null, true, form);
    }

    /// <summary>
    /// Toggles the reinforce panel on bl_Reinforce. During the reinforce tutorial, each step
    /// returns its button to tf_Origin and opens a dialog, and the dialog's callback lifts the next
    /// button: Reinforce, then NormalReinforce, then ShopReinforce, then ReinforceSend.
    /// </summary>
    public void OnClickReinforceActive()
    {
        //TutorialEXE8 - 강화 튜토리얼
        if (go_Block.activeSelf && saveData.getUserDevilkingData().it_UserDevilkingRank == 1 &&
            go_Block.activeSelf && saveData.getUserData().it_UserTutorialWatch == 1)
        {
            bt_Reinforce.transform.SetParent(tf_Origin);
            go_Block.SetActive(false);
            var temp = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            temp.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, 14,
                delegate ()
                {
                    go_Block.SetActive(true);
                    tf_Origin = bt_NormalReinforce.transform.parent;
                    bt_NormalReinforce.transform.SetParent(go_Block.transform);
                }
            );
        }

        audioControl.PlayButtonClick();
        
        if (!bl_Reinforce)
        {
            // The back key calls this same toggle, so pressing it while the panel is open closes
            // the panel.
            BackKeyControl.AddClose(delegate() { OnClickReinforceActive(); });
            // Each opening clears the shop-reinforce and protect choices and shows both as
            // disabled.
            bl_ShopReinforceUse = false;
            im_ShopReinforce.sprite =
                Resources.Load("Images/UIs/Button/ReinforceDisable", typeof(Sprite)) as Sprite;
            bl_ReinforceProtectUse = false;
            im_ReinforceProtect.sprite =
                Resources.Load("Images/UIs/Button/ReinforceProtectDisable", typeof(Sprite)) as Sprite;
            bl_Reinforce = true;
            am_Chr.SetTrigger("Active");
            go_Reinforce.SetActive(true);
            go_ReinforceSelect.SetActive(true);
            go_ReinforceDetail.SetActive(false);
            bt_Initialize.gameObject.SetActive(true);
            bt_UserChrMain.gameObject.SetActive(false);
            go_Right.SetActive(false);
            go_Left.SetActive(false);
            SetReinforceInitialData();
            im_ChrNow.raycastTarget = false;
            // The character timer stops while the panel is open; clearing ct_ChrTimer lets the
            // close branch start it again.
            ct_ChrTimer = null;
            StopCoroutine("ChrTimer");
            tx_BuffTime.gameObject.SetActive(false);
        }
        else
        {
            // Closing leaves only the scene's own back-key entry, as Awake set it: the panel's own
            // button closes it without the back key taking its entries off.
            BackKeyControl.RemoveAllClose();
            BackKeyControl.AddClose(delegate() { BackMain(); });
            bl_Reinforce = false;
            bt_Initialize.gameObject.SetActive(false);
            bt_UserChrMain.gameObject.SetActive(true);
            go_Right.SetActive(true);
            go_Left.SetActive(true);
            // ct_ChrTimer is set to null whenever the panel opens, so this check starts ChrTimer
            // on each close.
            if (ct_ChrTimer == null)
            {
                StartCoroutine("ChrTimer");
            }

            tx_BuffTime.gameObject.SetActive(true);
            if (bl_BuffActive)
            {
                tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
            }

            am_Chr.SetTrigger("Finish");
        }

        // The skin button is shown only outside the reinforce panel, which also decides whether
        // the arrows step characters or skins.
        bt_Skin.gameObject.SetActive(!bl_Reinforce);
        // At devil king rank -1, the main-character button's visibility is set again to follow the
        // panel state.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            bt_UserChrMain.gameObject.SetActive(!bl_Reinforce);
    }

    public void OnClickBackReinforceActive()
    {
        audioControl.PlayButtonClick();
        // Drops the newest back-key entry, the one OnClickReinforceSortSelect added, so the back
        // key does not run BackReinforceActive a second time.
        BackKeyControl.RemoveLastClose();
        BackReinforceActive();
    }

    /// <summary>
    /// Returns from the detail view to the sort list and reloads the starting data. The back key
    /// can also call it directly.
    /// </summary>
    public void BackReinforceActive()
    {
        go_ReinforceSelect.SetActive(true);
        go_ReinforceDetail.SetActive(false);
        SetReinforceInitialData();
    }

    public void OnClickReinforceSortSelect(int it_ReinforceSort)
    {
        // The back-key entry is added before anything else, so even a tutorial click can be undone
        // with the back key.
        BackKeyControl.AddClose(delegate() { BackReinforceActive(); });

        //TutorialEXE8 - 강화 튜토리얼
        if (go_Block.activeSelf && saveData.getUserDevilkingData().it_UserDevilkingRank == 1 &&
            go_Block.activeSelf && saveData.getUserData().it_UserTutorialWatch == 1)
        {
            // Second reinforce tutorial step: dialog 15 follows, and its callback lifts the
            // shop-reinforce button.
            bt_NormalReinforce.transform.SetParent(tf_Origin);
            go_Block.SetActive(false);
            var temp = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            temp.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, 15,
                delegate ()
                {
                    go_Block.SetActive(true);
                    tf_Origin = bt_ShopReinforce.transform.parent;
                    bt_ShopReinforce.transform.SetParent(go_Block.transform);
                }
            );
        }
        
        audioControl.PlayButtonClick();
        // Stores the chosen sort (0, 1 or 2); SetReinforceData and the rate labels below read it.
        this.it_ReinforceSort = it_ReinforceSort;
        SetReinforceData();
        go_ReinforceSelect.SetActive(false);
        go_ReinforceDetail.SetActive(true);
        bt_Reinforce.interactable = true;
        bt_Initialize.gameObject.SetActive(true);
    }

    public void OnClickShopReinforceUse()
    {
        //TutorialEXE8 - 강화 튜토리얼
        if (go_Block.activeSelf && saveData.getUserDevilkingData().it_UserDevilkingRank == 1 &&
            go_Block.activeSelf && saveData.getUserData().it_UserTutorialWatch == 1)
        {
            bt_ShopReinforce.transform.SetParent(tf_Origin);
            go_Block.SetActive(false);
            var temp = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            temp.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, 16,
                delegate ()
                {
                    go_Block.SetActive(true);
                    tf_Origin = bt_ReinforceSend.transform.parent;
                    bt_ReinforceSend.transform.SetParent(go_Block.transform);
                }
            );
        }
        audioControl.PlayButtonClick();
        // Toggles the shop item and rewrites the shown success rate for the current sort. With the
        // item it shows 100%, 80% or 40%; without it, 80%, 40% or 20%. Any other sort value leaves
        // the label as it was.
        bl_ShopReinforceUse = !bl_ShopReinforceUse;
        if (bl_ShopReinforceUse)
        {
            im_ShopReinforce.sprite =
                Resources.Load("Images/UIs/Button/ReinforceEnable", typeof(Sprite)) as Sprite;
            Transform Reinforce = go_ReinforceDetail.transform.GetChild(0).GetChild(0);
            // The rate label is found by child position under go_ReinforceDetail, so reordering
            // that hierarchy breaks this lookup.
            if (it_ReinforceSort == 0)
            {
                Reinforce.GetChild(3).GetChild(0).GetComponent<Text>().text = "100%";
            }
            else if (it_ReinforceSort == 1)
            {
                Reinforce.GetChild(3).GetChild(0).GetComponent<Text>().text = "80%";
            }
            else if (it_ReinforceSort == 2)
            {
                Reinforce.GetChild(3).GetChild(0).GetComponent<Text>().text = "40%";
            }
        }
        else
        {
            im_ShopReinforce.sprite =
                Resources.Load("Images/UIs/Button/ReinforceDisable", typeof(Sprite)) as Sprite;
            Transform Reinforce = go_ReinforceDetail.transform.GetChild(0).GetChild(0);
            if (it_ReinforceSort == 0)
            {
                Reinforce.GetChild(3).GetChild(0).GetComponent<Text>().text = "80%";
            }
            else if (it_ReinforceSort == 1)
            {
                Reinforce.GetChild(3).GetChild(0).GetComponent<Text>().text = "40%";
            }
            else if (it_ReinforceSort == 2)
            {
                Reinforce.GetChild(3).GetChild(0).GetComponent<Text>().text = "20%";
            }
        }
    }

    /// <summary>
    /// Toggles the protect item. Only the sprite changes here; the choice is kept in
    /// bl_ReinforceProtectUse.
    /// </summary>
    public void OnClickShopReinforceProtectUse()
    {
        audioControl.PlayButtonClick();
        bl_ReinforceProtectUse = !bl_ReinforceProtectUse;
        if (bl_ReinforceProtectUse)
        {
            im_ReinforceProtect.sprite =
                Resources.Load("Images/UIs/Button/ReinforceProtectEnable", typeof(Sprite)) as Sprite;
        }
        else
        {
            im_ReinforceProtect.sprite =
                Resources.Load("Images/UIs/Button/ReinforceProtectDisable", typeof(Sprite)) as Sprite;
        }
    }

    public void OnClickWeapon()
    {
        // Adds a back-key entry that closes the weapon dialog, then opens it in Select mode.
        BackKeyControl.AddClose(delegate() { WeaponClose(); });
        audioControl.PlayButtonClick();
        weaponState = WeaponState.Select;
        // The object is activated only when it is inactive, so reopening an open dialog just
        // rebuilds it through setWeaponDialog.
        if (!go_WeaponSelect.activeSelf)
        {
            go_WeaponSelect.SetActive(true);
        }

        setWeaponDialog();

        //TutorialEXE30 - 무기 튜토리얼
        if (!PlayerPrefs.HasKey("WeaponTutorial"))
        {
            // The weapon tutorial shows until its dialog callback saves the WeaponTutorial key. A
            // dialog closed without that callback shows the tutorial again on the next open.
            go_Block.SetActive(false);
            var dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Weapon, false, 0,
                delegate()
                {
                    PlayerPrefs.SetInt("WeaponTutorial", 1);
                });
        }
    }

    public void OnClickWeaponReinforceActive()
    {
        audioControl.PlayButtonClick();
        // Each mode handler sets weaponState before it calls setWeaponDialog, so the dialog is
        // rebuilt for the new mode.
        weaponState = WeaponState.Reinforce;
        setWeaponDialog();
    }

    public void OnClickWeaponComposeActive()
    {
        audioControl.PlayButtonClick();
        weaponState = WeaponState.Compose;
        setWeaponDialog();
    }

    public void OnClickWeaponDecomposeActive()
    {
        audioControl.PlayButtonClick();
        weaponState = WeaponState.Decompose;
        setWeaponDialog();
    }
}
