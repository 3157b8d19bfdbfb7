// Stand-in for UnityEngine.UI (uGUI) components: they keep the values the game sets; nothing is drawn or laid out.
// Component references that a prefab would wire (ScrollRect.content/viewport) are public fields, so the
// placeholder filling can give them blank children.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Material m_material;
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		float m_fillAmount = 1;
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }

		/// <summary>Sizes the rect to the sprite's pixel size (no sprite: unchanged).</summary>
		public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";  // a prefab description's "fields" give it
		public string text { get { return m_Text; } set { m_Text = value; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		/// <summary>
		/// Setting isOn raises no event, unlike Unity's Toggle, which invokes onValueChanged when
		/// the value changes.
		/// </summary>
		public bool isOn { get; set; }
	}

	public class Slider : Selectable
	{
		float m_value;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		/// <summary>
		/// The value is clamped but no change event fires, unlike Unity's Slider, which invokes
		/// onValueChanged when the clamped value differs.
		/// </summary>
		public float value { get { return m_value; } set { m_value = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class InputField : Selectable
	{
		/// <summary>
		/// Setting text fires no event, unlike Unity's InputField, which invokes onValueChanged.
		/// </summary>
		public string text { get; set; } = "";
		public bool shouldHideMobileInput { get; set; }
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }

		// bottom of the content in the view's space, and how much of the content's height the view hides
		float ContentMinY { get { return View.InverseTransformPoint(content.TransformPoint(new Vector3(0, content.rect.yMin))).y; } }
		float Hidden { get { return content.rect.height - View.rect.height; } }

		/// <summary>0 = content scrolled to its bottom, 1 = to its top (as Unity).</summary>
		public float verticalNormalizedPosition
		{
			get
			{
				if (content == null) return 0;
				var viewMin = View.rect.yMin;
				if (Hidden <= 0) return viewMin > ContentMinY ? 1 : 0;
				return (viewMin - ContentMinY) / Hidden;
			}
			set
			{
				if (content == null) return;
				var d = View.rect.yMin - value * Hidden - ContentMinY;
				if (Mathf.Abs(d) < 1e-4f) return;
				content.localPosition += new Vector3(0, d);
				onValueChanged.Invoke(new Vector2(0, verticalNormalizedPosition));
			}
		}
	}

	public class LayoutElement : UIBehaviour
	{
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor childAlignment { get; set; }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		public bool childForceExpandWidth { get; set; } = true;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public int constraintCount { get; set; } = 2;
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
	}

	public class Outline : Shadow
	{
	}
}
