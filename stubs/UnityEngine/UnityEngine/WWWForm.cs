// Stand-in for UnityEngine.WWWForm: the form fields of a POST, sent form-urlencoded.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> al_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			al_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		internal HttpContent ToContent() { return new FormUrlEncodedContent(al_Fields); }
	}
}
