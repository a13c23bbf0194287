/*
 * JsonUtility cannot serialize a bare array, so arrays are wrapped in an object whose one field is
 * Items, giving {"Items":[...]}; FromJson reads that shape back.
 */
using UnityEngine;

public static class JsonHelper
{
	public static T[] FromJson<T> (string json) // Single json object/string turned into an array of object/string
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>> (json);
		return wrapper.Items;
	}
	public static string ToJson<T> (T[] array)
	{
		Wrapper<T> wrapper = new Wrapper<T> (); 
		wrapper.Items = array;
		return JsonUtility.ToJson (wrapper);
	}
	public static string ToJson<T>( T[] array, bool prettyPrint)
    {
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.Items = array;
		return JsonUtility.ToJson(wrapper, prettyPrint);
	}
	[System.Serializable]
	private class Wrapper<T>
	{
		public T[] Items;
	}
}
