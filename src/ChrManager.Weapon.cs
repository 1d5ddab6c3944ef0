/*
 * Runs the weapon dialog of the character screen, with four modes: picking a weapon for a
 * character, reinforcing one weapon, composing three weapons into one, and decomposing one weapon
 * into materials. The shared field weaponState decides which panels setWeaponDialog shows and how
 * setWeaponList sets each list item's flag. Each list item gets a click callback that records the
 * pick in it_ReinfroceWeaponIdx, al_ComposeWeaponList or it_DecomposeWeaponIdx, redraws previews
 * and material costs, and rebuilds the list. setWeaponDialog resets those picks, so it runs on
 * entering a mode before any pick. The OnClick request methods open a confirm popup and post a
 * form through wwwHelper only when it is confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public partial class ChrManager : MonoBehaviour{
    //enum
    public enum WeaponState {
        /// <summary>
        /// setWeaponDialog has one branch per value. setWeaponList sets the item flag by its own
        /// rule for the first four, while Close leaves the flag false for every item.
        /// </summary>
        Select,
        Reinforce,
        Compose,
        Decompose,
        Close
    }

    //무기강화 요청
    public void OnClickWeaponReinforce() {
        //오디오
        audioControl.PlayButtonClick();
        // The popup is loaded from Resources and placed under the object found by the name "UI".
        // The request is built inside the click action, so dismissing the popup sends nothing.
        GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "무기 강화"), Language.getWord(Language.Scene.Chr, "선택한 무기를 강화할까요?"), Language.getWord(Language.Scene.Chr, "확인"));
        popup.GetComponent<PopupControl>().setOnClickAction(() => {
            WWWForm wwwForm = new WWWForm();
            // The reinforce start button stays disabled until the reinforce pick callback has
            // stored a weapon index here, so a confirmed request carries a picked index rather
            // than -1.
            wwwForm.AddField("it_WeaponIdx", it_ReinfroceWeaponIdx + "");
            wwwHelper.post("WeaponReinforce", null, true, wwwForm);
        });
    }
    //무기합성 요청
    public void OnClickWeaponCompose() {
        //오디오
        audioControl.PlayButtonClick();
        GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "무기 합성"), Language.getWord(Language.Scene.Chr, "합성에 사용된 무기는 사라집니다!\r\n무기를 합성할까요?"), Language.getWord(Language.Scene.Chr, "확인"));
        popup.GetComponent<PopupControl>().setOnClickAction(() => {
            WWWForm wwwForm = new WWWForm();
            // The entries are boxed ints, so each one is cast back. Indexing 0 to 2 needs three
            // picks, and the compose start button is only made interactable when the list holds
            // three.
            wwwForm.AddField("it_WeaponIdx1", (int)al_ComposeWeaponList[0] + "");
            wwwForm.AddField("it_WeaponIdx2", (int)al_ComposeWeaponList[1] + "");
            wwwForm.AddField("it_WeaponIdx3", (int)al_ComposeWeaponList[2] + "");
            wwwHelper.post("WeaponCompose_v2", null, true, wwwForm);
        });
    }
    //무기합성 취소
    public void OnClickWeaponComposeOff(int it_Index) {
        //오디오
        audioControl.PlayButtonClick();
        // Removing an entry shifts the later picks one place left. After that, Count points at the
        // last slot that was filled, so that slot is the one cleared. The slots from the removed one
        // on are redrawn to match the list.
        al_ComposeWeaponList.RemoveAt(it_Index);
        for (int i = it_Index; i < al_ComposeWeaponList.Count; i++) {
            int it_WeaponIdx = (int)al_ComposeWeaponList[i];
            // Each remaining pick is redrawn from saveData by its weapon index: the sprite comes
            // from rank and stat order, and the badge shows "+level".
            im_WeaponComposeList[i].sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(it_WeaponIdx).it_WeaponRank, saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
            im_WeaponComposeList[i].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel;
        }
        // With picks [A, B, C], removing index 0 leaves [B, C]. Slots 0 and 1 are redrawn as B and
        // C, and slot Count = 2 is reset to the empty sprite with its badge hidden and its button
        // disabled.
        im_WeaponComposeList[al_ComposeWeaponList.Count].sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
        im_WeaponComposeList[al_ComposeWeaponList.Count].transform.GetChild(0).gameObject.SetActive(false);
        im_WeaponComposeList[al_ComposeWeaponList.Count].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+0";
        im_WeaponComposeList[al_ComposeWeaponList.Count].transform.GetChild(1).gameObject.SetActive(false);
        im_WeaponComposeList[al_ComposeWeaponList.Count].GetComponent<Button>().interactable = false;
        // While at least one pick remains, the preview keeps the rank-based sprite from the pick
        // callback. It goes back to the empty sprite only when no picks are left.
        if (al_ComposeWeaponList.Count == 0) {
            im_WeaponCompose.sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
        }
        // Only the connector of the freed slot is reset. For example, going from 3 picks to 2
        // resets connector 2 and leaves 0 and 1 active.
        im_WeaponComposeLineList[al_ComposeWeaponList.Count].GetComponent<Animator>().SetTrigger("Initial");
        // Any removal leaves fewer than three picks, so composing is blocked until a third weapon
        // is added again.
        bt_WeaponComposeStart.interactable = false;
        tx_WeaponCompose.text = Language.getWord(Language.Scene.Chr, "합성하기");
        //무기목록
        setWeaponList();
    }
    //무기분해 요청
    public void OnClickWeaponDecompose() {
        //오디오
        audioControl.PlayButtonClick();
        // -1 means nothing is picked, as set on entering Decompose. In that case the click only
        // plays the sound and no popup opens.
        if (it_DecomposeWeaponIdx != -1) {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "무기 분해"), Language.getWord(Language.Scene.Chr, "분해한 무기는 사라집니다!\r\n무기를 분해할까요?"), Language.getWord(Language.Scene.Chr, "확인"));
            popup.GetComponent<PopupControl>().setOnClickAction(() => {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_WeaponIdx", it_DecomposeWeaponIdx + "");
                wwwHelper.post("WeaponDecompose", null, true, wwwForm);
            });
        }
    }
    //무기화면 끄기
    public void OnClickWeaponClose() {
        //오디오
        audioControl.PlayButtonClick();
        // Only this button path pops the last back-key entry. WeaponClose itself leaves the
        // back-key list untouched.
        BackKeyControl.RemoveLastClose();
        WeaponClose();
    }
    /// <summary>
    /// Plays the Finish animation on the select panel, puts tf_Weapon back under tf_ChrStat, and
    /// hides the weapon notification badge.
    /// </summary>
    public void WeaponClose() {
        go_WeaponSelect.GetComponent<Animator>().SetTrigger("Finish");
        tf_Weapon.SetParent(tf_ChrStat);
        go_NotifWeapon.SetActive(false);
        // Sends NotifWeapon only when weapon notifications are pending, so closing with an empty
        // list makes no request.
        if (saveData.getNotifData().st_NotifWeaponList.Length > 0) {
            wwwHelper.post("NotifWeapon", null, true, null);
        }
    }
    //무기창 설정
    public void setWeaponDialog() {
        // Each mode branch turns on the select panel plus its own subpanel, resets that mode's
        // pick and previews, fills the info texts, and rebuilds the list. The Close branch
        // rebuilds nothing and resets no picks.
        switch (weaponState) {
            case WeaponState.Select: {
                go_WeaponSelect.SetActive(true);
                go_WeaponReinforce.SetActive(false);
                go_WeaponCompose.SetActive(false);
                go_WeaponDecompose.SetActive(false);

                // Only Select shows the three mode buttons. Every other branch hides them.
                bt_WeaponReinforce.gameObject.SetActive(true);
                bt_WeaponCompose.gameObject.SetActive(true);
                bt_WeaponDecompose.gameObject.SetActive(true);

                // Only Select moves tf_Weapon under the select panel. Every other branch puts it
                // under tf_ChrStat.
                tf_Weapon.SetParent(tf_WeaponSelect);

                tx_Money.text = "";
                tx_WeaponInfo.text = "";
                // Shows the owned weapon count against the literal 20. For example, 7 weapons
                // shows "7/20".
                tx_WeaponCount.text = saveData.getUserData().ja_WeaponList.Length + "/20";
                //무기목록
                setWeaponList();
            }
            break;

            case WeaponState.Reinforce: {
                go_WeaponSelect.SetActive(true);
                go_WeaponReinforce.SetActive(true);
                go_WeaponCompose.SetActive(false);
                go_WeaponDecompose.SetActive(false);

                // Stays disabled until the pick callback has checked materials and money for a
                // chosen weapon.
                bt_WeaponReinforceStart.interactable = false;

                // Money is formatted by Util.getUnitNumber and followed by the localized unit
                // word.
                tx_Money.text = Language.getWord(Language.Scene.Chr, "현재 보유 재산 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Chr, "만");
                tx_WeaponInfo.text = Language.getWord(Language.Scene.Chr, "강화할 무기를 선택해 주세요");
                tx_WaeponReinforceRatio.text = "--%";
                // With -1 stored, setWeaponList's Reinforce rule compares every weapon against -1,
                // so each weapon below level 3 gets a true flag.
                it_ReinfroceWeaponIdx = -1;
                // Preview 0 shows the weapon as it is now and preview 1 as it will be after
                // reinforcing. Both start as the empty sprite with "+0".
                im_WeaponReinforce0.sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
                im_WeaponReinforce0.color = Color.white;
                im_WeaponReinforce0.transform.GetChild(0).gameObject.SetActive(false);
                im_WeaponReinforce0.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+0";

                im_WeaponReinforce1.sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
                im_WeaponReinforce1.color = Color.white;
                im_WeaponReinforce1.transform.GetChild(0).gameObject.SetActive(false);
                im_WeaponReinforce1.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+0";
                // The material grid is 4 rows by 4 columns, and child index is i*4+j. For example,
                // row 2, column 1 is child 9. Each cell shows the owned count with an empty second
                // line until a pick fills in the cost.
                for (int i = 0; i < 4; i++) {
                    for (int j = 0; j < 4; j++) {
                        tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().text = saveData.getUserData().ja_UserMaterialList[i][j] + "\r\n";
                        tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = Color.white;
                    }
                }

                tf_Weapon.SetParent(tf_ChrStat);

                bt_WeaponReinforce.gameObject.SetActive(false);
                bt_WeaponCompose.gameObject.SetActive(false);
                bt_WeaponDecompose.gameObject.SetActive(false);

                tx_WeaponReinfroce.text = Language.getWord(Language.Scene.Chr, "강화하기");

                //무기목록
                setWeaponList();
            }
            break;

            case WeaponState.Compose: {
                go_WeaponSelect.SetActive(true);
                go_WeaponReinforce.SetActive(false);
                go_WeaponCompose.SetActive(true);
                go_WeaponDecompose.SetActive(false);

                bt_WeaponComposeStart.interactable = false;

                tx_Money.text = Language.getWord(Language.Scene.Chr, "현재 보유 재산 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Chr, "만");
                tx_WeaponInfo.text = Language.getWord(Language.Scene.Chr, "합성할 무기를 선택해 주세요");
                tx_WeaponCount.text = saveData.getUserData().ja_WeaponList.Length + "/20";
                // Compose starts with no picks. The loop below clears all three slots and their
                // connectors to match.
                al_ComposeWeaponList.Clear();
                im_WeaponCompose.sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
                for (int i = 0; i < 3; i++) {
                    im_WeaponComposeList[i].sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
                    im_WeaponComposeList[i].transform.GetChild(0).gameObject.SetActive(false);
                    im_WeaponComposeList[i].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+0";
                    im_WeaponComposeList[i].transform.GetChild(1).gameObject.SetActive(false);
                    // Empty slots are not clickable, so OnClickWeaponComposeOff can only be
                    // reached from a filled slot.
                    im_WeaponComposeList[i].GetComponent<Button>().interactable = false;
                    im_WeaponComposeLineList[i].GetComponent<Animator>().SetTrigger("Initial");
                }
                tx_WeaponCompose.text = Language.getWord(Language.Scene.Chr, "합성하기");
                tf_Weapon.SetParent(tf_ChrStat);

                bt_WeaponReinforce.gameObject.SetActive(false);
                bt_WeaponCompose.gameObject.SetActive(false);
                bt_WeaponDecompose.gameObject.SetActive(false);

                //무기목록
                setWeaponList();
            }
            break;

            case WeaponState.Decompose: {
                go_WeaponSelect.SetActive(true);
                go_WeaponReinforce.SetActive(false);
                go_WeaponCompose.SetActive(false);
                go_WeaponDecompose.SetActive(true);

                bt_WeaponDecomposeStart.interactable = false;

                tx_Money.text = "";
                tx_WeaponInfo.text = Language.getWord(Language.Scene.Chr, "분해할 무기를 선택해 주세요");
                tx_WeaponCount.text = saveData.getUserData().ja_WeaponList.Length + "/20";
                // -1 means no pick, so the Decompose rule in setWeaponList gives every weapon a
                // true flag.
                it_DecomposeWeaponIdx = -1;
                im_WeaponDecompose.sprite = Resources.Load("Images/UIs/Weapon/0", typeof(Sprite)) as Sprite;
                im_WeaponDecompose.transform.GetChild(0).gameObject.SetActive(false);
                im_WeaponDecompose.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+0";

                // Same 4 by 4 grid layout as Reinforce, here showing owned counts before any yield
                // is added.
                for (int i = 0; i < 4; i++) {
                    for (int j = 0; j < 4; j++) {
                        tf_DecomposeWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().text = saveData.getUserData().ja_UserMaterialList[i][j] + "\r\n";
                        tf_DecomposeWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = Color.white;
                    }
                }

                tf_Weapon.SetParent(tf_ChrStat);

                bt_WeaponReinforce.gameObject.SetActive(false);
                bt_WeaponCompose.gameObject.SetActive(false);
                bt_WeaponDecompose.gameObject.SetActive(false);

                //무기목록
                setWeaponList();
            }
            break;

            // Hides every subpanel and returns tf_Weapon under tf_ChrStat, but leaves the list and
            // the stored picks as they are.
            case WeaponState.Close: {
                go_WeaponSelect.SetActive(true);
                go_WeaponReinforce.SetActive(false);
                go_WeaponCompose.SetActive(false);
                go_WeaponDecompose.SetActive(false);

                tf_Weapon.SetParent(tf_ChrStat);
            }
            break;
        }
    }
    /// <summary>
    /// Clears the list and creates one item per weapon in the user's weapon array, in array order.
    /// Each item gets a mode-dependent flag and a click callback. Unity's Destroy takes effect at
    /// the end of the frame, so the children stay in place while the first loop walks childCount.
    /// </summary>
    public void setWeaponList() {
        for (int i = 0; i < tf_WeaponList.childCount; i++) {
            Destroy(tf_WeaponList.GetChild(i).gameObject);
        }
        for (int k = 0; k < saveData.getUserData().ja_WeaponList.Length; k++) {
            GameObject go_WeaponItem = Instantiate(oj_WeaponItem, tf_WeaponList) as GameObject;

            // Starts false, so the Close mode and any unmatched state pass false to every item.
            bool bl_Used = false;
            switch (weaponState) {
                case WeaponState.Select: {
                    // In Select the flag is true exactly for weapons whose it_WeaponSelect is -2.
                    bl_Used = saveData.getUserData().ja_WeaponList[k].it_WeaponSelect == -2;
                }
                break;
                case WeaponState.Reinforce: {
                    // True for every weapon other than the current pick whose level is below 3.
                    // For example, a level-3 weapon or the picked one gets false.
                    bl_Used = it_ReinfroceWeaponIdx != saveData.getUserData().ja_WeaponList[k].it_WeaponIdx && saveData.getUserData().ja_WeaponList[k].it_WeaponLevel < 3;
                }
                break;
                case WeaponState.Compose: {
                    // With three picks every flag is false. With no picks, a weapon qualifies if
                    // it is level 3 and rank below 3. After the first pick, a weapon must be
                    // unpicked, level 3 and the same rank as pick 0. For example, a rank-1 first
                    // pick leaves only other level-3 rank-1 weapons true.
                    if (al_ComposeWeaponList.Count == 3) {
                        bl_Used = false;
                    } else if (al_ComposeWeaponList.Count == 0) {
                        bl_Used = !al_ComposeWeaponList.Contains(saveData.getUserData().ja_WeaponList[k].it_WeaponIdx) && saveData.getUserData().ja_WeaponList[k].it_WeaponRank < 3 && saveData.getUserData().ja_WeaponList[k].it_WeaponLevel == 3;
                    } else {
                        bl_Used = !al_ComposeWeaponList.Contains(saveData.getUserData().ja_WeaponList[k].it_WeaponIdx) && saveData.getUserData().ja_WeaponList[k].it_WeaponLevel == 3 && saveData.getWeaponData((int)al_ComposeWeaponList[0]).it_WeaponRank == saveData.getUserData().ja_WeaponList[k].it_WeaponRank;
                    }
                }
                break;
                case WeaponState.Decompose: {
                    // Every weapon except the current decompose pick gets true.
                    bl_Used = it_DecomposeWeaponIdx != saveData.getUserData().ja_WeaponList[k].it_WeaponIdx;
                }
                break;
            }
            // The lambda reads weaponState and the pick fields when it runs, so a click uses the
            // mode and picks current at that moment, not the ones from when the list was built.
            go_WeaponItem.GetComponent<WeaponItemControl>().setData(it_ChrIdx, weaponState, saveData.getUserData().ja_WeaponList[k], bl_Used, (it_WeaponIdx) => {
                switch (weaponState) {
                    case WeaponState.Select: {
                        // it_ChrIdx -1 checks the devil-king weapon slot, and any other value
                        // checks that character's slot. An occupied slot (not -1) gets the
                        // replacement warning text. Both branches post the same WeaponSelect form.
                        if ((it_ChrIdx == -1 ? saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx != -1 : saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrWeaponIdx != -1)) {
                            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "무기 선택"), Language.getWord(Language.Scene.Chr, "기존에 사용 중인 무기는 사라지고\r\n선택한 무기는 귀속됩니다!\r\n무기를 선택할까요?\r\n(귀속된 무기도 강화, 합성, 분해 가능)"), Language.getWord(Language.Scene.Chr, "선택"));
                            popup.GetComponent<PopupControl>().setOnClickAction(() => {
                                WWWForm wwwForm = new WWWForm();
                                wwwForm.AddField("it_ChrIdx", it_ChrIdx + "");
                                wwwForm.AddField("it_WeaponIdx", it_WeaponIdx + "");
                                wwwHelper.post("WeaponSelect", null, true, wwwForm);
                            });
                        } else {
                            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "무기 선택"), Language.getWord(Language.Scene.Chr, "선택한 무기는 귀속됩니다!\r\n무기를 선택할까요?\r\n(귀속된 무기도 강화, 합성, 분해 가능)"), Language.getWord(Language.Scene.Chr, "선택"));
                            popup.GetComponent<PopupControl>().setOnClickAction(() => {
                                WWWForm wwwForm = new WWWForm();
                                wwwForm.AddField("it_ChrIdx", it_ChrIdx + "");
                                wwwForm.AddField("it_WeaponIdx", it_WeaponIdx + "");
                                wwwHelper.post("WeaponSelect", null, true, wwwForm);
                            });
                        }
                    }
                    break;

                    case WeaponState.Reinforce: {
                        // Stores the pick, then draws the same weapon in both previews with levels
                        // level and level+1. For example, level 1 shows "+1" and "+2".
                        it_ReinfroceWeaponIdx = it_WeaponIdx;
                        im_WeaponReinforce0.sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(it_WeaponIdx).it_WeaponRank, saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
                        im_WeaponReinforce0.color = Color.white;
                        im_WeaponReinforce0.transform.GetChild(0).gameObject.SetActive(true);
                        im_WeaponReinforce0.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel;

                        im_WeaponReinforce1.sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(it_WeaponIdx).it_WeaponRank, saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
                        im_WeaponReinforce1.color = Color.white;
                        im_WeaponReinforce1.transform.GetChild(0).gameObject.SetActive(true);
                        im_WeaponReinforce1.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + (saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel + 1);

                        // Ranks 0 to 3 map to 80, 60, 40 and 20 percent. Any other rank leaves the
                        // previous text in place.
                        if (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank == 0) {
                            tx_WaeponReinforceRatio.text = "80%";
                        } else if (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank == 1) {
                            tx_WaeponReinforceRatio.text = "60%";
                        } else if (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank == 2) {
                            tx_WaeponReinforceRatio.text = "40%";
                        } else if (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank == 3) {
                            tx_WaeponReinforceRatio.text = "20%";
                        }
                        bool bl_NotEnoughMaterial = false;
                        // Only material rows 0 up to the weapon's rank are charged. Higher rows
                        // show "-0" in white and never set the shortage flag.
                        for (int i = 0; i < 4; i++) {
                            for (int j = 0; j < 4; j++) {
                                if (i <= saveData.getWeaponData(it_WeaponIdx).it_WeaponRank) {
                                    // d is the j-th decimal digit of the stat order, where j=0 is
                                    // the ones digit, and cost = (1 + (d-(i+1))*4 + level)*5. For
                                    // example, stat order 4321 with j=1 gives d=2, and with i=0
                                    // and level 1 the cost is (1+4+1)*5 = 30.
                                    int it_Cost = (1 + (saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder / (int)Math.Pow(10, j) % 10 - (i + 1)) * 4 + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel) * 5;
                                    // Costs below rank*3+level+1 are raised to that floor. For
                                    // example, d=1, i=1, rank 1, level 0 gives (1-4)*5 = -15,
                                    // which becomes 1*3+0+1 = 4.
                                    it_Cost = it_Cost < saveData.getWeaponData(it_WeaponIdx).it_WeaponRank * 3 + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel + 1 ? saveData.getWeaponData(it_WeaponIdx).it_WeaponRank * 3 + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel + 1 : it_Cost;
                                    tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().text = saveData.getUserData().ja_UserMaterialList[i][j] + "\r\n-" + it_Cost;
                                    // Enough material shows gold. Any short cell turns red and
                                    // marks the whole reinforce as short.
                                    if (saveData.getUserData().ja_UserMaterialList[i][j] >= it_Cost) {
                                        tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
                                    } else {
                                        bl_NotEnoughMaterial = true;
                                        tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = Color.red;
                                    }
                                } else {
                                    tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().text = saveData.getUserData().ja_UserMaterialList[i][j] + "\r\n-0";
                                    tf_ReinforceWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = Color.white;
                                }
                            }
                        }
                        if (!bl_NotEnoughMaterial) {
                            // The shown fee is (rank+1)*200 through getUnitNumber plus the unit
                            // word. For example, rank 2 shows 600.
                            tx_WeaponReinfroce.text = Language.getWord(Language.Scene.Chr, "강화하기 - 비용 ") + Util.getUnitNumber((saveData.getWeaponData(it_WeaponIdx).it_WeaponRank + 1) * 200) + Language.getWord(Language.Scene.Chr, "만");
                        } else {
                            tx_WeaponReinfroce.text = Language.getWord(Language.Scene.Chr, "강화하기 - 재료가 부족합니다");
                        }
                        // Start is enabled only when no material cell was short and lg_UserMoney
                        // is at least rank*200.
                        bt_WeaponReinforceStart.interactable = (bl_NotEnoughMaterial == true || saveData.getUserData().lg_UserMoney < (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank * 200)) ? false : true;
                        //무기목록
                        setWeaponList();
                    }
                    break;

                    case WeaponState.Compose: {
                        // Adds the clicked weapon only while fewer than three are picked. Count-1
                        // below is then the slot just filled.
                        if (al_ComposeWeaponList.Count < 3) {
                            al_ComposeWeaponList.Add(it_WeaponIdx);
                        }
                        // The preview path is built as "-" followed by rank+2. For example, rank 1
                        // loads ".../-3".
                        im_WeaponCompose.sprite = Resources.Load("Images/UIs/Weapon/-" + (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank + 2), typeof(Sprite)) as Sprite;
                        im_WeaponComposeList[al_ComposeWeaponList.Count - 1].sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(it_WeaponIdx).it_WeaponRank, saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
                        im_WeaponComposeList[al_ComposeWeaponList.Count - 1].transform.GetChild(0).gameObject.SetActive(true);
                        im_WeaponComposeList[al_ComposeWeaponList.Count - 1].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel;
                        im_WeaponComposeList[al_ComposeWeaponList.Count - 1].transform.GetChild(1).gameObject.SetActive(true);
                        im_WeaponComposeList[al_ComposeWeaponList.Count - 1].GetComponent<Button>().interactable = true;
                        // Activates the connector of the filled slot. OnClickWeaponComposeOff sets
                        // it back to Initial.
                        im_WeaponComposeLineList[al_ComposeWeaponList.Count - 1].GetComponent<Animator>().SetTrigger("Active");
                        // The fee text is (rank+2)*200 of the clicked weapon. For example, rank 0
                        // shows 400.
                        tx_WeaponCompose.text = Language.getWord(Language.Scene.Chr, "합성하기 - 비용 ") + Util.getUnitNumber((saveData.getWeaponData(it_WeaponIdx).it_WeaponRank + 2) * 200) + "만";
                        // Start can only become interactable once the list holds three picks, and
                        // with three it ends up enabled.
                        bt_WeaponComposeStart.interactable = al_ComposeWeaponList.Count == 3 && saveData.getUserData().lg_UserMoney >= (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank + 1) / 100 * 200;
                        if (al_ComposeWeaponList.Count == 3) {
                            bt_WeaponComposeStart.interactable = true;
                        }
                        //무기목록
                        setWeaponList();
                    }
                    break;

                    case WeaponState.Decompose: {
                        // Stores the pick that OnClickWeaponDecompose sends, and draws its sprite
                        // and "+level" badge.
                        it_DecomposeWeaponIdx = it_WeaponIdx;
                        im_WeaponDecompose.sprite = Resources.Load(Params.getWeaponPath(saveData.getWeaponData(it_WeaponIdx).it_WeaponRank, saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder), typeof(Sprite)) as Sprite;
                        im_WeaponDecompose.color = Color.white;
                        im_WeaponDecompose.transform.GetChild(0).gameObject.SetActive(true);
                        im_WeaponDecompose.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel;

                        int it_StatOrder = saveData.getWeaponData(it_WeaponIdx).it_WeaponStatOrder;
                        int it_WeaponRank = saveData.getWeaponData(it_WeaponIdx).it_WeaponRank;
                        int it_WeaponLevel = saveData.getWeaponData(it_WeaponIdx).it_WeaponLevel;
                        for (int i = 0; i < 4; i++) {
                            for (int j = 0; j < 4; j++) {
                                if (i <= it_WeaponRank) {
                                    // The yield uses the same digit d as the reinforce cost: (1 +
                                    // (d-(i+1))*4 + level)*3, floored at 0. For example, stat
                                    // order 4321, j=3 gives d=4, and with i=0 and level 2 the
                                    // yield is (1+12+2)*3 = 45.
                                    int it_Cost = (1 + (it_StatOrder / (int)Math.Pow(10, j) % 10 - (i + 1)) * 4 + it_WeaponLevel) * 3;
                                    it_Cost = it_Cost < 0 ? 0 : it_Cost;
                                    tf_DecomposeWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().text = saveData.getUserData().ja_UserMaterialList[i][j] + "\r\n+" + it_Cost;
                                    // Rows up to the weapon's rank always show their yield in
                                    // gold, since decomposing has no shortage case. Higher rows
                                    // show "+0" in white.
                                    tf_DecomposeWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
                                } else {
                                    tf_DecomposeWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().text = saveData.getUserData().ja_UserMaterialList[i][j] + "\r\n+0";
                                    tf_DecomposeWeaponMaterialList.GetChild(i * 4 + j).GetChild(0).GetComponent<Text>().color = Color.white;
                                }
                            }
                        }
                        bt_WeaponDecomposeStart.interactable = saveData.getUserData().lg_UserMoney < (saveData.getWeaponData(it_WeaponIdx).it_WeaponRank * 200) ? false : true;
                        // After this line the decompose start button is interactable for any
                        // picked weapon.
                        bt_WeaponDecomposeStart.interactable = true;
                        //무기목록
                        setWeaponList();
                    }
                    break;
                }
            });
        }
    }
}
