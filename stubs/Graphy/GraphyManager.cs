// Stand-in for Graphy's manager (Tayx.Graphy): only its module enums, named by the game's Graphy UI interfaces.
using UnityEngine;

namespace Tayx.Graphy
{
    public class GraphyManager : MonoBehaviour
    {
        public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }

        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
    }
}
