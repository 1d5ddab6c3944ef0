/*
 * Loads one asset of a given type from an asset bundle file in the app's persistent data folder.
 * It unloads the bundle afterwards while keeping the loaded asset. If the asset is missing, it
 * shows a popup that cannot be closed, whose button loads the Loading scene, and returns null.
 */
using UnityEngine;
using System;

public class BundleLoading : MonoBehaviour {
    private static string st_AssetPath = "C:/Users/jdoe/OneDrive/Documents/SoulOfDragon/AssetBundles/";

    private static Action vs;

    void Awake()
    {
        // Load builds its own URL from persistentDataPath and does not read this field.
        st_AssetPath = Application.persistentDataPath;    
    }

    public static UnityEngine.Object Load(string st_BundleName, string st_AssetName, Type type)
    {
        UnityEngine.Object Asset = null;
        Debug.Log("Path : " + "file://" + Application.persistentDataPath + "/" + st_BundleName);
        using (WWW www = WWW.LoadFromCacheOrDownload("file://" + Application.persistentDataPath + "/" + st_BundleName, 0))
        {
            // 주어진 이름의 에샛 번들의 걔체로 받아온 다음 주어진 타입으로 메모리상으로 로드 한다.
            // 주어진 이름의 A번들 오브젝트를 받는다.

            Debug.Log("AssetName : " + st_AssetName);
            AssetBundle bundle = www.assetBundle;
            // Names inside the bundle are looked up with an assets/ prefix, so st_AssetName is the
            // path below that folder.
            Asset = bundle.LoadAsset("assets/" + st_AssetName, type);

            if(Asset == null)
            {
                GameObject go_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("Canvas").transform, "리소스 파일 오류", "리소스 파일이 손상되었습니다.\r\n다운로드 화면으로 이동합니다.", "확인");
                go_Popup.GetComponent<PopupControl>().setOnClickAction(()=> { Application.LoadLevel("Loading"); });
                // Unload(false) frees the bundle but keeps objects already loaded from it, so a
                // returned asset stays usable.
                bundle.Unload(false);
                www.Dispose();

                return null;
            }
            
            bundle.Unload(false);
            www.Dispose();
        }
        return Asset;
    }
}
