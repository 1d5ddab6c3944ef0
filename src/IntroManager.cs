/*
 * Runs the intro scene. Start localizes the UI text, reuses or creates the shared audio object,
 * and subscribes OnHttpRequest to the WWWHelper event; OnDestroy removes that subscription.
 * ShowDialog advances the story: each dialog's close callback fires an animator trigger built from
 * its index. Reinforce recolors two particle effects. The intro ends in one of two ways. If the
 * tutorial is already marked watched, Main2 loads at once. Otherwise a TutorialWatch post is sent,
 * and the scene change waits for the server reply handled in OnHttpRequest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;

public class IntroManager : MonoBehaviour {
    public GameObject go_Unit;

    public Text tx_Intro;

    public Animator am_Intro;

    public Animator am_Devilking;

    public Animator am_Dracula;

    public ParticleSystem ps_ReinforceEffect;

    public ParticleSystem ps_ReinforceEffect2;

    public Transform tf_UI;

    private WWWHelper wwwHelper;

    /// <summary>
    /// Line of Params.st_IntroList that Write is typing. It is a field so progress survives between
    /// coroutine frames. Reinforce and ShowDialog have parameters with the same name that hide this
    /// field inside them.
    /// </summary>
    private int it_Index = 0;

    /// <summary>
    /// Number of characters of the current line already shown. Write resets it to 0 before moving
    /// to the next line.
    /// </summary>
    private int it_Word = 0;

    private AudioControl audioControl;

    void Start () {
        BackKeyControl.RemoveAllClose();
        Language.changeWords(Language.Scene.Intro, tf_UI);

        // Unity names instantiated copies with a (Clone) suffix, so this finds an audio prefab
        // instance created earlier rather than making a second one.
        GameObject Audio = GameObject.Find("Audio(Clone)");
        if (Audio == null)
        {
            Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = Audio.GetComponent<AudioControl>();
            // Only a newly created audio instance gets DontDestory; a found one is used as it is.
            audioControl.DontDestory();
        }
        else
        {
            audioControl = Audio.GetComponent<AudioControl>();
        }
        audioControl.PlayBGM(Params.AudioClip.Intro);
        wwwHelper = WWWHelper.Instance;
        // Pairs with the unsubscribe in OnDestroy; without it, the shared helper would keep
        // calling this handler after the manager is destroyed.
        wwwHelper.OnHttpRequest += OnHttpRequest;
    }

    /// <summary>
    /// Always plays the item sound, then recolors the effects for levels 1 to 4; any other value
    /// only plays the sound. In each level, the first effect's color over lifetime runs from the
    /// same key at time 0.1 to a level-specific key at 0.6. The second effect gets the same random
    /// start-color range in every level.
    /// </summary>
    public void Reinforce(int it_Index)
    {
        audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
        if(it_Index == 4)
        {
            Gradient gradient;
            GradientColorKey[] colorKey;
            colorKey = new GradientColorKey[2];
            colorKey[0].color = new Color32(255, 207, 59, 255);
            colorKey[0].time = 0.1f;
            colorKey[1].color = new Color32(255, 0, 255, 255);
            colorKey[1].time = 0.6f;
            gradient = new Gradient();
            gradient.colorKeys = colorKey;
           // colorOverLifetime and main are struct modules that write through to their particle
           // system, so setting a property on the local copy changes the effect.
           var col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            var main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else if(it_Index == 3)
        {
            Gradient gradient;
            GradientColorKey[] colorKey;
            colorKey = new GradientColorKey[2];
            colorKey[0].color = new Color32(255, 207, 59, 255);
            colorKey[0].time = 0.1f;
            colorKey[1].color = new Color32(93, 0, 255, 255);
            colorKey[1].time = 0.6f;
            gradient = new Gradient();
            gradient.colorKeys = colorKey;
            var col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            var main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else if (it_Index == 2)
        {
            Gradient gradient;
            GradientColorKey[] colorKey;
            colorKey = new GradientColorKey[2];
            colorKey[0].color = new Color32(255, 207, 59, 255);
            colorKey[0].time = 0.1f;
            colorKey[1].color = new Color32(0, 202, 255, 255);
            colorKey[1].time = 0.6f;
            gradient = new Gradient();
            gradient.colorKeys = colorKey;
            var col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            var main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
        else if (it_Index == 1)
        {
            // Only level 1 activates the effect objects, so they stay as they were if a higher
            // level arrives first.
            ps_ReinforceEffect.gameObject.SetActive(true);
            ps_ReinforceEffect2.gameObject.SetActive(true);
            Gradient gradient;
            GradientColorKey[] colorKey;
            colorKey = new GradientColorKey[2];
            colorKey[0].color = new Color32(255, 207, 59, 255);
            colorKey[0].time = 0.1f;
            colorKey[1].color = new Color32(255, 0, 0, 255);
            colorKey[1].time = 0.6f;
            gradient = new Gradient();
            gradient.colorKeys = colorKey;
            var col = ps_ReinforceEffect.colorOverLifetime;
            col.color = gradient;
            var main = ps_ReinforceEffect2.main;
            main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
        }
    }

    public void StopMove()
    {
        go_Unit.SetActive(false);
    }

    /// <summary>
    /// Indices 0 to 8 open a dialog; 0 and 1 also start and stop the Dracula animation before it
    /// opens. The close callback captures this call's index. Index 4 sets the devil king running,
    /// and 5 fires Fever and Hit. Every index then fires the intro trigger State plus the index, so
    /// index 5 fires State5.
    /// </summary>
    public void ShowDialog(int it_Index)
    {
        if (it_Index < 9)
        {
            if(it_Index == 0)
            {
                am_Dracula.SetTrigger("Run");
            }else if(it_Index == 1)
            {
                am_Dracula.SetTrigger("Stop");
            }
            // A new dialog prefab instance is loaded and created on every call.
            GameObject obj = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            obj.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State0, false, it_Index, delegate ()
            {
                if(it_Index == 4)
                {
                    am_Devilking.SetTrigger("Run");
                }else if(it_Index == 5)
                {
                    am_Devilking.SetTrigger("Fever");
                    am_Dracula.SetTrigger("Hit");
                }
                am_Intro.SetTrigger("State" + it_Index);
            });
        }
        else
        {
            // Index 9 or above ends the intro, along the same two paths as OnClickIntroSkip.
            if (SaveData.Instance().getUserData().it_UserTutorialWatch == 0)
            {
                WWWForm frm = new WWWForm();
                // The stored watch value is not taken from this form; OnHttpRequest reads it from
                // the reply.
                frm.AddField("it_UserTutorialWatch", 0);
                wwwHelper.post("TutorialWatch", null, true, frm);
            }
            else
            {
                SceneManager.LoadScene("Main2");
            }
        }
    }

    void Update () {

    }

    private void OnDestroy()
    {
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

	
	/// <summary>
	/// Skipping only reports when the tutorial has not been watched, and the scene then changes in
	/// the response handler; otherwise the main scene loads at once.
	/// </summary>
	public void OnClickIntroSkip () {
        if(SaveData.Instance().getUserData().it_UserTutorialWatch == 0)
        {
            wwwHelper.post("TutorialWatch", null, true, null);
        }
        else
        {
            SceneManager.LoadScene("Main2");
        }
	}

    /// <summary>
    /// Receives every reply from the shared helper but acts only on TutorialWatch. The body is
    /// parsed before the URL check, and JObject.Parse throws on text that is not a JSON object.
    /// When Header.Code equals WWWHelper.OK, it loads Main2 and copies Data.it_UserTutorialWatch
    /// into the saved user data. On any other code nothing changes and the scene stays.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        JObject jsonParse;
        jsonParse = JObject.Parse(unityWebRequest.downloadHandler.text);
        if (st_Url == "TutorialWatch")
        {
            if (jsonParse["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                SceneManager.LoadScene("Main2");
                // LoadScene finishes on a later frame, so this assignment still runs after the
                // call.
                SaveData.Instance().getUserData().it_UserTutorialWatch = (int)jsonParse["Data"]["it_UserTutorialWatch"];
            }
        }
    }

    /// <summary>
    /// Typewriter coroutine. It adds one character of the current intro line every 0.1 seconds,
    /// then holds the full line for 2 seconds before the next one. For example, a 3-character line
    /// shows prefixes of length 1, 2 and 3 over about 0.3 seconds. Because progress lives in
    /// fields, starting it again resumes where it stopped. After the last line it posts
    /// TutorialWatch, and OnHttpRequest moves on to Main2.
    /// </summary>
    IEnumerator Write()
    {
        while (it_Index < Params.st_IntroList.Length)
        {
            while (it_Word < Params.st_IntroList[it_Index].Length)
            {
                tx_Intro.text = Params.st_IntroList[it_Index].Substring(0, it_Word + 1);
                it_Word++;
                yield return new WaitForSeconds(0.1f);
            }
            it_Word = 0;
            it_Index++;
            yield return new WaitForSeconds(2.0f);
        }
        wwwHelper.post("TutorialWatch", null, true, null);
    }
}
