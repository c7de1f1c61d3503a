using UnityEngine;

//Все сохранения игры идут через него
public static class SPlayerPrefs {
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}
	public static void Save() {
		PlayerPrefs.Save();
	}
}//End Class
