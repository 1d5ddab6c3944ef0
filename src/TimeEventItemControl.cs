/*
 * Fills one notice or event row from a saved entry and opens its URL when tapped.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimeEventItemControl : MonoBehaviour
{
    private SaveData.TimeEventData timeEventData;
    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }
    void Update()
    {

    }
    public void setData(SaveData.TimeEventData timeEventData)
    {
        this.timeEventData = timeEventData;
        // Sort 0 picks one localized label, and every other sort picks the second.
        if (timeEventData.it_TimeEventSort == 0)
        {
            transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "공지");
        }
        else
        {
            transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "이벤트");
        }
        transform.GetChild(1).GetComponent<Text>().text = timeEventData.st_TimeEventContent;
        transform.GetChild(2).GetComponent<Text>().text = timeEventData.st_TimeEventPeriod;
        // An empty URL hides child 3 and disables the Button, so such a row cannot be clicked
        // through it.
        transform.GetChild(3).gameObject.SetActive(timeEventData.st_TimeEventURL != string.Empty);
        GetComponent<Button>().interactable = timeEventData.st_TimeEventURL != string.Empty;
    }
    public void OnClick()
    {
        Application.OpenURL(timeEventData.st_TimeEventURL);
    }
}
