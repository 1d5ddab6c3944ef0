/*
 * Keeps values in one static dictionary keyed by string, so a value stays readable until removeKey
 * or Initialize clears it. The typed setters overwrite whatever is under the key, of any type. The
 * typed getters go through getValue, which returns false and the default when the key is missing
 * or the stored value has another type.
 */
using System.Collections.Generic;

/// <summary>
/// 씬 이동 사이에 값을 넘기는 정적 저장소. 씬이 바뀌어도 남고, Initialize() 로 비운다.
/// get 함수들은 키가 없거나 형이 다르면 false 와 기본값을 돌려준다.
/// </summary>
public static class SceneTransport
{
	private static readonly Dictionary<string, object> dic_Values = new Dictionary<string, object>();

	#region 공통
	public static void Initialize()
	{
		dic_Values.Clear();
	}

	public static bool hasKey(string st_Key)
	{
		return dic_Values.ContainsKey(st_Key);
	}

	public static void removeKey(string st_Key)
	{
		dic_Values.Remove(st_Key);
	}

	private static bool getValue<T>(string st_Key, out T value)
	{
		object ob_Value;
		// The is check also fails for a stored null. So a setString with null followed by
		// getString returns false and null.
		if (dic_Values.TryGetValue(st_Key, out ob_Value) && ob_Value is T)
		{
			value = (T)ob_Value;
			return true;
		}
		value = default(T);
		return false;
	}
	#endregion

	#region set / get
	public static void setInt(string st_Key, int it_Value) { dic_Values[st_Key] = it_Value; }
	public static bool getInt(string st_Key, out int it_Value) { return getValue(st_Key, out it_Value); }

	public static void setString(string st_Key, string st_Value) { dic_Values[st_Key] = st_Value; }
	public static bool getString(string st_Key, out string st_Value) { return getValue(st_Key, out st_Value); }

	public static void setBoolean(string st_Key, bool bl_Value) { dic_Values[st_Key] = bl_Value; }
	public static bool getBoolean(string st_Key, out bool bl_Value) { return getValue(st_Key, out bl_Value); }

	public static void setObject(string st_Key, object ob_Value) { dic_Values[st_Key] = ob_Value; }
	/// <summary>
	/// Unlike the typed getters, this returns true for any stored value, null included.
	/// </summary>
	public static bool getObject(string st_Key, out object ob_Value) { return dic_Values.TryGetValue(st_Key, out ob_Value); }
	#endregion
}
