/*
 * Holds one key's sprites, indexed by the integer value of a Language.
 */
using UnityEngine;

namespace Polyglot
{
    [SerializeField]
    public class LocalizeSprite
    {
        public Sprite[] ArraySprite;
    }
}
