/*
 * Serializable career progress holding three completion flags per level, read from separate files
 * for the wanted and cop modes.
 */
using UnityEngine;

[System.Serializable]
public class CareerSaveDataElement
{
	public bool TaskDone;
	public bool Health;
	public bool Time;

	public CareerSaveDataElement() {}
}

[System.Serializable]
public class CareerSaveData
{
	public CareerSaveDataElement[] Elements;

	public CareerSaveData() {}

	public static CareerSaveData LoadWantedData()
	{
		// When the read result has no array, 20 slots are allocated but each one starts as null.
		var data = EzSaverExtension.ReadFromFile<CareerSaveData>(null, "WantedData.data");
		if(data.Elements==null)
			data.Elements = new CareerSaveDataElement[20];
		
		return data;
	}
	
	public static CareerSaveData LoadCopData()
	{
		var data = EzSaverExtension.ReadFromFile<CareerSaveData>(null, "CopData.data");
		if(data.Elements==null)
			data.Elements = new CareerSaveDataElement[20];
		
		return data;
	}
}
