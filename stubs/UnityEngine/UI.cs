// Stand-in for the Unity engine: the UI (RectTransform and its utility, Canvas, CanvasGroup, Text, Image, Button, Scrollbar, ScrollRect, TextAnchor), plain values, nothing drawn.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
	}

	public static class RectTransformUtility
	{
		// A null camera is a screen-space overlay canvas, where world units are screen pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>
		/// This always returns true and casts no ray onto the rect's plane, unlike Unity, which
		/// returns false when that plane is missed.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class CanvasRenderer : Component
	{
		Color cColor = Color.white;

		public void SetColor(Color color) { cColor = color; }
	}

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer cr = GetComponent<CanvasRenderer>();
				if (cr == null) cr = gameObject.AddComponent<CanvasRenderer>();
				return cr;
			}
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public TextAnchor alignment;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float fFill = 1f;

		public float fillAmount
		{
			get { return fFill; }
			set { fFill = Mathf.Clamp01(value); }
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// The event's button is ignored here, while Unity reacts only to the left button and also
		/// honours parent CanvasGroups.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Scrollbar : Selectable
	{
	}

	public class ScrollRect : UIBehaviour
	{
	}
}
