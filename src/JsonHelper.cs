/*
 * Lets JsonUtility read a top-level JSON array by wrapping it as the field "array" of Wrapper.
 */
using UnityEngine;


public class JsonHelper
{
	public static T[] getJsonArray<T> (string json){
		string newJson = "{ \"array\": " + json + "}";
		Debug.Log(newJson);
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
		return wrapper.array;
	}

	[System.Serializable]
	private class Wrapper<T>{
		public T[] array;
	}
}
