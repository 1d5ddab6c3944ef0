/*
 * Drives the skin-browsing panel of the character screen and its buy, select, info and buff
 * buttons. SkinState redraws everything for the current pair it_ChrIdx and it_SkinIdx: the sprite,
 * the name and sale-window text, the in-game animator and which of the select, skin-piece and
 * devil-gold buttons show. The click handlers read the same two indices. Selecting either closes
 * the skin view locally or posts SkinSelect, and buying posts SkinBuy after a sale-window and
 * balance check. Other popups lead to achievements, the shop or an ad, and the buff and initialize
 * buttons post their own requests; no server response is handled in these methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public partial class ChrManager : MonoBehaviour
{
    //스킨 상태
    private void SkinState()
    {
        // The hint text is hidden on every redraw, and only the easter-egg branch below turns it
        // back on, so it doesn't carry over when paging to another skin.
        tx_SkinHint.gameObject.SetActive(false);
        // The sprite path comes from the character and skin pair. Setting the color back to white
        // undoes the black silhouette that the easter-egg branch applies.
        im_ChrNow.sprite = Resources.Load(Params.getSkinPath(it_ChrIdx, it_SkinIdx), typeof(Sprite)) as Sprite;
        im_ChrNow.color = Color.white;

        // A non-null dt_ShopBuyStart marks a time-limited skin, and skin 0 is excluded, so the
        // default skin never shows sale dates.
        if (it_SkinIdx != 0 && saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart != null)
        {
            tx_SkinName.text = Params.getSkinName(it_ChrIdx, it_SkinIdx) + Language.getWord(Language.Scene.Chr, " (기간 한정)");
            // The sale-window test includes both ends. For a window from 10:00 to 18:00, a time of
            // exactly 18:00 still counts as on sale and shows the finish date.
            if (Util.NowTime() >= Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart) && Util.NowTime() <= Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish))
            {
                // The date pattern itself goes through Language.getWord, so each language can
                // supply its own month, day and hour layout.
                tx_SkinTime.text = Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish).ToString(Language.getWord(Language.Scene.Chr, "MM월 dd일\r\nHH시까지 판매"));
            }
            else if (Util.NowTime() < Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart))
            {
                // Before the window opens, the start and finish dates are joined into one range
                // text.
                tx_SkinTime.text = Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart).ToString(Language.getWord(Language.Scene.Chr, "MM월 dd일 HH시\r\n")) + Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish).ToString(Language.getWord(Language.Scene.Chr, "~ MM월 dd일 HH시"));
            }
            else if (Util.NowTime() > Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish))
            {
                // Once the finish time has passed, a sale-ended label replaces the dates.
                tx_SkinTime.text = Language.getWord(Language.Scene.Chr, "판매 종료");
            }
		}
        else
        {
            // Skin 0 and skins with no sale window show the plain name and clear the time text.
            tx_SkinName.text = Params.getSkinName(it_ChrIdx, it_SkinIdx);
            tx_SkinTime.text = string.Empty;
        }
        //스킨 인게임 상태
        am_InGameChr.SetInteger("it_ChrSkin", Params.getSkinIdx(it_ChrIdx, it_SkinIdx));
        // The animator receives the combined skin id from Params.getSkinIdx, the same id the story
        // button check below compares against its fixed list. The white color resets the
        // easter-egg silhouette on the in-game image.
        am_InGameChr.GetComponent<Image>().color = Color.white;

        //스킨 버튼 상태
        if (it_ChrIdx == -1)
        {
            // For character -1, a rank of -1 means ownership alone decides what the buttons show.
            // Any other rank ignores ownership for enabling and ties each rank band to a single
            // skin index.
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                //대마왕군 아닌 상태에서는 스킨 보유 여부만 확인
                bt_SkinSelect.interactable = true;
                if (saveData.isExistSkin(-1, it_SkinIdx))
                {
                    bt_SkinSelect.gameObject.SetActive(true);
                    bt_SkinPieceBuy.gameObject.SetActive(false);
                    bt_DevilGoldBuy.gameObject.SetActive(false);
                    bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "스킨 선택");
                }
                else if (it_SkinIdx == 11 || it_SkinIdx == 14)
                {
                    // Skins 11 and 14 of this character aren't sold. The select button stays
                    // interactable with an achievement label, and OnClickSkinSelect turns the tap
                    // into a popup that leads to the achievements page.
                    bt_SkinSelect.gameObject.SetActive(true);
                    bt_SkinPieceBuy.gameObject.SetActive(false);
                    bt_DevilGoldBuy.gameObject.SetActive(false);
                    bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "업적 달성 시 지급");
                }
                else
                {
                    bt_SkinSelect.gameObject.SetActive(false);
                    bt_SkinPieceBuy.gameObject.SetActive(true);
                    bt_DevilGoldBuy.gameObject.SetActive(true);
                    // A price of -1 means the skin isn't sold for that currency, so the button is
                    // disabled and labeled as unavailable.
                    bt_SkinPieceBuy.interactable = !(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney == -1);
                    //스킨 조각
                    if (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney != -1)
                    {
                        // A price label appears only when there is no sale window or the current
                        // time is inside it. A limited skin whose window has ended shows the
                        // unavailable label while the button stays interactable, because
                        // interactable depends only on the price.
                        if(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart == null || (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart != null && Util.NowTime() >= Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart) && Util.NowTime() <= Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish)))
                            bt_SkinPieceBuy.transform.GetChild(0).GetComponent<Text>().text = "-" + Util.getUnitNumber(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney) + Language.getWord(Language.Scene.Chr, " 구매");
                        else
                            bt_SkinPieceBuy.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, " 구매 불가");
                    }
                    else
                        bt_SkinPieceBuy.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, " 구매 불가");

                    //마계석
                    bt_DevilGoldBuy.interactable = !(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold == -1);
                    // Devil-gold pricing follows the same rules: -1 disables the button, and the
                    // label depends on the sale window.
                    if (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold != -1)
                    {
                        if(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart == null || (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart != null && Util.NowTime() >= Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart) && Util.NowTime() <= Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish)))
                            bt_DevilGoldBuy.transform.GetChild(0).GetComponent<Text>().text = "-" + Util.getUnitNumber(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold) + Language.getWord(Language.Scene.Chr, " 구매");
                        else
                            bt_DevilGoldBuy.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, " 구매 불가");
                    }
                    else
                        bt_DevilGoldBuy.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, " 구매 불가");
                }
            }
            else
            {
                // A ranked user never sees purchase buttons. The select button is always shown but
                // enabled only for the skin tied to the rank.
                bt_SkinSelect.gameObject.SetActive(true);
                bt_SkinPieceBuy.gameObject.SetActive(false);
                bt_DevilGoldBuy.gameObject.SetActive(false);
                // Rank to skin: 0 gives skin 1, 1 to 2 give skin 2, 3 gives skin 3, and anything
                // above 3 gives skin 4. For example, rank 5 can select only skin 4.
                bool bl_Valid = false;
                //대마왕군 스킨 상태 체크
                if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0)
                {
                    //첫 번째 자리
                    bl_Valid = (it_SkinIdx == 1);
                }
                else if (saveData.getUserDevilkingData().it_UserDevilkingRank < 3)
                {
                    //2~3번째 자리
                    bl_Valid = (it_SkinIdx == 2);
                }
                else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3)
                {
                    //브루셀
                    bl_Valid = (it_SkinIdx == 3);
                }
                else
                {
                    //4~10번째 자리
                    bl_Valid = (it_SkinIdx == 4);
                }
                // Browsing to any other skin leaves the select button visible but disabled, with a
                // label explaining why.
                bt_SkinSelect.interactable = bl_Valid;
                
                if (bl_Valid)
                {
                    bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "스킨 선택");
                }
                else
                {
                    // Ownership only changes the label here: owned skins say they become usable
                    // after ranking, unowned ones say they become purchasable.
                    if (saveData.isExistSkin(-1, it_SkinIdx)) {
                        bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "대표가 된 후 사용 가능");
                    }
                    else
                    {
                        bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "대표가 된 후 구매 가능");
                    }
                }
            }
        }
        else
        {
            //보유한 스킨이면 그냥 선택, 안보유한 스킨이면 구매
            if (saveData.isExistSkin(it_ChrIdx, it_SkinIdx))
            {
                // For a normal character, an owned skin just shows the enabled select button.
                bt_SkinSelect.interactable = true;
                bt_SkinSelect.gameObject.SetActive(true);
                bt_SkinPieceBuy.gameObject.SetActive(false);
                bt_DevilGoldBuy.gameObject.SetActive(false);
                bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "스킨 선택");
            }
            else
            {
                //업적으로만 얻을 수 있는 스킨 예외 처리
                if (it_ChrIdx == 0 && it_SkinIdx == 3 || it_ChrIdx == 0 && it_SkinIdx == 4 || it_ChrIdx == 2 && it_SkinIdx == 3)
                {
                    // These achievement-only pairs must match the list in OnClickSkinSelect. The
                    // button stays enabled so that a tap can open the achievement popup.
                    bt_SkinSelect.interactable = true;
                    bt_SkinSelect.gameObject.SetActive(true);
                    bt_SkinPieceBuy.gameObject.SetActive(false);
                    bt_DevilGoldBuy.gameObject.SetActive(false);
                    bt_SkinSelect.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, "업적 달성 시 지급");
                }
                else if(it_ChrIdx == 4 && it_SkinIdx == 2)  //이스터에그 스킨 예외 처리
                {
                    //버튼 전부 숨김
                    bt_SkinSelect.gameObject.SetActive(false);
                    // All three buttons are hidden, and the name and hint are overwritten. Both
                    // images turn black to hide the skin until it is owned, and the next SkinState
                    // call resets them.
                    bt_SkinPieceBuy.gameObject.SetActive(false);
                    bt_DevilGoldBuy.gameObject.SetActive(false);
                    tx_SkinHint.gameObject.SetActive(true);
                    tx_SkinName.text = Language.getWord(Language.Scene.Chr, "이스터에그 스킨");
                    tx_SkinHint.text = Language.getWord(Language.Scene.Chr, "출근길에 이 구역 고양이들과\r\n기싸움 중이에요!!");
                    im_ChrNow.color = Color.black;
                    am_InGameChr.GetComponent<Image>().color = Color.black;
                }
                else
                {
                    // An unowned, purchasable skin of a normal character hides select and shows
                    // both purchase buttons.
                    bt_SkinSelect.gameObject.SetActive(false);
                    bt_SkinPieceBuy.gameObject.SetActive(true);
                    bt_DevilGoldBuy.gameObject.SetActive(true);

                    //스킨 조각
                    bt_SkinPieceBuy.interactable = !(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney == -1);
                    // Unlike the character -1 path, this label ignores the sale window. The window
                    // is enforced only when a purchase button is clicked.
                    if (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney != -1)
                    {
                        bt_SkinPieceBuy.transform.GetChild(0).GetComponent<Text>().text = "-" + Util.getUnitNumber(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney) + Language.getWord(Language.Scene.Chr, " 구매");
                    }
                    else
                        bt_SkinPieceBuy.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, " 구매 불가");
					

                    //마계석
                    bt_DevilGoldBuy.interactable = !(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold == -1);
                    // The devil-gold button mirrors the skin-piece one, and -1 again means
                    // unavailable.
                    if (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold != -1)
                    {
                        bt_DevilGoldBuy.transform.GetChild(0).GetComponent<Text>().text = "-" + Util.getUnitNumber(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold) + Language.getWord(Language.Scene.Chr, " 구매");
                    }
                    else
                        bt_DevilGoldBuy.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Chr, " 구매 불가");
                }
            }
        }

        //스토리 버튼 활성화
        go_Story.SetActive((Params.getSkinIdx(it_ChrIdx, it_SkinIdx) == 1105 || Params.getSkinIdx(it_ChrIdx, it_SkinIdx) == 1302 || Params.getSkinIdx(it_ChrIdx, it_SkinIdx) == 1010 || Params.getSkinIdx(it_ChrIdx, it_SkinIdx) == 1202
			|| Params.getSkinIdx(it_ChrIdx, it_SkinIdx) == 1402 || Params.getSkinIdx(it_ChrIdx, it_SkinIdx) == 1403));

        //좌우 스킨 넘기기 버튼 비활성화(처음이나 마지막 스킨의 경우)
        if (it_SkinIdx == 0)
        {
            // Skin indices run from 0 to Params.getSkinMaxIdx inclusive, so the left arrow hides
            // at 0 and the right arrow hides at the maximum. For example, with a maximum of 5,
            // index 5 hides the right arrow.
            go_Left.SetActive(false);
        }
        else
        {
            go_Left.SetActive(true);
        }
        if (it_SkinIdx == Params.getSkinMaxIdx(it_ChrIdx))
        {
            go_Right.SetActive(false);
        }
        else
        {
            go_Right.SetActive(true);
        }
    }

    //스킨 선택 클릭
    public void OnClickSkinSelect()
    {
        // There are three outcomes: a ranked user closes the view locally, an owned skin is either
        // already equipped or sent to the server, and an unowned achievement skin opens a popup.
        audioControl.PlayButtonClick();
        //선택하려는 스킨 소유&장착 여부에 따른 처리
        if (it_ChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
        {
            //대마왕군 보유시
            if (ct_ChrTimer == null)
            {
                // The null check on ct_ChrTimer keeps ChrTimer from starting twice only if the
                // coroutine itself assigns that field, since StartCoroutine here doesn't store its
                // result.
                StartCoroutine("ChrTimer");
            }
            tx_BuffTime.gameObject.SetActive(true);
            if (bl_BuffActive)
            {
                // The Active animation trigger fires only while a buff is running. Otherwise the
                // buff timer text is merely shown.
                tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
            }

            bt_Skin.gameObject.SetActive(true);
            bt_Initialize.gameObject.SetActive(false);
            bt_UserChrMain.gameObject.SetActive(true);
            bt_SkinSelect.interactable = false;
            // A ranked user finishes with no server request. The select button was enabled only
            // for the rank's skin, so no other skin can reach this branch through the button.
            SetChrData();
            bt_SkinSelect.interactable = false;
            am_Chr.SetTrigger("SkinFinish");
        }
        else
        {
            if (saveData.isExistSkin(it_ChrIdx, it_SkinIdx))
            {
                // Because && binds tighter than ||, this reads as the character -1 skin matching,
                // or a normal character's equipped skin matching. In either case the
                // already-equipped skin closes the view without a request.
                if (it_ChrIdx == -1 && saveData.getUserDevilkingData().it_UserDevilkingSkinIdx == it_SkinIdx || it_ChrIdx != -1 && saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrSkinIdx == it_SkinIdx)
                {
                    if (ct_ChrTimer == null)
                    {
                        StartCoroutine("ChrTimer");
                    }
                    tx_BuffTime.gameObject.SetActive(true);
                    if (bl_BuffActive)
                    {
                        tx_BuffTime.GetComponent<Animator>().SetTrigger("Active");
                    }

                    bt_Skin.gameObject.SetActive(true);
                    bt_Initialize.gameObject.SetActive(false);
                    bt_UserChrMain.gameObject.SetActive(true);
                    go_Left.SetActive(true);
                    go_Right.SetActive(true);
                    bt_SkinSelect.interactable = false;
                    SetChrData();
                    am_Chr.SetTrigger("SkinFinish");
                    return;
                }
                else
                {
                    // The button is disabled before posting so repeated taps can't send duplicate
                    // requests. Nothing in these methods enables it again.
                    bt_SkinSelect.interactable = false;

                    WWWForm form = new WWWForm();
                    form.AddField("it_ChrIdx", it_ChrIdx);
                    // The skin index is sent as a string and the character index through the int
                    // overload of AddField.
                    form.AddField("it_SkinIdx", it_SkinIdx + string.Empty);

                    wwwHelper.post("SkinSelect", null, true, form);
                }
            }
            //선택하려는 스킨 획득 조건(업적)을 만족하지 못하는 경우
            else
            {
                //오타수리장_사원 , 나만믿어_사원, 나도쉬고싶어_사원, 통역헬퍼_브루셀, 조수님당신들조수가_브루셀
                if (it_ChrIdx == -1 && (it_SkinIdx == 11 || it_SkinIdx == 14) || (it_ChrIdx == 0 && it_SkinIdx == 3 || (it_ChrIdx == 0 && it_SkinIdx == 4 || it_ChrIdx == 2 && it_SkinIdx == 3)))
                {
                    // Only the achievement pairs that SkinState leaves enabled reach this popup.
                    // Confirming it resets SceneTransport, sets the Achieve flag and loads the
                    // Profile scene.
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "업적"), Language.getWord(Language.Scene.Chr, "업적을 확인하러 이동하시겠습니까?"), Language.getWord(Language.Scene.Chr, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
                    {
                        SceneTransport.Initialize();
                        SceneTransport.setBoolean("Achieve", true);
                        SceneManager.LoadScene("Profile");
                    });
                }
            }
        }
    }

    //마계석 구매 버튼 클릭
    public void OnClickDevilGoldBuy()
    {
        audioControl.PlayButtonClick();
        //구매 가능 기간 체크
        if (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart != null)
        {
            // The sale window is checked again at click time because the button's enabled state
            // doesn't reflect it. Outside the window, a NoClose popup opens and nothing is bought.
            if (Util.NowTime() < Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart) || Util.NowTime() > Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish))
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "구매 불가"), Language.getWord(Language.Scene.Chr, "스킨 구매 가능 기간이 아니에요!"), Language.getWord(Language.Scene.Chr, "확인"));
                return;
            }
        }

        //보유한 마계석이 스킨 구매 비용보다 많으면
        if (saveData.getUserData().it_UserDevilGold >= saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopDevilGold)
        {
            // The purchase goes ahead when the balance is at least the price; for example, 300
            // devil gold against a price of 300 passes. Confirming posts SkinBuy with
            // it_UserShopSort 0, while the skin-piece path sends 1.
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "스킨 구매"), Language.getWord(Language.Scene.Chr, "마계석을 사용하여\r\n스킨을 구매하시겠습니까?"), Language.getWord(Language.Scene.Chr, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                WWWForm form = new WWWForm();
                form.AddField("it_ChrIdx", it_ChrIdx);
                form.AddField("it_SkinIdx", it_SkinIdx + string.Empty);
                form.AddField("it_UserShopSort", 0);

                wwwHelper.post("SkinBuy", null, true, form);
            });
        }
        else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "마계석 부족"), Language.getWord(Language.Scene.Chr, "스킨을 구매할 마계석이 부족합니다\r\n마계석을 구입하러 이동하시겠어요?"), Language.getWord(Language.Scene.Chr, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                // When funds are short, confirming opens the shop prefab and switches its view
                // with OnClickChange. The shop callback then refreshes the skin-piece and
                // devil-gold counters shown on children 3 and 4 of go_DevilGold.
                GameObject go_Shop = Instantiate(oj_Shop) as GameObject;
                go_Shop.GetComponent<ShopControl>().OnClickChange();
                go_Shop.GetComponent<ShopControl>().setOnShopItemChange(() =>
                {
                    go_DevilGold.transform.GetChild(3).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserSkinPiece);
                    go_DevilGold.transform.GetChild(4).GetComponent<Text>().text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                });
            });
        }
    }

    //스킨 조각 구매 버튼 클릭
    public void OnClickSkinPieceBuy()
    {
        audioControl.PlayButtonClick();
        //구매 가능 기간 체크
        if (saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart != null)
        {
            // This is the same inclusive sale-window check as the devil-gold purchase, but its
            // popup uses Mode.All.
            if (Util.NowTime() < Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyStart) || Util.NowTime() > Util.getParsedDate(saveData.getDataSkin(it_ChrIdx, it_SkinIdx).dt_ShopBuyFinish))
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "구매 불가"), Language.getWord(Language.Scene.Chr, "스킨 구매 가능 기간이 아니에요!"), Language.getWord(Language.Scene.Chr, "확인"));
                return;
            }
        }

        //보유한 스킨 조각이 스킨 구매 비용보다 많으면
        if (saveData.getUserData().it_UserSkinPiece >= saveData.getDataSkin(it_ChrIdx, it_SkinIdx).it_ShopMoney)
        {
            // Skin pieces are compared against it_ShopMoney. Confirming posts SkinBuy with
            // it_UserShopSort 1.
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "스킨 구매"), Language.getWord(Language.Scene.Chr, "스킨 조각을 사용하여\r\n스킨을 구매하시겠습니까?"), Language.getWord(Language.Scene.Chr, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                WWWForm form = new WWWForm();
                form.AddField("it_ChrIdx", it_ChrIdx);
                form.AddField("it_SkinIdx", it_SkinIdx + string.Empty);
                form.AddField("it_UserShopSort", 1);

                wwwHelper.post("SkinBuy", null, true, form);
            });
        }
        else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            // A skin-piece shortfall only shows a notice; unlike the devil-gold path, it offers no
            // route to the shop.
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "스킨 조각"), Language.getWord(Language.Scene.Chr, "스킨을 구매할 스킨 조각이 부족합니다"), Language.getWord(Language.Scene.Chr, "확인"));
        }
    }

    //촬영 클릭
    public void OnClickCapture()
    {
        audioControl.PlayButtonClick();
        // The capture button is hidden while the capture UI is open and comes back through the
        // setOnClose callback.
        go_CaptureOn.SetActive(false);
        GameObject go_Capture = Instantiate(Resources.Load("Prefabs/UIs/Capture")) as GameObject;
        go_Capture.GetComponent<CaptureControl>().setOnClose(() =>
        {
            go_CaptureOn.SetActive(true);
        });
    }

    //초기화 클릭
    public void OnClickInitialize()
    {
        audioControl.PlayButtonClick();
        // One popup is created before the branch and is configured by whichever branch runs.
        GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        // With no MemoryInitialize items, the popup sends the user to the shop. Otherwise
        // confirming posts ChrInitialize_v2 with the character index as a string.
        if (saveData.getUserShopCount(Params.ShopSort.MemoryInitialize) == 0)
        {
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "초기화 불가"), Language.getWord(Language.Scene.Chr, "강화 초기화 아이템이\r\n부족합니다"), Language.getWord(Language.Scene.Chr, "상점으로 이동"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                OnClickShop();
            });
        }
        else
        {
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "초기화"), Language.getWord(Language.Scene.Chr, "해당 마왕군의 강화를\r\n초기화 하겠습니까?"), Language.getWord(Language.Scene.Chr, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                WWWForm form = new WWWForm();
                form.AddField("it_ChrIdx", it_ChrIdx + string.Empty);

                wwwHelper.post("ChrInitialize_v2", null, true, form);
            });
        }
    }

    //인포
    public void OnClickInfo()
    {
        // The info panel is instantiated under tf_UI on the first open and reused afterwards. For
        // users with it_UserArea 1, its inner panel is resized to 960 by 570 as the banner-ad
        // exception.
        if (go_InfoStat == null)
        {
            go_InfoStat = Instantiate(Resources.Load("Prefabs/UIs/InfoStat"), tf_UI) as GameObject;
            //배너광고 유저 예외처리
            if (saveData.getUserData().it_UserArea == 1) {
                go_InfoStat.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(960f, 570f);
            }
        }

        audioControl.PlayButtonClick();
        // Each open pushes a close action onto BackKeyControl. Closing with the button pops it
        // through RemoveLastClose, which keeps the back-key stack in step with the open panels.
        BackKeyControl.AddClose(() =>
        {
            InfoClose();
        });
        go_InfoStat.SetActive(true);
    }
    public void OnClickInfoClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        InfoClose();
    }
    public void InfoClose()
    {
        // The Finish trigger plays the close animation without destroying the panel, so the next
        // open reactivates the same object.
        go_InfoStat.GetComponent<Animator>().SetTrigger("Finish");
    }

    //버프 인포
    public void OnClickInfo2()
    {
        if (go_InfoChrBuff == null)
        {
            // The buff info panel follows the same create-once, reuse and back-key pattern as the
            // stat info panel.
            go_InfoChrBuff = Instantiate(Resources.Load("Prefabs/UIs/InfoChrBuff"), tf_UI) as GameObject;
        }

        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(() =>
        {
            Info2Close();
        });
        go_InfoChrBuff.SetActive(true);
    }
    public void OnClickInfo2Close()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        Info2Close();
    }
    public void Info2Close()
    {
        // This plays the buff panel's close animation. Callers that came from a button have
        // already popped the back-key entry.
        go_InfoChrBuff.GetComponent<Animator>().SetTrigger("Finish");
    }

    //특수버프 클릭
    public void OnClickBuff()
    {
        //대표마왕군 활성화 여부
        if (bt_Skin.gameObject.activeSelf)
        {
            // Buff clicks act only while bt_Skin is active, which the select paths switch on. The
            // character image stops taking taps, and only the ad popup's close callback restores
            // it.
            im_ChrNow.raycastTarget = false;
            audioControl.PlayButtonClick();

            //타임머신 효과 체크
            if (Util.NowTime() <= Util.getParsedDate(saveData.getUserData().dt_UserADFreeFinishTime))
            {
                //광고x메세지 x타임머신 o
                WWWForm form = new WWWForm();
                // While the ad-free period is still running (inclusive of its end), the buff is
                // requested directly with it_TimeMachineUse 2 and no popup.
                form.AddField("it_ChrIdx", it_ChrIdx + string.Empty);
                form.AddField("it_TimeMachineUse", 2 + string.Empty);

                wwwHelper.post("ChrBuffReceive", null, true, form);
            }
            else
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                // In the AD-mode popup, the first action shows an ad. The second spends a time
                // machine ticket (it_TimeMachineUse 1) if the shop count is above 0, and otherwise
                // offers the shop.
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.AD, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "버프 받기"), Language.getWord(Language.Scene.Chr, "광고를 보고\r\n특수 버프를 받을까요?\r\n(버프는 최대 99개까지 쌓입니다)"), Language.getWord(Language.Scene.Chr, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    ShowAD();
                });
                go_Popup.GetComponent<PopupControl>().setOnClickAction2(() =>
                {
                    if (saveData.getUserShopCount(Params.ShopSort.TimeMachineTicket) > 0)
                    {
                        WWWForm form = new WWWForm();
                        form.AddField("it_ChrIdx", it_ChrIdx + string.Empty);
                        form.AddField("it_TimeMachineUse", 1+string.Empty);

                        wwwHelper.post("ChrBuffReceive", null, true, form);
                    }
                    else
                    {
                        GameObject go_Popup2 = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_Popup2.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Chr, "버프 받기"), Language.getWord(Language.Scene.Chr, "타임머신 티켓이 부족해요\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Chr, "확인"));
                        go_Popup2.GetComponent<PopupControl>().setOnClickAction(() =>
                        {
                            OnClickShop();
                        });
                    }
                });
                go_Popup.GetComponent<PopupControl>().setOnClickClose(() =>
                {
                    im_ChrNow.raycastTarget = true;
                });
            }
        }
}

    //버프 광고 시청
    void ShowAD()
    {
        // The ad is handed to adsControl.Show. Any buff reward after watching is not handled in
        // these methods.
        adsControl.Show();
    }
}
