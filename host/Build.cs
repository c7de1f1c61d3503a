using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

//Мелкие помощники для сборки сцен в коде
public static partial class Scenes {
	//Объект с компонентами под родителем
	static GameObject Obj(string name, Transform parent, params Type[] comps) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}
	static GameObject Obj(string name, GameObject parent, params Type[] comps) {
		return Obj(name, parent != null ? parent.transform : null, comps);
	}
	//Дочерний объект с одним компонентом
	static T Add<T>(string name, GameObject parent) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}
	static Text Label(string name, GameObject parent, string text = "") {
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}
	static Image Img(string name, GameObject parent, string sprite = null) {
		Image im = Add<Image>(name, parent);
		if (sprite != null) im.sprite = Spr(sprite);
		return im;
	}
	static Button Btn(string name, GameObject parent, string caption, Action onClick) {
		Button b = Add<Button>(name, parent);
		if (caption != null) Label("lang_" + name.Replace("Button", ""), b.gameObject, caption);
		b.onClick.AddListener(() => onClick());
		return b;
	}
	//Пустой спрайт (арта нет)
	static Sprite Spr(string name) {
		return new Sprite { name = name };
	}
	static Sprite[] Sprs(string name, int n) {
		Sprite[] a = new Sprite[n];
		for (int i = 0; i < n; i++) a[i] = Spr(name + i);
		return a;
	}
	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}
	static AudioClip[] Clips(string name, int n) {
		AudioClip[] a = new AudioClip[n];
		for (int i = 0; i < n; i++) a[i] = Clip(name + i);
		return a;
	}
	//Шаблон префаба: неактивен, переживает загрузку сцены, Instantiate дает активную копию
	static GameObject Prefab(GameObject go) {
		Engine.MarkPrefab(go);
		return go;
	}
	static GameObject Prefab(string name, params Type[] comps) {
		return Prefab(Obj(name, (Transform)null, comps));
	}
	static Collider Box(GameObject go, float sx, float sy, bool trigger = false) {
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(sx, sy, 1f);
		c.isTrigger = trigger;
		return c;
	}
	static Rigidbody Body(GameObject go, bool kinematic = false) {
		Rigidbody r = go.AddComponent<Rigidbody>();
		r.isKinematic = kinematic;
		return r;
	}
	//Поля инспектора по именам: для каждого поля создается дочерний объект (или спрайт, клип) его типа;
	//"Name[n]" - массив из n таких объектов
	static void Fill(Component c, string fields) {
		foreach (string f0 in fields.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
			string f = f0;
			int n = -1;
			int br = f.IndexOf('[');
			if (br > 0) { n = int.Parse(f.Substring(br + 1, f.Length - br - 2)); f = f.Substring(0, br); }
			FieldInfo fi = c.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (fi == null) throw new Exception(c.GetType().Name + " has no field " + f);
			if (n < 0) { fi.SetValue(c, Make(fi.FieldType, f, c.gameObject)); continue; }
			Type et = fi.FieldType.IsArray ? fi.FieldType.GetElementType() : fi.FieldType.GetGenericArguments()[0];
			Array a = Array.CreateInstance(et, n);
			for (int i = 0; i < n; i++) a.SetValue(Make(et, f + i, c.gameObject), i);
			if (fi.FieldType.IsArray) fi.SetValue(c, a);
			else fi.SetValue(c, Activator.CreateInstance(fi.FieldType, a));
		}
	}
	static object Make(Type t, string name, GameObject parent) {
		if (t == typeof(Sprite)) return Spr(name);
		if (t == typeof(AudioClip)) return Clip(name);
		if (t == typeof(Material)) return new Material { name = name };
		if (t == typeof(GameObject)) return Obj(name, parent);
		if (t == typeof(Transform)) return Obj(name, parent).transform;
		if (typeof(Component).IsAssignableFrom(t)) return Obj(name, parent).AddComponent(t);
		throw new Exception("Fill: no maker for " + t.Name);
	}
}
