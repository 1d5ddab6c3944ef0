/*
 * Drives the profile scene. Start reads the shared SaveData singleton to fill in the name, rank,
 * fame and leadership texts and their progress bars, place the rank icon, set up the skill
 * buttons, build the medal row and tint the reinforce particle effects by tier. User actions
 * either open overlay panels or post named requests through the WWWHelper singleton. Each opened
 * panel pushes a close callback onto BackKeyControl, so the back key closes the topmost panel
 * before it leaves the scene. Server replies arrive through the OnHttpRequest event, which is
 * subscribed in Start and removed in OnDestroy; they are written back into SaveData and the
 * matching UI is refreshed. A separate path reports locally earned achievements to the Social API
 * before showing its achievements UI.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using static Language;
using static Params;
using static SceneTransport;
using static Util;

public class ProfileManager : MonoBehaviour
{

    /// <summary>
    /// Describes the selected skill. It is set in Start and again only after a DevilkingSkillSelect
    /// reply with an OK code.
    /// </summary>
    [SerializeField] public Text tx_SkillContent;
    [SerializeField] public Text tx_UserDevilkingName;
    [SerializeField] public Text tx_UserDevilkingRank;
    [SerializeField] public Text tx_UserDevilkingFame;
    [SerializeField] public Text tx_UserLeaderShip;

    /// <summary>
    /// Skill buttons, indexed by skill index. The saved used and usable skill indexes point into
    /// this array, so they must stay below its Length. Element 1 is moved under go_Block in the
    /// tutorial case and moved back in OnClickDevilkingSkill.
    /// </summary>
    [SerializeField] public GameObject[] go_SkillList;
    [SerializeField] public Transform tf_UI;
    /// <summary>
    /// setAchieveList writes children 0 to 5, one per medal group, so this transform needs at least
    /// six children with an Image.
    /// </summary>
    [SerializeField] public Transform tf_MedalList;

    /// <summary>
    /// Moved linearly with rank in Start; see the worked positions there.
    /// </summary>
    [SerializeField] public RectTransform rt_RankIcon;

    /// <summary>
    /// Tutorial overlay. OnClickDevilkingSkill reads its activeSelf to decide whether to undo the
    /// skill button reparenting.
    /// </summary>
    [SerializeField] public GameObject go_Block;

    [SerializeField] public GameObject go_Achieve;
    [SerializeField] public GameObject go_AchieveNew;
    /// <summary>
    /// Each of these three progress widgets must have child 0 as an Image, whose fillAmount is set,
    /// and child 1 as a Text, which gets a percentage or a message.
    /// </summary>
    [SerializeField] public GameObject go_UserDevilkingRankExe;
    [SerializeField] public GameObject go_UserDevilkingFameExe;
    [SerializeField] public GameObject go_UserLeaderShip;
    [SerializeField] public GameObject go_CaptureOn;
    [SerializeField] public GameObject go_Rank;
    [SerializeField] public GameObject go_GooglePlay;
    [SerializeField] public GameObject go_Info;
    [SerializeField] public GameObject go_LeaderShip;
    /// <summary>
    /// Overlay shown while achievements are being reported to the Social API and hidden once the
    /// report queue empties.
    /// </summary>
    [SerializeField] public GameObject go_SyncAchieve;

    [SerializeField] public Image im_Devilking;

    [SerializeField] public Animator am_Profile;

    /// <summary>
    /// Both effects are switched on in Start and then recolored or switched off by reinforce tier.
    /// </summary>
    [SerializeField] public ParticleSystem ps_ReinforceEffect;
    [SerializeField] public ParticleSystem ps_ReinforceEffect2;

    [SerializeField] public SceneChangeControl sceneChangeControl;
    /// <summary>
    /// Platform achievement ids that still wait for a ReportProgress callback. The sync overlay
    /// closes when this becomes empty.
    /// </summary>
    private ArrayList al_GoogleAchieveList = new ArrayList();
    WWWHelper wwwHelper;

    SaveData saveData;
    AudioControl audioControl;

    private int it_SkinIdx;

    private Object oj_Shop;

    private bool bl_Achieve;

    /// <summary>
    /// Pops the close callback that Start pushed, so the BackKeyControl stack is not left with it,
    /// then leaves through Back.
    /// </summary>
    public void OnClickBack()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        Back();
    }

    /// <summary>
    /// Shared by the back button and the back-key callback registered in Start.
    /// </summary>
    public void Back()
    {
        SceneManager.LoadScene("Main2");
    }

    // Start is called before the first frame update
    void Start () {
        // Clears callbacks left from another scene and makes loading Main2 the bottom entry. Panel
        // openers push above it, so the back key closes panels first.
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(() => {
            Back();
        });
        // Localizes the static texts under tf_UI before Start writes any data-driven values.
        Language.changeWords(Language.Scene.Profile, tf_UI);
        this.saveData = SaveData.Instance();

        // The Google Play button is shown only when it_UserAccountLink is exactly 1.
        go_GooglePlay.SetActive(saveData.getUserData().it_UserAccountLink == 1);

        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");
        // Reuses an audio object that already exists, found by its clone name. Otherwise it
        // instantiates one and calls DontDestory so later scenes find it under the same name.
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio == null) {
            go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        } else {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }
        // Starts the Main BGM only when another clip is the base one, so music already playing
        // Main continues without a restart.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Main) {
            audioControl.PlayBGM(Params.AudioClip.Main);
        }

        // Subscribes before any post in Start, so replies to NotifDevilkingProfile and
        // TutorialWatch reach OnHttpRequest.
        wwwHelper = WWWHelper.Instance;
        wwwHelper.OnHttpRequest += OnHttpRequest;
        // Rank -1 is treated as the top rank throughout Start. Its portrait comes from the skin
        // path with the saved skin index; any other rank uses that rank's portrait path.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
            im_Devilking.sprite = Resources.Load(Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
        } else {
            im_Devilking.sprite = Resources.Load(Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
        }
        tx_UserDevilkingName.text = saveData.getUserDevilkingData().st_UserDevilkingName;
        tx_UserDevilkingRank.text = Params.getUserDevilkingRank(saveData.getUserDevilkingData().it_UserDevilkingRank);
        tx_UserDevilkingFame.text = saveData.getUserDevilkingData().it_UserDevilkingFame + "";
        tx_UserLeaderShip.text = saveData.getUserData().it_UserLeaderShip + "";

        // At rank -1 the rank bar is empty with a message, and the fame and leadership bars show
        // EXE/MaxEXE ratios. Below that, fame and leadership show a locked message and the rank
        // bar shows the ratio. Example: EXE 30 and MaxEXE 120 give fillAmount 0.25 and the label
        // getFloatNumber(25, 2) plus "%".
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
            go_UserDevilkingRankExe.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            go_UserDevilkingRankExe.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "직급이 최대치입니다! 대표에요!");
            go_UserDevilkingFameExe.transform.GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
            go_UserDevilkingFameExe.transform.GetChild(1).GetComponent<Text>().text = getFloatNumber((float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE * 100, 2) + "%";
            go_UserLeaderShip.transform.GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserLeaderShipExe / (float)saveData.getUserData().it_UserLeaderShipMaxExe;
            go_UserLeaderShip.transform.GetChild(1).GetComponent<Text>().text = getFloatNumber((float)saveData.getUserData().it_UserLeaderShipExe / (float)saveData.getUserData().it_UserLeaderShipMaxExe * 100, 2) + "%";
        } else {
            go_UserDevilkingFameExe.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            go_UserDevilkingFameExe.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "대표가 되고 나서 쌓을 수 있어요!");
            go_UserLeaderShip.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            go_UserLeaderShip.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "대표가 되고 나서 쌓을 수 있어요!");
            // The rank bar below the top rank and the fame bar at rank -1 both read the same
            // it_UserDevilkingEXE and it_UserDevilkingMaxEXE fields.
            go_UserDevilkingRankExe.transform.GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
            go_UserDevilkingRankExe.transform.GetChild(1).GetComponent<Text>().text = getFloatNumber((float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE * 100, 2) + "%";
        }

        // Rank -1 is placed as 6. The position is x = rank*198.5/6 - 223 and y = rank*369.6/6 -
        // 173: rank 0 gives (-223, -173), rank 3 gives (-123.75, 11.8) and rank 6 gives (-24.5,
        // 196.6).
        int it_Rank = saveData.getUserDevilkingData().it_UserDevilkingRank == -1 ? 6 : saveData.getUserDevilkingData().it_UserDevilkingRank;
        rt_RankIcon.anchoredPosition = new Vector2(it_Rank * 198.5f / 6f - 223, it_Rank * 369.6f / 6f - 173);

        // Comma-separated medal notifications. The empty-string check gives an empty list instead
        // of the single empty entry Split would return. Only its Count is used, to decide whether
        // to post NotifDevilkingProfile.
        ArrayList al_MedalIdxList = saveData.getNotifData().st_NotifDevilkingMedalIdxList == string.Empty ? new ArrayList() : new ArrayList(saveData.getNotifData().st_NotifDevilkingMedalIdxList.Split(','));

        setAchieveList();

        // -1 means no skill notification. Otherwise the first child of that skill's button is
        // switched on.
        if (saveData.getNotifData().it_NotifDevilkingSkillIdx != -1) {
            go_SkillList[saveData.getNotifData().it_NotifDevilkingSkillIdx].transform.GetChild(0).gameObject.SetActive(true);
        }
        // Clears every highlight and makes buttons 0 through it_UserDevilkingUsableSkillIdx
        // interactable. For example, usable index 2 enables buttons 0, 1 and 2 and disables the
        // rest.
        for (int i = 0; i < go_SkillList.Length; ++ i) {
            go_SkillList[i].GetComponent<Image>().color = new Color(0, 0, 0, 0);
            if (i < saveData.getUserDevilkingData().it_UserDevilkingUsableSkillIdx + 1) {
                go_SkillList[i].GetComponent<Button>().interactable = true;
            } else {
                go_SkillList[i].GetComponent<Button>().interactable = false;
            }
        }
        // Must come after the loop, which cleared all colors, so that only the current skill is
        // left highlighted.
        go_SkillList[saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx].GetComponent<Image>().color = Color.white;
        tx_SkillContent.text = Params.getDevilkingSkillContent(saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx);
        // Sent only when a medal or skill notification is pending. The reply handler then resets
        // both local notification fields.
        if (al_MedalIdxList.Count > 0 || saveData.getNotifData().it_NotifDevilkingSkillIdx != -1) {
            wwwHelper.post("NotifDevilkingProfile", null, true, null);
        }

        bool bl_Achieve = false;
        // Tutorial case, at rank 3 with tutorial stage 8: shows the block, lifts skill button 1
        // under it and posts TutorialWatch. Otherwise the achievement panel opens only when the
        // "Achieve" flag is read successfully and is true.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserData().it_UserTutorialWatch == 8) {
            go_Block.SetActive(true);
            go_SkillList[1].transform.SetParent(go_Block.transform);
            WWWForm form = new WWWForm();
            form.AddField("it_UserTutorialWatch", 8);
            wwwHelper.post("TutorialWatch", null, true, form);
        } else if (getBoolean("Achieve", out bl_Achieve) && bl_Achieve) {
            go_Achieve.SetActive(true);
            go_Achieve.GetComponent<ProfileAchieveControl>().setData();
        }

        ps_ReinforceEffect.gameObject.SetActive(true);
        ps_ReinforceEffect2.gameObject.SetActive(true);

        // The tiers compare it_UserDevilkingAddMaxSpeed with multiples of step =
        // Params.getChrReinforce(-1)[2][0]: exactly 5 steps, then at least 4, 3 and 2, and below
        // that both effects are hidden. With step 10: 50 is tier one, 60 or 45 is tier two, 25 is
        // tier four and 15 hides. Only the end color of the gradient differs between tiers.
        if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed == Params.getChrReinforce(-1)[2][0] * 5) {
            Gradient gd = new Gradient();
            gd.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 255, 255), 0.6f) };

            // Particle modules are Unity handle structs, so setting color on this local copy still
            // changes the live system.
            ParticleSystem.ColorOverLifetimeModule colorModule = ps_ReinforceEffect.colorOverLifetime;
            colorModule.color = gd;

            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            // The second effect gets the same start-color range in every visible tier.
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        } else if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(-1)[2][0] * 4) {
            Gradient gd = new Gradient();
            gd.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(93, 0, 255, 255), 0.6f) };

            ParticleSystem.ColorOverLifetimeModule colorModule = ps_ReinforceEffect.colorOverLifetime;
            colorModule.color = gd;

            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        } else if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(-1)[2][0] * 3) {
            Gradient gd = new Gradient();
            gd.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(0, 202, 255, 255), 0.6f) };

            ParticleSystem.ColorOverLifetimeModule colorModule = ps_ReinforceEffect.colorOverLifetime;
            colorModule.color = gd;

            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        } else if (saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(-1)[2][0] * 2) {
            Gradient gd = new Gradient();
            gd.colorKeys = new GradientColorKey[2] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 0, 255), 0.6f) };

            ParticleSystem.ColorOverLifetimeModule colorModule = ps_ReinforceEffect.colorOverLifetime;
            colorModule.color = gd;

            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        } else {
            ps_ReinforceEffect.gameObject.SetActive(false);
            ps_ReinforceEffect2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the new-achievement badge, then fills six medals. Each medal maps to one range of
    /// it_AchieveIdxList: 7–12, 13–22, 23–28, 29–43, 44–49 and 50–56. Called from Start and after a
    /// reward is claimed. When the saved list is empty, the medal images are left as they are.
    /// </summary>
    public void setAchieveList()
    {
        go_AchieveNew.SetActive(isAchieveNotif(saveData.getUserData().st_UserAchieveList));
        if (saveData.getUserData().st_UserAchieveList != string.Empty) {
            ArrayList al_AchieveList = new ArrayList();
            // The entries stay strings from Split, so the values they are compared with are turned
            // into strings too.
            al_AchieveList.AddRange(saveData.getUserData().st_UserAchieveList.Split(','));
            int it_Idx = -1;

            // The loop keeps the last match, so the highest position in the range that appears in
            // the user's list wins. If positions 8 and 10 are both present, it_Idx ends at 3 and
            // medal 0 uses level-3 sprite of group 1.
            for (int i = 7; i < 13; i++) {
                if (al_AchieveList.Contains(it_AchieveIdxList[i]+string.Empty)){
                    it_Idx = i - 7;
                }
            }

            // With no match the medal uses the group's level-0 sprite tinted black; a match uses
            // its own sprite tinted white.
            if (it_Idx == -1) {
                tf_MedalList.GetChild(0).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(1, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(0).GetComponent<Image>().color = Color.black;
            } else {
                tf_MedalList.GetChild(0).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(1, it_Idx), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(0).GetComponent<Image>().color = Color.white;
            }

            // Reset before each group so an earlier group's match does not carry over.
            it_Idx = -1;

            for (int i = 13; i < 23; ++i) {
                if (al_AchieveList.Contains(it_AchieveIdxList[i] + string.Empty)) {
                    it_Idx = i - 13;
                }
            }
            if (it_Idx == -1) {
                tf_MedalList.GetChild(1).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(2, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(1).GetComponent<Image>().color = Color.black;
            } else {
                tf_MedalList.GetChild(1).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(2, it_Idx), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(1).GetComponent<Image>().color = Color.white;
            }

            it_Idx = -1;

            for (int i = 23; i < 29; i++) {
                if (al_AchieveList.Contains(it_AchieveIdxList[i] + string.Empty)) {
                    it_Idx = i - 23;
                }
            }
            if (it_Idx == -1) {
                tf_MedalList.GetChild(2).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(3, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(2).GetComponent<Image>().color = Color.black;
            } else {
                tf_MedalList.GetChild(2).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(3, it_Idx), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(2).GetComponent<Image>().color = Color.white;
            }

            it_Idx = -1;

            for (int i = 29; i < 44; i++) {
                if (al_AchieveList.Contains(it_AchieveIdxList[i] + string.Empty)) {
                    it_Idx = i - 29;
                }
            }
            if (it_Idx == -1) {
                tf_MedalList.GetChild(3).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(4, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(3).GetComponent<Image>().color = Color.black;
            } else {
                tf_MedalList.GetChild(3).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(4, it_Idx), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(3).GetComponent<Image>().color = Color.white;
            }

            it_Idx = -1;

            for (int i = 44; i < 50; ++i) {
                if (al_AchieveList.Contains(it_AchieveIdxList[i] + string.Empty)) {
                    it_Idx = i - 44;
                }
            }
            if (it_Idx == -1) {
                tf_MedalList.GetChild(4).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(5, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(4).GetComponent<Image>().color = Color.black;
            } else {
                tf_MedalList.GetChild(4).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(5, it_Idx), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(4).GetComponent<Image>().color = Color.white;
            }

            it_Idx = -1;

            for (int i = 50; i < 57; ++i) {
                if (al_AchieveList.Contains(it_AchieveIdxList[i] + string.Empty)) {
                    it_Idx = i - 50;
                }
            }
            if (it_Idx == -1) {
                tf_MedalList.GetChild(5).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(6, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(5).GetComponent<Image>().color = Color.black;
            } else {
                tf_MedalList.GetChild(5).GetComponent<Image>().sprite = Resources.Load(getAchieveMedalPath(6, it_Idx), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(5).GetComponent<Image>().color = Color.white;
            }
        }
    }
    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// WWWHelper.Instance is shared beyond this component, so the handler is detached here to stop
    /// callbacks into a destroyed object.
    /// </summary>
    private void OnDestroy() {
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    /// <summary>
    /// Hides go_CaptureOn while the capture prefab is open. Its close callback shows it again.
    /// </summary>
    public void OnClickCapture()
    {
        audioControl.PlayButtonClick();
        go_CaptureOn.SetActive(false);
        GameObject go_Capture = Instantiate(Resources.Load("Prefabs/UIs/Capture")) as GameObject;
        go_Capture.GetComponent<CaptureControl>().setOnClose (() => {
            go_CaptureOn.SetActive(true);
        });
    }

    /// <summary>
    /// First undoes the tutorial lift by returning button 1 under button 0's parent and hiding the
    /// block. A request is posted only for a different skill. The highlight and text change later,
    /// in OnHttpRequest, after the server confirms.
    /// </summary>
    public void OnClickDevilkingSkill(int it_DevilkingSkillIdx)
    {
        if (go_Block.activeSelf == true) {
            go_SkillList[1].transform.SetParent(go_SkillList[0].transform.parent);
            go_Block.SetActive(false);
        }
        audioControl.PlayButtonClick();
        if (it_DevilkingSkillIdx != saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx) {
            WWWForm form = new WWWForm();
            form.AddField("it_DevilkingSkillIdx", it_DevilkingSkillIdx + "");
            wwwHelper.post("DevilkingSkillSelect", null, true, form);
        }
    }

    /// <summary>
    /// Sends -1 as the character index to select as main.
    /// </summary>
    public void OnClickUserChrMain()
    {
        WWWForm form = new WWWForm();
        form.AddField("it_ChrIdx", "-1");
        wwwHelper.post("ChrMainSelect", null, true, form);
    }

    /// <summary>
    /// Pushes the back-key close before showing the panel. setData refreshes the panel's content on
    /// every open.
    /// </summary>
    public void OnClickAchieve()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(() => {
            AchieveClose();
        });
        go_Achieve.SetActive(true);
        if (go_Achieve.activeSelf) {
            go_Achieve.GetComponent<ProfileAchieveControl>().setData();
        }
    }

    /// <summary>
    /// Pops the callback pushed on open so the back-key stack stays in step with the open panels.
    /// </summary>
    public void OnClickAchieveClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        AchieveClose();
    }

    /// <summary>
    /// Closes through the panel's Animator "Finish" trigger rather than SetActive(false).
    /// </summary>
    public void AchieveClose()
    {
        go_Achieve.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// The result is handled in the AchieveReward branch of OnHttpRequest. WWWHelper.Instance is
    /// the object also stored in wwwHelper.
    /// </summary>
    public void OnClickAchieveReward(int it_AchieveIdx)
    {
        audioControl.PlayButtonClick();
        WWWForm form = new WWWForm();
        form.AddField("it_AchieveIdx", it_AchieveIdx + "");
        WWWHelper.Instance.post("AchieveReward", null, true, form);
    }

    public void OnClickAchieveGooglePlay()
    {
        audioControl.PlayButtonClick();
        // Loads asynchronously; the result array goes to HandleAchievementsLoad.
        Social.LoadAchievements(HandleAchievementsLoad);
    }

    /// <summary>
    /// For each platform achievement, finds its position j in st_AchieveGoogleList and checks
    /// whether j as a string is in the local list. If it is, and the achievement is not completed
    /// on the platform, its id is queued. An id missing from the table leaves it_Idx at 0. With an
    /// empty queue the UI shows at once; otherwise the UI shows when the last report callback runs.
    /// </summary>
    void HandleAchievementsLoad(IAchievement[] Achievements)
    {
        if (Social.localUser.authenticated) {
            al_GoogleAchieveList.Clear();
            bl_Achieve = true;
            go_SyncAchieve.SetActive(true);
            ArrayList al_AchieveList = new ArrayList();
            if (saveData.getUserData().st_UserAchieveList != string.Empty) {
                al_AchieveList.AddRange(saveData.getUserData().st_UserAchieveList.Split(','));
            }
            for (int i = 0; i < Achievements.Length; i++) {

                int it_Idx = 0;
                for (int j = 0; j < Params.st_AchieveGoogleList.Length; j++) {
                    if (Params.st_AchieveGoogleList[j] == Achievements[i].id) {
                        it_Idx = j;
                        break;
                    }
                }
                if (al_AchieveList.Contains(it_Idx + string.Empty) && Achievements[i].completed == false) {
                    al_GoogleAchieveList.Add(Achievements[i].id);
                }
            }
            if (al_GoogleAchieveList.Count == 0) {
                go_SyncAchieve.SetActive(false);
                Social.ShowAchievementsUI();
            } else {
                for (int i = 0; i < al_GoogleAchieveList.Count; ++i) {
                    // A loop-local copy, so each lambda captures its own id rather than a shared
                    // variable.
                    string st_GoogleAchieveId = (string)al_GoogleAchieveList[i];
                    // The id is removed whatever bl_Callback reports, so a failed report still
                    // lets the queue empty and the UI open.
                    Social.ReportProgress(st_GoogleAchieveId, 100.0f, (bool bl_Callback) => {
                        al_GoogleAchieveList.Remove(st_GoogleAchieveId);
                        if (al_GoogleAchieveList.Count == 0) {
                            go_SyncAchieve.SetActive(false);
                            Social.ShowAchievementsUI();
                        }
                    });
                }
            }
        } else {
            // When not signed in, a popup offers only a confirm action. That action clears the
            // stored player id and reloads the Loading scene.
            go_SyncAchieve.SetActive(false);

            GameObject obj_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            obj_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Profile, "구글 플레이"), Language.getWord(Language.Scene.Profile, "계정이 로그인 되어 있지 않습니다\r\n게임을 다시 시작합니다!"), Language.getWord(Language.Scene.Profile, "확인"));
            obj_Popup.GetComponent<PopupControl>().setOnClickAction(() => {
                LoadingManager.st_UserPlayerId = null;
                SceneManager.LoadScene("Loading");
            });
        }
    }

    /// <summary>
    /// Lets the user dismiss the sync overlay by hand and clears bl_Achieve.
    /// </summary>
    public void OnClickAchieveGooglePlayClose()
    {
        audioControl.PlayButtonClick();
        bl_Achieve = false;
        go_SyncAchieve.SetActive(false);
    }

    /// <summary>
    /// Same pattern as the achievement panel: push a back-key close, then activate the panel.
    /// </summary>
    public void OnClickRank()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(() => {
            RankClose();
        });
        go_Rank.SetActive(true);
    }

    /// <summary>
    /// Pops the callback pushed in OnClickRank, then closes through the Animator trigger.
    /// </summary>
    public void OnClicKRankClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        RankClose();
    }

    /// <summary>
    /// Shared by the close button and the back-key callback.
    /// </summary>
    public void RankClose()
    {
        go_Rank.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Info panel, same push-then-show pattern as OnClickRank.
    /// </summary>
    public void OnClickInfo()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(() => {
            InfoClose();
        });
        go_Info.SetActive(true);
    }

    /// <summary>
    /// Pops the callback pushed in OnClickInfo before closing.
    /// </summary>
    public void OnClickInfoClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        InfoClose();
    }

    public void InfoClose()
    {
        go_Info.GetComponent<Animator>().SetTrigger("Finish");
    }
    
    /// <summary>
    /// Leadership panel, same push-then-show pattern as OnClickRank.
    /// </summary>
    public void OnClickLeaderShip()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(() => {
            LeaderShipClose();
        });
        go_LeaderShip.SetActive(true);
    }

    /// <summary>
    /// Pops the callback pushed in OnClickLeaderShip before closing.
    /// </summary>
    public void OnClickLeaderShipClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        LeaderShipClose();
    }

    public void LeaderShipClose()
    {
        go_LeaderShip.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Fame explanation popup, with no back-key registration because it is not a scene panel.
    /// </summary>
    public void OnClickFame()
    {
        audioControl.PlayButtonClick();
        GameObject obj_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
        obj_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Profile, "명성 설명"), Language.getWord(Language.Scene.Profile, "출근과 세계정복을 통해 올릴 수 있어요\r\n현재 마왕의 명성까지\r\n회사의 업그레이드가 가능합니다!"), Language.getWord(Language.Scene.Profile, "확인"));
    }

    /// <summary>
    /// Dispatches on the request name. Each branch parses the body as JSON and acts only on the
    /// Header.Code values it checks; other codes are ignored.
    /// </summary>
    private void OnHttpRequest (string st_Url, UnityEngine.Networking.UnityWebRequest unityWebRequest) {
        if (st_Url.Equals("DevilkingSkillSelect")) {

            JObject result = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (result["Header"]["Code"].ToString ().Equals(WWWHelper.OK)) {
                // Stores the server-confirmed index, then repaints so that exactly one button is
                // white.
                saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx = (int)result["Data"]["it_UserDevilkingUseSkillIdx"];

                tx_SkillContent.text = Params.getDevilkingSkillContent((int)result["Data"]["it_UserDevilkingUseSkillIdx"]);
                for (int i = 0; i < go_SkillList.Length; i++) {
                    if (i == (int)result["Data"]["it_UserDevilkingUseSkillIdx"]) {
                        go_SkillList[saveData.getUserDevilkingData().it_UserDevilkingUseSkillIdx].GetComponent<Image>().color = Color.white;
                    } else {
                        go_SkillList[i].GetComponent<Image>().color = new Color(0,0,0,0);
                    }
                }
            }
        } else if (st_Url.Equals("NotifDevilkingProfile")) {
            JObject result = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (result["Header"]["Code"].ToString().Equals(WWWHelper.OK)) {
                // Clears the local notification state so the next Start does not post again.
                saveData.getNotifData().st_NotifDevilkingMedalIdxList = string.Empty;
                saveData.getNotifData().it_NotifDevilkingSkillIdx = -1;
            }
        } else if (st_Url.Equals("TutorialWatch")) {
            JObject result = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (result["Header"]["Code"].ToString().Equals(WWWHelper.OK)) {
                // Stores the stage returned by the server, which decides whether the tutorial
                // branch in Start fires next time.
                saveData.getUserData().it_UserTutorialWatch = (int)result["Data"]["it_UserTutorialWatch"];

            } else if (result["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS)) {

            }
        }else if (st_Url.Equals("AchieveReward")) {
            JObject result = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (result["Header"]["Code"].ToString().Equals(WWWHelper.OK)) {
                // Replaces the local achievement list with the server's. setAchieveList later
                // reads it to redraw the medals.
                saveData.getUserData().st_UserAchieveList = (string)result["Data"]["st_UserAchieveList"];

                string re_AchieveRewardList = Language.getWord(Language.Scene.Profile, "보상");
                JToken jToken;
                // Each reward field is optional. The amount shown is the returned total minus the
                // stored value, and the total is stored afterwards. Example: stored 1000 and
                // returned 1500 show getUnitNumber(500).
                if (((JObject)result["Data"]).TryGetValue("lg_UserMoney", out jToken)) {
                    re_AchieveRewardList += "\r\n" + Util.getUnitNumber((long)jToken - saveData.getUserData().lg_UserMoney) + " " + Language.getWord(Language.Scene.Profile, "만");
                    saveData.getUserData().lg_UserMoney = (long)jToken;
                }
                if (((JObject)result["Data"]).TryGetValue("it_UserDevilGold", out jToken)) {
                    re_AchieveRewardList += "\r\n" + "마계석" + Util.getUnitNumber((int)jToken - saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Profile, "개");
                    saveData.getUserData().it_UserDevilGold = (int)jToken;
                }
                if (((JObject)result["Data"]).TryGetValue("jo_UserChrData", out jToken)) {
                    // Adds the returned character by passing its JSON text to addUserChrData and
                    // names it in the popup.
                    re_AchieveRewardList += "\r\n" + Params.getChrName((ChrSort)((int)jToken["it_ChrIdx"]));
                    saveData.addUserChrData(jToken.ToString());
                }
                if (((JObject)result["Data"]).TryGetValue("it_Shop1Idx", out jToken)) {
                    // Indexes below 1000 are listed with a name and a count; 1000 and above are
                    // named through getSkinName. Both add the count to the stored shop count.
                    int it_ShopIdx = (int)jToken;
                    if (it_ShopIdx < 1000) {
                        re_AchieveRewardList += "\r\n" + Params.getShopName((ShopSort)it_ShopIdx) + " " + (int)result["Data"]["it_Shop1Count"] + Language.getWord(Language.Scene.Profile, "개");
                    } else {
                        re_AchieveRewardList += "\r\n" + Params.getSkinName(it_ShopIdx); 
                    }
                    saveData.setUserShopCount((ShopSort)((int)jToken), saveData.getUserShopCount((ShopSort)((int)jToken)) + (int)result["Data"]["it_Shop1Count"]);
                }
                if (((JObject)result["Data"]).TryGetValue("it_Shop2Idx", out jToken)) {
                    int it_ShopIdx = (int)jToken;
                    if (it_ShopIdx < 1000) {
                        re_AchieveRewardList += "\r\n" + Params.getShopName((ShopSort)it_ShopIdx) + " " + (int)result["Data"]["it_Shop2Count"] + Language.getWord(Language.Scene.Profile, "개");
                    } else {
                        re_AchieveRewardList += "\r\n" + Params.getSkinName(it_ShopIdx);
                    }
                    saveData.setUserShopCount((ShopSort)((int)jToken), saveData.getUserShopCount((ShopSort)((int)jToken)) + (int)result["Data"]["it_Shop2Count"]);
                }

                // The popup lists the collected reward lines, then the achievement panel and
                // medals refresh from the new list.
                audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                GameObject obj_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                obj_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Profile, "업적 보상"), re_AchieveRewardList, Language.getWord(Language.Scene.Profile, "확인"));
                go_Achieve.GetComponent<ProfileAchieveControl>().setData();
                setAchieveList();
            } else if (result["Header"]["Code"].ToString().Equals(WWWHelper.LACK)) {
                GameObject obj_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                obj_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Profile, "업적 부족"), Language.getWord(Language.Scene.Profile, "아직 보상을 받을 수 있는\r\n업적이 쌓이지 않았습니다"), Language.getWord(Language.Scene.Profile, "확인"));
            }
        }
    }
}
