/*
 * Hides the given main object while this one is open; Close shows it again and destroys this
 * object, so setMain must come first.
 */
using UnityEngine;

public class SceneControl : MonoBehaviour {
    #region "Variables"
    GameObject go_Main;
    #endregion

    #region "Unity Event"
    void Start() {
    }

    void Update() {
    }
    #endregion

    #region "Methods"
    public void setMain(GameObject go_Main) {
        this.go_Main=go_Main;
        go_Main.SetActive(false);
    }

    public void Close() {
        go_Main.SetActive(true);
        Destroy(gameObject);
    }
    #endregion
}
