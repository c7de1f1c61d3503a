using System;
using System.Collections.Generic;

public static class MyTools {
	#region Arrays
	//Массивы фиксированной длины: пустой слот - 0 или null
	public static bool ArrContains<T>(T[] arr, T value) {
		return Array.IndexOf(arr, value) >= 0;
	}
	public static void ArrAdd(int[] arr, int value) {
		int i = Array.IndexOf(arr, 0);
		if (i >= 0) arr[i] = value;
	}
	public static void ArrAdd(string[] arr, string value) {
		for (int i = 0; i < arr.Length; i++) {
			if (string.IsNullOrEmpty(arr[i])) { arr[i] = value; return; }
		}
	}
	//Удаляем элемент, остальные сдвигаем к началу
	public static void ArrDelete(string[] arr, int idx) {
		for (int i = idx; i < arr.Length - 1; i++) arr[i] = arr[i + 1];
		arr[arr.Length - 1] = null;
	}
	#endregion Arrays
	#region Random
	//Перемешиваем на месте
	public static void reshuffle<T>(IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
	//Случайное значение enum, начиная с индекса from
	public static T GetRandomEnum<T>(int from) where T : Enum {
		Array values = Enum.GetValues(typeof(T));
		return (T)values.GetValue(UnityEngine.Random.Range(from, values.Length));
	}
	#endregion Random
}//End Class
