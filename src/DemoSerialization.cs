/*
 * Draws IMGUI buttons that build a fixed DemoDataFile and save it with EasySerializer, each button
 * naming a different format. Every save goes to the same file name. A fourth button loads the file
 * back and keeps the result.
 */
using UnityEngine;
using CalveZo.Serialization;

public class DemoSerialization : MonoBehaviour {

	private DemoDataFile _data;

	/// <summary>
	/// A relative name is resolved against the process working directory by FileStream.
	/// </summary>
	[SerializeField] private string _fileName = "data.bin";

	// Use this for initialization
	void Start () {
		this._data = new DemoDataFile();
	
	}

	void OnGUI () {

		if (GUILayout.Button("Save Data Binary"))
		{
			this._data = new DemoDataFile(10.20f, 123.123123, false);

			Debug.Log("Data to Save: " + this._data.ToString());

			EasySerializer.Instance.SaveToFile(_fileName, this._data, EnumEasyFormat.Binary);
		}

		if (GUILayout.Button("Save Data Plain Text"))
		{
			this._data = new DemoDataFile(10.20f, 123.123123, false);
			
			Debug.Log("Data to Save: " + this._data.ToString());
			
			EasySerializer.Instance.SaveToFile(_fileName, this._data, EnumEasyFormat.Text);
		}

		if (GUILayout.Button("Save Data Encrypted"))
		{
			this._data = new DemoDataFile(10.20f, 123.123123, false);
			
			Debug.Log("Data to Save: " + this._data.ToString());
			
			EasySerializer.Instance.SaveToFile(_fileName, this._data, EnumEasyFormat.Encrypted);
		}

		if (GUILayout.Button("Load Data"))
		{
			// The callback runs before LoadFromFile returns, so _data is replaced within this same
			// OnGUI call.
			EasySerializer.Instance.LoadFromFile(_fileName, delegate(bool result, object data) {

				if (result == true)
				{
					// The cast throws InvalidCastException if the file holds a different type.
					this._data = (DemoDataFile)data;

					Debug.Log("Data loaded: " + this._data.ToString());
				}
				else
				{
					Debug.Log("Something went to shitland");
				}
				
			}, EnumEasyFormat.Binary);
		}
	}
}
