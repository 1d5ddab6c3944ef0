/*
 * Applies server responses to the character management screen: reinforcement, stat reset, buffs,
 * skins, the main character, activation missions and weapons. OnHttpRequest picks a case by
 * request name, parses the body with Json.NET and compares Header.Code with the WWWHelper
 * constants. On success it writes the returned values into the shared saveData, then redraws
 * through SetChrData and the other Set* helpers. Other codes mostly zero a local count and show a
 * popup from the Popup prefab, with text from Language.getWord. In many cases an it_ChrIdx of -1
 * selects the devil king record and any other value is cast to Params.ChrSort. Reinforce, weapon
 * reinforce and compose results go to coroutines after the back key is disabled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class ChrManager : MonoBehaviour
{
    /// <summary>
    /// Callback for a finished request: st_Url is the request name and unityWebRequest holds the
    /// reply text. Each case parses downloadHandler.text on its own. A name with no case does
    /// nothing, and so does a Header.Code that no branch tests. The request's own state is not
    /// changed here.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        // The case labels are request names, the same strings given to wwwHelper.post. For
        // example, the weapon-select success path below posts "NotifWeapon", and its reply comes
        // back into this switch.
        switch (st_Url)
        {
            case "NotifChrManage":
                // Header.Code is compared as a string with the WWWHelper constants. The index
                // lookups assume Header and Code exist in every reply.
                JObject jo_NotifChrManage = JObject.Parse(unityWebRequest.downloadHandler.text);
                // Only an OK reply clears the local counters; any other code leaves them as they
                // were.
                if (jo_NotifChrManage["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // The three notification counters for this screen are set to zero once the
                    // server confirms.
                    saveData.getNotifData().it_NotifChrRefreshCount = 0;
                    saveData.getNotifData().it_NotifChrReinforceCount = 0;
                    saveData.getNotifData().it_NotifChrPresentCount = 0;
                }
                break;
            case "NotifWeapon":
                JObject jo_NotifWeapon = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_NotifWeapon["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // An empty list is the "nothing pending" state. The weapon-select branch posts
                    // NotifWeapon only when this string's Length is above zero, so clearing it
                    // stops that post from repeating.
                    saveData.getNotifData().st_NotifWeaponList = string.Empty;
                }
                break;
            case "ChrInitialize_v2":
                // Reset-stats reply. OK resets the stats, NOT_EXISTS reports a missing shop item,
                // and FULL only resyncs the reinforce count before showing a popup.
                JObject jo_ChrInitialize_v2 = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_ChrInitialize_v2["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // -1 in it_ChrIdx means the devil king, whose stats are stored apart from the
                    // per-character records.
                    if ((int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"] == -1)
                    {
                        // The reinforce count comes from the server and the four added stats are
                        // set to zero.
                        saveData.getUserDevilkingData().it_UserDevilkingReinforceCount = (int)jo_ChrInitialize_v2["Data"]["it_ReinforceCount"];
                        saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed = 0;
                        saveData.getUserDevilkingData().it_UserDevilkingAddAccel = 0;
                        saveData.getUserDevilkingData().it_UserDevilkingAddMana = 0;
                        saveData.getUserDevilkingData().it_UserDevilkingAddAvoid = 0;
                    }
                    else
                    {
                        // The index is read as int and cast to Params.ChrSort. The record is
                        // looked up again for each field, and all five writes go to the same
                        // character.
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"]).it_UserChrReinforceCount = (int)jo_ChrInitialize_v2["Data"]["it_ReinforceCount"];
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"]).it_UserChrAddMaxSpeed = 0;
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"]).it_UserChrAddAccel = 0;
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"]).it_UserChrAddMana = 0;
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"]).it_UserChrAddAvoid = 0;
                    }
                    // The server names the shop slot it charged (it_ShopIdx, cast to
                    // Params.ShopSort) and its remaining count. The local count for that slot is
                    // overwritten.
                    saveData.setUserShopCount((Params.ShopSort)(int)jo_ChrInitialize_v2["Data"]["it_ShopIdx"], (int)jo_ChrInitialize_v2["Data"]["it_ShopCount"]);
                    // All writes above come first so that the three refreshes read the new values.
                    // SetChrData runs first, then the reinforce views.
                    SetChrData();
                    SetReinforceInitialData();
                    SetReinforceData();
                    // The label always shows the MemoryInitialize slot, whichever slot was written
                    // above. Appending string.Empty turns the int into text.
                    tx_Initialize.text = saveData.getUserShopCount(Params.ShopSort.MemoryInitialize) + string.Empty;
                }
                else if (jo_ChrInitialize_v2["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    // The message must match exactly. Any other NOT_EXISTS message changes nothing
                    // and shows nothing.
                    if (jo_ChrInitialize_v2["Header"]["Message"].ToString() == "UserShop Not Exists")
                    {
                        // The local count is set to 0 to agree with the server, and the label is
                        // updated before the popup opens.
                        saveData.setUserShopCount(Params.ShopSort.MemoryInitialize, 0);
                        tx_Initialize.text = saveData.getUserShopCount(Params.ShopSort.MemoryInitialize) + string.Empty;
                        // A new Popup prefab is loaded and instantiated for each message. setData
                        // also receives the "UI" object's transform, found by name.
                        GameObject go_PopupClone = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uCD08\uAE30\uD654 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uCD08\uAE30\uD654 \uC544\uC774\uD15C\uC774\r\n\uBD80\uC871\uD569\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uC0C1\uC810\uC73C\uB85C \uC774\uB3D9"));
                        // The popup's click action opens the shop through OnClickShop.
                        go_PopupClone.GetComponent<PopupControl>().setOnClickAction(delegate
                        {
                            OnClickShop();
                        });
                    }
                }
                else if (jo_ChrInitialize_v2["Header"]["Code"].ToString() == WWWHelper.FULL)
                {
                    // FULL only brings the reinforce count in line with the server; the added
                    // stats are left alone.
                    if ((int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"] == -1)
                    {
                        saveData.getUserDevilkingData().it_UserDevilkingReinforceCount = (int)jo_ChrInitialize_v2["Data"]["it_ReinforceCount"];
                    }
                    else
                    {
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrInitialize_v2["Data"]["it_ChrIdx"]).it_UserChrReinforceCount = (int)jo_ChrInitialize_v2["Data"]["it_ReinforceCount"];
                    }
                    SetChrData();
                    GameObject go_PopupClone3 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone3.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uCD08\uAE30\uD654 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uAC15\uD654\uAC00 \uD55C\uBC88\uB3C4 \uB418\uC9C0 \uC54A\uC740\r\n\uCE90\uB9AD\uD130 \uC785\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                }
                break;
            case "ChrReinforce_v3":
                // Tutorial step: when rank is 1, go_Block is active and it_UserTutorialWatch is 1,
                // the reinforce button goes back under tf_Origin and the block is hidden. This
                // runs before the reply is parsed, so it happens whatever code comes back.
                if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && go_Block.activeSelf && saveData.getUserData().it_UserTutorialWatch == 1)
                {
                    bt_ReinforceSend.transform.SetParent(tf_Origin);
                    go_Block.SetActive(false);
                }
                JObject jo_ChrReinforce_v3 = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_ChrReinforce_v3["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // When it_ReinforceSuccess is 1, the count and all four added stats are
                    // overwritten. Any other value updates only the reinforce count.
                    if ((int)jo_ChrReinforce_v3["Data"]["it_ReinforceSuccess"] == 1)
                    {
                        if ((int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"] == -1)
                        {
                            // Devil king branch: the fields are copied straight from Data with int
                            // casts, so a missing key would make the cast fail.
                            saveData.getUserDevilkingData().it_UserDevilkingReinforceCount = (int)jo_ChrReinforce_v3["Data"]["it_ReinforceCount"];
                            saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed = (int)jo_ChrReinforce_v3["Data"]["it_AddMaxSpeed"];
                            saveData.getUserDevilkingData().it_UserDevilkingAddAccel = (int)jo_ChrReinforce_v3["Data"]["it_AddAccel"];
                            saveData.getUserDevilkingData().it_UserDevilkingAddMana = (int)jo_ChrReinforce_v3["Data"]["it_AddMana"];
                            saveData.getUserDevilkingData().it_UserDevilkingAddAvoid = (int)jo_ChrReinforce_v3["Data"]["it_AddAvoid"];
                        }
                        else
                        {
                            // Same copy for a regular character, chosen by casting it_ChrIdx to
                            // Params.ChrSort.
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrReinforceCount = (int)jo_ChrReinforce_v3["Data"]["it_ReinforceCount"];
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrAddMaxSpeed = (int)jo_ChrReinforce_v3["Data"]["it_AddMaxSpeed"];
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrAddAccel = (int)jo_ChrReinforce_v3["Data"]["it_AddAccel"];
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrAddMana = (int)jo_ChrReinforce_v3["Data"]["it_AddMana"];
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrAddAvoid = (int)jo_ChrReinforce_v3["Data"]["it_AddAvoid"];
                        }
                    }
                    else
                    {
                        // On a failed attempt only the count changes; the stats keep their earlier
                        // values.
                        if ((int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"] == -1)
                        {
                            saveData.getUserDevilkingData().it_UserDevilkingReinforceCount = (int)jo_ChrReinforce_v3["Data"]["it_ReinforceCount"];
                        }
                        else
                        {
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrReinforceCount = (int)jo_ChrReinforce_v3["Data"]["it_ReinforceCount"];
                        }
                    }
                    // it_ShopIdx may be absent. TryGetValue skips the shop update in that case,
                    // and it_ShopCount is read only when the index exists.
                    if (((JObject)jo_ChrReinforce_v3["Data"]).TryGetValue("it_ShopIdx", out JToken jt_ReinforceShopIndex))
                    {
                        saveData.setUserShopCount((Params.ShopSort)(int)jt_ReinforceShopIndex, (int)jo_ChrReinforce_v3["Data"]["it_ShopCount"]);
                    }
                    // Money is cast to long, unlike the int fields around it.
                    saveData.getUserData().lg_UserMoney = (long)jo_ChrReinforce_v3["Data"]["lg_UserMoney"];

                    // Both labels show the Reinforce slot count, so both must be refreshed
                    // together.
                    tx_Reinforce.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + string.Empty;
                    tx_ShopReinforceCount.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + string.Empty;
                    // The protect item count is taken from the reply and shown at once.
                    saveData.getUserData().it_UserReinforceProtect = (int)jo_ChrReinforce_v3["Data"]["it_UserReinforceProtect"];
                    tx_ReinforceProtectCount.text = saveData.getUserData().it_UserReinforceProtect + string.Empty;
                    // The back key is disabled before ReinforceFinish starts. The coroutine
                    // receives the whole parsed reply, including it_ReinforceSuccess.
                    BackKeyControl.setEnable(false);
                    StartCoroutine(ReinforceFinish(jo_ChrReinforce_v3));
                }
                else if (jo_ChrReinforce_v3["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    // NOT_EXISTS comes with one of four exact messages, and each resets a
                    // different local value.
                    if (jo_ChrReinforce_v3["Header"]["Message"].ToString() == "ReinforceCount Not Exists")
                    {
                        if ((int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"] == -1)
                        {
                            // In this reply the count is under it_UserChrReinforceCount, not
                            // it_ReinforceCount as in the success reply.
                            saveData.getUserDevilkingData().it_UserDevilkingReinforceCount = (int)jo_ChrReinforce_v3["Data"]["it_UserChrReinforceCount"];
                        }
                        else
                        {
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrReinforce_v3["Data"]["it_ChrIdx"]).it_UserChrReinforceCount = (int)jo_ChrReinforce_v3["Data"]["it_UserChrReinforceCount"];
                        }
                        // SetChrData redraws with the corrected count before the popup is shown.
                        SetChrData();
                        GameObject go_PopupClone4 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone4.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uD69F\uC218\uAC00 \uB0A8\uC9C0 \uC54A\uC558\uC2B5\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    }
                    else if (jo_ChrReinforce_v3["Header"]["Message"].ToString() == "UserShop Not Exists")
                    {
                        // The Reinforce slot is set to 0 and both labels that show it are updated.
                        saveData.setUserShopCount(Params.ShopSort.Reinforce, 0);
                        tx_Reinforce.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + string.Empty;
                        tx_ShopReinforceCount.text = saveData.getUserShopCount(Params.ShopSort.Reinforce) + string.Empty;
                        GameObject go_PopupClone5 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone5.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uD655\uB960 \uC99D\uAC00 \uC544\uC774\uD15C\uC774 \uBD80\uC871\uD569\uB2C8\uB2E4\r\n\uC0C1\uC810\uC73C\uB85C \uC774\uB3D9\uD558\uC2DC\uACA0\uC5B4\uC694?"), Language.getWord(Language.Scene.Chr, "\uC0C1\uC810\uC73C\uB85C \uC774\uB3D9"));
                        // As in the reset-stats branch, confirming opens the shop.
                        go_PopupClone5.GetComponent<PopupControl>().setOnClickAction(delegate
                        {
                            OnClickShop();
                        });
                    }
                    else if (jo_ChrReinforce_v3["Header"]["Message"].ToString() == "Protect Not Exists")
                    {
                        // Protect count set to 0 to agree with the server.
                        saveData.getUserData().it_UserReinforceProtect = 0;
                        tx_ReinforceProtectCount.text = saveData.getUserData().it_UserReinforceProtect + string.Empty;
                        GameObject go_PopupClone6 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone6.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uC2E4\uD328 \uBCF4\uD638 \uC544\uC774\uD15C\uC774 \uBD80\uC871\uD569\uB2C8\uB2E4\r\n\uAC15\uD654 \uC2E4\uD328 \uBCF4\uD638 \uC544\uC774\uD15C\uC740 \uC138\uACC4\uC815\uBCF5 \uBCF4\uC0C1\uC73C\uB85C \uC5BB\uC73C\uC2E4 \uC218 \uC788\uC5B4\uC694!"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    }
                    else if (jo_ChrReinforce_v3["Header"]["Message"].ToString() == "Money Not Exists")
                    {
                        // Money is resynced first so the popup shows the server's amount,
                        // formatted by Util.getUnitNumber with a translated word added after it.
                        saveData.getUserData().lg_UserMoney = (long)jo_ChrReinforce_v3["Data"]["lg_UserMoney"];
                        GameObject go_PopupClone7 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone7.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uAC15\uD654 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uC7AC\uC0B0\uC774 \uBD80\uC871\uD558\uB124\uC694\r\n\uD604\uC7AC \uB0B4 \uC7AC\uC0B0 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Chr, "\uB9CC"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    }
                }
                break;
            case "ChrBuffReceive":
                JObject jo_ChrBuffReceive = JObject.Parse(unityWebRequest.downloadHandler.text);
                // Buff reply. Each of the three handled codes turns input back on; a reply with
                // any other code leaves eventSystem and bt_Close as they were.
                if (jo_ChrBuffReceive["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // Input and the close button are turned back on in the OK, LACK and
                    // NOT_EXISTS branches.
                    eventSystem.enabled = true;
                    bt_Close.interactable = true;
                    // The sound and popup come before the data writes. This order is safe because
                    // the popup text does not use the new values.
                    audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);

                    GameObject go_PopupClone8 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone8.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uD2B9\uC218 \uBC84\uD504"), Language.getWord(Language.Scene.Chr, "\uBC84\uD504\uB97C 1\uAC1C \uBC1B\uC544\uC11C\r\n\uC313\uC544\uB450\uC5C8\uC2B5\uB2C8\uB2E4!"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));

                    // Five fields of the character record are replaced: buff count, buff time
                    // string, level, experience and refresh time. The time fields are kept as
                    // strings.
                    saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrBuffReceive["Data"]["it_ChrIdx"]).it_UserChrBuffCount = (int)jo_ChrBuffReceive["Data"]["it_UserChrBuffCount"];
                    saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrBuffReceive["Data"]["it_ChrIdx"]).dt_UserChrBuffTime = (string)jo_ChrBuffReceive["Data"]["dt_UserChrBuffTime"];
                    saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrBuffReceive["Data"]["it_ChrIdx"]).it_UserChrLevel = (int)jo_ChrBuffReceive["Data"]["it_UserChrLevel"];
                    saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrBuffReceive["Data"]["it_ChrIdx"]).it_UserChrExe = (int)jo_ChrBuffReceive["Data"]["it_UserChrExe"];
                    saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_ChrBuffReceive["Data"]["it_ChrIdx"]).dt_UserChrRefreshTime = (string)jo_ChrBuffReceive["Data"]["dt_UserChrRefreshTime"];
                    // The time machine ticket count is optional and, when present, overwrites the
                    // TimeMachineTicket slot.
                    if (((JObject)jo_ChrBuffReceive["Data"]).TryGetValue("it_UserTimeMachineCount", out JToken jt_TimeMachineCount))
                    {
                        saveData.setUserShopCount(Params.ShopSort.TimeMachineTicket, (int)jt_TimeMachineCount);
                    }
                    // Redraw after every write, so the screen shows the new buff state.
                    SetChrData();
                }
                else if (jo_ChrBuffReceive["Header"]["Code"].ToString() == WWWHelper.LACK)
                {
                    eventSystem.enabled = true;
                    bt_Close.interactable = true;
                    GameObject go_PopupClone9 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone9.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uD2B9\uC218 \uBC84\uD504"), Language.getWord(Language.Scene.Chr, "\uC544\uC9C1 \uBC84\uD504\uB97C \uBC1B\uC744 \uC218 \uC788\uB294\r\n\uC2DC\uAC04\uC774 \uC544\uB2C8\uC5D0\uC694"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                }
                else if (jo_ChrBuffReceive["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    eventSystem.enabled = true;
                    bt_Close.interactable = true;
                    // it_TimeMachineUse sets the cause. 1 sets the TimeMachineTicket slot to 0,
                    // and 2 clears dt_UserADFreeFinishTime to an empty string. Any other value
                    // only turns input back on.
                    if ((int)jo_ChrBuffReceive["Data"]["it_TimeMachineUse"] == 1)
                    {
                        saveData.setUserShopCount(Params.ShopSort.TimeMachineTicket, 0);
                        GameObject go_PopupClone10 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone10.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uD2B9\uC218 \uBC84\uD504"), Language.getWord(Language.Scene.Chr, "\uD0C0\uC784\uBA38\uC2E0 \uD2F0\uCF13\uC774 \uBD80\uC871\uD574\uC694!"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    }
                    else if ((int)jo_ChrBuffReceive["Data"]["it_TimeMachineUse"] == 2)
                    {
                        saveData.getUserData().dt_UserADFreeFinishTime = string.Empty;
                        GameObject go_PopupClone11 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone11.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uD2B9\uC218 \uBC84\uD504"), Language.getWord(Language.Scene.Chr, "\uAD11\uACE0 \uD504\uB9AC\uD328\uC2A4 \uAE30\uAC04\uC774\r\n\uC885\uB8CC\uB418\uC5C8\uC2B5\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    }
                }
                break;
            case "SkinSelect":
                JObject jo_SkinSelect = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_SkinSelect["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // The new skin is stored in the devil king record or in the character record,
                    // by the same -1 rule.
                    if ((int)jo_SkinSelect["Data"]["it_ChrIdx"] == -1)
                    {
                        saveData.getUserDevilkingData().it_UserDevilkingSkinIdx = (int)jo_SkinSelect["Data"]["it_SkinIdx"];
                    }
                    else
                    {
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_SkinSelect["Data"]["it_ChrIdx"]).it_UserChrSkinIdx = (int)jo_SkinSelect["Data"]["it_SkinIdx"];
                    }

                    // The ChrTimer coroutine is started by name, and only when ct_ChrTimer is
                    // null.
                    if (ct_ChrTimer == null) StartCoroutine("ChrTimer");
                    tx_BuffTime.gameObject.SetActive(true);
                    // The Animator's "Active" trigger fires only while bl_BuffActive is set.
                    if(bl_BuffActive)
                        tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
                    // Puts the normal controls back: skin, main and both arrows shown, and the
                    // reset button hidden.
                    bt_Skin.gameObject.SetActive(true);
                    bt_Initialize.gameObject.SetActive(false);
                    bt_UserChrMain.gameObject.SetActive(true);
                    go_Left.SetActive(true);
                    go_Right.SetActive(true);
                    SetChrData();
                    // SkinFinish fires after SetChrData so the animation plays with the updated
                    // data.
                    am_Chr.SetTrigger("SkinFinish");
                }
                else if (jo_SkinSelect["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    GameObject go_PopupClone12 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone12.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uC2A4\uD0A8 \uC5C6\uC74C"), Language.getWord(Language.Scene.Chr, "\uD574\uB2F9 \uC2A4\uD0A8\uC774 \uD655\uC778\uB418\uC9C0 \uC54A\uC2B5\uB2C8\uB2E4\r\n\uAC8C\uC784\uC744 \uB2E4\uC2DC \uC2DC\uC791\uD569\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    // On confirm the "Loading" scene is loaded, which replaces the current scene.
                    go_PopupClone12.GetComponent<PopupControl>().setOnClickAction(delegate
                    {
                        SceneManager.LoadScene("Loading");
                    });
                }
                break;
            case "ChrMainSelect":
                JObject jo_ChrMainSelect = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_ChrMainSelect["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // The server returns the chosen index, and it is stored as the user's main
                    // character.
                    saveData.getUserData().it_UserChrMain = (int)jo_ChrMainSelect["Data"]["it_ChrIdx"];
                    // The main button can be pressed only when the character shown (it_ChrIdx) is
                    // not the main one. For example, main 2 while viewing 2 disables it; viewing 3
                    // enables it.
                    bt_UserChrMain.interactable = saveData.getUserData().it_UserChrMain != it_ChrIdx;
                }
                else if (jo_ChrMainSelect["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    GameObject go_PopupClone13 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone13.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uCE90\uB9AD\uD130 \uC5C6\uC74C"), Language.getWord(Language.Scene.Chr, "\uD574\uB2F9 \uCE90\uB9AD\uD130\uAC00 \uD655\uC778\uB418\uC9C0 \uC54A\uC2B5\uB2C8\uB2E4\r\n\uAC8C\uC784\uC744 \uB2E4\uC2DC \uC2DC\uC791\uD569\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    go_PopupClone13.GetComponent<PopupControl>().setOnClickAction(delegate
                    {
                        SceneManager.LoadScene("Loading");
                    });
                }
                break;
            case "SkinBuy":
                JObject jo_SkinBuy = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_SkinBuy["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                    // Both currencies are overwritten with the server's balances, and the skin is
                    // added using the purchased shop index.
                    saveData.getUserData().it_UserDevilGold = (int)jo_SkinBuy["Data"]["it_UserDevilGold"];
                    saveData.getUserData().it_UserSkinPiece = (int)jo_SkinBuy["Data"]["it_UserSkinPiece"];
                    saveData.addSkin((int)jo_SkinBuy["Data"]["it_ShopIdx"]);
                    // Children 3 and 4 of go_DevilGold are the piece and gold labels. Reordering
                    // those children would put the wrong number in each.
                    go_DevilGold.transform.GetChild(3).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserSkinPiece);
                    go_DevilGold.transform.GetChild(4).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                    // SkinState refreshes the skin view after the purchase.
                    SkinState();
                    // A few purchased shop indexes each open a Dialog with a fixed sort and index.
                    // 1402 and 1403 both use Butler, with 3 and 4. Other indexes open no dialog.
                    if ((int)jo_SkinBuy["Data"]["it_ShopIdx"] == 1105)
                    {
                        GameObject go_DialogClone = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        go_DialogClone.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Dracula, true, 5);
                    }
                    if ((int)jo_SkinBuy["Data"]["it_ShopIdx"] == 1302)
                    {
                        GameObject go_DialogClone2 = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        go_DialogClone2.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Zombie, true, 3);
                    }
                    if ((int)jo_SkinBuy["Data"]["it_ShopIdx"] == 1010)
                    {
                        GameObject go_DialogClone3 = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        go_DialogClone3.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Devilking, true, 0);
                    }
                    if ((int)jo_SkinBuy["Data"]["it_ShopIdx"] == 1202)
                    {
                        GameObject go_DialogClone4 = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        go_DialogClone4.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.HumanFriend, true, 3);
                    }
                    if ((int)jo_SkinBuy["Data"]["it_ShopIdx"] == 1402)
                    {
                        GameObject go_DialogClone5 = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        go_DialogClone5.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Butler, true, 3);
                    }
                    if ((int)jo_SkinBuy["Data"]["it_ShopIdx"] == 1403)
                    {
                        GameObject go_DialogClone6 = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        go_DialogClone6.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Butler, true, 4);
                    }
                }
                else if (jo_SkinBuy["Header"]["Code"].ToString() == WWWHelper.LACK)
                {
                    // The LACK reply has either it_UserDevilGold or it_UserSkinPiece. The key that
                    // is present decides whether gold or pieces ran short.
                    if (((JObject)jo_SkinBuy["Data"]).TryGetValue("it_UserDevilGold", out JToken jt_UserDevilGold))
                    {
                        saveData.getUserData().it_UserDevilGold = (int)jo_SkinBuy["Data"]["it_UserDevilGold"];
                        GameObject go_PopupClone14 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone14.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uB9C8\uACC4\uC11D \uBD80\uC871"), Language.getWord(Language.Scene.Chr, "\uC2A4\uD0A8\uC744 \uAD6C\uB9E4\uD560 \uB9C8\uACC4\uC11D\uC774 \uBD80\uC871\uD569\uB2C8\uB2E4\r\n\uB9C8\uACC4\uC11D\uC744 \uAD6C\uC785\uD558\uB7EC \uC774\uB3D9\uD558\uC2DC\uACA0\uC5B4\uC694?"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                        go_PopupClone14.GetComponent<PopupControl>().setOnClickAction(delegate
                        {
                            // On confirm the oj_Shop prefab is instantiated and OnClickChange is
                            // called on it. A callback then refreshes both currency labels
                            // whenever the shop changes an item.
                            GameObject gameObject = Instantiate(oj_Shop) as GameObject;
                            gameObject.GetComponent<ShopControl>().OnClickChange();
                            gameObject.GetComponent<ShopControl>().setOnShopItemChange(delegate
                            {
                                go_DevilGold.transform.GetChild(3).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserSkinPiece);
                                go_DevilGold.transform.GetChild(4).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                            });
                        });
                    }
                    else
                    {
                        // Piece shortage: only the piece balance is resynced, and the popup has no
                        // click action.
                        saveData.getUserData().it_UserSkinPiece = (int)jo_SkinBuy["Data"]["it_UserSkinPiece"];
                        GameObject go_PopupClone15 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_PopupClone15.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                            Language.getWord(Language.Scene.Chr, "\uC2A4\uD0A8 \uC870\uAC01"), Language.getWord(Language.Scene.Chr, "\uC2A4\uD0A8\uC744 \uAD6C\uB9E4\uD560 \uC2A4\uD0A8 \uC870\uAC01\uC774 \uBD80\uC871\uD569\uB2C8\uB2E4"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    }
                }
                else if (jo_SkinBuy["Header"]["Code"].ToString() == WWWHelper.FAIL)
                {
                    // FAIL has its own popup and changes no data.
                    GameObject go_PopupClone16 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone16.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uAD6C\uB9E4 \uBD88\uAC00"), Language.getWord(Language.Scene.Chr, "\uC2A4\uD0A8 \uAD6C\uB9E4 \uAC00\uB2A5 \uAE30\uAC04\uC774 \uC544\uB2C8\uC5D0\uC694!"), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                }
                break;
            case "ChrActive_v2":
                JObject jo_Receive = JObject.Parse(unityWebRequest.downloadHandler.text);
                // The user character data is merged before the code is checked, so it is applied
                // for any code. It is added only when Data and jo_UserChrData both exist, and is
                // passed on as a JSON string.
                if (jo_Receive.TryGetValue("Data", out JToken jt_Receive) && ((JObject)jt_Receive).TryGetValue("jo_UserChrData", out JToken jt_UserChrData))
                {
                    saveData.addUserChrData(jt_UserChrData.ToString());
                }

                // Tutorial step: the first activation button goes back under tf_Origin only when
                // rank is 2, the block is active, EXE is 600 and tutorial watch is 6. Like the
                // reinforce gate, this runs for any code.
                if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && go_Block.activeSelf && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 && saveData.getUserData().it_UserTutorialWatch == 6)
                {
                    bt_FirstActive.transform.SetParent(tf_Origin);
                    go_Block.SetActive(false);
                }

                if (jo_Receive["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // it_UserTutorialWatch is optional and updated only when sent.
                    if (((JObject)jo_Receive["Data"]).TryGetValue("it_UserTutorialWatch", out JToken jt_UserTutorialWatch))
                    {
                        saveData.getUserData().it_UserTutorialWatch = (int)jt_UserTutorialWatch;
                    }


                    // it_ChrActiveIdx 0, 1 or 2 sets flag Active1, Active2 or Active3 to 1. Any
                    // other value sets no flag.
                    if ((int)jo_Receive["Data"]["it_ChrActiveIdx"] == 0)
                    {
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive1 = 1;
                    }
                    else if ((int)jo_Receive["Data"]["it_ChrActiveIdx"] == 1)
                    {
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive2 = 1;
                    }
                    else if ((int)jo_Receive["Data"]["it_ChrActiveIdx"] == 2)
                    {
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive3 = 1;
                    }
                    // The overall active state is copied from the server apart from the three
                    // flags.
                    saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive = (int)jo_Receive["Data"]["it_UserChrActive"];

                    // Redraw comes before the dialog count is worked out. Both read the record
                    // just updated.
                    SetChrData();

                    // dialogCount ends as the number of set flags minus one. For example, Active1
                    // and Active3 set give -1+1+1 = 1, and no flags set leaves -1.
                    int dialogCount = -1;
                    if (saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive1 == 1)
                    {
                        dialogCount += 1;
                    }
                    if (saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive2 == 1)
                    {
                        dialogCount += 1;
                    }
                    if (saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive3 == 1)
                    {
                        dialogCount += 1;
                    }

                    // When it_UserChrActive is 1, the dialog is followed by the completion popup,
                    // the particle effect and, for index 0, a tutorial step. Otherwise the dialog
                    // is followed by a different popup and a sound.
                    if (saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]).it_UserChrActive == 1)
                    {
                        // AsmodeusQuiz is the default, kept for any index outside 0 to 6.
                        DialogControl.DialogSort ds = DialogControl.DialogSort.AsmodeusQuiz;
                        if ((int)jo_Receive["Data"]["it_ChrIdx"] == 0)
                        {
                            ds = DialogControl.DialogSort.Dracula;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 1)
                        {
                            ds = DialogControl.DialogSort.HumanFriend;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 2)
                        {
                            ds = DialogControl.DialogSort.Zombie;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 3)
                        {
                            ds = DialogControl.DialogSort.Butler;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 4)
                        {
                            ds = DialogControl.DialogSort.Domperignon;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 5)
                        {
                            ds = DialogControl.DialogSort.Dragon;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 6)
                        {
                            ds = DialogControl.DialogSort.Asmodeus;
                        }
                        GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        // The lambda is passed as DialogControl.NextWork and keeps jo_Receive, so
                        // it can read it_ChrIdx again when it runs.
                        go_Dialog.GetComponent<DialogControl>().SetData(ds, true, dialogCount, new DialogControl.NextWork(() =>
                        {
                            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                                Language.getWord(Language.Scene.Chr, "영입 완료"), Params.getChrName((Params.ChrSort)(int)jo_Receive["Data"]["it_ChrIdx"]) + Language.getWord(Language.Scene.Chr, "\r\n마왕군으로 영입하였습니다!"), Language.getWord(Language.Scene.Chr, "확인"));
                            // The particle object is created on first use, and the same system is
                            // replayed later.
                            if (ps_ReinforceFlower == null)
                            {
                                GameObject go_Particle = Instantiate(Resources.Load("Prefabs/UIs/ReinforceFlower")) as GameObject;
                                ps_ReinforceFlower = go_Particle.GetComponent<ParticleSystem>();
                            }
                            ps_ReinforceFlower.Play(true);
                            audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                            // For index 0 the second activation button goes back to tf_Origin and
                            // the close button is moved under go_Block. The block is shown if
                            // hidden, and PlayerPrefs key DraculaActive is set to 1.
                            if ((int)jo_Receive["Data"]["it_ChrIdx"] == 0)
                            {
                                bt_SecondActive.transform.SetParent(tf_Origin);
                                bt_Close.transform.SetParent(go_Block.transform);
                                if (!go_Block.activeSelf)
                                {
                                    go_Block.SetActive(true);
                                }
                                PlayerPrefs.SetInt("DraculaActive", 1);
                            }
                        }));
                    }
                    else
                    {
                        DialogControl.DialogSort ds = DialogControl.DialogSort.AsmodeusQuiz;
                        if ((int)jo_Receive["Data"]["it_ChrIdx"] == 0)
                        {
                            ds = DialogControl.DialogSort.Dracula;
                        }
                        if ((int)jo_Receive["Data"]["it_ChrIdx"] == 1)
                        {
                            ds = DialogControl.DialogSort.HumanFriend;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 2)
                        {
                            ds = DialogControl.DialogSort.Zombie;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 3)
                        {
                            ds = DialogControl.DialogSort.Butler;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 4)
                        {
                            ds = DialogControl.DialogSort.Domperignon;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 5)
                        {
                            ds = DialogControl.DialogSort.Dragon;
                        }
                        else if ((int)jo_Receive["Data"]["it_ChrIdx"] == 6)
                        {
                            ds = DialogControl.DialogSort.Asmodeus;
                        }
                        GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                        // Same Dialog prefab and count, but the callback only plays a sound and
                        // opens a popup.
                        go_Dialog.GetComponent<DialogControl>().SetData(ds, true, dialogCount, new DialogControl.NextWork(() =>
                        {
                            audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                            GameObject go_PopupClone17 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                            go_PopupClone17.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                                Language.getWord(Language.Scene.Chr, "달성 완료"), Language.getWord(Language.Scene.Chr, "영입 미션 달성!"), Language.getWord(Language.Scene.Chr, "확인"));
                        }));
                    }
                }
                else if (jo_Receive["Header"]["Code"].ToString() == WWWHelper.LACK)
                {
                    // LACK, NOT_EXISTS and ALREADY each show a popup and change no data beyond the
                    // merge and tutorial step above.
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "부족"), Language.getWord(Language.Scene.Chr, "영입 미션을 달성하기엔\r\n부족합니다."), Language.getWord(Language.Scene.Chr, "확인"));
                }
                else if (jo_Receive["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "없는 목록"), Language.getWord(Language.Scene.Chr, "존재하지 않는 영입 미션입니다."), Language.getWord(Language.Scene.Chr, "확인"));
                }
                else if (jo_Receive["Header"]["Code"].ToString() == WWWHelper.ALREADY)
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "이미 달성"), Language.getWord(Language.Scene.Chr, "이미 달성한 영입 미션입니다."), Language.getWord(Language.Scene.Chr, "확인"));
                }
                break;
            case "TutorialWatch":
                JObject jo_TutorialWatch = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_TutorialWatch["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // The tutorial progress value is replaced with the server's number.
                    saveData.getUserData().it_UserTutorialWatch = (int)jo_TutorialWatch["Data"]["it_UserTutorialWatch"];
                }
                break;
            case "WeaponSelect":
                JObject jo_WeaponSelect = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_WeaponSelect["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // The weapon index goes to the devil king record or the character record, by
                    // the same -1 rule.
                    if ((int)jo_WeaponSelect["Data"]["it_ChrIdx"] == -1)
                    {
                        saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx = (int)jo_WeaponSelect["Data"]["it_WeaponIdx"];
                    }
                    else
                    {
                        saveData.getUserChrDataByChrIdx((Params.ChrSort)(int)jo_WeaponSelect["Data"]["it_ChrIdx"]).it_UserChrWeaponIdx = (int)jo_WeaponSelect["Data"]["it_WeaponIdx"];
                    }
                    // The weapon stores the owner's index: -1 for the devil king, otherwise a
                    // ChrSort value. The decompose branch reads this field to unequip the owner.
                    saveData.getWeaponData((int)jo_WeaponSelect["Data"]["it_WeaponIdx"]).it_WeaponSelect = (int)jo_WeaponSelect["Data"]["it_ChrIdx"];
                    // -1 means there is nothing to remove; any other index is deleted from the
                    // local weapon data.
                    if ((int)jo_WeaponSelect["Data"]["it_RemoveWeaponIdx"] != -1)
                    {
                        saveData.removeWeaponData((int)jo_WeaponSelect["Data"]["it_RemoveWeaponIdx"]);
                    }
                    SetChrData();
                    // Finish animation, tf_Weapon moved back under tf_ChrStat, and the
                    // notification marker hidden.
                    go_WeaponSelect.GetComponent<Animator>().SetTrigger("Finish");
                    tf_Weapon.SetParent(tf_ChrStat);
                    go_NotifWeapon.SetActive(false);
                    // If weapon notifications are still pending, NotifWeapon is posted, and its OK
                    // reply clears the list.
                    if (saveData.getNotifData().st_NotifWeaponList.Length > 0)
                    {
                        wwwHelper.post("NotifWeapon");
                    }
                }
                else if (jo_WeaponSelect["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "미확인"), Language.getWord(Language.Scene.Chr, "해당 무기가 확인되지 않습니다."), Language.getWord(Language.Scene.Chr, "확인"));
                }
                break;
            case "WeaponReinforce":
                JObject jo_WeaponReinforce = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_WeaponReinforce["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // Back key disabled, then WeaponReinforceFinish receives the whole reply.
                    BackKeyControl.setEnable(false);
                    StartCoroutine(WeaponReinforceFinish(jo_WeaponReinforce));
                }
                else if (jo_WeaponReinforce["Header"]["Code"].ToString() == WWWHelper.LACK)
                {
                    GameObject go_PopupClone18 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone18.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uBD80\uC871"), Language.getWord(Language.Scene.Chr, "\uC7AC\uB8CC \uB610\uB294 \uC7AC\uC0B0\uC774 \uBD80\uC871\uD569\uB2C8\uB2E4."), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    // setWeaponDialog redraws the weapon dialog after the failure popup.
                    setWeaponDialog();
                }
                else if (jo_WeaponReinforce["Header"]["Code"].ToString() == WWWHelper.ALREADY)
                {
                    GameObject go_PopupClone19 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone19.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uCD5C\uB300\uCE58"), Language.getWord(Language.Scene.Chr, "\uC774\uBBF8 \uAC15\uD654\uAC00 \uCD5C\uB300\uCE58\uC785\uB2C8\uB2E4."), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    setWeaponDialog();
                }
                else if (jo_WeaponReinforce["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    GameObject go_PopupClone20 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone20.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "미확인"), Language.getWord(Language.Scene.Chr, "해당 무기가 확인되지 않습니다."), Language.getWord(Language.Scene.Chr, "확인"));
                    setWeaponDialog();
                }
                break;
            case "WeaponCompose_v2":
                JObject jo_WeaponCompose = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_WeaponCompose["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    BackKeyControl.setEnable(false);
                    // Same handoff as weapon reinforce, to WeaponComposeFinish.
                    StartCoroutine(WeaponComposeFinish(jo_WeaponCompose));
                }
                else if (jo_WeaponCompose["Header"]["Code"].ToString() == WWWHelper.LACK)
                {
                    GameObject go_PopupClone22 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_PopupClone22.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "\uBD80\uC871"), Language.getWord(Language.Scene.Chr, "\uC7AC\uB8CC \uB610\uB294 \uC7AC\uC0B0\uC774 \uBD80\uC871\uD569\uB2C8\uB2E4."), Language.getWord(Language.Scene.Chr, "\uD655\uC778"));
                    setWeaponDialog();
                }
                break;
            case "WeaponDecompose":
                JObject jo_WeaponDecompose = JObject.Parse(unityWebRequest.downloadHandler.text);
                if (jo_WeaponDecompose["Header"]["Code"].ToString() == WWWHelper.OK)
                {
                    // it_WeaponSelect -2 means no owner, so nothing is unequipped. -1 clears the
                    // devil king's weapon, and any other value clears that character's weapon. The
                    // owner must be cleared before the weapon data is removed, because the lookup
                    // reads that data.
                    if (saveData.getWeaponData((int)jo_WeaponDecompose["Data"]["it_WeaponIdx"]).it_WeaponSelect != -2)
                    {
                        if (saveData.getWeaponData((int)jo_WeaponDecompose["Data"]["it_WeaponIdx"]).it_WeaponSelect == -1)
                        {
                            saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx = -1;
                        }
                        else
                        {
                            saveData.getUserChrDataByChrIdx((Params.ChrSort)saveData.getWeaponData((int)jo_WeaponDecompose["Data"]["it_WeaponIdx"]).it_WeaponSelect).it_UserChrWeaponIdx = -1;
                        }
                    }
                    saveData.removeWeaponData((int)jo_WeaponDecompose["Data"]["it_WeaponIdx"]);

                    // The whole material list is replaced from the ja_UserMaterialList array,
                    // passed on as a JSON string.
                    saveData.setUserMaterialList(jo_WeaponDecompose["Data"]["ja_UserMaterialList"].ToString());
                    // The weapon dialog and list are redrawn after removal, then the character
                    // view, so none of them shows the deleted weapon.
                    setWeaponDialog();
                    setWeaponList();
                    SetChrData();
                }
                else if (jo_WeaponDecompose["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
                {
                    // NOT_EXISTS shows a popup and redraws the dialog without changing data.
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Chr, "미확인"), Language.getWord(Language.Scene.Chr, "해당 무기가 확인되지 않습니다."), Language.getWord(Language.Scene.Chr, "확인"));
                    setWeaponDialog();
                }
                break;
        }
    }
}
