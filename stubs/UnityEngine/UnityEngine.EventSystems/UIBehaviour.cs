// Stand-in for UnityEngine.EventSystems: UIBehaviour (base of the UI components) and EventSystem
// (the scene's input dispatcher; here only a component the game enables and disables).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		// Unity: active in the hierarchy and enabled.
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	public class EventSystem : UIBehaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	// Pointer data handed to drag callbacks; nothing drags headless.
	public class PointerEventData
	{
	}
}
