/*
 * Runs the reinforce screen and the switch into skin view, for either the devil king (it_ChrIdx of
 * -1) or a regular character whose it_ChrIdx is cast to Params.ChrSort. Costs and odds for three
 * tiers are worked out from save data and written into UI Text objects by fixed child index, so
 * the order of the prefab hierarchy is part of what the code relies on. it_ReinforceSort picks the
 * tier, and bl_ShopReinforceUse and bl_ReinforceProtectUse turn the extra items on or off.
 * OnClickReinforce checks these against save data and, on confirm, sends them through
 * wwwHelper.post; it changes no save data itself. OnClickSkinActive moves the same panel into skin
 * mode and sets it_SkinIdx before it calls SkinState.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

public partial class ChrManager : MonoBehaviour
{
    /// <summary>
    /// Fills the three tier slots of tf_ReinforceSelect (children 0, 1 and 2), putting the cost in
    /// each slot's child 0 and the success chance in child 1. Cost is base × 3^exponent with bases
    /// of 200, 400 and 800, cast to long, formatted by Util.getUnitNumber, with the "만" word added
    /// after it. The chances here are always 80, 40 and 20 percent and leave out the shop item
    /// raise that SetReinforceData shows.
    /// </summary>
    public void SetReinforceInitialData()
    {
        // For the devil king the exponent is 5 minus it_UserDevilkingReinforceCount, the same
        // count that SetReinforceData shows as the remaining count. Example: a count of 5 gives
        // 3^0, so the costs are 200, 400 and 800; a count of 3 gives 3^2 = 9, so 1800, 3600 and
        // 7200; a count of 0 gives 3^5 = 243, so 48600 for the first tier.
        if (it_ChrIdx == -1)
        {
            tf_ReinforceSelect.GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "비용") + " " + Util.getUnitNumber((long)(200 * System.Math.Pow(3, 5 - saveData.getUserDevilkingData().it_UserDevilkingReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            tf_ReinforceSelect.GetChild(0).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "확률 ") + 80 + "%";

            tf_ReinforceSelect.GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "비용") + " " + Util.getUnitNumber((long)(400 * System.Math.Pow(3, 5 - saveData.getUserDevilkingData().it_UserDevilkingReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            tf_ReinforceSelect.GetChild(1).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "확률 ") + 40 + "%";

            tf_ReinforceSelect.GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "비용") + " " + Util.getUnitNumber((long)(800 * System.Math.Pow(3, 5 - saveData.getUserDevilkingData().it_UserDevilkingReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            tf_ReinforceSelect.GetChild(2).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "확률 ") + 20 + "%";
        }
        else
        {
            // Regular characters use it_ChrMaxReinforceCount minus it_UserChrReinforceCount as the
            // exponent, so the first tier costs 200 when the two are equal and triples with each
            // unit of difference. Math.Pow returns a double and the cast to long truncates it, so
            // a negative exponent gives a fraction of the base: 200 × 3^-1 becomes 66. Save data
            // is looked up again for every field instead of being held in a local.
            tf_ReinforceSelect.GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "비용") + " " + Util.getUnitNumber((long)(200 * System.Math.Pow(3, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxReinforceCount - saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            tf_ReinforceSelect.GetChild(0).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "확률 ") + 80 + "%";

            tf_ReinforceSelect.GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "비용") + " " + Util.getUnitNumber((long)(400 * System.Math.Pow(3, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxReinforceCount - saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            tf_ReinforceSelect.GetChild(1).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "확률 ") + 40 + "%";

            tf_ReinforceSelect.GetChild(2).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "비용") + " " + Util.getUnitNumber((long)(800 * System.Math.Pow(3, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxReinforceCount - saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            tf_ReinforceSelect.GetChild(2).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "확률 ") + 20 + "%";
        }
    }

    /// <summary>
    /// Refreshes the detail panel for the tier in it_ReinforceSort: title, chance, cost and tint
    /// under tf_Buy, and current value plus tier bonus for four stats under tf_Stat. Nothing here
    /// reacts on its own to changes in it_ReinforceSort, bl_ShopReinforceUse or it_ChrIdx, so call
    /// this again after setting any of them.
    /// </summary>
    public void SetReinforceData()
    {
        // it_Buff is indexed first by tier (it_ReinforceSort) and then by stat slot 0 to 3,
        // matching the row order below: speed, accel, mana, avoid.
        int[][] it_Buff = Params.getChrReinforce(it_ChrIdx);

        Transform tf_Buy = go_ReinforceDetail.transform.GetChild(0).GetChild(0);
        Transform tf_Stat = go_ReinforceDetail.transform.GetChild(0).GetChild(1);

        // Shows current lg_UserMoney in the same unit format as the costs, so the two can be read
        // side by side.
        tf_Buy.GetChild(1).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Chr, "만");

        // Each tier branch sets the title, the chance at tf_Buy child 3 and the cost at child 2,
        // plus one tint shared by those three labels and the four bonus labels. The shop item
        // raises the chance shown: tier 0 from 80% to 100%, tier 1 from 40% to 80%, tier 2 from
        // 20% to 40%. A value outside 0 to 2 skips all three branches and leaves the earlier texts
        // and colors as they were.
        if (it_ReinforceSort == 0)
        {
            tf_Buy.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "일반\r\n강화");

            if (bl_ShopReinforceUse)
                tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().text = "100%";
            else
                tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().text = "80%";

            // Same cost formula as SetReinforceInitialData for the chosen tier, so the two panels
            // show the same number while save data stays the same.
            if (it_ChrIdx == -1)
                tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(200 * System.Math.Pow(3, 5 - saveData.getUserDevilkingData().it_UserDevilkingReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            else
                tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(200 * System.Math.Pow(3, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxReinforceCount - saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");

            tf_Buy.GetChild(0).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
            tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
            tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color32(255, 204, 76, 255);

            tf_Stat.GetChild(0).GetChild(1).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
            tf_Stat.GetChild(1).GetChild(1).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
            tf_Stat.GetChild(2).GetChild(1).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
            tf_Stat.GetChild(3).GetChild(1).GetComponent<Text>().color = new Color32(255, 204, 76, 255);
        }
        else if (it_ReinforceSort == 1)
        {
            tf_Buy.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "슈퍼\r\n강화");

            if (bl_ShopReinforceUse)
                tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().text = "80%";
            else
                tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().text = "40%";

            if (it_ChrIdx == -1)
                tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(400 * System.Math.Pow(3, 5 - saveData.getUserDevilkingData().it_UserDevilkingReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            else
                tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(400 * System.Math.Pow(3, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxReinforceCount - saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");

            tf_Buy.GetChild(0).GetComponent<Text>().color = new Color32(0, 228, 194, 255);
            tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().color = new Color32(0, 228, 194, 255);
            tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color32(0, 228, 194, 255);

            tf_Stat.GetChild(0).GetChild(1).GetComponent<Text>().color = new Color32(0, 228, 194, 255);
            tf_Stat.GetChild(1).GetChild(1).GetComponent<Text>().color = new Color32(0, 228, 194, 255);
            tf_Stat.GetChild(2).GetChild(1).GetComponent<Text>().color = new Color32(0, 228, 194, 255);
            tf_Stat.GetChild(3).GetChild(1).GetComponent<Text>().color = new Color32(0, 228, 194, 255);
        }
        else if (it_ReinforceSort == 2)
        {
            tf_Buy.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "하이퍼\r\n강화");

            if (bl_ShopReinforceUse)
                tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().text = "40%";
            else
                tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().text = "20%";

            if (it_ChrIdx == -1)
                tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(800 * System.Math.Pow(3, 5 - saveData.getUserDevilkingData().it_UserDevilkingReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");
            else
                tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(800 * System.Math.Pow(3, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxReinforceCount - saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount))) + Language.getWord(Language.Scene.Chr, "만");

            tf_Buy.GetChild(0).GetComponent<Text>().color = new Color32(254, 139, 139, 255);
            tf_Buy.GetChild(3).GetChild(0).GetComponent<Text>().color = new Color32(254, 139, 139, 255);
            tf_Buy.GetChild(2).GetChild(0).GetComponent<Text>().color = new Color32(254, 139, 139, 255);

            tf_Stat.GetChild(0).GetChild(1).GetComponent<Text>().color = new Color32(254, 139, 139, 255);
            tf_Stat.GetChild(1).GetChild(1).GetComponent<Text>().color = new Color32(254, 139, 139, 255);
            tf_Stat.GetChild(2).GetChild(1).GetComponent<Text>().color = new Color32(254, 139, 139, 255);
            tf_Stat.GetChild(3).GetChild(1).GetComponent<Text>().color = new Color32(254, 139, 139, 255);
        }

        // Each stat row shows base plus added value at child 0 and the tier bonus at child 1.
        // Example: base speed 10 with 3 added shows "13", next to "+" and it_Buff[tier][0].
        if (it_ChrIdx == -1)
        {
            tf_Stat.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed);
            tf_Stat.GetChild(0).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][0];

            tf_Stat.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserDevilkingData().it_UserDevilkingAccel + saveData.getUserDevilkingData().it_UserDevilkingAddAccel);
            tf_Stat.GetChild(1).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][1];

            tf_Stat.GetChild(2).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserDevilkingData().it_UserDevilkingMana + saveData.getUserDevilkingData().it_UserDevilkingAddMana);
            tf_Stat.GetChild(2).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][2];

            tf_Stat.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserDevilkingData().it_UserDevilkingAvoid + saveData.getUserDevilkingData().it_UserDevilkingAddAvoid);
            tf_Stat.GetChild(3).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][3];

            // Row 4 wraps the reinforce count in a rich-text color tag. This is the same count
            // that OnClickReinforce tests for 0.
            tf_Stat.GetChild(4).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "남은 강화 횟수") + "<color=#FE3500FF> " + saveData.getUserDevilkingData().it_UserDevilkingReinforceCount + "</color>";
        }
        else
        {
            tf_Stat.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMaxSpeed + saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddMaxSpeed);
            tf_Stat.GetChild(0).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][0];

            tf_Stat.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrAccel + saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddAccel);
            tf_Stat.GetChild(1).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][1];

            tf_Stat.GetChild(2).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrMana + saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddMana);
            tf_Stat.GetChild(2).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][2];

            tf_Stat.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Format("{0}", saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrAvoid + saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddAvoid);
            tf_Stat.GetChild(3).GetChild(1).GetComponent<Text>().text = "+" + it_Buff[it_ReinforceSort][3];

            // Same layout as the devil king rows, but the values come from the selected
            // character's save entry.
            tf_Stat.GetChild(4).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "남은 강화 횟수") + "<color=#FE3500FF> " + saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount + "</color>";
        }
    }

    /// <summary>
    /// Creates exactly one popup per click, placed by setData under the object named "UI". The
    /// checks run in order and the first match decides the popup: no count left, then shop item
    /// chosen with none owned, then protection chosen with none owned, otherwise a confirmation. So
    /// a count of 0 blocks the click even when both items are missing.
    /// </summary>
    public void OnClickReinforce()
    {
        audioControl.PlayButtonClick();

        GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;

        if ((it_ChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingReinforceCount == 0) ||
            (it_ChrIdx != -1 && saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrReinforceCount == 0))
        {
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "강화 불가"), Language.getWord(Language.Scene.Chr, "강화 횟수가 남지 않았습니다"), Language.getWord(Language.Scene.Chr, "확인"));
        }
        else if (bl_ShopReinforceUse && saveData.getUserShopCount(Params.ShopSort.Reinforce) == 0)
        {
            // Of the three refusals, only this popup gets an action; confirming it runs
            // OnClickShop.
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "강화 불가"), Language.getWord(Language.Scene.Chr, "강화 확률 증가 아이템이 부족합니다\r\n상점으로 이동하시겠어요?"), Language.getWord(Language.Scene.Chr, "상점으로 이동"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                OnClickShop();
            });
        }
        else if (bl_ReinforceProtectUse && saveData.getUserData().it_UserReinforceProtect == 0)
        {
            // Protection is checked against it_UserReinforceProtect only when
            // bl_ReinforceProtectUse is set. Without the flag the count is never read.
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "강화 불가"), Language.getWord(Language.Scene.Chr, "강화 실패 보호 아이템이 부족합니다\r\n강화 실패 보호 아이템은 세계정복 보상으로 얻으실 수 있어요!"), Language.getWord(Language.Scene.Chr, "확인"));
        }
        else
        {
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "강화"), Language.getWord(Language.Scene.Chr, "해당 마왕군을 강화하겠습니까?"), Language.getWord(Language.Scene.Chr, "확인"));
            // The lambda reads it_ReinforceSort, both flags and it_ChrIdx when the confirm button
            // is pressed, not when the popup is built, so any change made while the popup is open
            // is what gets sent.
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                WWWForm wf = new WWWForm();
                // The tier and the index go as decimal strings, with -1 for the devil king, and
                // each flag goes as "1" or "0".
                wf.AddField("it_ReinforceSort", it_ReinforceSort + "");
                wf.AddField("it_ShopItemUse", bl_ShopReinforceUse ? "1" : "0");
                wf.AddField("it_ProtectUse", bl_ReinforceProtectUse ? "1" : "0");
                wf.AddField("it_ChrIdx", it_ChrIdx + "");
                // The lambda changes no money, count or item here; calling wwwHelper.post with
                // "ChrReinforce_v3" is all it does.
                wwwHelper.post("ChrReinforce_v3", null, true, wf);
            });
        }
    }

    /// <summary>
    /// Switches the character panel into skin mode. The back-key handler is registered first, so
    /// pressing back calls BackSkin.
    /// </summary>
    public void OnClickSkinActive()
    {
        BackKeyControl.AddClose(() =>
         {
             BackSkin();
         });

        audioControl.PlayButtonClick();

        // With raycastTarget off, im_ChrNow no longer receives pointer events while skin mode is
        // shown.
        im_ChrNow.raycastTarget = false;

        // Clears the stored handle and stops "ChrTimer" by name. Unity's string form of
        // StopCoroutine only stops coroutines that were started with that same string.
        ct_ChrTimer = null;
        StopCoroutine("ChrTimer");

        tx_BuffTime.gameObject.SetActive(false);

        bt_Skin.gameObject.SetActive(false);
        bt_Initialize.gameObject.SetActive(false);

        // The main-character button is hidden only when the devil king rank is -1; for any other
        // rank it is left as it was.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            bt_UserChrMain.gameObject.SetActive(false);

        // Refreshes the skin piece and devil gold counts at children 3 and 4 of go_DevilGold.
        go_DevilGold.transform.GetChild(3).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserSkinPiece);
        go_DevilGold.transform.GetChild(4).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);

        go_Left.SetActive(true);
        go_Right.SetActive(true);

        am_Chr.SetTrigger("SkinActive");
        tf_ChrSkin.gameObject.SetActive(true);

        // Chooses the starting skin. For the devil king at rank -1 it is the stored
        // it_UserDevilkingSkinIdx; otherwise the rank decides: 0 gives 1, other ranks under 3 (1,
        // 2 and any below -1) give 2, 3 gives 3, and above 3 gives 4. Regular characters use their
        // saved it_UserChrSkinIdx.
        if (it_ChrIdx == -1)
        {
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                it_SkinIdx = saveData.getUserDevilkingData().it_UserDevilkingSkinIdx;
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
                it_SkinIdx = 0;
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0)
                it_SkinIdx = 1;
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank < 3)
                it_SkinIdx = 2;
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3)
                it_SkinIdx = 3;
            else
                it_SkinIdx = 4;
        }
        else
            it_SkinIdx = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrSkinIdx;


        // SkinState runs last, after it_SkinIdx and all panel visibility above have been set.
        SkinState();
    }
}
