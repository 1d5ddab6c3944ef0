/*
 * Drives one card in a card-pick UI. setData shows a card without treating it as a pick, Select
 * locks the button and starts the pick animations, and setCard draws the face or the back from the
 * stored data. The bl_GetCard flag links them: Select sets it, setData clears it, and setCard
 * reads it to decide whether to play the item sound. Card art and icons are loaded from Resources
 * by path, and labels come from Language.getWord keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardControl : MonoBehaviour
{
	[SerializeField] public Image im_Item;
	[SerializeField] public Text tx_ItemName;
	[SerializeField] public Animator am_CardEffect;
	/// <summary>
	/// A null value means the card is shown face down and can still be clicked.
	/// </summary>
	[HideInInspector] public SaveData.UserCardData userCardData;

	/// <summary>
	/// True only between a Select call and the next setData call; setCard plays the pickup sound
	/// only while it is set.
	/// </summary>
	bool bl_GetCard = false;
	
	void Start()
	{
		     
	}

	void Update()
	{
		     
	}

	/// <summary>
	/// Clears the pick flag before redrawing, so showing data this way never plays the pickup
	/// sound.
	/// </summary>
	public void setData(SaveData.UserCardData userCardData)
    {
		bl_GetCard = false;

		this.userCardData = userCardData;
		setCard();
	}

	/// <summary>
	/// Stores the card and starts the animations, but does not redraw the face; the face changes
	/// only when setCard is next called.
	/// </summary>
	public void Select(SaveData.UserCardData userCardData)
    {
		bl_GetCard = true;
		this.userCardData = userCardData;

		GetComponent<Button>().interactable = false;

		GetComponent<Animator>().SetTrigger("Select");
		am_CardEffect.SetTrigger("Start");
	}

	public void setCard()
	{
		// The sound needs a picked card of rank 2 or higher and an object named "Audio(Clone)" in
		// the scene; without that object it is skipped.
		if (bl_GetCard)
        {
			if (userCardData.it_CardRank > 1)
            {
				GameObject go = GameObject.Find("Audio(Clone)");
				if (go != null)
                {
					AudioControl audioControl = go.GetComponent<AudioControl>();
					audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
				}
            }
		}

		// Back side: restores the click, swaps in the back sprite and hides both the icon child
		// and the label child.
		if (userCardData == null)
        {
			GetComponent<Button>().interactable = true;
			GetComponent<Image>().sprite = Resources.Load("Images/UIs/Card/CardBack", typeof(Sprite)) as Sprite;
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
			GetComponent<Button>().interactable = false;
			// The frame sprite path ends in the rank number, e.g. rank 3 loads
			// "Images/UIs/Card/Card3".
			transform.GetComponent<Image>().sprite = Resources.Load("Images/UIs/Card/Card" + userCardData.it_CardRank, typeof(Sprite)) as Sprite;
			transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(1).gameObject.SetActive(true);

			// Codes 0, 1 and 2 are checked first as fixed kinds. Codes in the 100s and 200s use
			// the tens digit as the label tier and the last two digits as the sprite name. Any
			// other code leaves the icon and label as they were.
			if (userCardData.it_CardItemSort == 0)
			{
				transform.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta = new Vector2(140f, 140f);
				transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/Money2", typeof(Sprite)) as Sprite;
				// This is the only branch that formats the count with Util.getUnitNumber. The
				// other branches print the raw count.
				transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "재산") + "\r\n<size=35>" + Util.getUnitNumber(userCardData.it_CardItemCount) + Language.getWord(Language.Scene.Main, "만") + "</size>";
			}
			else if (userCardData.it_CardItemSort == 1)
			{
				transform.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta = new Vector2(148f, 148f);
				transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/DevilGold3", typeof(Sprite)) as Sprite;
				transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "마계석") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
			}
			else if (userCardData.it_CardItemSort == 2)
			{
				transform.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta = new Vector2(148f, 148f);
				transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/SkinPiece3", typeof(Sprite)) as Sprite;
				transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "스킨 조각") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
			}
			else if (userCardData.it_CardItemSort / 100 == 1)
            {
				transform.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta = new Vector2(148f, 148f);
				// The digits are joined as text, left to right, e.g. 123 loads
				// "Images/UIs/Material/23" and 105 loads "Images/UIs/Material/05".
				transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Material/" + userCardData.it_CardItemSort / 10 % 10 + (userCardData.it_CardItemSort % 10), typeof(Sprite)) as Sprite;
				// Tens digits 0 to 3 each select a label key. Digits 4 to 9 set no label text.
				if (userCardData.it_CardItemSort / 10 % 10 == 0)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "일반 재료") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
				else if (userCardData.it_CardItemSort / 10 % 10 == 1)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고급 재료") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
				else if (userCardData.it_CardItemSort / 10 % 10 == 2)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "희귀 재료") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
				else if (userCardData.it_CardItemSort / 10 % 10 == 3)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고대 재료") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
			}
			else if (userCardData.it_CardItemSort / 100 == 2)
			{
				transform.GetChild(0).GetComponent<Image>().rectTransform.sizeDelta = new Vector2(148f, 148f);
				transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Weapon/" + userCardData.it_CardItemSort / 10 % 10 + (userCardData.it_CardItemSort % 10), typeof(Sprite)) as Sprite;
				if (userCardData.it_CardItemSort / 10 % 10 == 0)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "일반 무기") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
				else if (userCardData.it_CardItemSort / 10 % 10 == 1)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고급 무기") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
				else if (userCardData.it_CardItemSort / 10 % 10 == 2)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "희귀 무기") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
				else if (userCardData.it_CardItemSort / 10 % 10 == 3)
					transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고대 무기") + "\r\n<size=35>" + userCardData.it_CardItemCount + Language.getWord(Language.Scene.Main, "개") + "</size>";
			}

			// Unlike the sound, the high-rank effect fires on every face-up redraw, including
			// redraws after setData.
			if (userCardData.it_CardRank > 1)
            {
				am_CardEffect.SetTrigger("High");
			}
		}
	}
}
