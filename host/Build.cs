/*
 * Builds scene objects in code and makes their fields look as they do after Unity loads a scene.
 * Obj creates a GameObject under an optional parent and adds the given component types. Add,
 * Label, Img and Btn wrap Obj for single child components, and Spr and Clip make named assets with
 * no content. Fill sets inspector fields by reflection from a list of names, and Make creates each
 * value from the field type. After a scene is built, Serialized walks every MonoBehaviour and
 * replaces null strings, arrays, lists and data objects with empty ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

//Мелкие помощники для сборки сцен в коде
public static partial class Scenes {
	//Объект с компонентами под родителем
	static GameObject Obj(string name, Transform parent, params Type[] comps) {
		GameObject go = new GameObject(name);
		// worldPositionStays is false, so the new object sits at the parent's origin with identity
		// local rotation and scale.
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}
	static GameObject Obj(string name, GameObject parent, params Type[] comps) {
		// A null GameObject parent gives a root object; the cast picks the Transform overload.
		return Obj(name, parent != null ? parent.transform : null, comps);
	}
	//Дочерний объект с одним компонентом
	static T Add<T>(string name, GameObject parent) where T : Component {
		// Obj gets no extra component types, so the child carries only Transform and T.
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
		// The caption is a Text child named "lang_" plus the name without "Button", e.g.
		// "ButtonRun" gives "lang_Run".
		if (caption != null) Label("lang_" + name.Replace("Button", ""), b.gameObject, caption);
		// The lambda calls onClick only when clicked, so a null action fails at click time, not
		// here.
		b.onClick.AddListener(() => onClick());
		return b;
	}
	//Пустой спрайт (арта нет)
	static Sprite Spr(string name) {
		return new Sprite { name = name };
	}
	static Sprite[] Sprs(string name, int n) {
		Sprite[] a = new Sprite[n];
		// Names are numbered from 0, e.g. Sprs("step_", 3) gives step_0, step_1, step_2.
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
	static Collider Box(GameObject go, float sx, float sy, bool trigger = false) {
		BoxCollider c = go.AddComponent<BoxCollider>();
		// Depth is fixed at 1 so flat 2D shapes still collide in 3D physics.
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
			// "SprArr[10]" gives br 6 and Substring(7, 2) = "10", so n is 10 and f is "SprArr"; a
			// '[' at index 0 is not read as a count.
			if (br > 0) { n = int.Parse(f.Substring(br + 1, f.Length - br - 2)); f = f.Substring(0, br); }
			// Private fields declared in base classes are not found by this lookup and end in the
			// exception below.
			FieldInfo fi = c.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (fi == null) throw new Exception(c.GetType().Name + " has no field " + f);
			if (n < 0) { fi.SetValue(c, Make(fi.FieldType, f, c.gameObject)); continue; }
			// A field that is not an array is taken as generic, and its first type argument is the
			// element type; elements are named SprArr0, SprArr1 and so on.
			Type et = fi.FieldType.IsArray ? fi.FieldType.GetElementType() : fi.FieldType.GetGenericArguments()[0];
			Array a = Array.CreateInstance(et, n);
			for (int i = 0; i < n; i++) a.SetValue(Make(et, f + i, c.gameObject), i);
			// Arrays are stored as they are; other collections are built by passing the array to
			// their constructor.
			if (fi.FieldType.IsArray) fi.SetValue(c, a);
			else fi.SetValue(c, Activator.CreateInstance(fi.FieldType, a));
		}
	}
	/// <summary>
	/// Assets are returned unparented; GameObject, Transform and Component types each create a
	/// child of parent named after the field; any other type throws.
	/// </summary>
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

//Поля, как их отдает Unity после загрузки сцены: сериализуемые массивы и списки пустые, строки "", [Serializable] классы созданы
public static partial class Scenes {
	static void Serialized(GameObject go) {
		// The true argument includes inactive children, so disabled templates are filled too.
		foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) Serialized(mb, 0);
	}
	static void Serialized(object o, int depth) {
		// Walks up the class chain and stops at MonoBehaviour, object, or any type from Unity's
		// own assembly.
		for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
			if (t.Assembly == typeof(GameObject).Assembly) break;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				// Skips readonly fields, [NonSerialized] fields, and private fields without
				// [SerializeField].
				if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(o);
				// Only null strings are replaced; set values are left as they are.
				if (ft == typeof(string)) { if (v == null) f.SetValue(o, string.Empty); }
				else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializable(ft.GetElementType())) {
					if (v == null) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (IsData(ft.GetElementType())) {
						Array a = (Array)v;
						// Each element, null or not, goes through Data, so null elements become
						// new objects.
						for (int i = 0; i < a.Length; i++) a.SetValue(Data(ft.GetElementType(), a.GetValue(i), depth), i);
					}
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(ft.GetGenericArguments()[0])) {
					// A null list becomes an empty list; an existing list keeps its contents.
					if (v == null) f.SetValue(o, Activator.CreateInstance(ft));
				}
				else if (IsData(ft)) f.SetValue(o, Data(ft, v, depth));
			}
		}
	}
	//Сериализуемый класс данных: в Unity не бывает null
	static bool IsData(Type t) {
		return IsSerializable(t) && t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsPrimitive;
	}
	static object Data(Type t, object v, int depth) {
		// At depth 7 the value is returned unchanged, possibly null, which ends recursion through
		// self-referencing data classes.
		if (depth >= 7) return v;
		// Without a parameterless constructor the object is created uninitialized, so its field
		// initializers do not run.
		if (v == null) v = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
		Serialized(v, depth + 1);
		return v;
	}
	static bool IsSerializable(Type t) {
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)) return true;
		// Other types count only if marked serializable and concrete, and not arrays, generics or
		// delegates.
		return t.IsSerializable && !t.IsArray && !t.IsGenericType && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
	}

	//HP_ctl с телом-спрайтом, которое мигает красным от урона
	static HP_ctl Hp(GameObject go, string name) {
		HP_ctl hp = go.AddComponent<HP_ctl>();
		SpriteRenderer body = Add<SpriteRenderer>("Body", go);
		// The body sprite takes the lowercased name, e.g. "HeroRobot" gives "herorobot".
		body.sprite = Spr(name.ToLower());
		hp.SpriteRenderers = new SpriteRenderer[] { body };
		// Empty effect and sound arrays, so HP_ctl meets no null arrays.
		hp.HpAnimExplode = new GameObject[0];
		hp.HpAnimParts = new GameObject[0];
		hp.cAudioClips = new AudioClip[0];
		hp.ColorDamage = Color.red;
		return hp;
	}
}
