/*
 * Generic popup whose visible buttons and back-key behaviour depend on Mode. The caller runs
 * setData to pick mode, parent and texts, then may set callbacks. Each button handler plays a
 * click sound, runs its callback, disables every button and fires the "Finish" animation trigger.
 * Close destroys the object. setData pushes a back-key closure in every mode except NoActionClose,
 * and the click handlers pop it when a close button is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupControl : MonoBehaviour
{
    /// <summary>
    /// All shows action and close, NoAction only close, NoClose only action, NoActionClose neither,
    /// and AD shows the two extra action buttons.
    /// </summary>
    public enum Mode
    {
        All,
        NoAction,
        NoClose,
        NoActionClose,
        AD
    }
    public Animator am_Popup;
    public Text tx_Content;
    public Text tx_Title;
    public Text tx_Action;
    public Button bt_Action;
    public Button bt_Action1;
    public Button bt_Action2;
    public Button bt_Close;
    public Action OnActionClick;
    public Action OnAction2Click;
    public Action OnCloseClick;
    private Mode mode;
    private AudioControl audioControl;

    /// <summary>
    /// Localization and the audio lookup happen in Awake, so they are ready when the caller calls
    /// setData right after instantiating.
    /// </summary>
    void Awake()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);
        GameObject temp = GameObject.Find("Audio(Clone)");
        if (temp == null)
        {
            temp = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = temp.GetComponent<AudioControl>();
        }
        else audioControl = temp.GetComponent<AudioControl>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Replaces any earlier callback. In NoClose mode it disables the back key and pops the closure
    /// setData pushed, so it must be called after setData for that to happen.
    /// </summary>
    public void setOnClickAction(Action action)
    {
        OnActionClick = null;
        OnActionClick += action;
        if (mode == Mode.NoClose)
        {
            BackKeyControl.setEnable(false);
            BackKeyControl.RemoveLastClose();
        }
    }
    public void setOnClickAction2(Action action2)
    {
        OnAction2Click = null;
        OnAction2Click += action2;
    }
    public void setOnClickClose(Action close)
    {
        OnCloseClick = null;
        OnCloseClick += close;
    }

    public void OnClickAction()
    {
        audioControl.PlayButtonClick();
        // The closure is popped when the close button is visible or when no action callback was
        // set. The back key is then re-enabled whether or not setOnClickAction turned it off.
        if (bt_Close.gameObject.activeSelf || OnActionClick == null)
        {

            BackKeyControl.RemoveLastClose();
        }
        BackKeyControl.setEnable(true);
        ClickAction();
       
    }
    /// <summary>
    /// This is also the NoClose back-key closure; it runs the callback before locking the buttons.
    /// </summary>
    public void ClickAction()
    {
        if (OnActionClick != null)
            OnActionClick();
        // Locking all four buttons prevents a second click while the finish animation plays.
        bt_Action.interactable = false;
        bt_Action1.interactable = false;
        bt_Action2.interactable = false;
        bt_Close.interactable = false;
        am_Popup.SetTrigger("Finish");
    }

    public void OnClickAction2()
    {
        audioControl.PlayButtonClick();
        // Only modes with a visible close button pushed a closure here; AD leaves bt_Close as it
        // was in the prefab.
        if (bt_Close.gameObject.activeSelf)
        {
            BackKeyControl.RemoveLastClose();
        }
        if (OnAction2Click != null)
            OnAction2Click();
        bt_Action.interactable = false;
        bt_Action1.interactable = false;
        bt_Action2.interactable = false;
        bt_Close.interactable = false;
        am_Popup.SetTrigger("Finish");
    }

    public void OnClickClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        ClickClose();
    }

    /// <summary>
    /// Used as the back-key closure in All, NoAction and AD modes, and by the close button after it
    /// pops that closure.
    /// </summary>
    public void ClickClose()
    {

        if (OnCloseClick != null)
            OnCloseClick();
        bt_Action.interactable = false;
        bt_Action1.interactable = false;
        bt_Action2.interactable = false;
        bt_Close.interactable = false;
        am_Popup.SetTrigger("Finish");
    }
    /// <summary>
    /// Mode decides which buttons show and which closure goes onto BackKeyControl; NoActionClose
    /// pushes none, so the back key does not act on that popup.
    /// </summary>
    public void setData(Mode mode, Transform tf_Parent, string st_Title, string st_Content, string st_Action)
    {
        this.mode = mode;
        if (mode == Mode.All)
        {
            bt_Action.gameObject.SetActive(true);
            bt_Close.gameObject.SetActive(true);
            BackKeyControl.AddClose(delegate
            {
                ClickClose();
            });
        }
        else if (mode == Mode.NoAction)
        {
            bt_Action.gameObject.SetActive(false);
            bt_Close.gameObject.SetActive(true);
            BackKeyControl.AddClose(delegate
            {
                ClickClose();
            });
        }
        else if (mode == Mode.NoClose)
        {
            bt_Action.gameObject.SetActive(true);
            bt_Close.gameObject.SetActive(false);
            BackKeyControl.AddClose(delegate
            {
                ClickAction();
            });
        }
        else if (mode == Mode.NoActionClose)
        {
            bt_Action.gameObject.SetActive(false);
            bt_Close.gameObject.SetActive(false);
        }
        else if (mode == Mode.AD)
        {
            bt_Action.gameObject.SetActive(false);
            // AD mode turns on the two extra buttons and does not touch bt_Action or bt_Close.
            bt_Action1.gameObject.SetActive(true);
            bt_Action2.gameObject.SetActive(true);
            BackKeyControl.AddClose(delegate
            {
                ClickClose();
            });
        }
        // Reparent, then zero offsets and unit scale so the popup fills its parent's anchors with
        // no leftover transform.
        transform.SetParent(tf_Parent);
        GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localRotation = Quaternion.identity;
        this.tx_Title.text = st_Title;
        this.tx_Content.text = st_Content;
        this.tx_Action.text = st_Action;
    }
}
