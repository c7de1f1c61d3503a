using System.Collections.Generic;

//Выпадение артефактов и вещей: мешки из 1 (выпадает) и 0 (нет), доля 1 растет с удачей героя
public class RandomCTL {
	static RandomCTL instance;
	List<int> ArtBag = new List<int>();
	List<int> ThingBag = new List<int>();

	public static RandomCTL GI {
		get {
			if (instance == null) instance = new RandomCTL();
			return instance;
		}
	}
	//Удача изменилась: мешки собираются заново
	public static void InitAll() {
		instance = new RandomCTL();
	}
	public int NeedNextArt() {
		return GetNext(ArtBag, 2);
	}
	public int NeedNextThing() {
		return GetNext(ThingBag, 5);
	}
	//Из 20: cBase + Luck/2 единиц
	int GetNext(List<int> cBag, int cBase) {
		if (cBag.Count == 0) {
			int cOnes = cBase + GV.MyHero.HeroParam.Luck / 2;
			for (int i = 0; i < 20; i++) cBag.Add(i < cOnes ? 1 : 0);
			MyTools.reshuffle(cBag);
		}
		int cVal = cBag[cBag.Count - 1];
		cBag.RemoveAt(cBag.Count - 1);
		return cVal;
	}
}//End Class
