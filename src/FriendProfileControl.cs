/*
 * Builds a friend's profile screen from a JSON object and closes it again. Start registers a
 * back-key handler, localizes the texts under this transform, and finds or creates the shared
 * audio object. setData must run before anything else uses the screen. It stores the friend-list
 * object and fills the rank, fame and leadership texts and bars, the portrait, six medal slots,
 * the skill icons and the reinforcement particle colors. Back, reached from the back key or from
 * OnClickBack, reactivates that stored object and destroys the background root, so it depends on
 * setData having run first.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendProfileControl : MonoBehaviour
{
    /// <summary>
    /// Root object that Back destroys to close the whole profile.
    /// </summary>
    public GameObject go_Backgournd;
    /// <summary>
    /// These three bar objects are read by child order: child 0 must hold the fill Image and child
    /// 1 the percentage or message Text.
    /// </summary>
    public GameObject go_UserDevilkingRankExe;
    public GameObject go_UserDevilkingFameExe;
    public GameObject go_UserLeaderShip;
    public Canvas cv_Back;
    public Canvas cv_Front;
    /// <summary>
    /// Skill slots; setData tints each slot's child 0 Image by unlock state and whitens the slot's
    /// own Image for the equipped skill.
    /// </summary>
    public GameObject[] go_SkillList;
    public Text tx_SkillContent;
    public Text tx_UserDevilkingRank;
    public Text tx_UserDevilkingFame;
    public Text tx_UserLeaderShip;
    /// <summary>
    /// Needs at least six children, one medal Image per achievement group, in the order setData
    /// fills them.
    /// </summary>
    public Transform tf_MedalList;
    public Image im_Devilking;
    public ParticleSystem ps_ReinforceEffect;
    public ParticleSystem ps_ReinforceEffect2;
    /// <summary>
    /// Stored by setData and reactivated by Back; it is null until setData runs.
    /// </summary>
    private GameObject go_FriendMain;
    private AudioControl audioControl;

    // Use this for initialization
    void Start()
    {
        // OnClickBack pops this handler with RemoveLastClose, so a later back-key press does not
        // call Back a second time.
        BackKeyControl.AddClose(delegate
        {
            Back();
        });

        Language.changeWords(Language.Scene.Profile, transform);

        // Looks up the shared audio object by its clone name; only a newly instantiated one gets
        // DontDestory.
        GameObject temp = GameObject.Find("Audio(Clone)");
        if (temp == null)
        {
            temp = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = temp.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else audioControl = temp.GetComponent<AudioControl>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every value is read by casting JSON fields, so jo_FriendData needs it_UserLeaderShip, its
    /// exe/max pair, st_UserAchieveList and the jo_UserDevilkingData sub-object with rank, fame,
    /// EXE, max EXE, skin and skill fields.
    /// </summary>
    public void setData(GameObject go_FriendMain, JObject jo_FriendData, Camera camera)
    {
        this.go_FriendMain = go_FriendMain;
        tx_UserDevilkingRank.text = Params.getUserDevilkingRank((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"]);
        tx_UserDevilkingFame.text = (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingFame"] + "";
        tx_UserLeaderShip.text = (int)jo_FriendData["it_UserLeaderShip"] + "";

        // Rank -1 empties the rank bar and shows a localized message there, then fills the fame
        // and leadership bars. Any other rank does the reverse: fame and leadership show a message
        // and the rank bar shows progress. Both cases use the same it_UserDevilkingEXE /
        // it_DevilkingMaxEXE ratio, only on a different bar.
        if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"] == -1)
        {
            go_UserDevilkingRankExe.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            go_UserDevilkingRankExe.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "직급이 최대치입니다! 대표에요!");
            // The float cast on the divisor avoids integer division. Example: EXE 30 and max 120
            // give a fill of 0.25, and the text is getFloatNumber(25, 2) plus "%".
            go_UserDevilkingFameExe.transform.GetChild(0).GetComponent<Image>().fillAmount = (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingEXE"] / (float)jo_FriendData["jo_UserDevilkingData"]["it_DevilkingMaxEXE"];
            go_UserDevilkingFameExe.transform.GetChild(1).GetComponent<Text>().text = Util.getFloatNumber((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingEXE"]
                                                                                       / (float)jo_FriendData["jo_UserDevilkingData"]["it_DevilkingMaxEXE"] * 100, 2) + "%";
            // Leadership uses its own exe/max pair with the same float division and percent
            // formatting.
            go_UserLeaderShip.transform.GetChild(0).GetComponent<Image>().fillAmount = (int)jo_FriendData["it_UserLeaderShipExe"] / (float)(int)jo_FriendData["it_UserLeaderShipMaxExe"];
            go_UserLeaderShip.transform.GetChild(1).GetComponent<Text>().text = Util.getFloatNumber((int)jo_FriendData["it_UserLeaderShipExe"]
                                                                                / (float)(int)jo_FriendData["it_UserLeaderShipMaxExe"] * 100, 2) + "%";
        }
        else
        {

            go_UserDevilkingFameExe.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            go_UserDevilkingFameExe.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "대표가 되고 나서 쌓을 수 있어요!");
            go_UserLeaderShip.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            go_UserLeaderShip.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Profile, "대표가 되고 나서 쌓을 수 있어요!");
            go_UserDevilkingRankExe.transform.GetChild(0).GetComponent<Image>().fillAmount = (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingEXE"]
                                                                                             / (float)jo_FriendData["jo_UserDevilkingData"]["it_DevilkingMaxEXE"];
            go_UserDevilkingRankExe.transform.GetChild(1).GetComponent<Text>().text = Util.getFloatNumber((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingEXE"]
                                                                                      / (float)jo_FriendData["jo_UserDevilkingData"]["it_DevilkingMaxEXE"] * 100, 2) + "%";
        }

        // Rank -1 loads a skin sprite chosen by skin index; any other rank loads the portrait for
        // that rank.
        if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"] == -1)
            im_Devilking.sprite = Resources.Load(Params.getSkinPath(-1, (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingSkinIdx"]), typeof(Sprite)) as Sprite;
        else im_Devilking.sprite = Resources.Load(Params.getDevilkingPath((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"]), typeof(Sprite)) as Sprite;
        // 뱃지셋팅
        if (jo_FriendData["st_UserAchieveList"].ToString() != string.Empty)
        {
            ArrayList arr = new ArrayList();
            // IDs are compared as strings, so each entry must match Params.it_AchieveIdxList[i] +
            // "" exactly; an entry with a space, such as " 12", would not match.
            arr.AddRange(jo_FriendData["st_UserAchieveList"].ToString().Split(','));
            // The loop runs upward and overwrites Sum on every hit, so it ends as the offset of
            // the highest owned index in the range. Example: owning the IDs at indexes 8 and 10
            // leaves Sum = 3, which shows medal (1, 3).
            int Sum = -1;
            // 성장
            for (int i = 7; i < 13; ++i)
            {
                if (arr.Contains(Params.it_AchieveIdxList[i] + ""))
                {
                    Sum = i - 7;
                }
            }
            // With no hit, medal level 0 is shown tinted black as a locked look; an owned medal is
            // shown in white.
            if (Sum == -1)
            {
                tf_MedalList.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(1, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(0).GetComponent<Image>().color = Color.black;
            }
            else
            {
                tf_MedalList.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(1, Sum), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            // Reset so the next group starts unmatched and does not inherit this group's offset.
            Sum = -1;

            // 전설
            for (int i = 13; i < 23; ++i)
            {
                // Indexes 13–22 map to offsets 0–9 for medal slot 1, group 2.
                if (arr.Contains(Params.it_AchieveIdxList[i] + ""))
                {
                    Sum = i - 13;
                }
            }
            if (Sum == -1)
            {
                tf_MedalList.GetChild(1).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(2, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(1).GetComponent<Image>().color = Color.black;
            }
            else
            {
                tf_MedalList.GetChild(1).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(2, Sum), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(1).GetComponent<Image>().color = Color.white;
            }
            Sum = -1;

            // 지배
            for (int i = 23; i < 29; ++i)
            {
                // Indexes 23–28 map to offsets 0–5 for medal slot 2, group 3.
                if (arr.Contains(Params.it_AchieveIdxList[i] + ""))
                {
                    Sum = i - 23;
                }
            }
            if (Sum == -1)
            {
                tf_MedalList.GetChild(2).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(3, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(2).GetComponent<Image>().color = Color.black;
            }
            else
            {
                tf_MedalList.GetChild(2).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(3, Sum), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(2).GetComponent<Image>().color = Color.white;
            }
            Sum = -1;

            // 몬스터
            for (int i = 29; i < 44; ++i)
            {
                // Indexes 29–43 map to offsets 0–14 for medal slot 3, group 4.
                if (arr.Contains(Params.it_AchieveIdxList[i] + ""))
                {
                    Sum = i - 29;
                }
            }
            if (Sum == -1)
            {
                tf_MedalList.GetChild(3).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(4, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(3).GetComponent<Image>().color = Color.black;
            }
            else
            {
                tf_MedalList.GetChild(3).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(4, Sum), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(3).GetComponent<Image>().color = Color.white;
            }
            Sum = -1;

            // 마왕
            for (int i = 44; i < 50; ++i)
            {
                // Indexes 44–49 map to offsets 0–5 for medal slot 4, group 5.
                if (arr.Contains(Params.it_AchieveIdxList[i] + ""))
                {
                    Sum = i - 44;
                }
            }
            if (Sum == -1)
            {
                tf_MedalList.GetChild(4).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(5, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(4).GetComponent<Image>().color = Color.black;
            }
            else
            {
                tf_MedalList.GetChild(4).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(5, Sum), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(4).GetComponent<Image>().color = Color.white;
            }
            Sum = -1;

            // 대표
            for (int i = 50; i < 57; ++i)
            {
                // Indexes 50–56 map to offsets 0–6 for medal slot 5, group 6; it_AchieveIdxList
                // must have at least 57 entries.
                if (arr.Contains(Params.it_AchieveIdxList[i] + ""))
                {
                    Sum = i - 50;
                }
            }
            if (Sum == -1)
            {
                tf_MedalList.GetChild(5).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(6, 0), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(5).GetComponent<Image>().color = Color.black;
            }
            else
            {
                tf_MedalList.GetChild(5).GetComponent<Image>().sprite = Resources.Load(Params.getAchieveMedalPath(6, Sum), typeof(Sprite)) as Sprite;
                tf_MedalList.GetChild(5).GetComponent<Image>().color = Color.white;
            }
        }

      
        // Both canvases render with the camera the caller passes in.
        cv_Back.worldCamera = camera;
        cv_Front.worldCamera = camera;

        // 스킬셋팅
        tx_SkillContent.text = Params.getDevilkingSkillContent((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingUseSkillIdx"])
                               ;
        // Slots 0 through it_UserDevilkingUsableSkillIdx inclusive are white and the rest are
        // grey. Example: a usable index of 2 lights slots 0, 1 and 2.
        for (int i = 0; i < go_SkillList.Length; ++i)
        {
            if (i < (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingUsableSkillIdx"] + 1)
            {
                go_SkillList[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            else
            {
                go_SkillList[i].transform.GetChild(0).GetComponent<Image>().color = new Color32(100, 100, 100, 255);
            }
        }

        // The equipped skill index must lie within go_SkillList, or the array access throws
        // IndexOutOfRangeException.
        go_SkillList[(int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingUseSkillIdx"]].GetComponent<Image>().color = Color.white;



        // Both effects are switched on first; only the final else branch hides them again.
        ps_ReinforceEffect.gameObject.SetActive(true);
        ps_ReinforceEffect2.gameObject.SetActive(true);
        // 강화 색셋팅
        if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingFame"] == Params.getChrReinforce(-1)[2][0] * 5)
        {
            Gradient gradient = new Gradient();
            gradient.colorKeys = new GradientColorKey[]{
            new GradientColorKey(new Color32(255, 207, 59, 255),0.1f),
            new GradientColorKey(new Color32(255, 0, 255, 255 ),0.6f)};
            // Particle modules are struct handles, and setting a property on the local copy still
            // changes the particle system.
            ParticleSystem.ColorOverLifetimeModule col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            // The second effect gets the same random start-color range in every tier; only the
            // first effect's gradient end color changes.
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingFame"] >= Params.getChrReinforce(-1)[2][0] * 4)
        {
            Gradient gradient = new Gradient();
            gradient.colorKeys = new GradientColorKey[]{
            new GradientColorKey(new Color32(255, 207, 59, 255),0.1f),
            new GradientColorKey(new Color32(93, 0, 255, 255 ),0.6f)};
            ParticleSystem.ColorOverLifetimeModule col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingFame"] >= Params.getChrReinforce(-1)[2][0] * 3)
        {
            Gradient gradient = new Gradient();
            gradient.colorKeys = new GradientColorKey[]{
            new GradientColorKey(new Color32(255, 207, 59, 255),0.1f),
            new GradientColorKey(new Color32(0, 202, 255, 255 ),0.6f)};
            ParticleSystem.ColorOverLifetimeModule col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingFame"] >= Params.getChrReinforce(-1)[2][0] * 2)
        {
            Gradient gradient = new Gradient();
            gradient.colorKeys = new GradientColorKey[]{
            new GradientColorKey(new Color32(255, 207, 59, 255),0.1f),
            new GradientColorKey(new Color32(255, 0, 0, 255 ),0.6f)};
            ParticleSystem.ColorOverLifetimeModule col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else
        {
            ps_ReinforceEffect.gameObject.SetActive(false);
            ps_ReinforceEffect2.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// The button path pops the back-key handler registered in Start before closing, which the
    /// back-key path itself does not do here.
    /// </summary>
    public void OnClickBack()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        Back();
    }
    public void Back()
    {
        go_FriendMain.SetActive(true);
        Destroy(go_Backgournd);
    }
}
