/*
 * Keeps the persisted fields in one static object, which Save writes and Load replaces through
 * SaveData.
 */
using UnityEngine;

public static class CustomSaveData
{
	public const int RESULT_COUNT_MAX = 5;

	// セーブ処理で書き出されるデータ
	public static SaveField save_field = new SaveField();

	// セーブ処理
	public static bool Save()
	{
		SaveData.Save(save_field);
		return true;
	}
	
	//ロード処理
	public static bool Load()
	{
		SaveField state = SaveData.Load<SaveField>();
		// A null load keeps the current fields, and both methods return true.
		if (state != null)
		{
			save_field = state;
		}
		return true;
	}
	
	// Save field
	[System.Serializable]
	public class SaveField
	{
		public int highScoreProgress;
		
		public int resultCount;
		public bool reviewFlag;
	}
}
