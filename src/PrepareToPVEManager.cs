/*
 * Runs the pre-match screen for PVE, where the player picks who to send and then enters a match.
 * Start restores the chosen index from PlayerPrefs and loads the audio, save data and ticket
 * count. It then fills the portrait, the stat labels and the reward texts. The arrow buttons step
 * it_ChrSort from -1 (devilking data) through the Params.ChrSort values, playing an Animator
 * transition into im_ChrNext. FinishChange then copies that portrait into im_ChrNow and refreshes
 * the labels through SetChrData. Entering posts GoToPVE_v2 through WWWHelper, and OnHttpRequest
 * stores the returned counters and loads the GoToWork scene. Side panels register close actions
 * with BackKeyControl.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;

public class PrepareToPVEManager : MonoBehaviour
{
    /// <summary>
    /// Root handed to Language.changeWords in Start so every label under it is localized.
    /// </summary>
    public Transform tf_UI;
    /// <summary>
    /// One row per rank tier, indexed like ja_RankList; child 0 holds the tier Text and child 1 is
    /// shown only on the user's own tier.
    /// </summary>
    public Transform[] tf_RankList;
    /// <summary>
    /// Entry 0 is the devilking and entry i above zero is Params.ChrSort value i - 1, matching
    /// ja_UserChrRankList index for index.
    /// </summary>
    public Transform[] tf_UserChrRankList;

    /// <summary>
    /// Parent that OnClickShop attaches each new shop instance to.
    /// </summary>
    public RectTransform rt_Background;
    /// <summary>
    /// Placed in Start on a straight line driven by the devilking rank.
    /// </summary>
    public RectTransform rt_RankIcon;

    public GameObject go_Left;
    public GameObject go_Right;
    public GameObject go_RewardList;
    public GameObject go_Ranking;
    public GameObject go_PVEInfo;
    public GameObject go_Detail;
    public GameObject go_CaptureOn;
    public GameObject go_Rank;
    public GameObject go_Taxi;

    /// <summary>
    /// im_ChrNow is the portrait on show; im_ChrNext is filled by the arrow handlers and copied
    /// into im_ChrNow by FinishChange.
    /// </summary>
    public Image im_ChrNow;
    public Image im_ChrNext;
    public Image im_DevilRank;
    public Image im_ChrDevilRank;

    public Text tx_Name;
    public Text tx_MaxSpeed;
    public Text tx_Accel;
    public Text tx_Mana;
    public Text tx_Avoid;
    public Text tx_Fury;
    public Text tx_Lucky;
    public Text tx_Strength;
    public Text tx_Power;

    /// <summary>
    /// Bonus labels; each is left empty when its bonus is zero, otherwise shown with a leading "+".
    /// </summary>
    public Text tx_AddMaxSpeed;
    public Text tx_AddAccel;
    public Text tx_AddMana;
    public Text tx_AddAvoid;

    public Text tx_AddFury;
    public Text tx_AddLucky;
    public Text tx_AddStrength;
    public Text tx_AddPower;

    public Text tx_ComLevelSum;
    public Text tx_Reward;
    public Text tx_RewardList;
    /// <summary>
    /// Shows shop-bought tickets plus the user's own tickets as a single sum.
    /// </summary>
    public Text tx_PVETicket;
    public Text tx_DevilRankPoint;
    public Text tx_DevilRank;
    public Text tx_ChrDevilRank;
    public Text tx_RankTime;

    /// <summary>
    /// Disabled while a switch animation runs and for characters not yet active; SetChrData turns
    /// it back on.
    /// </summary>
    public Button bt_EnterPVE;

    /// <summary>
    /// Both effects are hidden below the second reinforce tier and recolored per tier above it in
    /// SetChrData.
    /// </summary>
    public ParticleSystem ps_ReinforceEffect;
    public ParticleSystem ps_ReinforceEffect2;

    private WWWHelper wwwHelper;

    /// <summary>
    /// -1 selects the devilking, 0 and above select a Params.ChrSort value; restored from
    /// PlayerPrefs in Start and saved again when a GoToPVE_v2 response arrives.
    /// </summary>
    private int it_ChrSort = -1;

    /// <summary>
    /// True from an arrow click until FinishChange runs; while it is set, both arrow handlers
    /// ignore clicks.
    /// </summary>
    private bool bl_Change = false;

    /// <summary>
    /// Bet level cycled 0, 1, 2 by OnClickBattingChange and sent with the GoToPVE_v2 request.
    /// </summary>
    private int it_PVEBatting = 2;

    private SaveData saveData;

    /// <summary>
    /// Recomputed every second by FatigueTime; OnClickGoToPVE refuses entry above 80.
    /// </summary>
    private int it_UserFatigue = 100;

    private AudioControl audioControl;

    /// <summary>
    /// Shop prefab loaded once in Start and instantiated anew on each OnClickShop.
    /// </summary>
    private UnityEngine.Object oj_Shop;

    public void OnClickBack()
    {
        // The close entry added when this screen opened is removed here so the back key doesn't
        // run Back a second time.
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        Back();
    }

    /// <summary>
    /// Shared by the back button and the back-key action. When the ranking panel is open it
    /// restores the detail view; otherwise it leaves the scene.
    /// </summary>
    public void Back()
    {
        if (go_Ranking.activeSelf)
        {
            // Undoes exactly what OnClickDetail did: ranking off, detail and rank time back on.
            go_Ranking.SetActive(false);
            go_Detail.SetActive(true);
            tx_RankTime.gameObject.SetActive(true);
        }
        else
        {
            SceneManager.LoadScene("Main2");
        }
    }

    // Use this for initialization
    void Start()
    {
        // Clears actions left from the previous scene, then makes Back the base back-key action
        // for this screen.
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(delegate { Back(); });

        Language.changeWords(Language.Scene.PrepareToPVE, tf_UI);

        // Reuses an audio object that survived from an earlier scene; only when none exists is one
        // created and passed to DontDestory.
        GameObject _go = GameObject.Find("Audio(Clone)");
        if (_go == null)
        {
            _go = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = _go.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = _go.GetComponent<AudioControl>();
        }

        // Switching only when the current clip differs keeps the Boss music from restarting on
        // re-entry.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Boss)
        {
            audioControl.PlayBGM(Params.AudioClip.Boss);
        }

        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");
        // WWWHelper is a shared instance, so this subscription must be matched by the unsubscribe
        // in OnDestroy.
        wwwHelper = WWWHelper.Instance;
        wwwHelper.OnHttpRequest += OnHttpRequest;

        saveData = SaveData.Instance();
        // The same two-source sum is used in OnClickGoToPVE's ticket check and in the shop
        // callback.
        tx_PVETicket.text = "x " + (saveData.getUserShopCount(Params.ShopSort.PVETicket) + saveData.getUserData().it_UserPVETicket);

        // A missing key yields -1, so a first visit starts on the devilking.
        it_ChrSort = PlayerPrefs.GetInt("it_PreparePVEPos", -1);

        if (it_ChrSort == -1)
        {
            // A devilking rank of -1 uses the skin path with character index -1; any other rank
            // uses the rank-specific devilking sprite.
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                im_ChrNow.sprite = Resources.Load(Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
            }
            else
            {
                im_ChrNow.sprite = Resources.Load(Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
            }
            im_ChrNow.color = Color.white;
        }
        else
        {
            Params.ChrSort eChrSort = (Params.ChrSort)it_ChrSort;

            // Only an owned and active character shows its skin. Any other character shows the
            // base sprite tinted fully black.
            if ((saveData.hasUserChrDataByChrIdx(eChrSort)) && (saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrActive == 1))
            {
                im_ChrNow.sprite = Resources.Load(Params.getSkinPath(it_ChrSort, saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                im_ChrNow.color = Color.white;
            }
            else
            {
                im_ChrNow.sprite = Resources.Load(Params.getChrPath(eChrSort), typeof(Sprite)) as Sprite;
                im_ChrNow.color = new Color(0, 0, 0);
            }
        }

        // The pivot is looked up even for -1, so Params.getChrSkinPivot must accept the devilking
        // index.
        im_ChrNow.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrSort), 0);

        // Labels are filled before setButtonActive so the arrows match the restored index from the
        // first frame.
        SetChrData();

        setButtonActive();

        // Started by name because FatigueTime restarts itself by the same name once a second.
        StartCoroutine("FatigueTime");

        // The dialog's callback posts TutorialWatch with value 9; the reply is handled in
        // OnHttpRequest.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 9)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State9, true, 1, delegate
            {
                WWWForm wf = new WWWForm();
                wf.AddField("it_UserTutorialWatch", 9);
                wwwHelper.post("TutorialWatch", null, true, wf);
            });
        }

        int com_levelsum;

        com_levelsum = 0;

        // Sums the levels of every entry in getComList; the total scales all the prize figures
        // below.
        for (int i = 0; i < saveData.getComList().Length; i++)
        {
            com_levelsum += saveData.getComList()[i].it_ComLevel;
        }

        // The prizes are the level sum times 400, 300, 200, 100 and 0. For a sum of 12 that gives
        // 4800, 3600, 2400, 1200 and 0, each formatted by Util.getUnitNumber and followed by the
        // localized unit word.
        tx_ComLevelSum.text = Language.getWord(Language.Scene.PrepareToPVE, "회사 레벨 합계 ") + com_levelsum + " x 400";
        tx_Reward.text = Language.getWord(Language.Scene.PrepareToPVE, "1등 상금 ") + Util.getUnitNumber(com_levelsum * 400) + Language.getWord(Language.Scene.PrepareToPVE, "만");
        tx_RewardList.text = Util.getUnitNumber(com_levelsum * 400) + Language.getWord(Language.Scene.PrepareToPVE, "만") + "\r\n";
        tx_RewardList.text += Util.getUnitNumber(com_levelsum * 300) + Language.getWord(Language.Scene.PrepareToPVE, "만") + "\r\n";
        tx_RewardList.text += Util.getUnitNumber(com_levelsum * 200) + Language.getWord(Language.Scene.PrepareToPVE, "만") + "\r\n";
        tx_RewardList.text += Util.getUnitNumber(com_levelsum * 100) + Language.getWord(Language.Scene.PrepareToPVE, "만") + "\r\n";
        tx_RewardList.text += Util.getUnitNumber(com_levelsum * 0 ) + Language.getWord(Language.Scene.PrepareToPVE, "만");
        
        // Loaded before the -1 check, so getDevilRankIconPath also receives -1 for a user with no
        // rank.
        im_DevilRank.sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().it_UserDevilRank), typeof(Sprite)) as Sprite;

        // A rank of -1 shows a localized placeholder; any other rank shows the point total
        // truncated to an int.
        if (saveData.getUserData().it_UserDevilRank != -1)
        {
            tx_DevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "전체 랭킹\r\n") + (int)saveData.getUserData().db_UserDevilPoint;
        }
        else
        {
            tx_DevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "전체 랭킹\r\n") + Language.getWord(Language.Scene.PrepareToPVE, "참가 전");
        }

        // Skipped when no PVE time is stored. ts.Days counts only whole days, so 2 days and 23
        // hours shows 2.
        if(saveData.getUserData().dt_UserPVETime != string.Empty)
        {
            TimeSpan ts = Util.NowTime() - Util.getParsedDate(saveData.getUserData().dt_UserPVETime);
            tx_RankTime.text = string.Format(Language.getWord(Language.Scene.PrepareToPVE, "마지막 경쟁전 후 {0}일"), ts.Days);
        }
        else
        {
            tx_RankTime.text = string.Empty;
        }

        // For rank r, x = r*198.5/6 - 223 and y = r*369.6/6 - 173. For r = 3 that is (-123.75,
        // 11.8), for r = 6 it is (-24.5, 196.6), and for r = -1 it is about (-256.08, -234.6).
        rt_RankIcon.anchoredPosition = new Vector2((saveData.getUserDevilkingData().it_UserDevilkingRank * 198.5f) / 6 - 223, (saveData.getUserDevilkingData().it_UserDevilkingRank * 369.6f) / 6 - 173);
    }

    /// <summary>
    /// Refills the ranking panel from saved user data each time OnClickDetail opens it, so the
    /// values are current.
    /// </summary>
    public void SetRankDetail()
    {
        // The point is cast to int before comparing, so a stored -1.0 marks "not joined".
        if ((int)saveData.getUserData().db_UserDevilPoint == -1)
        {
            tx_DevilRankPoint.text = Language.getWord(Language.Scene.PrepareToPVE, "<size=100>전체\r\n랭킹\r\n</size>") + Language.getWord(Language.Scene.PrepareToPVE, "참가 전");
        }
        else
        {
            tx_DevilRankPoint.text = Language.getWord(Language.Scene.PrepareToPVE, "<size=100>전체\r\n랭킹\r\n</size>") + (int)saveData.getUserData().db_UserDevilPoint + Language.getWord(Language.Scene.PrepareToPVE, "점");
        }       

        // Relies on ja_RankList having at least as many entries as tf_RankList.
        for (int i = 0; i < tf_RankList.Length; i++)
        {
            // The user's own tier gets its marker child and a taller row (150 against 100).
            tf_RankList[i].GetChild(1).gameObject.SetActive(saveData.getUserData().it_UserDevilRank == i);

            tf_RankList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(200, saveData.getUserData().it_UserDevilRank == i ? 150 : 100);

            // Ratios under 1% keep one decimal through Util.getFloatNumber; larger ones are
            // truncated. For example, 0.005 becomes 0.5 with one decimal and 0.237 becomes "23".
            tf_RankList[i].GetChild(0).GetComponent<Text>().text
            = (int)saveData.getUserData().ja_RankList[i].db_RankPoint + Language.getWord(Language.Scene.PrepareToPVE, "점\r\n<size=35>상위 ") + (saveData.getUserData().ja_RankList[i].fl_RankRatio * 100 < 1 ? (Util.getFloatNumber(saveData.getUserData().ja_RankList[i].fl_RankRatio * 100, 1)) : ((int)(saveData.getUserData().ja_RankList[i].fl_RankRatio * 100) + string.Empty)) + "%</size>";
        }

        for (int i = 0; i < tf_UserChrRankList.Length; i++)
        {
            tf_UserChrRankList[i].GetChild(1).GetComponent<Image>().sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().ja_UserChrRankList[i].it_UserChrDevilRank), typeof(Sprite)) as Sprite;

            // Entry 0, the devilking, always counts as recruited. Other entries count only when
            // ChrSort i - 1 is owned and active.
            if (i == 0 || (saveData.hasUserChrDataByChrIdx((Params.ChrSort)(i - 1)) && saveData.getUserChrDataByChrIdx((Params.ChrSort)(i - 1)).it_UserChrActive == 1))
            {
                if(i == 0)
                {
                    // Passes -1 as the character index together with the devilking skin index.
                    tf_UserChrRankList[i].GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(i - 1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
                }
                else
                {
                    tf_UserChrRankList[i].GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(i - 1, saveData.getUserChrDataByChrIdx((Params.ChrSort)(i - 1)).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                    tf_UserChrRankList[i].GetComponent<Image>().color = Color.white;
                }

                tf_UserChrRankList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);

                // A character point of -1 means the character hasn't taken part yet.
                if (saveData.getUserData().ja_UserChrRankList[i].db_UserChrDevilPoint != -1)
                {
                    tf_UserChrRankList[i].GetChild(0).GetComponent<Text>().text
                = (int)saveData.getUserData().ja_UserChrRankList[i].db_UserChrDevilPoint + Language.getWord(Language.Scene.PrepareToPVE, "점");
                }
                else
                {
                    tf_UserChrRankList[i].GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToPVE, "참가 전");
                }
               
            }
            else
            {
                // Characters not recruited show their skin-0 icon tinted gray with a placeholder
                // word instead of points.
                tf_UserChrRankList[i].GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(i - 1, 0), typeof(Sprite)) as Sprite;
                tf_UserChrRankList[i].GetComponent<Image>().color = Color.gray;
                tf_UserChrRankList[i].GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToPVE, "영입 전");

                tf_UserChrRankList[i].GetChild(1).GetComponent<Image>().sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().ja_UserChrRankList[i].it_UserChrDevilRank), typeof(Sprite)) as Sprite;
            }
        }
    }

    public void OnClickDetail()
    {
        audioControl.PlayButtonClick();
        // Back checks go_Ranking.activeSelf, so it must be activated here for the back key to
        // close it.
        go_Ranking.SetActive(true);
        go_Detail.SetActive(false);
        tx_RankTime.gameObject.SetActive(false);

        // Adds a second back-key entry on top of the base one from Start; OnClickBack removes the
        // last entry when the button is used.
        BackKeyControl.AddClose(delegate { Back(); });

        SetRankDetail();
    }

    public void OnClickInfo()
    {
        audioControl.PlayButtonClick();
        // The info, rank and reward panels follow the same pattern: opening registers a close
        // action, and the button close removes that entry before closing.
        BackKeyControl.AddClose(delegate { InfoClose(); });
        go_PVEInfo.SetActive(true);
    }

    public void OnClickInfoClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        InfoClose();
    }

    public void InfoClose()
    {
        // Closing only sets the Animator's Finish trigger; the object is not deactivated here.
        go_PVEInfo.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickRankClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        RankClose();
    }

    public void RankClose()
    {
        // Sets Finish on the rank panel that OnClickGoToPVE opens.
        go_Rank.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickRewardList()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate { CloseRewardList(); });
        go_RewardList.SetActive(true);
    }

    public void OnCloseRewardList()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        CloseRewardList();
    }

    public void CloseRewardList()
    {
        // Like InfoClose, this only triggers the Finish animation.
        go_RewardList.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickCapture()
    {
        audioControl.PlayButtonClick();
        // The capture button stays hidden while the capture UI exists and comes back through the
        // onClose callback.
        go_CaptureOn.SetActive(false);

        GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Capture")) as GameObject;
        go.GetComponent<CaptureControl>().setOnClose(delegate ()
        {
            go_CaptureOn.SetActive(true);
        });
    }

    /// <summary>
    /// Lowers fatigue by 10 for each full 360000 ms (6 minutes) since dt_UserFatigueTime. A stored
    /// 50 with 20 minutes elapsed gives 1200000/360000 = 3 whole steps, so 30, leaving 20.
    /// </summary>
    IEnumerator FatigueTime()
    {
        // The value is reread from saveData on every run, so steps are never counted twice. The
        // result is never written back.
        it_UserFatigue = saveData.getUserData().it_UserFatigue;
        int it_UserFatigueRefresh = 0;

        if (it_UserFatigue != 0)
        {
            DateTime dt_UserFatigueTime = Util.getParsedDate(saveData.getUserData().dt_UserFatigueTime);
            // The integer cast drops partial steps before multiplying by 10.
            it_UserFatigueRefresh = (int)((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds / 360000d) * 10;

            it_UserFatigue -= it_UserFatigueRefresh;

            // Once the result reaches zero the chain stops; otherwise a fresh coroutine runs again
            // after one second.
            if (it_UserFatigue <= 0)
            {
                it_UserFatigue = 0;
            }
            else
            {
                yield return new WaitForSeconds(1);
                StartCoroutine("FatigueTime");
            }
        }
        else
        {
            it_UserFatigue = 0;
        }        
    }

    void OnDestroy()
    {
        // Without this, the shared WWWHelper would keep calling into a destroyed screen after a
        // scene change.
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }    

    /// <summary>
    /// Fills every label, the rank icon, the effects and the enter button for the current
    /// it_ChrSort. It is called from Start and after each switch in FinishChange.
    /// </summary>
    void SetChrData()
    {
        if (it_ChrSort == -1)
        {
            // Index it_ChrSort + 1 maps -1 to entry 0 of ja_UserChrRankList, the devilking's own
            // rank.
            if (saveData.getUserData().ja_UserChrRankList[it_ChrSort + 1].db_UserChrDevilPoint != -1)
            {
                tx_ChrDevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "마왕군 개별 랭킹\r\n") + (int)saveData.getUserData().ja_UserChrRankList[it_ChrSort + 1].db_UserChrDevilPoint + Language.getWord(Language.Scene.PrepareToPVE, "점");
            }
            else
            {
                tx_ChrDevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "마왕군 개별 랭킹\r\n") + Language.getWord(Language.Scene.PrepareToPVE, "참가 전");
            }

            im_ChrDevilRank.sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().ja_UserChrRankList[it_ChrSort + 1].it_UserChrDevilRank), typeof(Sprite)) as Sprite;

            im_ChrNow.color = Color.white;

            // Each stat shows the base value, plus a separate "+n" label when there is a bonus,
            // e.g. a bonus of 5 shows "+5".
            tx_MaxSpeed.text = saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + string.Empty;
            tx_AddMaxSpeed.text = saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed == 0 ? string.Empty : ("+" + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed);
            tx_Accel.text = saveData.getUserDevilkingData().it_UserDevilkingAccel + string.Empty;
            tx_AddAccel.text = saveData.getUserDevilkingData().it_UserDevilkingAddAccel == 0 ? string.Empty : ("+" + saveData.getUserDevilkingData().it_UserDevilkingAddAccel);
            tx_Mana.text = saveData.getUserDevilkingData().it_UserDevilkingMana + string.Empty;
            tx_AddMana.text = saveData.getUserDevilkingData().it_UserDevilkingAddMana == 0 ? string.Empty : ("+" + saveData.getUserDevilkingData().it_UserDevilkingAddMana);
            tx_Avoid.text = saveData.getUserDevilkingData().it_UserDevilkingAvoid + string.Empty;
            tx_AddAvoid.text = saveData.getUserDevilkingData().it_UserDevilkingAddAvoid == 0 ? string.Empty : ("+" + saveData.getUserDevilkingData().it_UserDevilkingAddAvoid);

            tx_Fury.text = string.Empty + saveData.getUserDevilkingData().it_UserDevilkingFury;
            tx_Lucky.text = string.Empty + saveData.getUserDevilkingData().it_UserDevilkingLucky;
            tx_Strength.text = string.Empty + saveData.getUserDevilkingData().it_UserDevilkingStrength;
            tx_Power.text = string.Empty + saveData.getUserDevilkingData().it_UserDevilkingPower;

            // Weapon bonuses come from getWeaponData for the equipped index; when it returns null
            // the four bonus labels are cleared.
            if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx) == null)
            {
                tx_AddFury.text = string.Empty;
                tx_AddLucky.text = string.Empty;
                tx_AddStrength.text = string.Empty;
                tx_AddPower.text = string.Empty;
            }
            else
            {
                tx_AddFury.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury;
                tx_AddLucky.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponLucky;
                tx_AddStrength.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponStrength;
                tx_AddPower.text = "+" + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponPower;
            }

            tx_Name.text = saveData.getUserDevilkingData().st_UserDevilkingName;

            // Both effects are enabled first; the final else turns them off again below the lowest
            // tier.
            ps_ReinforceEffect.gameObject.SetActive(true);
            ps_ReinforceEffect2.gameObject.SetActive(true);

            // Tiers are multiples of the step s = getChrReinforce(it_ChrSort)[2][0]. With s = 3:
            // exactly 15 gets the top colors, 12 to 14 the next, 9 to 11 the next and 6 to 8 the
            // lowest; under 6 shows no effect. The top test uses ==, so a value above 5s falls
            // into the 4s tier.
            if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed == Params.getChrReinforce(it_ChrSort)[2][0] * 5)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] {
                    new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                    new GradientColorKey(new Color32(255, 0, 255,255), 0.6f)
                };
                // colorOverLifetime and main are module structs; writing through the copy still
                // updates the particle system. Only the gradient's second key differs between
                // tiers.
                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;
                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(it_ChrSort)[2][0] * 4)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] {
                    new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                    new GradientColorKey(new Color32(93, 0, 255,255), 0.6f)
                };
                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;
                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(it_ChrSort)[2][0] * 3)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] {
                    new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                    new GradientColorKey(new Color32(0, 202, 255,255), 0.6f)
                };
                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;
                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(it_ChrSort)[2][0] * 2)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new GradientColorKey[] {
                    new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                    new GradientColorKey(new Color32( 255, 0, 0,255), 0.6f)
                };
                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;
                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else
            {
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }

            // The devilking is always selectable for entry.
            bt_EnterPVE.interactable = true;
        }
        else
        {
            // Same rank readout as the devilking branch, using entry it_ChrSort + 1.
            if (saveData.getUserData().ja_UserChrRankList[it_ChrSort + 1].db_UserChrDevilPoint != -1)
            {
                tx_ChrDevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "마왕군 개별 랭킹\r\n") + (int)saveData.getUserData().ja_UserChrRankList[it_ChrSort + 1].db_UserChrDevilPoint + Language.getWord(Language.Scene.PrepareToPVE, "점");
            }
            else
            {
                tx_ChrDevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "마왕군 개별 랭킹\r\n") + Language.getWord(Language.Scene.PrepareToPVE, "참가 전");
            }

            im_ChrDevilRank.sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().ja_UserChrRankList[it_ChrSort + 1].it_UserChrDevilRank), typeof(Sprite)) as Sprite;

            Params.ChrSort eChrSort = (Params.ChrSort)it_ChrSort;

            // Stats and the enter button are unlocked only for an owned and active character;
            // anything else falls to the placeholder branch.
            if ((saveData.hasUserChrDataByChrIdx(eChrSort)) && (saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrActive == 1))
            {
                im_ChrNow.color = Color.white;

                tx_MaxSpeed.text = saveData.getUserChrDataByChrIdx(eChrSort).it_ChrMaxSpeed + string.Empty;
                tx_AddMaxSpeed.text = saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddMaxSpeed == 0 ? string.Empty : ("+" + saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddMaxSpeed);
                tx_Accel.text = saveData.getUserChrDataByChrIdx(eChrSort).it_ChrAccel + string.Empty;
                tx_AddAccel.text = saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddAccel == 0 ? string.Empty : ("+" + saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddAccel);
                tx_Mana.text = saveData.getUserChrDataByChrIdx(eChrSort).it_ChrMana + string.Empty;
                tx_AddMana.text = saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddMana == 0 ? string.Empty : ("+" + saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddMana);
                tx_Avoid.text = saveData.getUserChrDataByChrIdx(eChrSort).it_ChrAvoid + string.Empty;
                tx_AddAvoid.text = saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddAvoid == 0 ? string.Empty : ("+" + saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrAddAvoid);

                // The name comes from Params.getChrName, not from saved data as for the devilking.
                tx_Name.text = Params.getChrName(eChrSort);

                tx_Fury.text = string.Empty + saveData.getUserChrDataByChrIdx(eChrSort).it_ChrFury;
                tx_Lucky.text = string.Empty + saveData.getUserChrDataByChrIdx(eChrSort).it_ChrLucky;
                tx_Strength.text = string.Empty + saveData.getUserChrDataByChrIdx(eChrSort).it_ChrStrength;
                tx_Power.text = string.Empty + saveData.getUserChrDataByChrIdx(eChrSort).it_ChrPower;

                if (saveData.getWeaponData(saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrWeaponIdx) == null)
                {
                    tx_AddFury.text = string.Empty;
                    tx_AddLucky.text = string.Empty;
                    tx_AddStrength.text = string.Empty;
                    tx_AddPower.text = string.Empty;
                }
                else
                {
                    tx_AddFury.text = "+" + saveData.getWeaponData(saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrWeaponIdx).it_WeaponFury;
                    tx_AddLucky.text = "+" + saveData.getWeaponData(saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrWeaponIdx).it_WeaponLucky;
                    tx_AddStrength.text = "+" + saveData.getWeaponData(saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrWeaponIdx).it_WeaponStrength;
                    tx_AddPower.text = "+" + saveData.getWeaponData(saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrWeaponIdx).it_WeaponPower;
                }

                ps_ReinforceEffect.gameObject.SetActive(true);
                ps_ReinforceEffect2.gameObject.SetActive(true);

                if (SaveData.Instance().getUserChrDataByChrIdx(eChrSort).it_UserChrAddMaxSpeed == Params.getChrReinforce(it_ChrSort)[2][0] * 5)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] {
                        new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                        new GradientColorKey(new Color32(255, 0, 255,255), 0.6f)
                    };
                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;
                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if (SaveData.Instance().getUserChrDataByChrIdx(eChrSort).it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrSort)[2][0] * 4)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] {
                        new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                        new GradientColorKey(new Color32(93, 0, 255,255), 0.6f)
                    };
                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;
                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if (SaveData.Instance().getUserChrDataByChrIdx(eChrSort).it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrSort)[2][0] * 3)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] {
                        new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                        new GradientColorKey(new Color32(0, 202, 255,255), 0.6f)
                    };
                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;
                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if (SaveData.Instance().getUserChrDataByChrIdx(eChrSort).it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrSort)[2][0] * 2)
                {
                    Gradient gradient = new Gradient();
                    gradient.colorKeys = new GradientColorKey[] {
                        new GradientColorKey(new Color32( 255, 207,59,255), 0.1f),
                        new GradientColorKey(new Color32( 255, 0, 0,255), 0.6f)
                    };
                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;
                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else
                {
                    ps_ReinforceEffect.gameObject.SetActive(false);
                    ps_ReinforceEffect2.gameObject.SetActive(false);
                }

                bt_EnterPVE.interactable = true;
            }
            else
            {
                // Characters not recruited show placeholders, a rank icon for -1 and a black
                // portrait, and can't be entered.
                tx_ChrDevilRank.text = Language.getWord(Language.Scene.PrepareToPVE, "마왕군 개별 랭킹\r\n") + Language.getWord(Language.Scene.PrepareToPVE, "영입 전");
                im_ChrDevilRank.sprite = Resources.Load(Params.getDevilRankIconPath(-1), typeof(Sprite)) as Sprite;
                im_ChrNow.color = new Color(0, 0, 0);

                tx_MaxSpeed.text = "????";
                tx_AddMaxSpeed.text = string.Empty;
                tx_Accel.text = "????";
                tx_AddAccel.text = string.Empty;
                tx_Mana.text = "????";
                tx_AddMana.text = string.Empty;
                tx_Avoid.text = "????";
                tx_AddAvoid.text = string.Empty;

                tx_Fury.text = "????";
                tx_Lucky.text = "????";
                tx_Strength.text = "????";
                tx_Power.text = "????";

                tx_AddFury.text = string.Empty;
                tx_AddLucky.text = string.Empty;
                tx_AddStrength.text = string.Empty;
                tx_AddPower.text = string.Empty;

                tx_Name.text = "????";

                // Stays off until an arrow switch lands on a valid pick, where SetChrData enables
                // it again.
                bt_EnterPVE.interactable = false;

                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Moves to the next character. It is ignored during an animation and at the last
    /// Params.ChrSort index, which is taken as the enum's name count minus one.
    /// </summary>
    public void OnClickRight()
    {
        audioControl.PlayButtonClick();

        if (!bl_Change)
        {
            // The -1 test lets the devilking always move right; at the last index the empty block
            // makes the click do nothing.
            if ((it_ChrSort != -1) && (it_ChrSort == System.Enum.GetNames(typeof(Params.ChrSort)).Length - 1)) { }
            else
            {
                // Entry and effects stay off until FinishChange calls SetChrData for the new
                // index.
                bt_EnterPVE.interactable = false;

                it_ChrSort++;
                Params.ChrSort eChrSort = (Params.ChrSort)it_ChrSort;

                GetComponent<Animator>().SetTrigger("Right");
                bl_Change = true;

                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);

                // Only im_ChrNext is prepared here; im_ChrNow keeps the old portrait until
                // FinishChange.
                im_ChrNext.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrSort), 0);

                if ((saveData.hasUserChrDataByChrIdx(eChrSort)) && (saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrActive == 1))
                {
                    im_ChrNext.sprite = Resources.Load(Params.getSkinPath(it_ChrSort, saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                    im_ChrNext.color = Color.white;
                }
                else
                {
                    im_ChrNext.sprite = Resources.Load(Params.getChrPath(eChrSort), typeof(Sprite)) as Sprite;
                    im_ChrNext.color = new Color(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Moves back one step, stopping at -1 (the devilking); the same lock and Animator pattern as
    /// OnClickRight applies.
    /// </summary>
    public void OnClickLeft()
    {
        audioControl.PlayButtonClick();

        if (!bl_Change)
        {
            if (it_ChrSort != -1)
            {
                bt_EnterPVE.interactable = false;

                it_ChrSort--;

                GetComponent<Animator>().SetTrigger("Left");
                bl_Change = true;

                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);

                im_ChrNext.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrSort), 0);

                // Landing on -1 repeats Start's devilking portrait choice based on devilking rank.
                if (it_ChrSort == -1)
                {
                    if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                    {
                        im_ChrNext.sprite = Resources.Load(Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        im_ChrNext.sprite = Resources.Load(Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
                    }
                    im_ChrNext.color = Color.white;
                }
                else
                {
                    Params.ChrSort eChrSort = (Params.ChrSort)it_ChrSort;

                    if ((saveData.hasUserChrDataByChrIdx(eChrSort)) && (saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrActive == 1))
                    {
                        im_ChrNext.sprite = Resources.Load(Params.getSkinPath(it_ChrSort, saveData.getUserChrDataByChrIdx(eChrSort).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                        im_ChrNext.color = Color.white;
                    }
                    else
                    {
                        im_ChrNext.sprite = Resources.Load(Params.getChrPath(eChrSort), typeof(Sprite)) as Sprite;
                        im_ChrNext.color = new Color(0, 0, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Completes a switch. The arrows are updated, the incoming pivot and sprite are copied into
    /// im_ChrNow and im_ChrNext is cleared. bl_Change is then released and all data is refreshed.
    /// Until this runs, both arrows stay locked.
    /// </summary>
    public void FinishChange()
    {
        setButtonActive();
        im_ChrNow.GetComponent<RectTransform>().pivot = im_ChrNext.GetComponent<RectTransform>().pivot;
        im_ChrNow.sprite = im_ChrNext.sprite;
        im_ChrNext.sprite = null;
        bl_Change = false;

        SetChrData();
    }

    /// <summary>
    /// At -1 only the left arrow is hidden and at the last index only the right one; in any other
    /// position both are shown.
    /// </summary>
    public void setButtonActive()
    {
        if (it_ChrSort == -1)
        {
            go_Left.gameObject.SetActive(false);
        }
        else if (it_ChrSort == System.Enum.GetNames(typeof(Params.ChrSort)).Length - 1)
        {
            go_Right.gameObject.SetActive(false);
        }
        else
        {
            go_Left.gameObject.SetActive(true);
            go_Right.gameObject.SetActive(true);
        }
    }

    public void OnClickBattingChange()
    {
        audioControl.PlayButtonClick();

        // Cycles 2, 0, 1, 2 and so on. The label replaces the prize text that Start wrote into
        // tx_Reward with 3%, 6% or 10%.
        it_PVEBatting++;

        if(it_PVEBatting > 2)
        {
            it_PVEBatting = 0;
        }

        if(it_PVEBatting == 0)
        {
            tx_Reward.text = Language.getWord(Language.Scene.PrepareToPVE, "재산의") + " 3%";
        }
        else if (it_PVEBatting == 1)
        {
            tx_Reward.text = Language.getWord(Language.Scene.PrepareToPVE, "재산의") + " 6%";
        }
        else if (it_PVEBatting == 2)
        {
            tx_Reward.text = Language.getWord(Language.Scene.PrepareToPVE, "재산의") + " 10%";
        }
    }

    /// <summary>
    /// Checks run in this order: a devilking rank from 0 to 2 opens the rank panel, then fatigue
    /// above 80 shows a popup, then zero tickets offers the shop. Only after all three pass is the
    /// request posted. Fatigue of 85 blocks entry even with tickets.
    /// </summary>
    public void OnClickGoToPVE()
    {
        audioControl.PlayButtonClick();

        if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1 && saveData.getUserDevilkingData().it_UserDevilkingRank < 3)
        {
            BackKeyControl.AddClose(delegate { RankClose(); });
            go_Rank.SetActive(true);
        }
        else if (it_UserFatigue > 80)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go.GetComponent<PopupControl>().setData(
                PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.PrepareToPVE, "피로 최대치"),
                Language.getWord(Language.Scene.PrepareToPVE, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"),
                Language.getWord(Language.Scene.PrepareToPVE, "확인"));
        }
        else if (saveData.getUserShopCount(Params.ShopSort.PVETicket) + saveData.getUserData().it_UserPVETicket == 0)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go.GetComponent<PopupControl>().setData(
                PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.PrepareToPVE, "경쟁전티켓"),
                Language.getWord(Language.Scene.PrepareToPVE, "경쟁전티켓이 부족합니다\r\n상점으로 이동하시겠습니까?"),
                Language.getWord(Language.Scene.PrepareToPVE, "확인"));
            // Confirming the ticket popup opens the shop, whose callback refreshes the ticket
            // label.
            go.GetComponent<PopupControl>().setOnClickAction(delegate
            {
                OnClickShop();
            });
        }
        else
        {
            audioControl.PlayEffectSound(Params.AudioClip.GoToWorkClick);
            WWWForm wf = new WWWForm();
            // Both fields are sent as strings. The devilking sends "-1"; any other pick sends its
            // saved it_UserChrIdx, not the enum index.
            wf.AddField("it_PVEBatting", it_PVEBatting + string.Empty);
            wf.AddField("it_UserChrIdx", it_ChrSort == -1 ? "-1" : (saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrSort).it_UserChrIdx + string.Empty));

            wwwHelper.post("GoToPVE_v2", null, true, wf);
        }
    }

    public void OnClickShop()
    {
        audioControl.PlayButtonClick();
        // Each call creates a new shop instance under rt_Background.
        GameObject go = Instantiate(oj_Shop) as GameObject;
        go.GetComponent<ShopControl>().setParent(rt_Background);
        go.GetComponent<ShopControl>().setOnShopItemChange(delegate ()
        {
            tx_PVETicket.text = "x " + (saveData.getUserShopCount(Params.ShopSort.PVETicket) + saveData.getUserData().it_UserPVETicket);
        });
    }

    /// <summary>
    /// Receives every WWWHelper response while this screen exists and routes them by request name.
    /// </summary>
    void OnHttpRequest(string st_Url, UnityEngine.Networking.UnityWebRequest unityWebRequest)
    {
        if (st_Url.Equals("GoToPVE_v2"))
        {
            // The chosen position is saved before the response code is checked, so it persists
            // even when the server declines.
            PlayerPrefs.SetInt("it_PreparePVEPos", it_ChrSort);

            JObject jb = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jb["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Fatigue, its timestamp and both ticket counts are copied into saveData before
                // leaving the scene.
                saveData.getUserData().it_UserFatigue = (int)jb["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jb["Data"]["dt_UserFatigueTime"];
                saveData.getUserData().it_UserPVETicket = (int)jb["Data"]["it_UserPVETicket"];
                saveData.setUserShopCount(Params.ShopSort.PVETicket, (int)jb["Data"]["it_UserShopPVETicket"]);

                // The whole Data object is deserialized as StageData; SceneTransport must be
                // initialized before setObject so GoToWork can read it.
                StageData skd = JsonConvert.DeserializeObject<StageData>(jb["Data"].ToString());

                SceneTransport.Initialize();
                SceneTransport.setObject("StageData", skd);

                SceneManager.LoadScene("GoToWork");
            }
        }
        else if (st_Url.Equals("TutorialWatch"))
        {
            // Only an OK reply updates the local tutorial step; a NOT_EXISTS reply is accepted
            // without change.
            JObject jb = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jb["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                saveData.getUserData().it_UserTutorialWatch = (int)jb["Data"]["it_UserTutorialWatch"];
            }
            else if (jb["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                //이미 완료
            }
        }
    }
}
