/*
 * Plays a transition animation before loading a scene. A one-shot "it_NoText" value from
 * SceneTransport decides whether the loading object shows. MoveScene stores the target name and
 * fires "MoveIn", and Move loads the stored name, so MoveScene must come first.
 */
using UnityEngine;

public class MoveControl : MonoBehaviour {
    string st_SceneName;
    public GameObject go_Loading;

    void Awake()
    {

    }

    // Use this for initialization
    void Start () {
        Language.changeWords(Language.Scene.Prefabs, transform);
        int it_Count;
        // The loading object shows only for values 1 or -1. Removing the key makes the flag apply
        // once, so a later MoveScene without a new value leaves loading off.
        SceneTransport.getInt("it_NoText", out it_Count);
        go_Loading.gameObject.SetActive(it_Count == 1 || it_Count == -1);
        SceneTransport.removeKey("it_NoText");
    }
	
	// Update is called once per frame
	void Update () {
        
    }

    public void MoveScene(string st_SceneName)
    {
        int it_Count;
        SceneTransport.getInt("it_NoText", out it_Count);
        go_Loading.gameObject.SetActive(it_Count == 1 || it_Count == -1);
        SceneTransport.removeKey("it_NoText");
        this.st_SceneName = st_SceneName;
        GetComponent<Animator>().SetTrigger("MoveIn");
        
    }

    public void Move()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(st_SceneName);
    }
}
