// Stand-in for Unity's engine (UnityEngine.EventSystems, UnityEngine.UIElements): UIBehaviour (base of the UI components) and the click handler
// shape the Host uses to press buttons.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UIElements { }
