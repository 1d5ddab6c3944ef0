/*
 * Shows the result panel after an investment in one area and animates the devilking fame bar
 * toward its new value. setData must run first: it stores audioControl and jo_Data, fills the
 * texts from jo_Data and SaveData, writes the new EXE into SaveData and fires the Animator
 * "Result" trigger. AddFame then runs IncreaseFame. If jo_Data holds it_UserDevilkingFame, that
 * coroutine applies level-up stats and shows the go_LevelUp popup; otherwise it fires "Next".
 * Result and Close end the flow by re-enabling the area buttons and hiding the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

public class RuleTheWorldAreaControl : MonoBehaviour {

    public GameObject go_LevelUp, go_LevelUpFlower;
    public Text tx_ApprovalAdd, tx_UserDevilkingFame, tx_UserDevilkingFameMoney, tx_ApprovalMoney, tx_AddFame, tx_NewPosition, tx_AddShopItem, tx_AddMoney;
    public Image im_UserDevilkingEXE, im_AddShopItem;
    public Button bt_AreaClose, bt_Approval, bt_ApprovalChange;
    public EventSystem eventSystem;
	private JObject jo_Data;
	private AudioControl audioControl;

    void Start() {
        
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Reads lg_ApprovalMoney, fl_AddUserDevilkingEXE, it_Area, fl_MyAreaPositionChange,
    /// lg_AddApprovalMoney and it_UserDevilkingEXE from jo_Data and casts each one directly.
    /// </summary>
    public void setData(AudioControl audioControl, JObject jo_Data) {
		this.audioControl = audioControl;
		this.jo_Data = jo_Data;
        SaveData saveData = SaveData.Instance();
        tx_UserDevilkingFame.text = Language.getWord(Language.Scene.RuleTheWorld, "마왕 명성 ") + saveData.getUserDevilkingData().it_UserDevilkingFame;
        // The required amount is twice the missing EXE. For example, a max of 100 and a current
        // EXE of 40 gives (100 - 40) * 2 = 120, followed by the unit word.
        tx_UserDevilkingFameMoney.text = Language.getWord(Language.Scene.RuleTheWorld, "다음 명성까지 필요 투자 금액 ") + Util.getUnitNumber((saveData.getUserDevilkingData().it_UserDevilkingMaxEXE - saveData.getUserDevilkingData().it_UserDevilkingEXE) * 2) + Language.getWord(Language.Scene.RuleTheWorld, "만");
        im_UserDevilkingEXE.fillAmount = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
        tx_ApprovalMoney.text = Language.getWord(Language.Scene.RuleTheWorld, "투자 금액 ") + Util.getUnitNumber((long)jo_Data["lg_ApprovalMoney"]) + Language.getWord(Language.Scene.RuleTheWorld, "만");
        // Converts the fraction to a percent. Values under 1% show two decimals (0.004 becomes 0.4
        // and then 0.40), and larger values show one.
        float fl_AddUserDevilkingEXE = (float)jo_Data["fl_AddUserDevilkingEXE"] * 100f;
        tx_AddFame.text = Language.getWord(Language.Scene.RuleTheWorld, "마왕 명성 증가  <color=#eba93f>") + (fl_AddUserDevilkingEXE < 1 ? Util.getFloatNumber(fl_AddUserDevilkingEXE, 2) : Util.getFloatNumber(fl_AddUserDevilkingEXE, 1)) + "%</color>";
        switch ((int)jo_Data["it_Area"]) {
            case (int)Params.Area.As:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "아시아");
                break;
            case (int)Params.Area.Eu:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "유럽");
                break;
            case (int)Params.Area.Af:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "아프리카");
                break;
            case (int)Params.Area.Crimea:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "중동");
                break;
            case (int)Params.Area.NAm:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "북아메리카");
                break;
            case (int)Params.Area.SAm:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "남아메리카");
                break;
            case (int)Params.Area.Ocean:
                tx_NewPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "오세아니아");
                break;
        }
        // Appends the share change as a percent with one decimal, so 0.125 is shown as 12.5%.
        tx_NewPosition.text += Language.getWord(Language.Scene.RuleTheWorld, " 점유율 증가\r\n") + Util.getFloatNumber((float)jo_Data["fl_MyAreaPositionChange"] * 100f, 1) + "%";
        tx_AddMoney.text = Language.getWord(Language.Scene.RuleTheWorld, "보너스 투자  <color=#eba93f>") + Util.getUnitNumber((long)jo_Data["lg_AddApprovalMoney"]) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color>";
        saveData.getUserDevilkingData().it_UserDevilkingEXE = (int)jo_Data["it_UserDevilkingEXE"];
        GetComponent<Animator>().SetTrigger("Result");
    }

    public void AddFame() {
        StartCoroutine("IncreaseFame");
    }

    /// <summary>
    /// On level-up the target is a full bar; otherwise it is the new EXE ratio. Each step adds
    /// (target - current fill) * fixedDeltaTime. The loop runs (int)(1 / fixedDeltaTime) + 1 steps,
    /// so with 0.02 it runs 51 steps and adds 51 * 0.02 = 1.02 times the difference.
    /// </summary>
    IEnumerator IncreaseFame() {
        SaveData saveData = SaveData.Instance();
        float fl_NextExE = 0;
        JToken jt_UserDevilkingFame;
        if(jo_Data.TryGetValue("it_UserDevilkingFame", out jt_UserDevilkingFame)) { // 레벨업 했으면
            fl_NextExE = 1;
        } else {
            fl_NextExE = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
        }
        float fl_EXEGap = (fl_NextExE - im_UserDevilkingEXE.fillAmount) * Time.fixedDeltaTime;
        for (int i = 0; i < (int)((float)1 / Time.fixedDeltaTime) + 1; ++i) {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            im_UserDevilkingEXE.fillAmount += fl_EXEGap;
        }
        // 레벨업
        if (jo_Data.TryGetValue("it_UserDevilkingFame", out jt_UserDevilkingFame)) {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            saveData.getUserDevilkingData().it_UserDevilkingFame = (int)jt_UserDevilkingFame;
            saveData.getUserDevilkingData().it_UserDevilkingMaxEXE = (int)jo_Data["it_UserDevilkingMaxEXE"];
            saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed = (int)jo_Data["it_UserDevilkingMaxSpeed"];
            saveData.getUserDevilkingData().it_UserDevilkingAccel = (int)jo_Data["it_UserDevilkingAccel"];
            saveData.getUserDevilkingData().it_UserDevilkingMana = (int)jo_Data["it_UserDevilkingMana"];
            saveData.getUserDevilkingData().it_UserDevilkingAvoid = (int)jo_Data["it_UserDevilkingAvoid"];
            tx_UserDevilkingFame.text = Language.getWord(Language.Scene.RuleTheWorld, "마왕 명성 ") + saveData.getUserDevilkingData().it_UserDevilkingFame;
            im_UserDevilkingEXE.fillAmount = 0;
			saveData.getUserData().it_UserDevilGold = (int)jo_Data["it_UserDevilGold"];
			audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
			audioControl.setSubLoop(false);
			go_LevelUp.SetActive(true);
			go_LevelUp.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.RuleTheWorld, "마계석 ") + (int)jo_Data["it_LevelUpDevilGold"] + Language.getWord(Language.Scene.RuleTheWorld, "개");
            go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(SaveData.Instance().getUserDevilkingData().it_UserDevilkingFame), typeof(Sprite)) as Sprite;
            go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.RuleTheWorld, "회사 레벨 ") + SaveData.Instance().getUserDevilkingData().it_UserDevilkingFame + Language.getWord(Language.Scene.RuleTheWorld, " 개방!");
            go_LevelUp.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.RuleTheWorld, "명성 UP!");
            go_LevelUpFlower.SetActive(true);
			go_LevelUpFlower.GetComponent<ParticleSystem>().Play();
			// The back key calls LevelUpConfirm directly. The button path removes this closure
			// first.
			BackKeyControl.AddClose(delegate() {
				LevelUpConfirm();
			});
		} else {
            GetComponent<Animator>().SetTrigger("Next");
        }
        // Recomputed here because a level-up can change MaxEXE. The EXE part uses the value stored
        // in setData.
        tx_UserDevilkingFameMoney.text = Language.getWord(Language.Scene.RuleTheWorld, "다음 명성까지 필요 투자 금액 ") + Util.getUnitNumber((saveData.getUserDevilkingData().it_UserDevilkingMaxEXE - saveData.getUserDevilkingData().it_UserDevilkingEXE) * 2) + Language.getWord(Language.Scene.RuleTheWorld, "만");
        // Input through eventSystem is enabled only after the bar animation and any popup setup
        // are done.
        eventSystem.enabled = true;
    }

    /// <summary>
    /// Enables the back key and registers Result as its close action. CloseResult removes that
    /// action again.
    /// </summary>
    public void Finish() {
        BackKeyControl.setEnable(true);
        BackKeyControl.AddClose(delegate () {
            Result();
        });
    }

    /// <summary>
    /// Removes the closure added for the level-up popup so that a later back press cannot run
    /// LevelUpConfirm a second time.
    /// </summary>
    public void OnClickLevelUpConfirm() {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        LevelUpConfirm();
    }

    /// <summary>
    /// Plays the popup's "Finish" and advances this panel with "Next", which is the same trigger
    /// the non-level-up path fires.
    /// </summary>
    public void LevelUpConfirm() {
        go_LevelUp.GetComponent<Animator>().SetTrigger("Finish");
        GetComponent<Animator>().SetTrigger("Next");
    }

    /// <summary>
    /// Pairs with Finish: the back-key closure is removed before Result runs, so Result does not
    /// run again from a later back press.
    /// </summary>
    public void CloseResult() {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        Result();
    }

    /// <summary>
    /// Sets the manager's static bl_Back flag, restores the approval texts and buttons, and unlocks
    /// bt_AreaClose before the "Close" animation starts.
    /// </summary>
    public void Result() {
        RuleTheWorldManager.bl_Back = true;
        tx_ApprovalAdd.gameObject.SetActive(true);
        bt_Approval.gameObject.SetActive(true);
        bt_ApprovalChange.gameObject.SetActive(true);
        bt_AreaClose.interactable = true;
        GetComponent<Animator>().SetTrigger("Close");
    }

    /// <summary>
    /// Deactivates the whole panel. setData must be called again before the panel is reused.
    /// </summary>
    public void Close() {
        gameObject.SetActive(false);
	}
}
