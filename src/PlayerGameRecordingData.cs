/*
 * Pairs a PlayerData snapshot with a list of recorded input key frames, and saves or loads that
 * pair as a binary file through EasySerializer.
 */
using UnityEngine;
using System.Collections.Generic;
using CalveZo.Serialization;

[System.Serializable]
public class PlayerGameRecordingData {
	
    public PlayerData PlayerData;
	public List<RecordingInputData> KeyFrames;

	public PlayerGameRecordingData(){
        PlayerData = new PlayerData();
        KeyFrames = new List<RecordingInputData>();
	}

    public PlayerGameRecordingData(PlayerData playerData, float msRate, List<RecordingInputData> frames){
        PlayerData = playerData;
        KeyFrames = frames;
    }

    public static PlayerGameRecordingData Load(string filename){
        PlayerGameRecordingData data = null;
        // data is set only inside the callback, so Load returns null unless LoadFromFile has
        // invoked the callback before returning.
        EasySerializer.Instance.LoadFromFile(filename, (result, returnedData) => {
            data = (PlayerGameRecordingData) returnedData;
        }, EnumEasyFormat.Binary);
        return data;
    }

    public static void Save(PlayerGameRecordingData data, string filename){
        EasySerializer.Instance.SaveToFile(filename, data, EnumEasyFormat.Binary);
    }
}
