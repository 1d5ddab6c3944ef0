/*
 * Plays the result animation and sounds for three server-confirmed operations (character
 * reinforcement, weapon reinforcement and weapon composition), then writes the server's reply into
 * save data and redraws the UI. Each coroutine takes the parsed reply, whose "Data" object carries
 * the outcome and new values. All three share one result Animator and one flower ParticleSystem,
 * built by whichever coroutine runs first. Each ends with BackKeyControl.setEnable(true) after its
 * UI refresh calls.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ChrManager : MonoBehaviour
{
    private IEnumerator ReinforceFinish(JObject jo_Receive)
    {
        // The result prefab is parented under tf_UI, while the flower effect is instantiated
        // without a parent.
        if (am_Reinforce == null)
        {
            GameObject reinforceResult = Instantiate(Resources.Load("Prefabs/UIs/ReinforceResult"), tf_UI) as GameObject;
            am_Reinforce = reinforceResult.GetComponent<Animator>();

            GameObject reinforceFlower = Instantiate(Resources.Load("Prefabs/UIs/ReinforceFlower")) as GameObject;
            ps_ReinforceFlower = reinforceFlower.GetComponent<ParticleSystem>();
        }

        // Base volume drops to 0 for this sequence and is set back to 1 at the end; the weapon
        // coroutines leave it alone.
        audioControl.setBaseVolume(0f);
        audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceStart);

        // Only a value of exactly 1 counts as success; any other number plays the Fail trigger.
        if ((int)jo_Receive["Data"]["it_ReinforceSuccess"] == 1)
        {
            am_Reinforce.SetTrigger("Success");
        }
        else
        {
            am_Reinforce.SetTrigger("Fail");
        }

        // The 1.1 s pause lets the animation lead before the result sound; the waits here total
        // 1.1 + 1.4 + 0.3 = 2.8 s before volume and UI are restored.
        yield return new WaitForSeconds(1.1f);

        if ((int)jo_Receive["Data"]["it_ReinforceSuccess"] == 1)
        {
            audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceSuccess);
            ps_ReinforceFlower.Play(true);
        }
        else
        {
            audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceFail);
        }

        yield return new WaitForSeconds(1.4f);

        // The tutorial dialog opens only on a success while the devil king rank is 1 and the
        // tutorial watch value is 1; setting that value to 2 stops it from opening again.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserData().it_UserTutorialWatch == 1 && (int)jo_Receive["Data"]["it_ReinforceSuccess"] == 1)
        {
            saveData.getUserData().it_UserTutorialWatch = 2;

            GameObject dialogControl = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;

            dialogControl.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, 17, null);
        }

        yield return new WaitForSeconds(0.3f);

        audioControl.setBaseVolume(1f);
        // The panels refresh after all the waits, so the new values appear once the effect is
        // over.
        SetReinforceData();
        SetChrData();
        BackKeyControl.setEnable(true);
    }

    private IEnumerator WeaponReinforceFinish(JObject jo_Receive)
    {
        if (am_Reinforce == null)
        {
            GameObject reinforceResult = Instantiate(Resources.Load("Prefabs/UIs/ReinforceResult"), tf_UI) as GameObject;
            am_Reinforce = reinforceResult.GetComponent<Animator>();

            GameObject reinforceFlower = Instantiate(Resources.Load("Prefabs/UIs/ReinforceFlower")) as GameObject;
            ps_ReinforceFlower = reinforceFlower.GetComponent<ParticleSystem>();
        }

        audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceStart);

        // Money and materials are saved before the branch, so they update on both success and
        // failure.
        saveData.getUserData().lg_UserMoney = (long)jo_Receive["Data"]["lg_UserMoney"];

        tx_Money.text = Language.getWord(Language.Scene.Chr, "현재 보유 재산 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Chr, "만");

        saveData.setUserMaterialList(jo_Receive["Data"]["ja_UserMaterialList"].ToString());

        JToken jt_WeaponData;
        // Success is signalled by the presence of jo_WeaponData rather than by a flag, and only
        // then are the weapon data and notification list stored.
        if (((JObject)jo_Receive["Data"]).TryGetValue("jo_WeaponData", out jt_WeaponData))
        {
            saveData.setWeaponData((int)jo_Receive["Data"]["it_WeaponIdx"], jt_WeaponData.ToString());
            saveData.getNotifData().st_NotifWeaponList = jo_Receive["Data"]["st_NotifWeaponList"].ToString();

            am_Reinforce.SetTrigger("Success");

            yield return new WaitForSeconds(1.1f);

            audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceSuccess);
            ps_ReinforceFlower.Play(true);
        }
        else
        {
            am_Reinforce.SetTrigger("Fail");

            yield return new WaitForSeconds(1.1f);

            audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceFail);
        }

        setWeaponDialog();
        setWeaponList();
        SetChrData();
        BackKeyControl.setEnable(true);
    }

    private IEnumerator WeaponComposeFinish(JObject jo_Receive)
    {
        if (am_Reinforce == null)
        {
            GameObject reinforceResult = Instantiate(Resources.Load("Prefabs/UIs/ReinforceResult"), tf_UI) as GameObject;
            am_Reinforce = reinforceResult.GetComponent<Animator>();

            GameObject reinforceFlower = Instantiate(Resources.Load("Prefabs/UIs/ReinforceFlower")) as GameObject;
            ps_ReinforceFlower = reinforceFlower.GetComponent<ParticleSystem>();
        }

        audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceStart);

        // The selected compose weapons are cleared as soon as the reply arrives.
        al_ComposeWeaponList.Clear();

        saveData.getUserData().lg_UserMoney = (long)jo_Receive["Data"]["lg_UserMoney"];

        tx_Money.text = Language.getWord(Language.Scene.Chr, "현재 보유 재산 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Chr, "만");

        // In ja_ChrRemoveWeaponList, -1 clears the devil king's weapon and any other value is cast
        // to ChrSort to clear that character's weapon; for example, [-1, 3] unequips the devil
        // king and character 3.
        for (int i = 0; i < ((JArray)jo_Receive["Data"]["ja_ChrRemoveWeaponList"]).Count; i++)
        {
            if ((int)jo_Receive["Data"]["ja_ChrRemoveWeaponList"][i] == -1)
            {
                saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx = -1;
            }
            else
            {
                saveData.getUserChrDataByChrIdx((Params.ChrSort)((int)jo_Receive["Data"]["ja_ChrRemoveWeaponList"][i])).it_UserChrWeaponIdx = -1;
            }
        }

        // Composition has no fail path, so Success always plays here.
        am_Reinforce.SetTrigger("Success");

        yield return new WaitForSeconds(1.1f);

        audioControl.SubPlayEffectSound(Params.AudioClip.ReinforceSuccess);
        ps_ReinforceFlower.Play(true);

        // Unlike money and unequips, the weapon list and notifications are saved only after the
        // 1.1 s wait.
        saveData.setWeaponList(jo_Receive["Data"]["ja_WeaponList"].ToString());
        saveData.getNotifData().st_NotifWeaponList = jo_Receive["Data"]["st_NotifWeaponList"].ToString();

        setWeaponDialog();
        setWeaponList();
        SetChrData();
        BackKeyControl.setEnable(true);
    }
}
