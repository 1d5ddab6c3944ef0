/*
 * Shows the next entry of one of two speech arrays in tx_Speach on each ChangeSpeach call,
 * translated through Language.getWord. The saved it_UserDevilkingRank picks the array on every
 * call: -1 selects st_SpeachList, anything else selects st_Speach2List.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class RuleTheWorldSpeachControl : MonoBehaviour
{
    public Text tx_Speach;
    /// <summary>
    /// Shared by both arrays; starts at 0 and wraps back to 0 after the last entry.
    /// </summary>
    int it_SpeachIdx;
    string[] st_SpeachList = {"식량과 에너지 시장을\r\n정복하면 <size=25><color=#eba93f>세계 정복</color></size>을\r\n할 수 있다고 합니다",
    "다행히 마왕님의 회사가\r\n에너지 사업을 하고 있으니\r\n가능성이 있습니다",
    "점유율은 곧 힘입니다\r\n점유율을 올리고 싶으신\r\n나라를 선택하고\r\n투자해보세요"};

    string[] st_Speach2List = {"식량과 에너지 시장을\r\n정복하면 <size=25><color=#eba93f>세계 정복</color></size>을\r\n할 수 있다고 합니다",
    "아직 마왕님의 회사가 없어\r\n투자하실 수가 없으시지만",
    "<size=25><color=#eba93f>전체 랭킹</color></size>을 통해\r\n다른 마왕님들의 점유율을\r\n보실 수 있으십니다"};
    // Start is called before the first frame update
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeSpeach()
    {
        if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank == -1)
        {
            tx_Speach.text = Language.getWord(Language.Scene.RuleTheWorld, st_SpeachList[it_SpeachIdx]);
            it_SpeachIdx++;
            // Both arrays hold three entries, so the shared index stays in range when the rank
            // changes; the third call moves it to 3, which wraps to 0.
            if (it_SpeachIdx == st_SpeachList.Length)
            {
                it_SpeachIdx = 0;
            }
        }
        else
        {
            tx_Speach.text = Language.getWord(Language.Scene.RuleTheWorld, st_Speach2List[it_SpeachIdx]);
            it_SpeachIdx++;
            if (it_SpeachIdx == st_Speach2List.Length)
            {
                it_SpeachIdx = 0;
            }
        }
    }
}
