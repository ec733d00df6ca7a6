/*
 * Turns an object's public properties into a string dictionary for button logs. Each entry is
 * keyed by the property's JsonProperty name, or by the property's own name when that is missing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace YAHomeWindows.Helper.Converter
{
	public class DictionaryConverter
	{
		/// <summary>
		/// ボタンのログ送信に使うDicitionary
		/// </summary>
		/// <param name="originalData"></param>
		/// <returns></returns>
		public static Dictionary<string, string> CreateDictionary(object originalData)
		{
			var load = new Dictionary<string, string>();
			OpenProperties(originalData.GetType(), originalData, load);
			return load;
		}

		/// <summary>
		/// クラス内からプロパティの名前、値を取り出す
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		/// <param name="dic"></param>
		private static void OpenProperties(Type type, object data, Dictionary<string, string> dic)
		{
			PropertyInfo[] propatyies = type.GetProperties();
			foreach (var propatyinfo in propatyies)
			{
				// A null value becomes "----", so every property still produces an entry.
				object objValue = propatyinfo.GetValue(data, null);
				if (objValue == null)
					objValue = "----";

				JsonPropertyAttribute jsonProperty = null;
				try
				{
					//プロパティのJsonPropertyAttributeを取得
					jsonProperty = (JsonPropertyAttribute)Attribute.GetCustomAttribute(propatyinfo, typeof(JsonPropertyAttribute));
				}
				catch { }

				//JsonPropertyAttribute.PropertyNameがnull、未設定の場合は、プロパティ名
                string key = jsonProperty?.PropertyName ?? propatyinfo.Name;

				// Strings are stored as they are, and other values are stored as JSON text. For
				// example, an int 5 becomes "5" and a list of 1 and 2 becomes "[1,2]", while a
				// string stays unquoted.
				if (objValue.GetType().Name == "String")
                {
					// Add throws if two properties map to the same key, for example when one
					// property's JsonProperty name equals another property's name.
					dic.Add(key, objValue.ToString());
				}
				else
				{
					string jsonData = JsonConvert.SerializeObject(objValue);
					//Dictionaryに入れる
					dic.Add(key, jsonData);
				}
			}
		}
	}
}
