/*
 * Localizes its prefab texts at start, and Remove destroys its GameObject.
 */
using UnityEngine;

public class BuffItemControl : MonoBehaviour {
    void Start() {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }

    void Update() {

    }

    public void Remove() {
        Destroy(gameObject);
    }
}
