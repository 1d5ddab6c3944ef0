/*
 * Drives the character management screen: Start loads prefabs, audio, save data and the player
 * portrait, subscribes to the shared WWWHelper's OnHttpRequest event (which OnDestroy removes),
 * sets notification badges and may lift one control onto the go_Block overlay for a tutorial step.
 * OnClickBack handles the back button in three layers: reinforce mode, the skin view, then leaving
 * to the Main2 scene. BackSkin restores the main character view and restarts ChrTimer. ChrTimer
 * re-runs itself every second and shows the buff countdown and the projected experience loss,
 * which grows by 100 for every full three hours since the character's refresh time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class ChrManager : MonoBehaviour {
    public RectTransform rt_Background;

    public GameObject go_NotifReinforce;
    public GameObject go_NotifInitialize;
    public GameObject go_NotifWeapon;
    public GameObject go_Left;
    public GameObject go_Right;
    public GameObject go_Block;
    public GameObject go_Reinforce;
    public GameObject go_ReinforceDetail;
    public GameObject go_ReinforceSelect;
    public GameObject go_DevilGold;
    public GameObject go_CaptureOn;
    public GameObject go_Stat;
    public GameObject go_NoGain;
    public GameObject go_Skill;
    public GameObject go_WeaponSelect;
    public GameObject go_WeaponCompose;
    public GameObject go_WeaponDecompose;
    public GameObject go_WeaponReinforce;
    public GameObject go_Story;

    public Button bt_UserChrMain;
    public Button bt_Initialize;
    public Button bt_Reinforce;
    public Button bt_Weapon;
    public Button bt_Skin;
    public Button bt_SkinSelect;
    public Button bt_SkinPieceBuy;
    public Button bt_DevilGoldBuy;
    public Button bt_NormalReinforce;
    public Button bt_ShopReinforce;
    public Button bt_ReinforceSend;
    public Button bt_FirstActive;
    public Button bt_SecondActive;
    public Button bt_Close;
    public Button bt_WeaponReinforce;
    public Button bt_WeaponCompose;
    public Button bt_WeaponDecompose;
    public Button bt_WeaponReinforceStart;
    public Button bt_WeaponComposeStart;
    public Button bt_WeaponDecomposeStart;

    public Image im_ChrNow;
    public Image im_ChrNext;
    public Image im_ShopReinforce;
    public Image im_ReinforceProtect;
    public Image im_Skill;
    public Image im_Exe;
    public Image im_Emblem;
    public Image im_Weapon;
    public Image im_WeaponReinforce0;
    public Image im_WeaponReinforce1;
    public Image im_WeaponCompose;
    public Image im_WeaponDecompose;
    public Image[] im_WeaponComposeList;
    public Image[] im_WeaponComposeLineList;

    public Text tx_Name;
    public Text tx_Skill;
    public Text tx_Level;
    public Text tx_Exe;
    public Text tx_MaxSpeed;
    public Text tx_Accel;
    public Text tx_Mana;
    public Text tx_Avoid;
    public Text tx_AddMaxSpeed;
    public Text tx_AddAccel;
    public Text tx_AddMana;
    public Text tx_AddAvoid;
    public Text tx_Info;
    public Text tx_Yet;
    public Text tx_ReinforceCount;
    public Text tx_Reinforce;
    public Text tx_Initialize;
    public Text tx_ShopReinforceCount;
    public Text tx_ReinforceProtectCount;
    public Text tx_SkinCount;
    public Text tx_SkinName;
    public Text tx_SkinTime;
    public Text tx_Buff;
    public Text tx_BuffCount;
    public Text tx_BuffTime;
    public Text tx_SkinHint;
    public Text tx_Schedule;
    public Text tx_Weapon;
    public Text tx_Fury;
    public Text tx_Lucky;
    public Text tx_Strength;
    public Text tx_Power;
    public Text tx_AddFury;
    public Text tx_AddLucky;
    public Text tx_AddStrength;
    public Text tx_AddPower;
    public Text tx_Money;
    public Text tx_WeaponReinfroce;
    public Text tx_WaeponReinforceRatio;
    public Text tx_WeaponCompose;
    public Text tx_WeaponInfo;
    public Text tx_WeaponCount;
    public Text tx_Career;

    public Animator am_Chr;
    public Animator am_InGameChr;

    public Transform tf_ChrSkin;
    public Transform tf_ReinforceSelect;
    public Transform tf_Mission;
    public Transform tf_Weapon;
    public Transform tf_WeaponSelect;
    public Transform tf_WeaponList;
    public Transform tf_ChrStat;
    public Transform tf_ReinforceWeaponMaterialList;
    public Transform tf_DecomposeWeaponMaterialList;
    public Transform tf_UI;

    public ParticleSystem ps_ReinforceEffect;
    public ParticleSystem ps_ReinforceEffect2;

    public EventSystem eventSystem;

    /// <summary>
    /// -1 means no character is selected and the devilking portrait is shown; ChrTimer only runs
    /// its body when this is above -1.
    /// </summary>
    private int it_ChrIdx = -1;
    private int it_ReinfroceWeaponIdx = -1;
    private int it_DecomposeWeaponIdx = -1;

    private ParticleSystem ps_ReinforceFlower;

    private GameObject go_InfoChrBuff;
    private GameObject go_InfoStat;

    private Animator am_Reinforce;

    /// <summary>
    /// Holds the parent of whichever control Start lifts onto go_Block, so it can later be put back
    /// where it came from.
    /// </summary>
    private Transform tf_Origin;

    private WWWHelper wwwHelper;

    /// <summary>
    /// Set by BackSkin; ChrTimer's if branch only runs while the index is above -1.
    /// </summary>
    private bool bl_Change;

    private SaveData saveData;

    private AudioControl audioControl;

    /// <summary>
    /// While true, the back button leaves reinforce mode through OnClickReinforceActive instead of
    /// closing the skin view or the scene.
    /// </summary>
    private bool bl_Reinforce;
    private bool bl_ShopReinforceUse;
    private bool bl_ReinforceProtectUse;

    private UnityEngine.Object oj_Shop;
    private UnityEngine.Object oj_WeaponItem;

    private ArrayList al_ComposeWeaponList = new ArrayList();

    private int it_ReinforceSort;
    private int it_SkinIdx;

    /// <summary>
    /// Set once ChrTimer sees the 30 minute buff wait has ended, so BackSkin can fire the Active
    /// trigger on tx_BuffTime again after the view is rebuilt.
    /// </summary>
    private bool bl_BuffActive;

    private Coroutine ct_ChrTimer;

    private WeaponState weaponState;

    private bool bl_ADMobSuccess;

    private ADsControl adsControl;

    private void Awake() {
        // Clears any back-key handlers left from an earlier scene, then registers going to Main2
        // as the handler.
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(delegate() {
            BackMain();
        });
    }

    public void OnClickBack() {
        // The last registered back-key handler is removed first, since this click handles the back
        // step itself.
        BackKeyControl.RemoveLastClose();
        audioControl.PlayButtonClick();
        if (bl_Reinforce) {
            OnClickReinforceActive();
        }
        else if (!bt_Skin.gameObject.activeSelf) {
            BackSkin();
        }
        else {
            BackMain();
        }
    }

    public void BackMain() {
        SceneManager.LoadScene("Main2");
    }

    public void BackSkin() {
        // With no character selected, the skin index is taken from the devilking rank: rank -1
        // uses the stored devilking skin index, rank 0 gives 1, other ranks below 3 give 2, rank 3
        // gives 3 and higher ranks give 4.
        if (it_ChrIdx == -1) {
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
                it_SkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
                it_SkinIdx = 0;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0) {
                it_SkinIdx = 1;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank < 3) {
                it_SkinIdx = 2;
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3) {
                it_SkinIdx = 3;
            }
            else {
                it_SkinIdx = 4;
            }
        }
        else {
            // With a character selected, its own stored skin index is used.
            it_SkinIdx = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrSkinIdx;
        }

        SkinState();
        bt_SkinSelect.interactable = false;
        // ChrTimer is started by name, so it can be stopped by name; a second copy only starts
        // when ct_ChrTimer is null.
        if (ct_ChrTimer == null) {
            StartCoroutine("ChrTimer");
        }
        tx_BuffTime.gameObject.SetActive(true);
        if (bl_BuffActive) {
            tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
        }
        bt_Skin.gameObject.SetActive(true);
        bt_Initialize.gameObject.SetActive(false);
        // The button back to the player's own character is shown only when the devilking rank is
        // -1.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
            bt_UserChrMain.gameObject.SetActive(true);
        }
        go_Left.SetActive(true);
        go_Right.SetActive(true);
        go_Story.SetActive(false);
        SetChrData();
        am_Chr.SetTrigger("SkinFinish");
    }

    public void OnClickShop() {
        // Both reinforce labels and the memory-initialize label are refreshed whenever the shop
        // reports an item change, so the counts match the save data after a purchase.
        GameObject go_Shop = Instantiate(oj_Shop) as GameObject;
        go_Shop.GetComponent<ShopControl>().setOnShopItemChange(delegate () {
            tx_Reinforce.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + "";
            tx_ShopReinforceCount.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + "";
            tx_Initialize.text = saveData.getUserShopCount(Params.ShopSort.MemoryInitialize) + "";
        });
    }

    public void InitializeADs() {
        // The ads object is created only once, under the UI object, and later calls reuse it.
        if (adsControl == null) {
            GameObject goADs = Instantiate(Resources.Load(Params.st_ADsControl), GameObject.Find("UI").transform) as GameObject;
            adsControl = goADs.GetComponent<ADsControl>();
            // The callbacks in order: lock the close button while an ad plays, unlock it
            // afterwards, claim the buff from the server when the ad ends, and, when no ad is
            // left, show a popup that cannot be closed and claims the buff when it is confirmed.
            adsControl.Initialize(ADsControl.ADSort.ChrBuff, delegate () {
                bt_Close.interactable = false;
            }, delegate () {
                bt_Close.interactable = true;
            }, delegate (bool bl_Finish) {
                // The buff claim sends the selected character index and a time-machine flag of 0
                // to ChrBuffReceive.
                WWWForm form = new WWWForm();
                form.AddField("it_ChrIdx", it_ChrIdx + "");
                form.AddField("it_TimeMachineUse", "0");
                wwwHelper.post(
                    "ChrBuffReceive",
                    null,
                    true,
                    form
                );
            }, delegate () {
                GameObject goPopup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                goPopup.GetComponent<PopupControl>().setData(
                    PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Chr, "버프 받기"),
                    Language.getWord(Language.Scene.Chr, "대기 중인 광고가 모두 소진되었습니다\r\n특수 버프를 바로 받습니다"),
                    Language.getWord(Language.Scene.Chr, "확인")
                );
                goPopup.GetComponent<PopupControl>().setOnClickAction(delegate () {
                    WWWForm form = new WWWForm();
                    form.AddField("it_ChrIdx", it_ChrIdx + "");
                    form.AddField("it_TimeMachineUse", "0");
                    wwwHelper.post(
                        "ChrBuffReceive",
                        null,
                        true,
                        form
                    );
                });
            });
        }
    }

    private void Start() {
        // Swaps the screen's texts for the current language before anything else is set up.
        Language.changeWords(Language.Scene.Chr, tf_UI);

        oj_WeaponItem = Resources.Load("Prefabs/UIs/WeaponItem");
        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");

        // Reuses the audio object a previous scene left with DontDestory; "Audio(Clone)" is the
        // name Unity gives an instance of the Audio prefab.
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio == null) {
            go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }

        // The main BGM is only started when a different clip is playing, so music already playing
        // is not restarted.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Main) {
            audioControl.PlayBGM(Params.AudioClip.Main);
        }

        wwwHelper = WWWHelper.Instance;
        // WWWHelper is a shared instance, so this handler must be removed in OnDestroy or it keeps
        // being called after the scene is gone.
        wwwHelper.OnHttpRequest += new WWWHelper.HttpRequest(OnHttpRequest);

        saveData = SaveData.Instance();

        // 유저 이미지 변경
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
            // Rank -1 shows the chosen skin of the player's own character; any other rank shows
            // the devilking image for that rank.
            im_ChrNow.sprite = Resources.Load(Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
        }
        else {
            im_ChrNow.sprite = Resources.Load(Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
        }
        im_ChrNow.color = Color.white;
        // it_ChrIdx is still -1 here, so the pivot comes from the value Params gives for -1.
        im_ChrNow.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrIdx), 0);
        go_Stat.SetActive(true);
        tf_Mission.gameObject.SetActive(false);
        tx_Reinforce.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + "";
        tx_ShopReinforceCount.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + "";
        tx_ReinforceProtectCount.text = saveData.getUserData().it_UserReinforceProtect + "";
        tx_Initialize.text = saveData.getUserShopCount(Params.ShopSort.MemoryInitialize) + "";
        // Each badge is shown only while its pending count is above zero or the weapon
        // notification list is not empty.
        go_NotifReinforce.SetActive(saveData.getNotifData().it_NotifChrReinforceCount > 0);
        go_NotifInitialize.SetActive(saveData.getNotifData().it_NotifChrRefreshCount > 0);
        go_NotifWeapon.SetActive(saveData.getNotifData().st_NotifWeaponList.Length > 0);

        SetChrData();

        // 알림 활성화
        if (
            saveData.getNotifData().it_NotifChrRefreshCount > 0 ||
            saveData.getNotifData().it_NotifChrReinforceCount > 0 ||
            saveData.getNotifData().it_NotifChrPresentCount > 0
        ) {
            // The notification request is sent only when at least one of the refresh, reinforce or
            // present counts is pending.
            wwwHelper.post("NotifChrManage", null, true, null);
        }

        // At devilking rank 1 with tutorial step 1, a dialog plays; when it ends the reinforce
        // button is moved onto go_Block, with its old parent kept in tf_Origin.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserData().it_UserTutorialWatch == 1) {
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, 13, delegate () {
                go_Block.SetActive(true);
                tf_Origin = bt_Reinforce.transform.parent;
                bt_Reinforce.transform.SetParent(go_Block.transform);
            });
        }

        // Only the first matching condition in this chain applies. Each one lifts a single control
        // onto go_Block. The weapon case moves tf_Weapon without saving its parent. The other
        // cases save go_Right's parent in tf_Origin and turn off the character animator first.
        if (
            saveData.getUserDevilkingData().it_UserDevilkingRank == 1 &&
            saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 &&
            !PlayerPrefs.HasKey("WeaponTutorial")
        ) {
            go_Block.SetActive(true);
            tf_Weapon.SetParent(go_Block.transform);
        }
        else if (
            saveData.getUserDevilkingData().it_UserDevilkingRank == 2 &&
            saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 &&
            saveData.getUserData().it_UserTutorialWatch == 3
        ) {
            am_Chr.enabled = false;

            go_Block.SetActive(true);
            tf_Origin = go_Right.transform.parent;
            go_Right.transform.SetParent(go_Block.transform);

        }
        else if (
            saveData.getUserDevilkingData().it_UserDevilkingRank == 2 &&
            saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 &&
            saveData.getUserData().it_UserTutorialWatch == 6
        ) {
            am_Chr.enabled = false;

            go_Block.SetActive(true);
            tf_Origin = go_Right.transform.parent;
            go_Right.transform.SetParent(go_Block.transform);

        }
        else if (
            saveData.getUserData().lg_UserMoney >= 4000 &&
            saveData.hasUserChrDataByChrIdx(Params.ChrSort.Dracula) &&
            saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive1 == 1 &&
            saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive2 == 0
        ) {
            am_Chr.enabled = false;

            go_Block.SetActive(true);
            tf_Origin = go_Right.transform.parent;
            go_Right.transform.SetParent(go_Block.transform);

        }
        else if (PlayerPrefs.HasKey("ChrBuff")) {
            am_Chr.enabled = false;

            go_Block.SetActive(true);
            tf_Origin = go_Right.transform.parent;
            go_Right.transform.SetParent(go_Block.transform);
        }
    }

    private IEnumerator ChrTimer() {
        // The body runs only for a selected character that exists in the save data and is active;
        // otherwise the coroutine ends and does not restart.
        if (it_ChrIdx > -1 && saveData.hasUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx) && saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrActive == 1) {
            SaveData.UserChrData UserChrData = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx);

            // The buff is available 30 minutes after dt_UserChrBuffTime; until then the label
            // counts down to that time.
            if (Util.getParsedDate(UserChrData.dt_UserChrBuffTime) + TimeSpan.FromMinutes(30) >= Util.NowTime()) {
                tx_BuffTime.text = Language.getWord(Language.Scene.Chr, "경험치, 특수 버프 받기\r\n남은 시간 ") + Util.getRemainTime(Util.getParsedDate(UserChrData.dt_UserChrBuffTime) + TimeSpan.FromMinutes(30));
            }
            else if (!im_ChrNow.raycastTarget) {
                im_ChrNow.raycastTarget = true;
                tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
                bl_BuffActive = true;
            }

            // Once the label shows one of the three floor messages, the experience is no longer
            // recalculated.
            if (tx_Exe.text != Language.getWord(Language.Scene.Chr, "뉴비 하한선 입니다") && tx_Exe.text != Language.getWord(Language.Scene.Chr, "프로 하한선 입니다") && tx_Exe.text != Language.getWord(Language.Scene.Chr, "베테랑 하한선 입니다")) {
                TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(UserChrData.dt_UserChrRefreshTime);
                // For every full three hours (10,800,000 ms) since the refresh time, 100
                // experience is lost; 7 hours gives 2 steps, so 200.
                int it_DownExe = (int)(timeSpan.TotalMilliseconds / 10800000D) * 100;
                int it_UserChrLevel = UserChrData.it_UserChrLevel;
                int it_UserChrExe = UserChrData.it_UserChrExe - it_DownExe;
                // Levels 1, 4 and 8 are floors: experience there stops at 0 and the level does not
                // drop.
                if (it_UserChrExe < 0) {
                    switch (it_UserChrLevel) {
                        case 1:
                        case 4:
                        case 8:
                            it_UserChrExe = 0;
                            break;
                    }
                }
                // Each step down a level adds that lower level's capacity (level times 400). Level
                // 3 with 150 experience after 7 hours gives -50, then level 2 with -50 + 800 =
                // 750.
                while (it_UserChrExe < 0) {
                    it_UserChrLevel = it_UserChrLevel - 1;
                    it_UserChrExe = it_UserChrExe + (it_UserChrLevel * 400);
                    if (it_UserChrExe < 0) {
                        switch (it_UserChrLevel) {
                            case 1:
                            case 4:
                            case 8:
                                it_UserChrExe = 0;
                                break;
                        }
                    }
                }

                tx_Level.text = Language.getWord(Language.Scene.Chr, "경력") + " " + it_UserChrLevel;
                // The bar shows experience against the level's capacity, 750 / 800 in the example
                // above.
                im_Exe.fillAmount = (float)it_UserChrExe / (it_UserChrLevel * 400f);

                if ((it_UserChrLevel == 1) && it_UserChrExe == 0) {
                    tx_Exe.text = Language.getWord(Language.Scene.Chr, "뉴비 하한선 입니다");
                }
                else if ((it_UserChrLevel == 4) && it_UserChrExe == 0) {
                    tx_Exe.text = Language.getWord(Language.Scene.Chr, "프로 하한선 입니다");
                }
                else if ((it_UserChrLevel == 8) && it_UserChrExe == 0) {
                    tx_Exe.text = Language.getWord(Language.Scene.Chr, "베테랑 하한선 입니다");
                }
                else {
                    // The next loss time is the refresh time plus one more full step: after 7
                    // hours that is 9 hours after the refresh.
                    DateTime dt_Exe = Util.getParsedDate(UserChrData.dt_UserChrRefreshTime).AddMilliseconds(((long)(timeSpan.TotalMilliseconds / 10800000D) + 1) * 10800000);

                    if (it_UserChrExe != 0) {
                        // The shown percentage is 100 out of the level's capacity, for example 100
                        // / (2 × 400) = 12.5% at level 2. At exactly 0 experience the next loss
                        // lands on the level below, so that level's capacity is used.
                        tx_Exe.text = Util.getRemainTime(dt_Exe) + Language.getWord(Language.Scene.Chr, " 후 경험치 ") + Util.getFloatNumber((float)(100f / (it_UserChrLevel * 4f)), 1) + Language.getWord(Language.Scene.Chr, "% 감소");
                    } else {
                        tx_Exe.text = Util.getRemainTime(dt_Exe) + Language.getWord(Language.Scene.Chr, " 후 경험치 ") + Util.getFloatNumber((float)(100f / ((it_UserChrLevel - 1) * 4f)), 1) + Language.getWord(Language.Scene.Chr, "% 감소");
                    }
                }
            }

            // The coroutine waits one second, then starts a new copy of itself by name, so
            // StopCoroutine("ChrTimer") can still stop the loop.
            yield return new WaitForSeconds(1f);

            StartCoroutine("ChrTimer");
        }
    }

    private void OnDestroy() {
        // Removing a new delegate for the same handler on the same object unsubscribes the one
        // added in Start, because C# compares delegates by target and method.
        wwwHelper.OnHttpRequest -= new WWWHelper.HttpRequest(OnHttpRequest);
    }
}
