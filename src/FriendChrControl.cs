/*
 * Shows a friend's characters one at a time, read-only, with the devil king at index -1 followed
 * by one entry per Params.ChrSort name. setData stores the friend's two JObjects, draws the first
 * portrait and fills the panel through SetChrData. OnClickLeft and OnClickRight step it_ChrIdx,
 * load the incoming portrait into im_ChrNext, fire an Animator trigger and lock input with
 * bl_Change and disabled buttons. FinishChange has to be called to finish each step: it copies the
 * next portrait into the current one, unlocks input and calls SetChrData again for the new index.
 * Back closes the view by reactivating the friend main object and destroying go_Backgournd.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendChrControl : MonoBehaviour
{
    /// <summary>
    /// Root handed to Language.changeWords in Start, so the texts under it are localized once when
    /// the component starts.
    /// </summary>
    public Transform tf_UI;

    /// <summary>
    /// Both canvases get their worldCamera from the camera passed to setData.
    /// </summary>
    public Canvas cv_Back;
    public Canvas cv_Front;

    /// <summary>
    /// Back destroys this object to close the view.
    /// </summary>
    public GameObject go_Backgournd;

    /// <summary>
    /// Left and right arrows. Both are made non-interactable while a step is running, and
    /// FinishChange hides the arrow that would move past either end of the range.
    /// </summary>
    public GameObject go_Left;
    public GameObject go_Right;

    /// <summary>
    /// Stats group. It is shown for the devil king and for characters marked active, and hidden
    /// (with tx_Yet shown) for any other character.
    /// </summary>
    public GameObject go_ChrStat;
    /// <summary>
    /// im_ChrNow holds the portrait on display; im_ChrNext receives the incoming portrait during a
    /// step and is cleared by FinishChange.
    /// </summary>
    public Image im_ChrNow;
    public Image im_ChrNext;
    public Image im_Skill;
    public Image im_Exe;
    public Image im_Emblem;
    public Image im_Weapon;
    public Text tx_Name;
    public Text tx_Info;
    public Text tx_Skill;
    public Text tx_Level;
    public Text tx_Exe;
    public Text tx_Buff;
    public Text tx_Yet;
    public Text tx_WeaponLevel;

    public Text tx_Reinforce;
    public Text tx_MaxSpeed;
    public Text tx_Accel;
    public Text tx_Mana;
    public Text tx_Avoid;
    public Text tx_AddMaxSpeed;
    public Text tx_AddAccel;
    public Text tx_AddMana;
    public Text tx_AddAvoid;
    public Text tx_Fury;
    public Text tx_Lucky;
    public Text tx_Strength;
    public Text tx_Power;
    public Text tx_AddFury;
    public Text tx_AddLucky;
    public Text tx_AddStrength;
    public Text tx_AddPower;
    public Text tx_Career;

    /// <summary>
    /// Reinforcement effects. SetChrData turns them on and tints them by reinforcement tier, and
    /// each left or right step turns them off until FinishChange refreshes the panel.
    /// </summary>
    public ParticleSystem ps_ReinforceEffect;
    public ParticleSystem ps_ReinforceEffect2;

    /// <summary>
    /// Assigned only in setData, so Back depends on setData having run first.
    /// </summary>
    GameObject go_FriendMain;

    /// <summary>
    /// Current index. -1 is the devil king, and 0 to N-1 are Params.ChrSort values, where N is the
    /// number of ChrSort names. Because of the bounds checks in the click handlers it stays within
    /// that range.
    /// </summary>
    int it_ChrIdx = -1;

    /// <summary>
    /// True from an accepted left or right click until FinishChange, and any click in that window
    /// only plays the sound.
    /// </summary>
    Boolean bl_Change;

    /// <summary>
    /// Found or created in Start and used only for click sounds.
    /// </summary>
    AudioControl audioControl;

    JObject jo_UserDevilkingData;   // 마왕데이터
    /// <summary>
    /// Keyed by the character index written as a decimal string. SetChrData treats a missing key
    /// the same as an inactive character.
    /// </summary>
    JObject jo_UserChrList;     // 출전캐릭터 데이터


    /// <summary>
    /// Removes the last close entry registered with BackKeyControl before closing, which matches
    /// the one Start registers for this view.
    /// </summary>
    public void OnClickBack()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();
        Back();
    }
    /// <summary>
    /// Shows the friend main screen again and destroys the view's background object.
    /// </summary>
    public void Back()
    {
        go_FriendMain.SetActive(true);
        Destroy(go_Backgournd);
    }

    /// <summary>
    /// Registers Back as the close action, localizes the UI and gets the shared AudioControl.
    /// </summary>
    void Start()
    {
        BackKeyControl.AddClose(delegate
        {
            Back();
        });

        Language.changeWords(Language.Scene.Chr, tf_UI);

        // "Audio(Clone)" is the name Unity gives an instance of a prefab named Audio, so an
        // instance made earlier is reused instead of being duplicated.
        GameObject go_Audio = GameObject.Find("Audio(Clone)");

        if (go_Audio == null)
        {
            // When no instance exists, one is made from Resources and DontDestory is called on it,
            // so that later lookups by name can find it.
            go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;

            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
		}
        else
        {
            audioControl = go_Audio.GetComponent<AudioControl>();
		}
	}

    // 처음에 받아옴
    public void setData(GameObject go_FriendMain, JObject jo_FriendData, Camera camera)
    {
        // Keep the friend main object so Back can reactivate it later.
        this.go_FriendMain = go_FriendMain;
        jo_UserChrList = (JObject)jo_FriendData["jo_UserChrList"];
        jo_UserDevilkingData = (JObject)jo_FriendData["jo_UserDevilkingData"];      

        // The view opens on index -1, the leftmost entry, so there is nothing to the left.
        go_Left.gameObject.SetActive(false);

        // A devil king rank of -1 selects the portrait path from the skin index (character index
        // -1). Any other rank selects the rank portrait.
        if ((int)jo_UserDevilkingData["it_UserDevilkingRank"] == -1)
        {
            im_ChrNow.sprite = Resources.Load(Params.getSkinPath(-1, (int)jo_UserDevilkingData["it_UserDevilkingSkinIdx"]), typeof(Sprite)) as Sprite;
        }
        else
        {
            im_ChrNow.sprite = Resources.Load(Params.getDevilkingPath((int)jo_UserDevilkingData["it_UserDevilkingRank"]), typeof(Sprite)) as Sprite;
        }

        im_ChrNow.color = Color.white;
        // The pivot is set per character so that skins of different sizes stay aligned. Here
        // it_ChrIdx is still -1.
        im_ChrNow.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrIdx), 0);


        cv_Back.worldCamera = camera;
        cv_Front.worldCamera = camera;

        // Fills all texts, icons and effects for index -1.
        SetChrData();
    }

    // 캐릭터데이터 셋팅
    // it_ChrIdx가 바뀔 때마다 바껴야함
    void SetChrData()
    {
        // Filled by TryGetValue in the second branch. The three branches cover the devil king, a
        // listed character and an index with no entry.
        JToken jt_ChrData = null;

        // 일단 마왕
        if (it_ChrIdx == -1)
        {
            im_ChrNow.color = Color.white;
            im_Emblem.sprite = Resources.Load("Images/UIs/Icons/Emblem", typeof(Sprite)) as Sprite;
            tx_Career.text = Language.getWord(Language.Scene.Chr, "마왕");
            // The devil king's level always reads as 0 and its experience bar stays empty.
            tx_Level.text = Language.getWord(Language.Scene.Chr, "경력") + " 0";
            tx_Exe.text = Language.getWord(Language.Scene.Chr, "마왕은 경력이 쌓이지 않습니다");
            tx_Buff.text = Language.getWord(Language.Scene.Chr, "<color=white>특수 버프</color> 없음");
            im_Exe.fillAmount = 0;

            // Remaining reinforcement count appended to the localized label.
            tx_Reinforce.text = Language.getWord(Language.Scene.Chr, "남은 횟수 : ") + (int)jo_UserDevilkingData["it_UserDevilkingReinforceCount"];
            tx_MaxSpeed.text = ((int)jo_UserDevilkingData["it_DevilkingMaxSpeed"]).ToString();
            // Each stat shows a base value and a bonus. The bonus text is empty when the bonus is
            // zero and "+n" otherwise, so 3 gives "+3".
            tx_AddMaxSpeed.text = (int)jo_UserDevilkingData["it_UserDevilkingAddMaxSpeed"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_UserDevilkingAddMaxSpeed"];
            tx_Accel.text = ((int)jo_UserDevilkingData["it_DevilkingAccel"]).ToString();
            tx_AddAccel.text = (int)jo_UserDevilkingData["it_UserDevilkingAddAccel"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_UserDevilkingAddAccel"];
            tx_Mana.text = ((int)jo_UserDevilkingData["it_DevilkingMana"]).ToString();
            tx_AddMana.text = (int)jo_UserDevilkingData["it_UserDevilkingAddMana"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_UserDevilkingAddMana"];
            tx_Avoid.text = ((int)jo_UserDevilkingData["it_DevilkingAvoid"]).ToString();
            tx_AddAvoid.text = (int)jo_UserDevilkingData["it_UserDevilkingAddAvoid"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_UserDevilkingAddAvoid"];

            // A weapon rank of -1 means no weapon. The placeholder sprite is used, the four weapon
            // stats show base values only, and their bonus texts are cleared.
            if ((int)jo_UserDevilkingData["it_WeaponRank"] == -1)
            {
                im_Weapon.sprite = Resources.Load("Images/UIs/Weapon/-1", typeof(Sprite)) as Sprite;
                tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "무기 선택 전");

                tx_Fury.text = ((int)jo_UserDevilkingData["it_DevilkingFury"]).ToString();
                tx_AddFury.text = "";
                tx_Lucky.text = ((int)jo_UserDevilkingData["it_DevilkingLucky"]).ToString();
                tx_AddLucky.text = "";
                tx_Strength.text = ((int)jo_UserDevilkingData["it_DevilkingStrength"]).ToString();
                tx_AddStrength.text = "";
                tx_Power.text = ((int)jo_UserDevilkingData["it_DevilkingPower"]).ToString();
                tx_AddPower.text = "";
            }
            else
            {
                im_Weapon.sprite = Resources.Load(Params.getWeaponPath((int)jo_UserDevilkingData["it_WeaponRank"], (int)jo_UserDevilkingData["it_WeaponStatOrder"]), typeof(Sprite)) as Sprite;
                // The sprite colour is set to white only in this branch. The no-weapon branch
                // leaves whatever colour it already had.
                im_Weapon.color = Color.white;

                // Ranks 0 to 3 choose one of four localized tier labels, followed by " +", the
                // weapon level and a localized suffix. For any other rank the previous label stays
                // in place.
                if ((int)jo_UserDevilkingData["it_WeaponRank"] == 0)
                {
                    tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "일반 무기") + " +" + (int)jo_UserDevilkingData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                }
                else if ((int)jo_UserDevilkingData["it_WeaponRank"] == 1)
                {
                    tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "고급 무기") + " +" + (int)jo_UserDevilkingData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                }
                else if ((int)jo_UserDevilkingData["it_WeaponRank"] == 2)
                {
                    tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "희귀 무기") + " +" + (int)jo_UserDevilkingData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                }
                else if ((int)jo_UserDevilkingData["it_WeaponRank"] == 3)
                {
                    tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "고대 무기") + " +" + (int)jo_UserDevilkingData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                }

                tx_Fury.text = ((int)jo_UserDevilkingData["it_DevilkingFury"]).ToString();
                // In this branch the bonus texts show the weapon's own stat values, using the same
                // empty-on-zero rule as above.
                tx_AddFury.text = (int)jo_UserDevilkingData["it_WeaponFury"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_WeaponFury"];
                tx_Lucky.text = ((int)jo_UserDevilkingData["it_DevilkingLucky"]).ToString();
                tx_AddLucky.text = (int)jo_UserDevilkingData["it_WeaponLucky"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_WeaponLucky"];
                tx_Strength.text = ((int)jo_UserDevilkingData["it_DevilkingStrength"]).ToString();
                tx_AddStrength.text = (int)jo_UserDevilkingData["it_WeaponStrength"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_WeaponStrength"];
                tx_Power.text = ((int)jo_UserDevilkingData["it_DevilkingPower"]).ToString();
                tx_AddPower.text = (int)jo_UserDevilkingData["it_WeaponPower"] == 0 ? "" : "+" + (int)jo_UserDevilkingData["it_WeaponPower"];
            }

            // The devil king's name comes from the friend's data. Character names come from
            // Params.
            tx_Name.text = (string)jo_UserDevilkingData["st_UserDevilkingName"];

            // The skill icon path depends on both the skill index and the skin index.
            im_Skill.sprite = Resources.Load(Params.getSkillPath((int)jo_UserDevilkingData["it_UserDevilkingUseSkillIdx"], (int)jo_UserDevilkingData["it_UserDevilkingSkinIdx"]), typeof(Sprite)) as Sprite;
            im_Skill.color = Color.white;
            tx_Skill.text = Params.getDevilkingSkillContent((int)jo_UserDevilkingData["it_UserDevilkingUseSkillIdx"]);

            // Show stats and hide the not-yet text, undoing the unowned layout that an earlier
            // character may have left.
            go_ChrStat.SetActive(true);
            tx_Yet.gameObject.SetActive(false);

            // 이펙트 셋팅
            ps_ReinforceEffect.gameObject.SetActive(true);
            ps_ReinforceEffect2.gameObject.SetActive(true);

            // Tier is chosen by comparing the max-speed bonus against multiples of s =
            // Params.getChrReinforce(-1)[2][0]. With s = 2, a bonus of 10 (exactly 5s) gets the
            // top colour, 9 passes the 4s check (8), and 3 falls below 2s (4), so both effects are
            // turned off. The top tier needs exact equality, so a bonus above 5s falls through to
            // the 4s tier.
            if ((int)jo_UserDevilkingData["it_UserDevilkingAddMaxSpeed"] == Params.getChrReinforce(-1)[2][0]*5)
            {
                Gradient gradient = new Gradient();

                // Only the second colour key differs between tiers. Every tier starts from the
                // same yellow key at 0.1.
                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 255, 255), 0.6f) };

                // ParticleSystem modules are handles, so setting color on this local copy changes
                // the live system.
                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;

                var main = ps_ReinforceEffect2.main;
                // Particles start at a random colour between these two. The range is the same in
                // every tier.
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if((int)jo_UserDevilkingData["it_UserDevilkingAddMaxSpeed"] >= Params.getChrReinforce(-1)[2][0] * 4)
            {
                Gradient gradient = new Gradient();

                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(93, 0, 255, 255), 0.6f) };

                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;

                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if ((int)jo_UserDevilkingData["it_UserDevilkingAddMaxSpeed"] >= Params.getChrReinforce(-1)[2][0] * 3)
            {
                Gradient gradient = new Gradient();

                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(0, 202, 255, 255), 0.6f) };

                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;
                
                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if ((int)jo_UserDevilkingData["it_UserDevilkingAddMaxSpeed"] >= Params.getChrReinforce(-1)[2][0] * 2)
            {
                Gradient gradient = new Gradient();

                gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 0, 255), 0.6f) };

                var col = ps_ReinforceEffect.colorOverLifetime;
                col.color = gradient;

                var main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else
            {
                // Below the 2s threshold, neither effect is shown.
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }
        else if(jo_UserChrList.TryGetValue(it_ChrIdx + "", out jt_ChrData))
        {
            // Only it_UserChrActive == 1 is drawn as owned. Any other value gives the silhouette
            // layout.
            if ((int)jt_ChrData["it_UserChrActive"] == 1)
            {
                im_ChrNow.color = Color.white;
                // The emblem and career tier come from level / 4 (integer division). Levels 0 to 3
                // give "Emblem0", levels 4 to 7 give "Emblem1", and so on. Only quotients 0, 1 and
                // 2 set a career label, and higher ones keep the previous text.
                im_Emblem.sprite = Resources.Load("Images/UIs/Icons/Emblem" + (int)jt_ChrData["it_UserChrLevel"] / 4, typeof(Sprite)) as Sprite;
                if ((int)jt_ChrData["it_UserChrLevel"] / 4 == 0)
                {
                    tx_Career.text = Language.getWord(Language.Scene.Chr, "뉴비");
                }
                else if ((int)jt_ChrData["it_UserChrLevel"] / 4 == 1)
                {
                    tx_Career.text = Language.getWord(Language.Scene.Chr, "프로");
                }
                else if ((int)jt_ChrData["it_UserChrLevel"] / 4 == 2)
                {
                    tx_Career.text = Language.getWord(Language.Scene.Chr, "베테랑");
                }
                tx_Level.text = Language.getWord(Language.Scene.Chr, "경력") + " " + jt_ChrData["it_UserChrLevel"];
                tx_Buff.text = "<color=white>" + Language.getWord(Language.Scene.Chr, "특수 버프") + "</color> " + Params.getChrBuff((Params.ChrSort)it_ChrIdx, (int)jt_ChrData["it_UserChrLevel"]);
                // Experience needed for the next level is taken as level × 400. At level 2 with
                // 400 experience, the fill is 400 / 800 = 0.5 and the percentage value is 400 / (2
                // × 4) = 50, passed to Util.getFloatNumber with 1 before "%" is appended.
                im_Exe.fillAmount = (float)((int)jt_ChrData["it_UserChrExe"]) / ((int)jt_ChrData["it_UserChrLevel"] * 400.0f);
                tx_Exe.text = Util.getFloatNumber((int)jt_ChrData["it_UserChrExe"] / (((int)jt_ChrData["it_UserChrLevel"]) * 4.0f), 1) + "%";

                // Same base-plus-bonus layout as the devil king, read from the character's own
                // fields.
                tx_Reinforce.text = Language.getWord(Language.Scene.Chr, "남은 횟수 : ") + (int)jt_ChrData["it_UserChrReinforceCount"];
                tx_MaxSpeed.text = ((int)jt_ChrData["it_ChrMaxSpeed"]).ToString();
                tx_AddMaxSpeed.text = (int)jt_ChrData["it_UserChrAddMaxSpeed"] == 0 ? "" : "+" + (int)jt_ChrData["it_UserChrAddMaxSpeed"];
                tx_Accel.text = ((int)jt_ChrData["it_ChrAccel"]).ToString();
                tx_AddAccel.text = (int)jt_ChrData["it_UserChrAddAccel"] == 0 ? "" : "+" + (int)jt_ChrData["it_UserChrAddAccel"];
                tx_Mana.text = ((int)jt_ChrData["it_ChrMana"]).ToString();
                tx_AddMana.text = (int)jt_ChrData["it_UserChrAddMana"] == 0 ? "" : "+" + (int)jt_ChrData["it_UserChrAddMana"];
                tx_Avoid.text = ((int)jt_ChrData["it_ChrAvoid"]).ToString();
                tx_AddAvoid.text = (int)jt_ChrData["it_UserChrAddAvoid"] == 0 ? "" : "+" + (int)jt_ChrData["it_UserChrAddAvoid"];

                if ((int)jt_ChrData["it_WeaponRank"] == -1)
                {
                    im_Weapon.sprite = Resources.Load("Images/UIs/Weapon/-1", typeof(Sprite)) as Sprite;
                    tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "무기 선택 전");

                    tx_Fury.text = ((int)jt_ChrData["it_ChrFury"]).ToString();
                    tx_AddFury.text = "";
                    tx_Lucky.text = ((int)jt_ChrData["it_ChrLucky"]).ToString();
                    tx_AddLucky.text = "";
                    tx_Strength.text = ((int)jt_ChrData["it_ChrStrength"]).ToString();
                    tx_AddStrength.text = "";
                    tx_Power.text = ((int)jt_ChrData["it_ChrPower"]).ToString();
                    tx_AddPower.text = "";
                }
                else
                {
                    im_Weapon.sprite = Resources.Load(Params.getWeaponPath((int)jt_ChrData["it_WeaponRank"], (int)jt_ChrData["it_WeaponStatOrder"]), typeof(Sprite)) as Sprite;
                    im_Weapon.color = Color.white;

                    if ((int)jt_ChrData["it_WeaponRank"] == 0)
                    {
                        tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "일반 무기") + " +" + (int)jt_ChrData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                    }
                    else if ((int)jt_ChrData["it_WeaponRank"] == 1)
                    {
                        tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "고급 무기") + " +" + (int)jt_ChrData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                    }
                    else if ((int)jt_ChrData["it_WeaponRank"] == 2)
                    {
                        tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "희귀 무기") + " +" + (int)jt_ChrData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                    }
                    else if ((int)jt_ChrData["it_WeaponRank"] == 3)
                    {
                        tx_WeaponLevel.text = Language.getWord(Language.Scene.Chr, "고대 무기") + " +" + (int)jt_ChrData["it_WeaponLevel"] + Language.getWord(Language.Scene.Chr, "강");
                    }
                    tx_Fury.text = ((int)jt_ChrData["it_ChrFury"]).ToString();
                    tx_AddFury.text = (int)jt_ChrData["it_WeaponFury"] == 0 ? "" : "+" + (int)jt_ChrData["it_WeaponFury"];
                    tx_Lucky.text = ((int)jt_ChrData["it_ChrLucky"]).ToString();
                    tx_AddLucky.text = (int)jt_ChrData["it_WeaponLucky"] == 0 ? "" : "+" + (int)jt_ChrData["it_WeaponLucky"];
                    tx_Strength.text = ((int)jt_ChrData["it_ChrStrength"]).ToString();
                    tx_AddStrength.text = (int)jt_ChrData["it_WeaponStrength"] == 0 ? "" : "+" + (int)jt_ChrData["it_WeaponStrength"];
                    tx_Power.text = ((int)jt_ChrData["it_ChrPower"]).ToString();
                    tx_AddPower.text = (int)jt_ChrData["it_WeaponPower"] == 0 ? "" : "+" + (int)jt_ChrData["it_WeaponPower"];
                }

                // The character name comes from Params by ChrSort, not from the friend data.
                tx_Name.text = Params.getChrName((Params.ChrSort)it_ChrIdx);


                // The skill icon uses the character's skill index and the skin index it has
                // equipped.
                im_Skill.sprite = Resources.Load(Params.getSkillPath((int)jt_ChrData["it_ChrSkillIdx"], (int)jt_ChrData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                im_Skill.color = Color.white;
                tx_Skill.text = Params.getChrSkillContent((Params.ChrSort)it_ChrIdx);

                go_ChrStat.SetActive(true);
                tx_Yet.gameObject.SetActive(false);

                // 이펙트 셋팅
                ps_ReinforceEffect.gameObject.SetActive(true);
                ps_ReinforceEffect2.gameObject.SetActive(true);

                // Same tier scheme as the devil king, with s taken from Params.getChrReinforce for
                // this character's index.
                if ((int)jt_ChrData["it_UserChrAddMaxSpeed"] == Params.getChrReinforce(it_ChrIdx)[2][0] * 5)
                {
                    Gradient gradient = new Gradient();

                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 255, 255), 0.6f) };

                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;

                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if ((int)jt_ChrData["it_UserChrAddMaxSpeed"] >= Params.getChrReinforce(it_ChrIdx)[2][0] * 4)
                {
                    Gradient gradient = new Gradient();

                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(93, 0, 255, 255), 0.6f) };

                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;

                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if ((int)jt_ChrData["it_UserChrAddMaxSpeed"] >= Params.getChrReinforce(it_ChrIdx)[2][0] * 3)
                {
                    Gradient gradient = new Gradient();

                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(0, 202, 255, 255), 0.6f) };

                    var col = ps_ReinforceEffect.colorOverLifetime;
                    col.color = gradient;

                    var main = ps_ReinforceEffect2.main;
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
                }
                else if ((int)jt_ChrData["it_UserChrAddMaxSpeed"] >= Params.getChrReinforce(it_ChrIdx)[2][0] * 2)
                {
                    Gradient gradient = new Gradient();

                    gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 0, 255), 0.6f) };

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
            }
            else
            {
                // Layout for a character that is listed but not active: stats hidden, portrait
                // blacked out, the numbers shown as "--", and the pre-unlock info text shown.
                // tx_Career, the reinforcement count and the weapon and four weapon-stat texts are
                // not written here, so they keep the previous character's values while go_ChrStat
                // is hidden.
                go_ChrStat.SetActive(false);
                tx_Yet.gameObject.SetActive(true);

                im_ChrNow.color = new Color(0, 0, 0);
                tx_Level.text = "--";
                tx_Exe.text = "--";
                tx_Buff.text = "<color=white>--</color>";
                im_Exe.fillAmount = 0;

                tx_MaxSpeed.text = "--";
                tx_AddMaxSpeed.text = "";
                tx_Accel.text = "--";
                tx_AddAccel.text = "";
                tx_Mana.text = "--";
                tx_AddMana.text = "";
                tx_Avoid.text = "--";
                tx_AddAvoid.text = "";

                tx_Name.text = Params.getChrName((Params.ChrSort)it_ChrIdx);
                tx_Info.text = Params.getChrBeforeInfo((Params.ChrSort)it_ChrIdx);
                // The skill icon is tinted black and its text cleared, so no skill details show.
                im_Skill.color = Color.black;
                tx_Skill.text = "";

                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }
        else
        {
            // No entry for this index at all. The display is the same as for an inactive
            // character.
            go_ChrStat.SetActive(false);
            tx_Yet.gameObject.SetActive(true);

            im_ChrNow.color = new Color(0, 0, 0);
            tx_Level.text = "--";
            tx_Exe.text = "--";
            tx_Buff.text = "<color=white>--</color>";
            im_Exe.fillAmount = 0;
            tx_MaxSpeed.text = "--";
            tx_AddMaxSpeed.text = "";
            tx_Accel.text = "--";
            tx_AddAccel.text = "";
            tx_Mana.text = "--";
            tx_AddMana.text = "";
            tx_Avoid.text = "--";
            tx_AddAvoid.text = "";

            tx_Name.text = Params.getChrName((Params.ChrSort)it_ChrIdx);
            tx_Info.text = Params.getChrBeforeInfo((Params.ChrSort)it_ChrIdx);
            im_Skill.color = Color.black;
            tx_Skill.text = "";

            ps_ReinforceEffect.gameObject.SetActive(false);
            ps_ReinforceEffect2.gameObject.SetActive(false);
        }

    }

    void Update()
    {
        
    }


    /// <summary>
    /// The click sound plays even when the step is refused. A step needs no step in progress and
    /// must not be at the last index, N - 1.
    /// </summary>
    public void OnClickRight()
    {
        audioControl.PlayButtonClick();

        if (!bl_Change && it_ChrIdx != Enum.GetNames(typeof(Params.ChrSort)).Length - 1)
        {
            it_ChrIdx++;
            // The Animator trigger starts the slide, and FinishChange must follow to commit the
            // new index to the panel.
            GetComponent<Animator>().SetTrigger("Right");

            // Locks out further clicks until FinishChange resets the flag.
            bl_Change = true;

            ps_ReinforceEffect.gameObject.SetActive(false);
            ps_ReinforceEffect2.gameObject.SetActive(false);
            go_Left.GetComponent<Button>().interactable = false;
            go_Right.GetComponent<Button>().interactable = false;
            // The incoming portrait's pivot is set before its sprite, using the new index.
            im_ChrNext.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrIdx), 0);


            if (it_ChrIdx == -1)
            {
                if ((int)jo_UserDevilkingData["it_UserDevilkingRank"] == -1)
                {
                    im_ChrNext.sprite = Resources.Load(Params.getSkinPath(-1, (int)jo_UserDevilkingData["it_UserDevilkingSkinIdx"]), typeof(Sprite)) as Sprite;
                }
                else
                {
                    im_ChrNext.sprite = Resources.Load(Params.getDevilkingPath((int)jo_UserDevilkingData["it_UserDevilkingRank"]), typeof(Sprite)) as Sprite;
                }

                im_ChrNext.color = Color.white;
            }
            else
            {
                JToken jt_ChrData = null;

                // The && stops the active check from reading a missing entry. A listed active
                // character shows its equipped skin in white, and anything else shows the base
                // portrait in black as a silhouette.
                if (jo_UserChrList.TryGetValue(it_ChrIdx + "", out jt_ChrData) && (int)jt_ChrData["it_UserChrActive"] == 1)
                {
                    im_ChrNext.sprite = Resources.Load(Params.getSkinPath(it_ChrIdx, (int)jt_ChrData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                    im_ChrNext.color = Color.white;
                }
                else
                {
                    im_ChrNext.sprite = Resources.Load(Params.getChrPath((Params.ChrSort)it_ChrIdx), typeof(Sprite)) as Sprite;
                    im_ChrNext.color = new Color(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of OnClickRight. It is refused at index -1 and during a step.
    /// </summary>
    public void OnClickLeft()
    {
        audioControl.PlayButtonClick();

        if (!bl_Change && it_ChrIdx != -1)
        {
            it_ChrIdx--;
            GetComponent<Animator>().SetTrigger("Left");

            ps_ReinforceEffect.gameObject.SetActive(false);
            ps_ReinforceEffect2.gameObject.SetActive(false);
            go_Left.GetComponent<Button>().interactable = false;
            go_Right.GetComponent<Button>().interactable = false;

            bl_Change = true;

            im_ChrNext.GetComponent<RectTransform>().pivot = new Vector2(Params.getChrSkinPivot(it_ChrIdx), 0);

            // Stepping back to -1 loads the devil king portrait by the same rank rule as setData.
            if (it_ChrIdx == -1)
            {
                if ((int)jo_UserDevilkingData["it_UserDevilkingRank"] == -1)
                {
                    im_ChrNext.sprite = Resources.Load(Params.getSkinPath(-1, (int)jo_UserDevilkingData["it_UserDevilkingSkinIdx"]), typeof(Sprite)) as Sprite;
                }
                else
                {
                    im_ChrNext.sprite = Resources.Load(Params.getDevilkingPath((int)jo_UserDevilkingData["it_UserDevilkingRank"]), typeof(Sprite)) as Sprite;
                }

                im_ChrNext.color = Color.white;
            }
            else
            {
                JToken jt_ChrData = null;

                // Same owned check as OnClickRight: the skin in white when listed and active,
                // otherwise the base portrait in black.
                if (jo_UserChrList.TryGetValue(it_ChrIdx + "", out jt_ChrData) && (int)jt_ChrData["it_UserChrActive"] == 1)
                {
                    im_ChrNext.sprite = Resources.Load(Params.getSkinPath(it_ChrIdx, (int)jt_ChrData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                    im_ChrNext.color = Color.white;
                }
                else
                {
                    im_ChrNext.sprite = Resources.Load(Params.getChrPath((Params.ChrSort)it_ChrIdx), typeof(Sprite)) as Sprite;
                    im_ChrNext.color = new Color(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Completes a step: unlocks the arrows, hides whichever one sits at an end of the range, moves
    /// the incoming portrait into place and refreshes the panel. Until this runs, bl_Change stays
    /// true and both arrows stay disabled.
    /// </summary>
    public void FinishChange()
    {
        go_Left.GetComponent<Button>().interactable = true;
        go_Right.GetComponent<Button>().interactable = true;

        // Left is hidden at -1. Right is hidden at N - 1, the last Params.ChrSort index.
        if (it_ChrIdx == -1)
        {
            go_Left.gameObject.SetActive(false);
        }
        else
        {
            go_Left.gameObject.SetActive(true);
        }
        if (it_ChrIdx == Enum.GetNames(typeof(Params.ChrSort)).Length - 1)
        {
            go_Right.gameObject.SetActive(false);
        }
        else
        {
            go_Right.gameObject.SetActive(true);
        }

        // Pivot and sprite are copied from im_ChrNext, but colour is not. SetChrData, called
        // below, sets im_ChrNow's colour to white or black for the new entry.
        im_ChrNow.GetComponent<RectTransform>().pivot = im_ChrNext.GetComponent<RectTransform>().pivot;

        im_ChrNow.sprite = im_ChrNext.sprite;
        // Clears the incoming slot so that it is empty until the next step loads it.
        im_ChrNext.sprite = null;
        bl_Change = false;

        // Runs last, after the index and portrait are final, so texts and effects match the
        // character now on display.
        SetChrData();
    }
}
