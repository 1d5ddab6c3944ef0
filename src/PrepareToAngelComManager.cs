/*
 * Runs the screen where the player picks the order of the devil king and the characters for the
 * angel run, and then asks the server to start that run. Start restores the saved order from
 * PlayerPrefs, fills the lists and starts a coroutine that keeps a local fatigue value up to date.
 * Select and Remove edit al_ChrOrderList, and RefreshSelectedList redraws both lists from it and
 * saves it again. OnClickGoToAngelCom checks the order, fatigue and evidence before it posts.
 * OnHttpRequest handles the reply, either loading the GoToWork scene with a StageData or showing
 * the same popups the client-side checks use.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrepareToAngelComManager : MonoBehaviour
{
    public GameObject go_Info;
    public Transform tf_UI;
    /// <summary>
    /// Slot container whose first two children are not slots; child 2 onward show the order entries
    /// in sequence.
    /// </summary>
    public Transform tf_SelectedList;
    /// <summary>
    /// Rows of choices: child 0 is the devil king and child i is character i-1.
    /// </summary>
    public Transform tf_SelectList;
    public Text tx_Max;
    public Text tx_AngelEvidence;

    SaveData saveData;
    AudioControl audioControl;
    WWWHelper wwwHelper;
    /// <summary>
    /// Shop prefab, loaded once in Start and instantiated again on each OnClickShop.
    /// </summary>
    UnityEngine.Object oj_Shop;
    static ShopControl.ShopItemChange aha;

    /// <summary>
    /// Boxed ints in run order, where -1 is the devil king and any other value is a Params.ChrSort
    /// index.
    /// </summary>
    ArrayList al_ChrOrderList = new ArrayList();

    /// <summary>
    /// Placeholder only; the first pass of FatigueTime runs inside Start and overwrites it before
    /// any click can read it.
    /// </summary>
    int it_UserFatigue = 100;

    void Start()
    {
        // Clears the back-key stack so the device back button on this screen only runs Close,
        // until OnClickInfo pushes InfoClose above it.
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(delegate { Close(); });
        Language.changeWords(Language.Scene.PrepareToAngel, tf_UI);
        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");
        // Reuses the audio object carried over from an earlier scene; it is created and marked
        // persistent only when none exists yet.
        GameObject go = GameObject.Find("Audio(Clone)");
        if (go == null)
        {
            go = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = go.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = go.GetComponent<AudioControl>();
        }
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Boss)
        {
            audioControl.PlayBGM(Params.AudioClip.Boss);
        }
        saveData = SaveData.Instance();
        wwwHelper = WWWHelper.Instance;
        wwwHelper.OnHttpRequest += OnHttpRequest;

        Debug.Log(PlayerPrefs.GetString("st_AngelComChrOrder"));
        // The saved order is comma-separated, such as "-1,3,0". An empty value leaves the list
        // empty, and int.Parse throws on any entry that is not a number.
        if (PlayerPrefs.GetString("st_AngelComChrOrder", string.Empty) != string.Empty)
        {
            string[] strs = PlayerPrefs.GetString("st_AngelComChrOrder").Split(',');
            for (int i = 0; i < strs.Length; i++)
            {
                al_ChrOrderList.Add(int.Parse(strs[i]));
            }
        }
        // Draws both lists and writes the order back to PlayerPrefs at once.
        RefreshSelectedList();
        StartCoroutine("FatigueTime");
        // At tutorial step 17 a dialog is shown, and its callback reports step 17 to the server;
        // the reply is handled in the TutorialWatch branch of OnHttpRequest.
        if (saveData.getUserData().it_UserTutorialWatch == 17)
        {
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State17, true, 0, () =>
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 17);
                wwwHelper.post("TutorialWatch", null, true, wwwForm);
            });
        }

        // Builds the best-record label from the highest floor and the distance rounded to one
        // decimal place.
        tx_Max.text = Language.getWord(Language.Scene.PrepareToAngel, "최고기록 <color=#FEB030FF>") + saveData.getUserData().it_UserGoToAngelMaxFloor + Language.getWord(Language.Scene.PrepareToAngel, "층\r\n") + Util.getFloatNumber(saveData.getUserData().fl_UserGoToAngelMaxDistance, 1) + "m</color>";
        tx_AngelEvidence.text = "x " + saveData.getUserData().it_UserAngelEvidence;
    }

    void Update()
    {

    }

    /// <summary>
    /// Recomputes fatigue from the saved value and its timestamp each time, so each run gives the
    /// same result whatever the previous runs did.
    /// </summary>
    IEnumerator FatigueTime()
    {
        it_UserFatigue = saveData.getUserData().it_UserFatigue;
        DateTime dt_UserFatigueTime = Util.getParsedDate(saveData.getUserData().dt_UserFatigueTime);
        // The integer cast comes before the multiply, so fatigue drops by 10 only for each full
        // 360000 ms (six minutes). For example, 900000 ms gives 2.5, which is cut to 2, so 20
        // comes off.
        int it_UserFatigueRefresh = (int)(((TimeSpan)(Util.NowTime() - dt_UserFatigueTime)).TotalMilliseconds / 360000f) * 10;
        it_UserFatigue -= it_UserFatigueRefresh;
        // Once fatigue reaches 0 the coroutine ends. Otherwise it waits one second and starts a
        // fresh copy of itself, which recomputes from the saved data.
        if (it_UserFatigue <= 0)
        {
            it_UserFatigue = 0;
        }
        else
        {
            int it_LeftTime = (int)(360000 - ((TimeSpan)(Util.NowTime() - dt_UserFatigueTime)).TotalMilliseconds % 360000f);
            yield return new WaitForSeconds(1);
            StartCoroutine("FatigueTime");
        }
    }

    /// <summary>
    /// Appends without a duplicate check. Duplicates are kept out by RefreshSelectedList, which
    /// disables the select button of any entry already in the order.
    /// </summary>
    public void Select(int it_ChrIdx)
    {
        audioControl.PlayButtonClick();
        al_ChrOrderList.Add(it_ChrIdx);
        RefreshSelectedList();
    }

    /// <summary>
    /// Takes a position in the order, not a character index, because it uses RemoveAt; later
    /// entries move up one slot.
    /// </summary>
    public void Remove(int it_ChrIdx)
    {
        audioControl.PlayButtonClick();
        al_ChrOrderList.RemoveAt(it_ChrIdx);
        RefreshSelectedList();
    }

    public void RefreshSelectedList()
    {
        // Slot child i shows order entry i-2, so child 2 holds the first entry. Slots past the end
        // of the order get the Blank sprite, hide their first child and are not clickable.
        for (int i = 2; i < tf_SelectedList.childCount; i++)
        {
            if(i - 2 < al_ChrOrderList.Count)
            {
                // The devil king's icon uses his own skin index, and a character's icon uses that
                // character's skin.
                if ((int)al_ChrOrderList[i - 2] == -1)
                {
                    tf_SelectedList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
                }
                else
                {
                    tf_SelectedList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath((int)al_ChrOrderList[i - 2], saveData.getUserChrDataByChrIdx((Params.ChrSort)((int)al_ChrOrderList[i - 2])).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                }
                tf_SelectedList.GetChild(i).GetChild(0).gameObject.SetActive(true);
                tf_SelectedList.GetChild(i).GetComponent<Button>().interactable = true;
            }
            else
            {
                tf_SelectedList.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterMiniIcons/Blank", typeof(Sprite)) as Sprite;
                tf_SelectedList.GetChild(i).GetChild(0).gameObject.SetActive(false);
                tf_SelectedList.GetChild(i).GetComponent<Button>().interactable = false;
            }
        }

        tf_SelectList.GetChild(0).GetChild(1).GetComponent<Text>().text = saveData.getUserDevilkingData().st_UserDevilkingName;

        for (int i = 0; i < tf_SelectList.childCount; i++)
        {
            // Row i stands for index i-1, so row 0 checks for -1; a row whose entry is already in
            // the order cannot be picked again.
            tf_SelectList.GetChild(i).GetChild(5).GetComponent<Button>().interactable = !al_ChrOrderList.Contains(i - 1);
            if (i == 0)
            {
                tf_SelectList.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
                // Child 2 shows speed as base plus added max speed, child 3 shows fury and child 4
                // shows strength. A weapon's fury and strength are added only when getWeaponData
                // finds the equipped weapon.
                tf_SelectList.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed);
                if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx) == null)
                {
                    tf_SelectList.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserDevilkingData().it_UserDevilkingFury;
                    tf_SelectList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserDevilkingData().it_UserDevilkingStrength;
                }
                else
                {
                    tf_SelectList.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingFury + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury);
                    tf_SelectList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty + (saveData.getUserDevilkingData().it_UserDevilkingStrength + saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponStrength);
                }
            }
            else
            {
                tf_SelectList.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getMiniIconPath(i - 1, saveData.getUserChrDataByChrIdx((Params.ChrSort)(i - 1)).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                SaveData.UserChrData data = saveData.getUserChrDataByChrIdx((Params.ChrSort)(i - 1));
                tf_SelectList.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text = string.Empty + (data.it_ChrMaxSpeed + data.it_UserChrAddMaxSpeed);
                if (saveData.getWeaponData(data.it_UserChrWeaponIdx) == null)
                {
                    tf_SelectList.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty + data.it_ChrFury;
                    tf_SelectList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty + data.it_ChrStrength;
                }
                else
                {
                    tf_SelectList.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty + (data.it_ChrFury + saveData.getWeaponData(data.it_UserChrWeaponIdx).it_WeaponFury);
                    tf_SelectList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty + (data.it_ChrStrength + saveData.getWeaponData(data.it_UserChrWeaponIdx).it_WeaponStrength);
                }
            }
        }

        // Writes the order in the same format Start reads. For [-1, 3, 0] it builds "-1,3,0," and
        // drops the trailing comma; an empty order stores an empty string.
        string st = string.Empty;
        for (int i = 0; i < al_ChrOrderList.Count; i++)
        {
            st += al_ChrOrderList[i] + ",";
        }
        if(st != string.Empty)
        {
            st = st.Substring(0, st.Length - 1);
        }
        PlayerPrefs.SetString("st_AngelComChrOrder", st);
    }

    public void OnClickClose()
    {
        audioControl.PlayButtonClick();
        // Pops the Close entry pushed in Start before leaving for the Main2 scene.
        BackKeyControl.RemoveLastClose();
        Close();
    }

    public void Close()
    {
        SceneManager.LoadScene("Main2");
    }

    public void OnClickGoToAngelCom()
    {
        // The checks run in this order and only the first failing one shows its popup: fewer than
        // eight entries, then local fatigue above 80, then fewer than 10 angel evidence.
        if (al_ChrOrderList.Count < 8)
        {
            audioControl.PlayButtonClick();
            GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.PrepareToAngel, "마왕군 순서"),
                Language.getWord(Language.Scene.PrepareToAngel, "아직 마왕군들이\r\n모두 배치되지 않았어요!"),
                Language.getWord(Language.Scene.PrepareToAngel, "확인"));
        }
        else if (it_UserFatigue > 80)
        {
            audioControl.PlayButtonClick();
            GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.PrepareToAngel, "피로 최대치"),
                Language.getWord(Language.Scene.PrepareToAngel, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"),
                Language.getWord(Language.Scene.PrepareToAngel, "확인"));
        }else if(saveData.getUserData().it_UserAngelEvidence < 10)
        {
            audioControl.PlayButtonClick();
            GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.PrepareToAngel, "천족의 단서"),
                Language.getWord(Language.Scene.PrepareToAngel, "천족의 단서가 부족합니다"),
                Language.getWord(Language.Scene.PrepareToAngel, "확인"));
        }
        else
        {
            audioControl.PlayEffectSound(Params.AudioClip.GoToWorkClick);
            string st_ChrOrderList = string.Empty;
            // Joins the order with commas and no trailing comma, for example "-1,3,0", and posts
            // it; the reply arrives in OnHttpRequest under "GoToAngelCom".
            for (int i = 0; i < al_ChrOrderList.Count; i++)
            {
                st_ChrOrderList += (int)al_ChrOrderList[i];
                if (i < al_ChrOrderList.Count - 1)
                {
                    st_ChrOrderList += ",";
                }
            }

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("st_ChrOrderList", st_ChrOrderList);
            wwwHelper.post("GoToAngelCom", null, true, wwwForm);
        }
    }

    public void OnClickShop()
    {
        audioControl.PlayButtonClick();

        GameObject go_Shop = Instantiate(oj_Shop, tf_UI) as GameObject;

        // Registers an item-change callback with an empty body. The evidence and record labels are
        // set only in Start.
        go_Shop.GetComponent<ShopControl>().setOnShopItemChange(new ShopControl.ShopItemChange(() =>
        {
        }));
    }

    public void OnClickInfo()
    {
        audioControl.PlayButtonClick();
        // Pushes InfoClose so the back key closes the info panel first; OnClickInfoClose pops that
        // entry again.
        BackKeyControl.AddClose(delegate { InfoClose(); });
        go_Info.SetActive(true);
    }

    public void OnClickInfoClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        InfoClose();
    }

    public void InfoClose()
    {
        // Only fires the panel's "Finish" animation trigger; go_Info is not deactivated here.
        go_Info.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Receives every response from the shared WWWHelper and acts only on the two request names
    /// this screen sends.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        if (st_Url == "GoToAngelCom")
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // On success the fatigue, its timestamp and the evidence count from the server
                // replace the saved user data before the run starts.
                saveData.getUserData().it_UserFatigue = (int)jsonData["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonData["Data"]["dt_UserFatigueTime"];
                saveData.getUserData().it_UserAngelEvidence = (int)jsonData["Data"]["it_UserAngelEvidence"];

                StageData stageData = JsonConvert.DeserializeObject<StageData>(jsonData["Data"].ToString());
                // Start time is 10*(strength+100)/100 for the first entry in the order; a strength
                // of 50 gives 10*150/100 = 15.
                stageData.fl_StartTime = ((10 * (stageData.ja_ChrOrderList[0].it_ChrStrength + 100)) / 100f);
                stageData.it_GameSort = (int)Params.GameSort.Angel;
                stageData.it_Difficulty = 1;
                // Integer division makes 1/2 equal 0, so difficulty 1 gives a map count of 5.
                stageData.it_MapCount = ((stageData.it_Difficulty / 2) + 5);

                // SceneTransport is reset before the StageData is stored under "StageData" for the
                // GoToWork scene.
                SceneTransport.Initialize();
                SceneTransport.setObject("StageData", stageData);
                SceneManager.LoadScene("GoToWork");
            }else if(jsonData["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // The server refused because of fatigue, so its fatigue values are stored and the
                // same popup as the local fatigue check is shown.
                saveData.getUserData().it_UserFatigue = (int)jsonData["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonData["Data"]["dt_UserFatigueTime"];

                GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.PrepareToAngel, "피로 최대치"),
                    Language.getWord(Language.Scene.PrepareToAngel, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"),
                    Language.getWord(Language.Scene.PrepareToAngel, "확인"));
            }else if(jsonData["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                // The server refused because of too little evidence, so its count is stored and
                // the same popup as the local evidence check is shown.
                saveData.getUserData().it_UserAngelEvidence = (int)jsonData["Data"]["it_UserAngelEvidence"];

                GameObject go = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.PrepareToAngel, "천족의 단서"),
                    Language.getWord(Language.Scene.PrepareToAngel, "천족의 단서가 부족합니다"),
                    Language.getWord(Language.Scene.PrepareToAngel, "확인"));
            }
        }else if(st_Url == "TutorialWatch")
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Takes the tutorial step the server returns; a NOT_EXISTS reply leaves the saved
                // data unchanged.
                saveData.getUserData().it_UserTutorialWatch = (int)jsonData["Data"]["it_UserTutorialWatch"];
            }
            else if (jsonData["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
            }
        }
    }
}
