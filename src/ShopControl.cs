/*
 * Runs a shop panel that sells items for two in-game currencies, shows exchange offers and timed
 * sales, runs a name-change flow and starts package purchases. Start places the panel, loads the
 * pending-marker list, paints both lists and starts SaleTimer, which repeats itself every second.
 * Button handlers check what they can locally, then post requests through the shared WWWHelper.
 * OnHttpRequest gets the responses by url, writes the results into SaveData, repaints and raises
 * the optional change callback. Item prices are read from SaveData entries, so a SaveData change
 * shows only after RefreshShopList and setShopMoney run. The response handler is subscribed in
 * Start and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Item codes stored in it_ShopIdx decide which sub-panel is used. Code 10 opens the name-change
/// panel. Codes 100 to 199 open the package panel, with the variant in the last two digits. Any
/// other code opens the quantity panel and is cast to Params.ShopSort for names and prices.
/// </summary>
public class ShopControl : MonoBehaviour {

    /// <summary>
    /// A callback with no arguments, raised after a ShopBuy success, a plain gold charge or a name
    /// change, so the owner of this panel can refresh its own display.
    /// </summary>
    public delegate void ShopItemChange();

    /// <summary>
    /// Holds the item rows. Its first child's first child is the row container cached as
    /// tf_ShopList. It is shown or hidden opposite go_ExchangeList by OnClickChange.
    /// </summary>
    public GameObject go_ShopList;
    public GameObject go_ExchangeList;
    /// <summary>
    /// The quantity panel for regular items. setShopCountMoney does nothing while it is hidden, so
    /// prices are only recomputed when it is visible.
    /// </summary>
    public GameObject go_ShopCount;
    /// <summary>
    /// A loading overlay handed to purchaser in Start and hidden whenever a DevilGoldBuy_v3
    /// response arrives, whatever its code.
    /// </summary>
    public GameObject go_LoadingShop;
    public GameObject go_NameChange;
    public GameObject go_Package;

    /// <summary>
    /// The label of the list toggle button. Its text always describes the list that is currently
    /// hidden.
    /// </summary>
    public Text tx_Change;
    public Text tx_Money;
    public Text tx_DevilGold;
    public Text tx_ShopCount;
    public Text tx_ShopCountMoney;
    public Text tx_ShopCountDevilGold;
    public Text tx_ShopCountTitle;
    public Text tx_DevilkingName;
    public Text tx_DuplicateName;
    public Text tx_Exchange60Money;
    public Text tx_Exchange210Money;
    public Text tx_Exchange640Money;
    public Text tx_Exchange1100Money;
    public Text tx_Exchange2300Money;
    /// <summary>
    /// Shows the weighted name length computed each frame in Update. It is left blank while the
    /// count is zero.
    /// </summary>
    public Text tx_NameCount;
    public Text tx_PackageTitle;
    public Text tx_PackageContent;
    public Text tx_PackageButton;

    /// <summary>
    /// The name confirm button. Only an OK DuplicateCheck reply enables it; editing the name,
    /// reopening the panel or a DUPLICATED reply disables it again.
    /// </summary>
    public Button bt_NameSet;

    /// <summary>
    /// The store purchaser. It receives the shared WWWHelper and the loading overlay in Start, and
    /// is asked to buy a package product after CheckPurchase replies NOT_EXISTS.
    /// </summary>
    public CompleteProject.Purchaser purchaser;

    /// <summary>
    /// Cached row containers. Shop rows from child 3 onward map to Params.ShopSort value index
    /// minus 3. Exchange rows map one to one to Params.Exchange values.
    /// </summary>
    Transform tf_ShopList;
    Transform tf_ExchangeList;
    WWWHelper wwwHelper;

    /// <summary>
    /// The code of the last clicked item. It is kept so the buy buttons, the close handling and the
    /// package responses all know which item is meant.
    /// </summary>
    int it_ShopIdx;
    /// <summary>
    /// The quantity in the count panel. It is reset to 1 on open and kept between 1 and 20 by the
    /// arrow buttons.
    /// </summary>
    int it_ShopCount;
    /// <summary>
    /// The weighted name length from Update, in which each OtherLetter character counts as 2. Both
    /// name checks compare it against 12.
    /// </summary>
    int it_NameCount;

    SaveData saveData;
    ShopItemChange shopItemChange;
    /// <summary>
    /// Shop indexes that carry a pending marker, held as the decimal strings split from the saved
    /// comma list. It is filled once in Start and not changed afterwards.
    /// </summary>
    private ArrayList al_NotifShopIdxList;

	void Start () {
        // Registers ClickClose as the back-key action for the whole panel. OnClickClose pops this
        // entry before it closes the panel.
        BackKeyControl.AddClose(() => { ClickClose(); });

        Language.changeWords(Language.Scene.Prefabs, transform);

        // Reparents the panel under the object named UI and zeroes the offsets, so that with
        // stretched anchors the RectTransform covers its parent. Position, scale and rotation are
        // reset as well.
        transform.SetParent(GameObject.Find("UI").transform);
        GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        GetComponent<RectTransform>().localRotation = Quaternion.identity;

        // Caches the content objects two levels down in each list. The row index math in the other
        // methods assumes this layout.
        tf_ShopList = go_ShopList.transform.GetChild(0).GetChild(0);
        tf_ExchangeList = go_ExchangeList.transform.GetChild(0).GetChild(0);

        // Subscribes before any post, so the reply to the NotifShop request below reaches
        // OnHttpRequest. The purchaser shares the same helper and the same loading overlay.
        wwwHelper = WWWHelper.Instance;
        wwwHelper.OnHttpRequest += OnHttpRequest;
        purchaser.setWWWHelper(wwwHelper);
        purchaser.go_Loading = go_LoadingShop;
        
        saveData = SaveData.Instance();
        // An empty saved string gives an empty list; otherwise the string is split on commas, so
        // "3,7" becomes the entries "3" and "7". These are compared later as strings, not numbers.
        al_NotifShopIdxList = saveData.getNotifData().st_NotifShopIdxList == string.Empty ? new ArrayList() : new ArrayList(saveData.getNotifData().st_NotifShopIdxList.Split(','));
        if (al_NotifShopIdxList.Count > 0)
        {
            // Posts NotifShop only when there are markers. An OK reply clears the saved string,
            // but this in-memory list is kept, so the dots remain for the life of the panel.
            wwwHelper.post("NotifShop", null, true, null);
        }

        // Paints all shop rows before SaleTimer first runs one second later.
        RefreshShopList();

        // The first paint of the exchange rows. SaleTimer repeats the same logic every second
        // afterwards.
        for(int i = 0; i < tf_ExchangeList.childCount; i++)
        {
            // A sale applies only when its percentage is nonzero and the current time lies between
            // start and finish, both ends included.
            if (saveData.getDataExchange((Params.Exchange)i).it_DevilGoldSale != 0 && Util.getParsedDate(saveData.getDataExchange((Params.Exchange)i).dt_DevilGoldSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataExchange((Params.Exchange)i).dt_DevilGoldSaleFinish) >= Util.NowTime())
            {
                tf_ExchangeList.GetChild(i).GetChild(4).gameObject.SetActive(true);
                tf_ExchangeList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = saveData.getDataExchange((Params.Exchange)i).it_DevilGoldSale + Language.getWord(Language.Scene.Prefabs, "% 할인\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getDataExchange((Params.Exchange)i).dt_DevilGoldSaleFinish));
                tf_ExchangeList.GetChild(i).GetChild(1).gameObject.SetActive(false);
                tf_ExchangeList.GetChild(i).GetChild(2).gameObject.SetActive(true);
                // The bonus amount is rounded down. For example, 60 gold with a 10 percent sale
                // gives 60*110/100f = 66, and 75 with 15 gives 86.25, which is shown as 86.
                tf_ExchangeList.GetChild(i).GetChild(2).GetChild(1).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataExchange((Params.Exchange)i).it_DevilGold * (100 + saveData.getDataExchange((Params.Exchange)i).it_DevilGoldSale) / 100f));
            }
            else
            {
                // Outside a sale, the badge and the bonus line are hidden and child 1 is shown
                // instead.
                tf_ExchangeList.GetChild(i).GetChild(4).gameObject.SetActive(false);
                tf_ExchangeList.GetChild(i).GetChild(1).gameObject.SetActive(true);
                tf_ExchangeList.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
        }

        setShopMoney();


        // Started by name. SaleTimer starts itself again by the same name when it ends, forming a
        // one-second loop that stops when the component's object is destroyed.
        StartCoroutine("SaleTimer");
    }

    /// <summary>
    /// Every frame, counts the entered name with OtherLetter characters weighted 2. For example,
    /// two Hangul syllables plus "A" give 2+2+1 = 5. The result is stored for the 12 limit checked
    /// in OnClickDuplicateCheck and OnClickDevilkingNameSet.
    /// </summary>
    void Update()
    {
        int it_Count = 0;

        for (int i = 0; i < tx_DevilkingName.text.Length; i++)
        {
            if (CharUnicodeInfo.GetUnicodeCategory(tx_DevilkingName.text[i]) == UnicodeCategory.OtherLetter)
            {
                it_Count += 2;
            }
            else
            {
                it_Count++;
            }
        }


        // A zero count blanks the counter rather than showing 0.
        if(it_Count == 0)
        {
            tx_NameCount.text = string.Empty;
        }
        else
        {
            tx_NameCount.text = string.Empty + it_Count;
        }

        it_NameCount = it_Count;
    }

    /// <summary>
    /// Waits one second, refreshes the sale badges, countdowns and prices on both lists, then
    /// starts a new copy of itself. As a result it runs once per second while the component can run
    /// coroutines.
    /// </summary>
    private IEnumerator SaleTimer()
    {
        yield return new WaitForSeconds(1f);

        for (int i = 3; i < tf_ShopList.childCount; i++)
        {
            if (saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)(i - 3)).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)(i - 3)).dt_ShopSaleFinish) >= Util.NowTime())
            {
                // The countdown text is rewritten on every tick. The prices below are rewritten
                // only when the badge's active state flips, so the start or end of a sale repaints
                // them once.
                tf_ShopList.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>().text = saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale + Language.getWord(Language.Scene.Prefabs, "% 추가\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getDataShop((Params.ShopSort)(i - 3)).dt_ShopSaleFinish));

                if (!tf_ShopList.GetChild(i).GetChild(5).gameObject.activeSelf)
                {
                    tf_ShopList.GetChild(i).GetChild(5).gameObject.SetActive(true);
                    // The discounted price is rounded down after applying the percentage. For
                    // example, 999 with 15 off gives 999*85/100f = 849.15, which is shown as 849.
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopMoney * (100 - saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale) / 100f)) + Language.getWord(Language.Scene.Prefabs, "만");
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(1).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopDevilGold * (100 - saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale) / 100f)) + Language.getWord(Language.Scene.Prefabs, "개");

                    if (i == it_ShopCount)
                    {
                        setShopCountMoney();
                    }
                }
            }
            else
            {
                // When a sale ends, the badge is hidden and the full prices are restored once, for
                // the same reason as the flip check above.
                if (tf_ShopList.GetChild(i).GetChild(5).gameObject.activeSelf)
                {
                    tf_ShopList.GetChild(i).GetChild(5).gameObject.SetActive(false);
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopMoney) + Language.getWord(Language.Scene.Prefabs, "만");
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(1).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopDevilGold) + Language.getWord(Language.Scene.Prefabs, "개");

                    if (i == it_ShopCount)
                    {
                        setShopCountMoney();
                    }
                }
            }
        }



        // Exchange rows are fully repainted on every tick, unlike shop rows, which repaint their
        // prices only on a flip.
        for (int i = 0; i < tf_ExchangeList.childCount; i++)
        {
            if (saveData.getDataExchange((Params.Exchange)i).it_DevilGoldSale != 0 && Util.getParsedDate(saveData.getDataExchange((Params.Exchange)i).dt_DevilGoldSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataExchange((Params.Exchange)i).dt_DevilGoldSaleFinish) >= Util.NowTime())
            {
                tf_ExchangeList.GetChild(i).GetChild(4).gameObject.SetActive(true);
                tf_ExchangeList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = saveData.getDataExchange((Params.Exchange)i).it_DevilGoldSale + Language.getWord(Language.Scene.Prefabs, "% 할인\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getDataExchange((Params.Exchange)i).dt_DevilGoldSaleFinish));
                tf_ExchangeList.GetChild(i).GetChild(1).gameObject.SetActive(false);
                tf_ExchangeList.GetChild(i).GetChild(2).gameObject.SetActive(true);
                tf_ExchangeList.GetChild(i).GetChild(2).GetChild(1).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataExchange((Params.Exchange)i).it_DevilGold * (100 + saveData.getDataExchange((Params.Exchange)i).it_DevilGoldSale) / 100f));
            }
            else
            {
                tf_ExchangeList.GetChild(i).GetChild(4).gameObject.SetActive(false);
                tf_ExchangeList.GetChild(i).GetChild(1).gameObject.SetActive(true);
                tf_ExchangeList.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
        }

        StartCoroutine("SaleTimer");
    }

    /// <summary>
    /// Repaints every shop row from SaveData: whether the three special rows are available, the
    /// holding or expiry label, the marker dot, the sale badge and both prices. It is called from
    /// Start and after each successful purchase response, after SaveData has been updated.
    /// </summary>
    public void RefreshShopList()
    {
        //곽차박스
        tf_ShopList.GetChild(0).GetComponent<Button>().interactable = saveData.getUserShopCount(Params.ShopSort.SoFar) == 0;
        // Child 0 can be clicked only until it has been bought once. Its label follows the same
        // test.
        tf_ShopList.GetChild(0).GetChild(3).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.SoFar) == 0 ? Language.getWord(Language.Scene.Prefabs, "눌러서 자세히 보기") : Language.getWord(Language.Scene.Prefabs, "구매 완료");

        //마왕거부 선언문
        if(saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
        {
            // Child 1 is offered only while the devil king rank is -1 and it has not been bought
            // yet. Any other rank makes it unavailable, whatever the purchase count.
            if (saveData.getUserShopCount(Params.ShopSort.DevilkingRefuse) == 0)
            {
                tf_ShopList.GetChild(1).GetComponent<Button>().interactable = true;
                tf_ShopList.GetChild(1).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "눌러서 자세히 보기");
            }
            else
            {
                tf_ShopList.GetChild(1).GetComponent<Button>().interactable = false;
                tf_ShopList.GetChild(1).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "구매 완료");
            }
        }
        else
        {
            tf_ShopList.GetChild(1).GetComponent<Button>().interactable = false;
            tf_ShopList.GetChild(1).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "구매 불가능");
        }

        //스킨 조각 양도서
        if (saveData.getUserDevilkingData().it_UserDevilkingFame >= 10)
        {
            // Child 2 needs a fame of at least 10 and no earlier purchase. Below 10 it is shown as
            // unavailable.
            if (saveData.getUserShopCount(Params.ShopSort.SkinPiece) == 0)
            {
                tf_ShopList.GetChild(2).GetComponent<Button>().interactable = true;
                tf_ShopList.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "눌러서 자세히 보기");
            }
            else
            {
                tf_ShopList.GetChild(2).GetComponent<Button>().interactable = false;
                tf_ShopList.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "구매 완료");
            }
        }
        else
        {
            tf_ShopList.GetChild(2).GetComponent<Button>().interactable = false;
            tf_ShopList.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "구매 불가능");
        }

        // Rows from child 3 onward map to Params.ShopSort value i - 3, the same mapping that
        // SaleTimer uses.
        for (int i = 3; i < tf_ShopList.childCount; i++)
        {
            if(i - 3 == (int)Params.ShopSort.PVETicket)
            {
                // The count shown is the user's ticket total plus the purchased count for this
                // sort.
                tf_ShopList.GetChild(i).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "현재 보유 : ") + (saveData.getUserData().it_UserPVETicket + saveData.getUserShopCount((Params.ShopSort)(i - 3))) + Language.getWord(Language.Scene.Prefabs, "개");
            }
            else if(i - 3 == (int)Params.ShopSort.HouseBooster || i - 3 == (int)Params.ShopSort.ADFreePass)
            {
                // Both of these sorts show the ad-free finish time. An empty or past time shows
                // the apply-on-purchase text; otherwise the time is formatted with a localized
                // date pattern.
                if (saveData.getUserData().dt_UserADFreeFinishTime == string.Empty || Util.getParsedDate(saveData.getUserData().dt_UserADFreeFinishTime) < Util.NowTime())
                {
                    tf_ShopList.GetChild(i).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "<size=25>구매 시 바로 적용</size>");
                }
                else
                {
                    tf_ShopList.GetChild(i).GetChild(3).GetComponent<Text>().text = Util.getParsedDate(saveData.getUserData().dt_UserADFreeFinishTime).ToString(Language.getWord(Language.Scene.Prefabs, "MM월 dd일 HH시 mm분까지"));
                }

            }else if(i != 10)
            {
                // Other rows show the purchased count, except child 10, which keeps whatever label
                // it already has.
                tf_ShopList.GetChild(i).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "현재 보유 : ") + saveData.getUserShopCount((Params.ShopSort)(i - 3)) + Language.getWord(Language.Scene.Prefabs, "개");
            }
           
            // The marker dot is shown when the saved list contains this sort's index as a string,
            // for example "4" for child 7.
            tf_ShopList.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(al_NotifShopIdxList.Contains(i - 3 + string.Empty));

            if (saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)(i - 3)).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)(i - 3)).dt_ShopSaleFinish) >= Util.NowTime())
            {
                tf_ShopList.GetChild(i).GetChild(5).gameObject.SetActive(true);
                tf_ShopList.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>().text = saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale + Language.getWord(Language.Scene.Prefabs, "% 할인\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getDataShop((Params.ShopSort)(i - 3)).dt_ShopSaleFinish));
                // A money price of -1 marks an item that cannot be bought with money. The money
                // price is replaced by a label, while the gold price is still shown.
                if (saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopMoney == -1)
                {
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "구매 불가");
                }
                else
                {
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopMoney * (100 - saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale)/100f)) + Language.getWord(Language.Scene.Prefabs, "만");
                }
                tf_ShopList.GetChild(i).GetChild(4).GetChild(1).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopDevilGold * (100 - saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopSale)/100f)) + Language.getWord(Language.Scene.Prefabs, "개");
            }
            else
            {
                tf_ShopList.GetChild(i).GetChild(5).gameObject.SetActive(false);
                if (saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopMoney == -1)
                {
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "구매 불가");
                }
                else
                {
                    tf_ShopList.GetChild(i).GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopMoney) + Language.getWord(Language.Scene.Prefabs, "만");
                }
                tf_ShopList.GetChild(i).GetChild(4).GetChild(1).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getDataShop((Params.ShopSort)(i - 3)).it_ShopDevilGold) + Language.getWord(Language.Scene.Prefabs, "개");
            }
        }
    }

    /// <summary>
    /// Stores a single callback. A later call replaces the earlier one, and passing null turns the
    /// notifications off.
    /// </summary>
    public void setOnShopItemChange(ShopItemChange shopItemChange)
    {
        this.shopItemChange = shopItemChange;
    }

    /// <summary>
    /// Writes the current money and gold from SaveData into the header, each with its localized
    /// unit suffix. Call it after any change to the balances.
    /// </summary>
    public void setShopMoney()
    {
        tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Prefabs, "만");
        tx_DevilGold.text = Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Prefabs, "개");
    }

    /// <summary>
    /// Shows the total cost of it_ShopCount units of the selected item, but only while the quantity
    /// panel is open. The unit price is discounted and rounded down before multiplying: 999 with 15
    /// off and a count of 3 gives 849*3 = 2547. A money price of -1 disables the money button.
    /// </summary>
    public void setShopCountMoney()
    {
        if (go_ShopCount.activeSelf)
        {
            if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleFinish) >= Util.NowTime())
            {
                if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopMoney == -1)
                {
                    tx_ShopCountMoney.text = Language.getWord(Language.Scene.Prefabs, "구매 불가");
                    // The money text's parent holds the Button, so disabling it keeps
                    // OnClickBuyMoney from being clicked for items that cannot be bought with
                    // money.
                    tx_ShopCountMoney.transform.parent.GetComponent<Button>().interactable = false;
                }
                else
                {
                    tx_ShopCountMoney.text = Util.getUnitNumber((int)(saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopMoney * (100 - saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale) / 100f) * it_ShopCount) + Language.getWord(Language.Scene.Prefabs, "만");
                    tx_ShopCountMoney.transform.parent.GetComponent<Button>().interactable = true;
                }
                tx_ShopCountDevilGold.text = Util.getUnitNumber((int)(saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopDevilGold * (100 - saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale) / 100f) * it_ShopCount) + Language.getWord(Language.Scene.Prefabs, "개");
            }
            else
            {
                if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopMoney == -1)
                {
                    tx_ShopCountMoney.text = Language.getWord(Language.Scene.Prefabs, "구매 불가");
                    tx_ShopCountMoney.transform.parent.GetComponent<Button>().interactable = false;
                }
                else
                {
                    // Without a sale, the total is simply the unit price times the count, for
                    // example 500 * 4 = 2000.
                    tx_ShopCountMoney.text = Util.getUnitNumber((saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopMoney) * it_ShopCount) + Language.getWord(Language.Scene.Prefabs, "만");
                    tx_ShopCountMoney.transform.parent.GetComponent<Button>().interactable = true;
                }
                tx_ShopCountDevilGold.text = Util.getUnitNumber(saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopDevilGold * it_ShopCount) + Language.getWord(Language.Scene.Prefabs, "개");
            }
        }   
    }

    /// <summary>
    /// Moves the panel under another parent, sets its world position to the origin and zeroes its
    /// offsets. Unlike Start, it leaves scale and rotation unchanged.
    /// </summary>
    public void setParent(Transform tf_Parent)
    {
        transform.SetParent(tf_Parent);
        transform.position = new Vector3(0, 0, 0);
        GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
    }

    /// <summary>
    /// Destroys the panel, which also runs OnDestroy and unsubscribes the response handler.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The button path for closing. It pops the back-key entry pushed in Start, so the back key and
    /// the button stay in step, then plays the close animation.
    /// </summary>
    public void OnClickClose()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        ClickClose();
    }

    /// <summary>
    /// Only sets the Finish animator trigger. The panel itself is destroyed through Close, not
    /// here.
    /// </summary>
    public void ClickClose()
    {
        GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Flips both lists, so exactly one stays visible as long as exactly one was visible before.
    /// The label is then chosen from the new state of the shop list.
    /// </summary>
    public void OnClickChange()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        go_ShopList.SetActive(!go_ShopList.activeSelf);
        go_ExchangeList.SetActive(!go_ExchangeList.activeSelf);

        tx_Change.text = go_ShopList.activeSelf ? Language.getWord(Language.Scene.Prefabs, "환전소로 이동") : Language.getWord(Language.Scene.Prefabs, "상점으로 이동");
    }

    /// <summary>
    /// Opens the sub-panel for the clicked item code and pushes ShopCountClose as the back-key
    /// action. Code 10 resets and opens the name-change panel. Codes 100 to 199 fill the package
    /// panel from the last two digits. Any other code opens the quantity panel with a count of 1.
    /// </summary>
    public void OnClickShopItem(int it_ShopIdx)
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        BackKeyControl.AddClose(() => { ShopCountClose(); });
        // Stored before branching, because the buy, close and response handlers all read this
        // field later.
        this.it_ShopIdx = it_ShopIdx;
        if (it_ShopIdx == 10)
        {
            // Reset so that a name checked on an earlier visit cannot be set without a new
            // duplicate check.
            bt_NameSet.interactable = false;
            tx_DevilkingName.text = string.Empty;
            tx_DuplicateName.text = Language.getWord(Language.Scene.Prefabs, "중복 확인");
            if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleFinish) >= Util.NowTime())
            {
                // Shows the name-change gold price, discounted and rounded down while the sale is
                // active.
                bt_NameSet.transform.GetChild(1).GetComponent<Text>().text = Util.getUnitNumber((int)(saveData.getDataShop(Params.ShopSort.NameChange).it_ShopDevilGold * (100 - saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale) / 100f)) + Language.getWord(Language.Scene.Prefabs, "개");
            }
            else
            {
                bt_NameSet.transform.GetChild(1).GetComponent<Text>().text = Util.getUnitNumber(saveData.getDataShop(Params.ShopSort.NameChange).it_ShopDevilGold) + Language.getWord(Language.Scene.Prefabs, "개");
            }

            go_NameChange.SetActive(true);
        }
        else if (it_ShopIdx / 100 == 1)
        {
            if (it_ShopIdx % 100 == 1)
            {
                tx_PackageTitle.text = Language.getWord(Language.Scene.Prefabs, "뉴비 패키지");
                tx_PackageContent.text = Language.getWord(Language.Scene.Prefabs, "<color=#FEB030FF>스킨 조각 30개\r\n강화 실패 보호 2개\r\n일반 무기 1개</color>\r\n피로 회복제 5개\r\n강화 확률 증가 5개\r\n강화 초기화 2개\r\n회사 부스터 5개\r\n광고 프리패스 7일");
                tx_PackageButton.text = Language.getWord(Language.Scene.Prefabs, "구매하기") + "-" + Language.getWord(Language.Scene.Prefabs, "33,000원");
            }
            else if (it_ShopIdx % 100 == 2)
            {
                tx_PackageTitle.text = Language.getWord(Language.Scene.Prefabs, "프로 패키지");
                tx_PackageContent.text = Language.getWord(Language.Scene.Prefabs, "<color=#FEB030FF>스킨 조각 60개\r\n강화 실패 보호 4개\r\n고급 무기 1개</color>\r\n피로 회복제 10개\r\n강화 확률 증가 5개\r\n강화 초기화 2개\r\n회사 부스터 5개\r\n광고 프리패스 7일");
                tx_PackageButton.text = Language.getWord(Language.Scene.Prefabs, "구매하기") + "-" + Language.getWord(Language.Scene.Prefabs, "44,000원");
            }
            else if (it_ShopIdx % 100 == 3)
            {
                tx_PackageTitle.text = Language.getWord(Language.Scene.Prefabs, "베테랑 패키지");
                tx_PackageContent.text = Language.getWord(Language.Scene.Prefabs, "<color=#FEB030FF>스킨 조각 100개\r\n강화 실패 보호 6개\r\n희귀 무기 1개</color>\r\n피로 회복제 15개\r\n강화 확률 증가 5개\r\n강화 초기화 2개\r\n회사 부스터 5개\r\n광고 프리패스 7일");
                tx_PackageButton.text = Language.getWord(Language.Scene.Prefabs, "구매하기") + "-" + Language.getWord(Language.Scene.Prefabs, "55,000원");
            }

            go_Package.SetActive(true);
        }
        else
        {
            // Any other code is cast to Params.ShopSort for the title and the prices. The count
            // starts at 1, and the label is set before pricing.
            it_ShopCount = 1;
            tx_ShopCountTitle.text = Params.getShopName((Params.ShopSort)it_ShopIdx);
            tx_ShopCount.text = it_ShopCount + string.Empty;
            go_ShopCount.SetActive(true);

            setShopCountMoney();
        }
        
    }

    /// <summary>
    /// Hides the package panel and asks the server, through CheckPurchase, whether this package was
    /// already bought. The store purchase starts only from that response.
    /// </summary>
    public void OnClickPackageBuy()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        go_Package.SetActive(false);
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("it_ShopIdx", it_ShopIdx + string.Empty);
        wwwHelper.post("CheckPurchase", null, true, wWWForm);
    }

    /// <summary>
    /// Raises the count by one, up to 20, and reprices. At 20 the click only plays the sound.
    /// </summary>
    public void OnClickShopCountUp()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        if (it_ShopCount < 20) {
            it_ShopCount++;
            tx_ShopCount.text = it_ShopCount + string.Empty;
            setShopCountMoney();
        }
    }

    /// <summary>
    /// Lowers the count by one, down to 1, and reprices. At 1 the click only plays the sound.
    /// </summary>
    public void OnClickShopCountDown()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        if (it_ShopCount > 1)
        {
            it_ShopCount--;
            tx_ShopCount.text = it_ShopCount + string.Empty;
            setShopCountMoney();
        }
    }

    /// <summary>
    /// The button path for closing the sub-panel. It pops the back-key entry pushed by
    /// OnClickShopItem, then closes the sub-panel.
    /// </summary>
    public void OnClickShopCountClose()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        ShopCountClose();
    }

    /// <summary>
    /// Closes whichever sub-panel OnClickShopItem opened, using the same item-code dispatch, so it
    /// must run before it_ShopIdx changes.
    /// </summary>
    public void ShopCountClose()
    {
        if (it_ShopIdx == 10)
        {
            go_NameChange.SetActive(false);
        }
        else if (it_ShopIdx / 100 == 1)
        {
            go_Package.SetActive(false);
        }
        else
        {
            go_ShopCount.SetActive(false);
        }
    }

    /// <summary>
    /// Computes the gold total the same way setShopCountMoney displays it and checks the local
    /// balance. It then either posts ShopBuy with buy sort 1 or shows a shortage popup with the
    /// needed and current amounts. The server can still refuse, which arrives as NO_REGISTRATION in
    /// OnHttpRequest.
    /// </summary>
    public void OnClickBuyDevilGold()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        int it_Total = 0;

        if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleFinish) >= Util.NowTime())
        {
            it_Total = (int)(saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopDevilGold * (100 - saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale) / 100f) * it_ShopCount;
        }
        else
        {
            it_Total = (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopDevilGold) * it_ShopCount;
        }

        if (saveData.getUserData().it_UserDevilGold >= it_Total)
        {
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("it_ShopIdx", it_ShopIdx + string.Empty);
            wWWForm.AddField("it_ShopCount", it_ShopCount + string.Empty);
            wWWForm.AddField("it_ShopBuySort", "1");
            wwwHelper.post("ShopBuy", null, true, wWWForm);
        }
        else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "마계석 부족"),
                Language.getWord(Language.Scene.Prefabs, "마계석이 부족합니다\r\n\r\n필요 마계석 ") + Util.getUnitNumber(it_Total) + Language.getWord(Language.Scene.Prefabs, "개\r\n현재 마계석 ") + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Prefabs, "개"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
    }

    /// <summary>
    /// The money version of OnClickBuyDevilGold. It sends buy sort 0 and compares the total against
    /// the long money balance; otherwise the steps are the same.
    /// </summary>
    public void OnClickBuyMoney()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();
        int it_Total = 0;

        if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleFinish) >= Util.NowTime())
        {
            it_Total = (int)(saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopMoney * (100 - saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale) / 100f) * it_ShopCount;
        }
        else
        {
            it_Total = (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopMoney) * it_ShopCount;
        }

        if (saveData.getUserData().lg_UserMoney >= it_Total)
        {
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("it_ShopIdx", it_ShopIdx + string.Empty);
            wWWForm.AddField("it_ShopCount", it_ShopCount + string.Empty);
            wWWForm.AddField("it_ShopBuySort", "0");
            wwwHelper.post("ShopBuy", null, true, wWWForm);
        }
        else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "현금 부족"),
                Language.getWord(Language.Scene.Prefabs, "현금이 부족합니다\r\n\r\n필요 현금 ") + Util.getUnitNumber(it_Total) + Language.getWord(Language.Scene.Prefabs, "만\r\n현재 현금 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Prefabs, "만"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
    }

    /// <summary>
    /// Rejects, with popups, a name that is blank or only whitespace and a weighted length over 12.
    /// Otherwise it posts the untrimmed text as DuplicateCheck, and the reply enables or disables
    /// bt_NameSet.
    /// </summary>
    public void OnClickDuplicateCheck()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        if(tx_DevilkingName.text.Trim().Length == 0 || it_NameCount == 0)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "글자수 제한"),
                Language.getWord(Language.Scene.Prefabs, "이름을 입력해주세요"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
        else if(it_NameCount > 12)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "글자수 제한"),
                Language.getWord(Language.Scene.Prefabs, "12글자 이하의 이름을\r\n입력해주세요"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
        else
        {
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("st_UserDevilkingName", tx_DevilkingName.text);
            wwwHelper.post("DuplicateCheck", null, true, wWWForm);
        }
    }

    /// <summary>
    /// Checks, in this order, the gold price, a blank name and the 12 limit before posting
    /// DevilkingNameChange. A player short of gold therefore sees the gold popup even when the name
    /// is empty.
    /// </summary>
    public void OnClickDevilkingNameSet()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        // The stone check uses the price shown on the set button, with any active sale applied.
        int it_NamePrice = saveData.getDataShop(Params.ShopSort.NameChange).it_ShopDevilGold;
        if (saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale != 0 && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleStart) <= Util.NowTime() && Util.getParsedDate(saveData.getDataShop((Params.ShopSort)it_ShopIdx).dt_ShopSaleFinish) >= Util.NowTime())
        {
            it_NamePrice = (int)(saveData.getDataShop(Params.ShopSort.NameChange).it_ShopDevilGold * (100 - saveData.getDataShop((Params.ShopSort)it_ShopIdx).it_ShopSale) / 100f);
        }
        // The comparison uses the same possibly discounted price that OnClickShopItem put on the
        // button.
        if (saveData.getUserData().it_UserDevilGold < it_NamePrice)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "마계석 부족"),
                Language.getWord(Language.Scene.Prefabs, "마계석이 부족합니다\r\n\r\n필요 마계석 ") + Util.getUnitNumber(it_NamePrice) + Language.getWord(Language.Scene.Prefabs, "개\r\n현재 마계석 ") + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Prefabs, "개"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
        else if (tx_DevilkingName.text.Trim().Length == 0 || it_NameCount == 0)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "글자수 제한"),
                Language.getWord(Language.Scene.Prefabs, "이름을 입력해주세요"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
        else if (it_NameCount > 12)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                GameObject.Find("UI").transform,
                Language.getWord(Language.Scene.Prefabs, "글자수 제한"),
                Language.getWord(Language.Scene.Prefabs, "12글자 이하의 이름을\r\n입력해주세요"),
                Language.getWord(Language.Scene.Prefabs, "확인"));
        }
        else
        {
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("st_UserDevilkingName", tx_DevilkingName.text);

            wwwHelper.post("DevilkingNameChange", null, true, wWWForm);
        }
    }

    /// <summary>
    /// Resets the name field, the check label and the set button, the same reset OnClickShopItem
    /// performs for code 10.
    /// </summary>
    public void OnChangeDevilkingName()
    {
        bt_NameSet.interactable = false;
        tx_DevilkingName.text = string.Empty;
        tx_DuplicateName.text = Language.getWord(Language.Scene.Prefabs, "중복 확인");
    }

    /// <summary>
    /// Handles responses from the shared WWWHelper, branching first on the url and then on
    /// Header.Code. Codes that a branch does not test are ignored. The body is parsed before the
    /// url is checked, and JObject.Parse throws on text that is not JSON.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        JObject jo_Data = JObject.Parse(unityWebRequest.downloadHandler.text);

        if (st_Url == "ShopBuy")
        {
            if (jo_Data["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Buy sort 0 means money and anything else means gold, matching the 0 and 1 sent
                // by the two buy buttons. The server's remaining asset replaces the local balance.
                if ((int)jo_Data["Data"]["it_ShopBuySort"] == 0)
                {
                    saveData.getUserData().lg_UserMoney = (long)jo_Data["Data"]["lg_UserAsset"];
                }
                else
                {
                    saveData.getUserData().it_UserDevilGold = (int)jo_Data["Data"]["lg_UserAsset"];
                }
                
                // Adds the bought quantity to the stored count of the item the server names, not
                // the local selection.
                saveData.setUserShopCount((Params.ShopSort)(int)jo_Data["Data"]["it_ShopIdx"], saveData.getUserShopCount((Params.ShopSort)(int)jo_Data["Data"]["it_ShopIdx"]) + (int)jo_Data["Data"]["it_ShopCount"]);

                // The ad-free finish time is present only for some items, so it is read only when
                // the key exists.
                if (((JObject)jo_Data["Data"]).TryGetValue("dt_UserADFreeFinishTime", out JToken jo_Token))
                {
                    saveData.getUserData().dt_UserADFreeFinishTime = (string)jo_Token;
                }

                // SaveData is updated first because RefreshShopList and setShopMoney read from it.
                RefreshShopList();

                GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().SubPlayEffectSound(Params.AudioClip.ItemGet);

                setShopMoney();
                if (shopItemChange != null)
                {
                    shopItemChange();
                }

                go_ShopCount.SetActive(false);
            }
            else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.NO_REGISTRATION)
            {
                // On NO_REGISTRATION the server's balances replace the local ones before the popup
                // is built, so the popup shows the server's amount. it_AllShop carries the
                // required total.
                saveData.getUserData().lg_UserMoney = (long)jo_Data["Data"]["lg_UserMoney"];
                saveData.getUserData().it_UserDevilGold = (int)jo_Data["Data"]["it_UserDevilGold"];
                setShopMoney();

                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;

                if ((int)jo_Data["Data"]["it_ShopBuySort"] == 0)
                {
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Prefabs, "현금 부족"),
                    Language.getWord(Language.Scene.Prefabs, "현금이 부족합니다\r\n\r\n필요 현금 ") + Util.getUnitNumber((int)jo_Data["Data"]["it_AllShop"]) + Language.getWord(Language.Scene.Prefabs, "만\r\n현재 현금 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Prefabs, "만"),
                    Language.getWord(Language.Scene.Prefabs, "확인"));
                }
                else
                {
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                        GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Prefabs, "마계석 부족"),
                        Language.getWord(Language.Scene.Prefabs, "마계석이 부족합니다\r\n\r\n필요 마계석 ") + Util.getUnitNumber((int)jo_Data["Data"]["it_AllShop"]) + Language.getWord(Language.Scene.Prefabs, "개\r\n현재 마계석 ") + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Prefabs, "개"),
                        Language.getWord(Language.Scene.Prefabs, "확인"));
                }

                go_ShopCount.SetActive(false);
            }
        }
        else if(st_Url == "DevilGoldBuy_v3")
        {
            // Clears a stored flag and hides the loading overlay before checking the code, so both
            // happen for every result code.
            PlayerPrefs.DeleteKey("it_DevilGoldBuying");
            go_LoadingShop.SetActive(false);

            if(jo_Data["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // A product index below 100 is a plain gold charge. An index of 100 or more is a
                // package, and its reply carries the full inventory state.
                if ((int)jo_Data["Data"]["it_DevilGoldIdx"] / 100 == 0)
                {
                    saveData.getUserData().it_UserDevilGold = (int)jo_Data["Data"]["it_UserDevilGold"];

                    setShopMoney();

                    if (shopItemChange != null)
                    {
                        shopItemChange();
                    }

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                        GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Prefabs, "마계석 충전"),
                        Language.getWord(Language.Scene.Prefabs, "마계석 충전이\r\n완료 되었습니다!\r\n마계석 ") + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Prefabs, "개"),
                        Language.getWord(Language.Scene.Prefabs, "확인"));
                    GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().SubPlayEffectSound(Params.AudioClip.ItemGet);
                }
                else
                {
                    // The package contents replace the local skin pieces, protection count,
                    // ad-free time, weapon list, purchase counts and notification data with the
                    // server's values.
                    saveData.getUserData().it_UserSkinPiece = (int)jo_Data["Data"]["it_UserSkinPiece"];
                    saveData.getUserData().it_UserReinforceProtect = (int)jo_Data["Data"]["it_UserReinforceProtect"];
                    saveData.getUserData().dt_UserADFreeFinishTime = (string)jo_Data["Data"]["dt_UserADFreeFinishTime"];

                    SaveData.Instance().setWeaponList(jo_Data["Data"]["ja_WeaponList"].ToString());

                    JArray ja_UserShopList = (JArray)jo_Data["Data"]["ja_UserShopList"];

                    // Each server entry overwrites the stored count. Sorts that are not listed
                    // keep their old counts.
                    for(int i = 0; i < ja_UserShopList.Count; i++)
                    {
                        SaveData.Instance().setUserShopCount((Params.ShopSort)(int)ja_UserShopList[i]["it_ShopIdx"], (int)ja_UserShopList[i]["it_ShopCount"]);
                    }

                    SaveData.Instance().setNotifData(jo_Data["Data"]["jo_NotifData"].ToString());

                    RefreshShopList();

                    string st_Title = string.Empty;
                    // The title comes from this panel's it_ShopIdx, not from the it_DevilGoldIdx
                    // in the reply.
                    if (it_ShopIdx % 100 == 1)
                    {
                        st_Title = Language.getWord(Language.Scene.Prefabs, "뉴비 패키지");
                    }
                    else if (it_ShopIdx % 100 == 2)
                    {
                        st_Title = Language.getWord(Language.Scene.Prefabs, "프로 패키지");
                    }
                    else if (it_ShopIdx % 100 == 3)
                    {
                        st_Title = Language.getWord(Language.Scene.Prefabs, "베테랑 패키지");
                    }

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                        GameObject.Find("UI").transform,
                        st_Title,
                        Language.getWord(Language.Scene.Prefabs, "아이템을 모두 받았습니다!"),
                        Language.getWord(Language.Scene.Prefabs, "확인"));
                    GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().SubPlayEffectSound(Params.AudioClip.ItemGet);
                }
            }else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                // ALREADY repeats the state sync of the OK branch without the success sound or the
                // callback, and reports the receipt as already handled.
                if ((int)jo_Data["Data"]["it_DevilGoldIdx"] / 100 == 0)
                {
                    saveData.getUserData().it_UserDevilGold = (int)jo_Data["Data"]["it_UserDevilGold"];

                    setShopMoney();

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                        GameObject.Find("UI").transform,
                        Language.getWord(Language.Scene.Prefabs, "마계석 충전"),
                        Language.getWord(Language.Scene.Prefabs, "이미 결제 처리가\r\n완료된 영수증입니다"),
                        Language.getWord(Language.Scene.Prefabs, "확인"));
                }
                else
                {
                    saveData.getUserData().it_UserSkinPiece = (int)jo_Data["Data"]["it_UserSkinPiece"];
                    saveData.getUserData().it_UserReinforceProtect = (int)jo_Data["Data"]["it_UserReinforceProtect"];
                    saveData.getUserData().dt_UserADFreeFinishTime = (string)jo_Data["Data"]["dt_UserADFreeFinishTime"];

                    SaveData.Instance().setWeaponList(jo_Data["Data"]["ja_WeaponList"].ToString());

                    JArray ja_UserShopList = (JArray)jo_Data["Data"]["ja_UserShopList"];

                    for (int i = 0; i < ja_UserShopList.Count; i++)
                    {
                        SaveData.Instance().setUserShopCount((Params.ShopSort)(int)ja_UserShopList[i]["it_ShopIdx"], (int)ja_UserShopList[i]["it_ShopCount"]);
                    }

                    SaveData.Instance().setNotifData(jo_Data["Data"]["jo_NotifData"].ToString());

                    RefreshShopList();

                    string st_Title = string.Empty;
                    if (it_ShopIdx % 100 == 1)
                    {
                        st_Title = Language.getWord(Language.Scene.Prefabs, "뉴비 패키지");
                    }
                    else if (it_ShopIdx % 100 == 2)
                    {
                        st_Title = Language.getWord(Language.Scene.Prefabs, "프로 패키지");
                    }
                    else if (it_ShopIdx % 100 == 3)
                    {
                        st_Title = Language.getWord(Language.Scene.Prefabs, "베테랑 패키지");
                    }

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                        GameObject.Find("UI").transform,
                        st_Title,
                        Language.getWord(Language.Scene.Prefabs, "이미 결제 처리가\r\n완료된 영수증입니다"),
                        Language.getWord(Language.Scene.Prefabs, "확인"));
                }
            }else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                // LACK only shows a popup. No SaveData value changes here.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Prefabs, "구매 불가능"),
                    Language.getWord(Language.Scene.Prefabs, "게임을 다시 시작합니다"),
                    Language.getWord(Language.Scene.Prefabs, "확인"));
            }
            else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // NOT_EXISTS and ERROR show the same receipt message and change no state.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Prefabs, "마계석 충전"),
                    Language.getWord(Language.Scene.Prefabs, "잘못된 영수증입니다\r\n불법 프로그램 사용 시\r\n법적인 책임이 있습니다"),
                    Language.getWord(Language.Scene.Prefabs, "확인"));
            }else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Prefabs, "마계석 충전"),
                    Language.getWord(Language.Scene.Prefabs, "잘못된 영수증입니다\r\n불법 프로그램 사용 시\r\n법적인 책임이 있습니다"),
                    Language.getWord(Language.Scene.Prefabs, "확인"));
            }
        }
        else if(st_Url == "CheckPurchase")
        {
            // NOT_EXISTS means there is no earlier purchase, so the store purchase starts for the
            // product id chosen by the last two digits. The three tests are independent, and a
            // variant outside 1 to 3 starts none.
            if(jo_Data["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                if((int)jo_Data["Data"]["it_ShopIdx"] % 100 == 1)
                {
                    purchaser.BuyConsumable("newbie_set");
                }

                if ((int)jo_Data["Data"]["it_ShopIdx"] % 100 == 2)
                {
                    purchaser.BuyConsumable("pro_set");
                }

                if ((int)jo_Data["Data"]["it_ShopIdx"] % 100 == 3)
                {
                    purchaser.BuyConsumable("veteran_set");
                }
            }else if(jo_Data["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                // ALREADY only shows a popup titled with the package variant. No purchase is
                // started.
                string st_Title = string.Empty;
                if ((int)jo_Data["Data"]["it_ShopIdx"] % 100 == 1)
                {
                    st_Title = Language.getWord(Language.Scene.Prefabs, "뉴비 패키지");
                }
                else if ((int)jo_Data["Data"]["it_ShopIdx"] % 100 == 2)
                {
                    st_Title = Language.getWord(Language.Scene.Prefabs, "프로 패키지");
                }
                else if ((int)jo_Data["Data"]["it_ShopIdx"] % 100 == 3)
                {
                    st_Title = Language.getWord(Language.Scene.Prefabs, "베테랑 패키지");
                }

                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    st_Title,
                    Language.getWord(Language.Scene.Prefabs, "이미 결제 처리가\r\n완료된 영수증입니다"),
                    Language.getWord(Language.Scene.Prefabs, "확인"));
            }
        }
        else if(st_Url == "NotifShop")
        {
            // OK clears the saved marker string. al_NotifShopIdxList is not touched, so the dots
            // drawn in this session remain.
            if(jo_Data["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                saveData.getNotifData().st_NotifShopIdxList = string.Empty;
            }
        }
        else if (st_Url == "DuplicateCheck")
        {
            // Only OK enables the set button. Codes other than OK and DUPLICATED change nothing.
            if (jo_Data["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                tx_DuplicateName.text = Language.getWord(Language.Scene.Prefabs, "사용 가능한 이름입니다");
                bt_NameSet.interactable = true;
            }else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.DUPLICATED)
            {
                tx_DuplicateName.text = Language.getWord(Language.Scene.Prefabs, "중복된 이름입니다");
                bt_NameSet.interactable = false;
            }
        }
        else if (st_Url == "DevilkingNameChange")
        {
            if(jo_Data["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // The new name and the remaining gold both come from the server reply, and the
                // success popup reads the stored name back.
                saveData.getUserDevilkingData().st_UserDevilkingName = jo_Data["Data"]["st_UserDevilkingName"].ToString();
                saveData.getUserData().it_UserDevilGold = (int)jo_Data["Data"]["it_UserDevilGold"];
                
                GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().SubPlayEffectSound(Params.AudioClip.ItemGet);

                setShopMoney();

                if(shopItemChange != null)
                {
                    shopItemChange();
                }

                go_NameChange.SetActive(false);

                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Prefabs, "이름 변경"),
                    Language.getWord(Language.Scene.Prefabs, "마왕 이름 변경 완료!\r\n새로운 마왕 이름\r\n") + saveData.getUserDevilkingData().st_UserDevilkingName,
                    Language.getWord(Language.Scene.Prefabs, "확인"));
            }
            else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.DUPLICATED)
            {
                tx_DuplicateName.text = Language.getWord(Language.Scene.Prefabs, "중복된 이름입니다");
                bt_NameSet.interactable = false;
            }
            else if (jo_Data["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // Reports a gold shortage using the full name-change price, then stores the
                // server's gold balance.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
                    GameObject.Find("UI").transform,
                    Language.getWord(Language.Scene.Prefabs, "마계석 부족"),
                    Language.getWord(Language.Scene.Prefabs, "마계석이 부족합니다\r\n\r\n필요 마계석 ") + Util.getUnitNumber(saveData.getDataShop(Params.ShopSort.NameChange).it_ShopDevilGold) + Language.getWord(Language.Scene.Prefabs, "개\r\n현재 마계석 ") + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Prefabs, "개"),
                    Language.getWord(Language.Scene.Prefabs, "확인"));

                saveData.getUserData().it_UserDevilGold = (int)jo_Data["Data"]["it_UserDevilGold"];
            }
        }
    }

    /// <summary>
    /// Unsubscribes, so responses that arrive after the panel is destroyed no longer reach this
    /// component.
    /// </summary>
    void OnDestroy()
    {
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    /// <summary>
    /// Any edit invalidates the last duplicate check. The label is reset to a Loading-scene word
    /// looked up by number, and the set button stays disabled until a new OK reply.
    /// </summary>
    public void OnValueChangedDevilkingName()
    {
        tx_DuplicateName.text = Language.getWord(Language.Scene.Loading, 58);
        bt_NameSet.interactable = false;
    }
}
