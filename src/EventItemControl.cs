/*
 * Fills one row of an event list from saved event data. setData reads the event at an index from
 * the SaveData singleton and lays out the row by its sort: a notice shrinks the row and hides the
 * time and reward area, while every other sort shows a start-to-finish time. Item events spawn one
 * EventSubItem prefab per comma-separated reward code and label it by the code's numeric range.
 * Sale, gem-bonus and buff events write one line of text into the reward area instead, and every
 * visible string goes through Language.getWord.
 */
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class EventItemControl : MonoBehaviour
{
    public Text tx_Title;
    public Text tx_Message;
    public Text tx_Time;
    public Transform tf_SubItemList;

    private AudioControl audioControl;
    /// <summary>
    /// Prefab loaded from Resources on each item event and instantiated once per reward.
    /// </summary>
    private UnityEngine.Object oj_EventSubItem;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Meant to run once per row; a second call for an item event adds more reward children without
    /// removing the earlier ones.
    /// </summary>
    public void setData(int it_Index)
    {
        SaveData sd_Data = SaveData.Instance();
        SaveData.EventData ed_Data = sd_Data.getEventData(it_Index);
        tx_Message.text = ed_Data.st_EventMessage;

        // Sort 0 has no time window, so the row is fixed at height 110 and the time and reward
        // areas are hidden.
        if (ed_Data.it_EventSort == 0)
        {
            tx_Title.text = Language.getWord(Language.Scene.Prefabs, "[공지] ") + ed_Data.st_EventTitle;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 110);
            tx_Time.gameObject.SetActive(false);
            tf_SubItemList.gameObject.SetActive(false);
        }
        else
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read, so both saved times must be parseable.
            DateTime dt_Start = DateTime.Parse(ed_Data.dt_EventStartTime);
            DateTime dt_Finish = DateTime.Parse(ed_Data.dt_EventFinishTime);
            // The looked-up strings are used as custom DateTime format patterns, so translations
            // must keep specifiers such as MM, dd, HH and mm.
            tx_Time.text = dt_Start.ToString(Language.getWord(Language.Scene.Prefabs, "MM월 dd일  HH시 mm분부터\r\n"))
                + dt_Finish.ToString(Language.getWord(Language.Scene.Prefabs, "MM월 dd일  HH시 mm분까지"));

            // A sort outside 0 to 4 still gets the time text but no title and no reward content.
            if (ed_Data.it_EventSort == 1)
            {
                tx_Title.text = Language.getWord(Language.Scene.Prefabs, "[아이템] ") + ed_Data.st_EventTitle;

                oj_EventSubItem = Resources.Load("Prefabs/UIs/EventSubItem");
                // Codes and counts are parallel comma lists matched by position; the count list
                // needs at least as many entries as the code list, or indexing it throws.
                string[] a_SubSort = ed_Data.st_EventSubSort.Split(',');
                string[] a_SubCount = ed_Data.st_EventSubCount.Split(',');
                for (int a = 0; a < a_SubSort.Length; a++)
                {
                    GameObject go_Temp = Instantiate(oj_EventSubItem) as GameObject;
                    go_Temp.transform.SetParent(tf_SubItemList);
                    go_Temp.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Each reward sits 70 units left of the previous one, the first at x = 0.
                    go_Temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(a * -70, 0);
                    // Code ranges: 0 to 3 are fixed rewards, 10 to 19 shop items, 100 to 199
                    // materials and 200 to 299 weapons; any other code keeps the prefab's default
                    // sprite and text. int.Parse throws on a code that is not a number.
                    int it_Temp = int.Parse(a_SubSort[a]);
                    if (it_Temp == 0)    //Money
                    {
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(it_Temp, 0), typeof(Sprite)) as Sprite;
                        // The money count is parsed as a long and formatted by Util.getUnitNumber
                        // before the unit suffix; the other kinds show the count text exactly as
                        // stored.
                        go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "재산") + "\r\n"
                            + Util.getUnitNumber(long.Parse(a_SubCount[a])) + Language.getWord(Language.Scene.Prefabs, "만");
                    }
                    else if (it_Temp == 1) //DevilGem
                    {
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(it_Temp, 0), typeof(Sprite)) as Sprite;
                        go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "마계석") + "\r\n"
                            + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                    else if (it_Temp == 2) //Coupon
                    {
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(it_Temp, 0), typeof(Sprite)) as Sprite;
                        go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "스킨 조각") + "\r\n"
                            + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                    else if (it_Temp == 3) //Ticket
                    {
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(it_Temp, 0), typeof(Sprite)) as Sprite;
                        go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "경쟁전 티켓") + "\r\n"
                            + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                    else if (it_Temp / 10 == 1) //ShopItem
                    {
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(it_Temp, 0), typeof(Sprite)) as Sprite;
                        // The ones digit becomes the Params.ShopSort value, e.g. code 13 gives
                        // ShopSort 3.
                        go_Temp.transform.GetChild(0).GetComponent<Text>().text = Params.getShopName((Params.ShopSort)(it_Temp % 10)) + "\r\n"
                            + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                    else if (it_Temp / 100 == 1) //Material
                    {
                        // The material index is the last two digits and its tens digit picks one
                        // of four grade labels, e.g. code 127 gives material 27, grade 2. A tens
                        // digit above 3 sets the sprite but leaves the label as the prefab had it.
                        int it_Material = it_Temp % 100;
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load(Params.getMaterialPath(it_Material), typeof(Sprite)) as Sprite;
                        if (it_Material / 10 == 0)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "일반 재료") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                        else if (it_Material / 10 == 1)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "고급 재료") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                        else if (it_Material / 10 == 2)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "희귀 재료") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                        else if (it_Material / 10 == 3)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "고대 재료") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                    else if (it_Temp / 100 == 2) //Weapon
                    {
                        int it_Weapon = it_Temp % 100;
                        // The path appends the tens digit and then the ones digit, so code 205
                        // loads Images/UIs/Weapon/05 and code 231 loads Images/UIs/Weapon/31.
                        go_Temp.transform.GetComponent<Image>().sprite = Resources.Load("Images/UIs/Weapon/" + (it_Weapon / 10) + (it_Weapon % 10), typeof(Sprite)) as Sprite;
                        if (it_Weapon / 10 == 0)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "일반 무기") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                        else if (it_Weapon / 10 == 1)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "고급 무기") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                        else if (it_Weapon / 10 == 2)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "희귀 무기") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                        else if (it_Weapon / 10 == 3)
                            go_Temp.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "고대 무기") + "\r\n" + a_SubCount[a] + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                }
            }
            else if (ed_Data.it_EventSort == 2)
            {
                tx_Title.text = Language.getWord(Language.Scene.Prefabs, "[상점 세일] ") + ed_Data.st_EventTitle;
                // For sale, gem-bonus and buff events, tf_SubItemList itself must carry a Text
                // component, which gets a single line instead of reward icons.
                tf_SubItemList.GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "상점 아이템 세일!");
            }
            else if (ed_Data.it_EventSort == 3)
            {
                tx_Title.text = Language.getWord(Language.Scene.Prefabs, "[마계석 추가 증정] ") + ed_Data.st_EventTitle;
                tf_SubItemList.GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "마계석 구매 시 추가 증정!");
            }
            else if (ed_Data.it_EventSort == 4)
            {
                tx_Title.text = Language.getWord(Language.Scene.Prefabs, "[버프] ") + ed_Data.st_EventTitle;
                // The buff kind comes from the whole sub-sort string: "0", "1" or "2" pick a label
                // and the count is shown as a percentage; any other value leaves the text as the
                // prefab set it.
                if (ed_Data.st_EventSubSort == "0")
                    tf_SubItemList.GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "회사 출근 버프 ") + ed_Data.st_EventSubCount + "%";
                if (ed_Data.st_EventSubSort == "1")
                    tf_SubItemList.GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "세계 정복 버프 ") + ed_Data.st_EventSubCount + "%";
                if (ed_Data.st_EventSubSort == "2")
                    tf_SubItemList.GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "정복자 버프 ") + ed_Data.st_EventSubCount + "%";
            }
        }
    }
}
