// Stand-in for UnityEngine.EventSystems: UIBehaviour, the EventSystem (no pointer is ever over the UI) and
// the drag handler interfaces with their PointerEventData.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem m_current;

		/// <summary>The scene's event system; made on first use when the scene has none.</summary>
		public static EventSystem current
		{
			get
			{
				if (m_current == null) m_current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
				return m_current;
			}
		}

		/// <summary>UI hit tests are not modelled: taps always reach the game world.</summary>
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}

	public class PointerEventData
	{
		public Vector2 delta { get; set; }
	}

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
