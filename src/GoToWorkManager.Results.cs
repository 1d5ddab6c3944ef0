/*
 * Runs the timed steps of the result screen. Coroutines wait fixed delays, then play sounds, load
 * the Main2 scene, or reveal salary bonuses one at a time. AddBuff reads the shared jo_ResultData
 * JSON and keeps a running bonus percent in fl_BuffSum. After each bonus it rewrites the
 * total-salary, company-growth and bonus-total labels, which it finds by child index under
 * tf_ResultNew and tints with getBuffColor. Once every bonus is shown it fires the
 * UIResultNewFinish animator trigger and starts EXEGageUp, so that step always follows the full
 * reveal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class GoToWorkManager : MonoBehaviour {
    /// <summary>
    /// Waits 5.65 seconds and only then registers the back-key handler. The back key can therefore
    /// leave for Main2 only after that delay, and the scene loads when the registered callback
    /// runs, not here.
    /// </summary>
    IEnumerator FinishPVEResult()
    {
        yield return new WaitForSeconds(5.65f);

        BackKeyControl.AddClose(() =>
        {
            SceneManager.LoadScene("Main2");
        });
    }

    /// <summary>
    /// Turns a bonus percent into a six-digit hex color for the rich-text color tags built in
    /// AddBuff, with red fixed at FF. Green and blue fall linearly to 163 and 28 as the percent
    /// goes from 0 to 50, reach 0 at 100, and stay clamped at 0 above that, so the tint moves from
    /// white to pure red. Example: 25 gives green 255-46=209 (D1) and blue 255-113.5, truncated to
    /// 141 (8D), so the result is "FFD18D"; 100 gives "FF0000".
    /// </summary>
    string getBuffColor(float fl_BuffSum)
    {
        // 255 formatted as hex is always "FF", the red channel.
        string st_ColorCode = string.Format("{0:X}", 255); ;

        // The nested conditional means: below 50 use the first line, otherwise use the second line
        // clamped at 0. Both lines give 163 at exactly 50, so the shade has no jump.
        string st_Green = string.Format("{0:X}", (int)(fl_BuffSum < 50 ? 255 - 1.84f * fl_BuffSum : 163 - 3.26f * (fl_BuffSum - 50) < 0 ? 0 : 163 - 3.26f * (fl_BuffSum - 50)));
        // Blue follows the same shape: both pieces give 28 at 50, and the value reaches 0 at 100.
        string st_Blue = string.Format("{0:X}", (int)(fl_BuffSum < 50 ? 255 - 4.54f * fl_BuffSum : 28 - 0.56f * (fl_BuffSum - 50) < 0 ? 0 : 28 - 0.56f * (fl_BuffSum - 50)));
        // Values under 16 format as one hex digit, so a leading zero keeps each channel two
        // characters wide; for example, 11 gives "B", which becomes "0B". Without the zero the
        // color tag would have too few digits.
        st_ColorCode += (st_Green.Length > 1 ? st_Green : "0" + st_Green) + (st_Blue.Length > 1 ? st_Blue : "0" + st_Blue).ToString();
        return st_ColorCode;
    }

    /// <summary>
    /// This failure exit loads Main2 after 3 seconds, directly and without waiting for the back
    /// key.
    /// </summary>
    IEnumerator FailFinish()
    {
        yield return new WaitForSeconds(3f);

        SceneManager.LoadScene("Main2");
    }

    /// <summary>
    /// For each bonus source this spawns an oj_BuffItem label, waits one second, and adds the
    /// source's percent to fl_BuffSum. It then rewrites child 5 (total salary), child 10 (company
    /// growth) and child 6 (bonus total) from the new sum and pauses 0.1 seconds before the next
    /// source.
    /// </summary>
    IEnumerator AddBuff()
    {
        yield return new WaitForSeconds(3.3f);

        // The sum starts at 0, so the first labels are drawn white and at 0%. Every label below is
        // rebuilt from this total rather than patched, which keeps the labels in step with each
        // other.
        float fl_BuffSum = 0;

        tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

        // Growth shows only when the company record's it_ComSort is not -1; otherwise child 10
        // shows a fixed message instead of a figure. The shown value is fl_ComGrow times (100 +
        // sum), so 0.5 with a sum of 20 shows 60.00%.
        if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
            tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
        else
            tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

        // Instantiate with a parent makes the new label the last child. That keeps indices 5, 6
        // and 10 pointing at the same summary labels however many items are added.
        GameObject go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;

        // 콤보
        int it_ComboRank = 0;
        int it_ComboGageSum = 0;

        // Rank r needs a cumulative gauge of 5×(1+…+r), which is 5, 15, 30, 50 and 75 for ranks 1
        // to 5, and the rank stops at 5. Example: a gauge of 20 passes 5 and 15 but not 30, so the
        // loop ends at rank 2 (B).
        while ((it_ComboGageSum + (it_ComboRank + 1) * 5) <= fl_ComboGage && it_ComboRank < 5)
        {
            it_ComboRank++;
            it_ComboGageSum += it_ComboRank * 5;
        }

        string st_ComboRank = "D";

        // Ranks 0 to 5 map to D, C, B, A, S and SS. The loop cap keeps the rank inside this range,
        // so every case is covered.
        switch (it_ComboRank)
        {
            case 0:
                st_ComboRank = "D";
                break;
            case 1:
                st_ComboRank = "C";
                break;
            case 2:
                st_ComboRank = "B";
                break;
            case 3:
                st_ComboRank = "A";
                break;
            case 4:
                st_ComboRank = "S";
                break;
            case 5:
                st_ComboRank = "SS";
                break;
        }

        // The label shows the rank from the gauge and the it_Combo count. The percent added,
        // however, comes from fl_ComboBoost in the result data, not from the rank.
        go_BuffItem.GetComponent<Text>().text = st_ComboRank + Language.getWord(Language.Scene.GoToWork, "등급 ") + it_Combo + Language.getWord(Language.Scene.GoToWork, " 콤보 +") + Util.getFloatNumber((float)jo_ResultData["fl_ComboBoost"],1) + "%";

        // The one-second wait leaves the new label on screen before the totals change.
        yield return new WaitForSeconds(1f);

        fl_BuffSum += (float)jo_ResultData["fl_ComboBoost"];

        // Total salary is lg_ComMoney scaled by (1 + sum/100) and truncated to a long; for
        // example, 1000 with a sum of 50 gives 1500.
        tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";

        if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
            tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
        else
            tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

        tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

        yield return new WaitForSeconds(0.1f);

        // The three company bonuses and the optional booster apply only when the result names a
        // company (it_ComIdx is not -1). Otherwise the reveal skips straight to the conquest and
        // event bonuses.
        if ((int)jo_ResultData["it_ComIdx"] != -1)
        {
            go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;
            // The career-level sum is both the value shown and the percent added, one percent per
            // level.
            go_BuffItem.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕군 경력 합 ") + jo_ResultData["it_ComChrLevelSum"] + " +" + (int)jo_ResultData["it_ComChrLevelSum"] + "%";

            yield return new WaitForSeconds(1f);

            fl_BuffSum += (int)jo_ResultData["it_ComChrLevelSum"];

            tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";

            if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
            else
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

            tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

            yield return new WaitForSeconds(0.1f);

            go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;
            go_BuffItem.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕군 특수 버프 합 ") + (int)jo_ResultData["it_ComChrBuff"] + "%";

            yield return new WaitForSeconds(1f);

            fl_BuffSum += (int)jo_ResultData["it_ComChrBuff"];

            tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
            if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
            else
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

            tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

            yield return new WaitForSeconds(0.1f);

            go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;
            // The fame value appears only as text; the percent added comes from
            // it_CooperationBoost.
            go_BuffItem.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "협력 마왕 명성 ") + jo_ResultData["it_CooperationFame"] + " +" + (int)jo_ResultData["it_CooperationBoost"] + "%";

            yield return new WaitForSeconds(1f);

            fl_BuffSum += (int)jo_ResultData["it_CooperationBoost"];

            tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
            if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
            else
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

            tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

            yield return new WaitForSeconds(0.1f);

            // The booster is a flat +100%, added only when it_ComBoost is exactly 1. Its label is
            // moved to a fixed anchored position instead of the spot the prefab gives it.
            if ((int)jo_ResultData["it_ComBoost"] == 1)
            {
                go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;
                go_BuffItem.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 부스터") + "+100%";
                go_BuffItem.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, -255);

                yield return new WaitForSeconds(1f);

                fl_BuffSum += 100;

                tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";
                if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                    tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
                else
                    tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

                tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

                yield return new WaitForSeconds(0.1f);
            }
        }

        // The conquest and event bonuses apply with or without a company. When their value is 0
        // they are skipped entirely, with no label and no pause.
        if ((int)jo_ResultData["it_RuleTheWorldBuff"] != 0)
        {
            go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;
            go_BuffItem.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "정복자 버프 +") + (int)jo_ResultData["it_RuleTheWorldBuff"] + "%";

            yield return new WaitForSeconds(1f);

            fl_BuffSum += (int)jo_ResultData["it_RuleTheWorldBuff"];

            tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, "만") + "</color>";

            if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
            else
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

            tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";


            yield return new WaitForSeconds(0.1f);
        }

        if ((int)jo_ResultData["it_EventBuff"] != 0)
        {
            go_BuffItem = Instantiate(oj_BuffItem, tf_ResultNew) as GameObject;
            go_BuffItem.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "이벤트 버프 +") + (int)jo_ResultData["it_EventBuff"] + "%";

            yield return new WaitForSeconds(1f);

            fl_BuffSum += (int)jo_ResultData["it_EventBuff"];

            tf_ResultNew.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "총 월급 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getUnitNumber((long)((long)jo_ResultData["lg_ComMoney"] * (1 + fl_BuffSum * 0.01f))) + Language.getWord(Language.Scene.GoToWork, " 만") + "</color>";
            if (saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComSort != -1)
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 성장 <color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(((float)jo_ResultData["fl_ComGrow"] * (100 + fl_BuffSum)), 2) + "%</color>";
            else
                tf_ResultNew.GetChild(10).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕이 세운 회사만 성장 가능");

            tf_ResultNew.GetChild(6).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "월급 및 회사 성장 버프\r\n<size=80><color=#") + getBuffColor(fl_BuffSum) + ">" + Util.getFloatNumber(fl_BuffSum, 1) + "%</color></size>";

            yield return new WaitForSeconds(0.1f);
        }

        // This runs only after every bonus has been shown. EXEGageUp is started by its name as a
        // string, which the compiler does not check, so renaming that coroutine requires changing
        // this string too.
        am_UI.SetTrigger("UIResultNewFinish");

        StartCoroutine("EXEGageUp");
    }

    /// <summary>
    /// Plays the win effects: the purchase sound at 3.2 seconds, then 0.6 seconds later the
    /// coin-rain sound, at the same moment go_Coin is shown.
    /// </summary>
    IEnumerator PVEWin()
    {
        yield return new WaitForSeconds(3.2f);

        audioControl.SubPlayEffectSound(Params.AudioClip.Purchase);

        yield return new WaitForSeconds(0.6f);

        audioControl.SubPlayEffectSound(Params.AudioClip.CoinRain);

        go_Coin.SetActive(true);
    }
}
