/*
 * Stores four on/off settings in PlayerPrefs as 1 or 0. Each getter reads its key with a default
 * of 1, so a setting that was never saved reads as on.
 */
using UnityEngine;

/// <summary>
/// 설정 (PlayerPrefs 에 1/0 으로 저장, 처음에는 모두 켜짐).
/// </summary>
public static class Setup
{
	#region 설정값
	public static bool getBGM() { return getFlag("bl_BGM"); }
	public static void setBGM(bool bl_Value) { setFlag("bl_BGM", bl_Value); }

	public static bool getEffectSound() { return getFlag("bl_EffectSound"); }
	public static void setEffectSound(bool bl_Value) { setFlag("bl_EffectSound", bl_Value); }

	public static bool getAlarm() { return getFlag("bl_Alarm"); }
	public static void setAlarm(bool bl_Value) { setFlag("bl_Alarm", bl_Value); }

	public static bool getMoveRight() { return getFlag("bl_MoveRight"); }
	public static void setMoveRight(bool bl_Value) { setFlag("bl_MoveRight", bl_Value); }
	#endregion

	private static bool getFlag(string st_Key)
	{
		// Only a stored 1 counts as on; any other stored integer reads as off.
		return PlayerPrefs.GetInt(st_Key, 1) == 1;
	}

	private static void setFlag(string st_Key, bool bl_Value)
	{
		PlayerPrefs.SetInt(st_Key, bl_Value ? 1 : 0);
	}
}
