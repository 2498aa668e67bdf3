namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Contract for box selection; a MonoBehaviour meets transform through its inherited property.
    /// </summary>
    public interface IBoxSelectable
    {

        bool selected { get; set; }

        bool preSelected { get; set; }

        Transform transform { get; }
    }
}
