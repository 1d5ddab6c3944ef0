using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RuleTheWorldUIControl : MonoBehaviour
{
    public EventSystem eventSystem;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void EventSystemOn()
    {
        eventSystem.enabled = true;
    }

    /// <summary>
    /// Disabling the EventSystem stops it from processing UI input until EventSystemOn re-enables
    /// it.
    /// </summary>
    public void EventSystemOff()
    {
        eventSystem.enabled = false;
    }
}
