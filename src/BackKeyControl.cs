using System;
using System.Collections;
using UnityEngine;

public class BackKeyControl : MonoBehaviour {
    public delegate void Close();
    public static bool bl_Enable = true, bl_Press = false;

    static ArrayList al_CloseList = new ArrayList();

    public static bool bl_ApplicationQuit = false;

    void Start() {
    }

    public static void AddClose(Close close) {
        al_CloseList.Add(close);
    }

    public static void RemoveLastClose() {
        if (0 < al_CloseList.Count) {
            al_CloseList.RemoveAt(al_CloseList.Count - 1);
        }
    }

    public static void RemoveAllClose() {
		bl_ApplicationQuit = true;

		al_CloseList.Clear();
    }

    public static void setEnable(bool bl_EnableSet) {
        bl_Enable = bl_EnableSet;
    }

	public static void setApplicationQuit(bool bl_ApplicationQuitSet) {
		bl_ApplicationQuit = bl_ApplicationQuitSet;
	}

	void Update() {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android) {
            if (bl_Enable && Input.GetKey(KeyCode.Escape)) {
                if (false == bl_Press) {
                    GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
                    bl_Press = true;

                    if (0 < al_CloseList.Count) {
                        Close close = (Close)al_CloseList[al_CloseList.Count - 1];
                        while (null == close) {
                            al_CloseList.RemoveAt(al_CloseList.Count - 1);
                            close = (Close)al_CloseList[al_CloseList.Count - 1];
                        }
                        al_CloseList.RemoveAt(al_CloseList.Count - 1);
                        close();
                    } else if(bl_ApplicationQuit) {
						GameObject obj_Clone = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
						obj_Clone.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "게임 종료"), Language.getWord(Language.Scene.Main, "다음에 또 오실거죠?\r\n기다리고 있을게요"), Language.getWord(Language.Scene.Main, "네~!!"));
                        obj_Clone.GetComponent<PopupControl>().setOnClickAction(delegate {
                            Application.Quit();
                        });
                    }
                }
            } else {
                bl_Press = false;
            }
        }
#endif
    }
}
