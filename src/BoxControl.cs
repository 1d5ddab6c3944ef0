/*
 * Shows one reward in a box: setData splits an item index into a category and a number, then picks
 * the icon and a localized label from them, and stores a callback. The first click plays the click
 * sound, runs the callback and fires the "Active" animator trigger. A flag makes every later click
 * do nothing. Start localizes the prefab's own texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxControl : MonoBehaviour {
    /// <summary>
    /// Filled only by setData; any index it does not recognise leaves these unchanged.
    /// </summary>
    public Image im_Item;
    public Text tx_Item;

    public delegate void OnGetItem();
    public OnGetItem onGetItem;

    /// <summary>
    /// Must be assigned before OnClickItem runs, because it is used on the first click.
    /// </summary>
    public AudioControl audioControl;

    /// <summary>
    /// Becomes true on the first click and is never reset, so each box pays out at most once.
    /// </summary>
    bool bl_Active = false;

    void Start() {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }

    void Update() {

    }

    /// <summary>
    /// Call before the first click, since OnClickItem invokes the callback stored here.
    /// </summary>
    public void setData(int it_ItemIdx, int it_ItemCount, OnGetItem onGetItem) {
        this.onGetItem = onGetItem;

        // The hundreds part picks the category and the remainder picks the item. For example, 123
        // gives sort 1 and number 23, and 305 gives sort 3 and number 5.
        int it_Sort = it_ItemIdx / 100, it_Number = it_ItemIdx % 100;
        switch (it_Sort) {
            // Numbers 0 to 5 each choose a fixed icon and word key. Any other number leaves the
            // image and text as they were. Number 5 takes a different unit suffix key from the
            // others.
            case 0: {
                    //기타
                    if (0 == it_Number) {
                        im_Item.sprite = Resources.Load("Images/UIs/Icons/SkinPiece1", typeof(Sprite)) as Sprite;

                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "스킨 조각") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (1 == it_Number) {
                        im_Item.sprite = Resources.Load("Images/UIs/Icons/PVETicket1", typeof(Sprite)) as Sprite;

                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "경쟁전 티켓") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (2 == it_Number) {
                        im_Item.sprite = Resources.Load("Images/UIs/Icons/DevilGold1", typeof(Sprite)) as Sprite;

                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "마계석") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (3 == it_Number) {
                        im_Item.sprite = Resources.Load("Images/UIs/Icons/ReinforceProtect", typeof(Sprite)) as Sprite;

                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "강화 실패 보호") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (4 == it_Number) {
                        im_Item.sprite = Resources.Load("Images/UIs/Icons/AngelEvidence1", typeof(Sprite)) as Sprite;

                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "천족의 단서") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (5 == it_Number) {
                        im_Item.sprite = Resources.Load("Images/UIs/Icons/Money2", typeof(Sprite)) as Sprite;

                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "재산") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "만");
                    }
                }
                break;
            case 1: {
                    // The tens digit of the number is the grade. For number 23 the grade is 2,
                    // which selects the third label. Grades above 3 keep the icon but leave the
                    // text unchanged.
                    im_Item.sprite = Resources.Load(Params.getMaterialPath(it_Number), typeof(Sprite)) as Sprite;

                    int it_Grade = it_Number / 10;
                    if (0 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "일반 재료") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (1 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "고급 재료") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (2 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "희귀 재료") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (3 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "고대 재료") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                }
                break;
            case 2: {
                    // The folder name is the tens digit followed by the ones digit, so number 23
                    // loads "Images/UIs/Weapon/23" and number 5 loads "Images/UIs/Weapon/05".
                    im_Item.sprite = Resources.Load("Images/UIs/Weapon/" + (it_Number / 10 % 10) + (it_Number % 10), typeof(Sprite)) as Sprite;

                    // The grade branches below overwrite this text, so the shop-name label stays
                    // only when the grade falls outside 0 to 3.
                    tx_Item.text = Params.getShopName((Params.ShopSort)it_Number) + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");

                    int it_Grade = it_Number / 10;
                    if (0 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "일반 무기") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (1 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "고급 무기") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (2 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "희귀 무기") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    } else if (3 == it_Grade) {
                        tx_Item.text = Language.getWord(Language.Scene.Prefabs, "고대 무기") + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                    }
                }
                break;
            case 3: {
                    // The same number is cast to Params.ShopSort for both the icon path and the
                    // label.
                    im_Item.sprite = Resources.Load(Params.getShopPath((Params.ShopSort)it_Number), typeof(Sprite)) as Sprite;

                    tx_Item.text = Params.getShopName((Params.ShopSort)it_Number) + " " + it_ItemCount + Language.getWord(Language.Scene.Prefabs, "개");
                }
                break;
            // Sorts with no case, such as any index of 400 or more, change nothing.
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the flag before invoking the callback, so a click during the callback cannot claim the
    /// item again.
    /// </summary>
    public void OnClickItem() {
        if (false == bl_Active) {
            audioControl.PlayButtonClick();
            bl_Active = true;

            onGetItem();

            // The Animator on this GameObject needs an "Active" trigger parameter.
            GetComponent<Animator>().SetTrigger("Active");
        }
    }
}
