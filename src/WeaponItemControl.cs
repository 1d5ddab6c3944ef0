/*
 * Fills one weapon row and handles its select button. setData binds a shared audio object, the
 * weapon record, the screen state and a callback. It then shows the weapon sprite, its level, a
 * notice dot, the base stats of the devil king or a character beside the weapon's bonuses, and the
 * holder's icon. OnClickSelect reads what setData stored, so setData must run first. An
 * it_WeaponSelect of -2 means nobody holds the weapon, -1 means the devil king, and any other
 * value is a character index.
 */
using UnityEngine;
using UnityEngine.UI;
public class WeaponItemControl : MonoBehaviour
{
    public GameObject go_Notif;
    public Text tx_WeaponReinforce;
    public Text tx_Fury;
    public Text tx_Lucky;
    public Text tx_Strength;
    public Text tx_Power;
    public Text tx_AddFury;
    public Text tx_AddLucky;
    public Text tx_AddStrength;
    public Text tx_AddPower;
    public Image im_Weapon;
    public Image im_ChrIcon;
    public Button bt_Select;
    public delegate void OnSelect(int it_WeaponIdx);
    private OnSelect onSelect;
    private SaveData.WeaponData weaponData;
    private ChrManager.WeaponState weaponState;
    private AudioControl audioControl;
    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }
    private void OnDestroy()
    {
    }
    void Update()
    {

    }
    public void setData(int it_ChrIdx, ChrManager.WeaponState weaponState, SaveData.WeaponData weaponData, bool bl_SelectInteractable, OnSelect onSelect)
    {
        // Unity names instantiated copies with a "(Clone)" suffix, so this reuses an audio object
        // created from the same prefab, and only a freshly created one gets DontDestory.
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio == null)
        {
            go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }

        this.weaponData = weaponData;
        this.onSelect = onSelect;
        this.weaponState = weaponState;
        bt_Select.interactable = bl_SelectInteractable;
        // The label uses one localized key for an unheld weapon and another for a held one.
        bt_Select.transform.GetChild(0).GetComponent<Text>().text = weaponData.it_WeaponSelect == -2 ? Language.getWord(Language.Scene.Prefabs, "선택") : Language.getWord(Language.Scene.Prefabs, " 사용 중");
        im_Weapon.sprite = Resources.Load(Params.getWeaponPath(weaponData.it_WeaponRank, weaponData.it_WeaponStatOrder), typeof(Sprite)) as Sprite;
        tx_WeaponReinforce.text = "+" + weaponData.it_WeaponLevel;

        SaveData saveData = SaveData.Instance();
        // The notice list holds comma-separated indices compared as text; e.g. "3,7,12" with index
        // 7 matches the second entry and shows the dot, while no match leaves the dot in its
        // current state.
        string[] weaponList = saveData.getNotifData().st_NotifWeaponList.Split(',');
        for (int i = 0; i < weaponList.Length; i++)
        {
            if (weaponList[i] == weaponData.it_WeaponIdx + string.Empty)
            {
                go_Notif.SetActive(true);
                break;
            }
        }

        // -1 selects the devil king's stats; any other value is cast to ChrSort.
        if (it_ChrIdx == -1)
        {
            tx_Fury.text = saveData.getUserDevilkingData().it_UserDevilkingFury + string.Empty;
            tx_Lucky.text = saveData.getUserDevilkingData().it_UserDevilkingLucky + string.Empty;
            tx_Strength.text = saveData.getUserDevilkingData().it_UserDevilkingStrength + string.Empty;
            tx_Power.text = saveData.getUserDevilkingData().it_UserDevilkingPower + string.Empty;
        }
        else
        {
            tx_Fury.text = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrFury + string.Empty;
            tx_Lucky.text = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrLucky + string.Empty;
            tx_Strength.text = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrStrength + string.Empty;
            tx_Power.text = saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_ChrPower + string.Empty;
        }

        tx_AddFury.text = "+" + weaponData.it_WeaponFury;
        tx_AddLucky.text = "+" + weaponData.it_WeaponLucky;
        tx_AddStrength.text = "+" + weaponData.it_WeaponStrength;
        tx_AddPower.text = "+" + weaponData.it_WeaponPower;
        // An unheld weapon hides the icon; otherwise the icon uses the holder's saved skin, the
        // devil king's for -1 or that character's for other values.
        if (weaponData.it_WeaponSelect == -2)
        {
            im_ChrIcon.gameObject.SetActive(false);
        }
        else
        {
            im_ChrIcon.gameObject.SetActive(true);
            if (weaponData.it_WeaponSelect == -1)
            {
                im_ChrIcon.sprite = Resources.Load(Params.getChrIconPath(weaponData.it_WeaponSelect, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
            }
            else
            {
                im_ChrIcon.sprite = Resources.Load(Params.getChrIconPath(weaponData.it_WeaponSelect, saveData.getUserChrDataByChrIdx((Params.ChrSort)weaponData.it_WeaponSelect).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
            }
        }
    }
    public void OnClickSelect()
    {
        audioControl.PlayButtonClick();
        // A held weapon in Compose or Decompose first opens a confirmation popup under the object
        // named "UI", and onSelect runs only from its confirm action; every other case calls
        // onSelect at once.
        if (weaponData.it_WeaponSelect != -2 && weaponState == ChrManager.WeaponState.Compose)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "무기 선택"), Language.getWord(Language.Scene.Prefabs, "사용 중인 무기입니다\r\n합성 후에는 재료로 사용된 무기가 사라져요\r\n무기를 선택하시겠어요?"), Language.getWord(Language.Scene.Prefabs, "선택"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(
                () =>
                {
                    // The lambda reads weaponData when confirm is pressed, so it uses whatever
                    // record setData stored last.
                    onSelect(weaponData.it_WeaponIdx);
                });
        }
        else if (weaponData.it_WeaponSelect != -2 && weaponState == ChrManager.WeaponState.Decompose)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "무기 선택"), Language.getWord(Language.Scene.Prefabs, "사용 중인 무기입니다\r\n분해 후에는 해당 무기가 사라져요!\r\n무기를 선택하시겠어요?"), Language.getWord(Language.Scene.Prefabs, "선택"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(
                () =>
                {
                    onSelect(weaponData.it_WeaponIdx);
                });
        }
        else
        {
            onSelect(weaponData.it_WeaponIdx);
        }
    }
}
