/*
 * Empty Unity component that adds no fields or behavior beyond MonoBehaviour.
 */
using UnityEngine;

public class BoxAnimationEvent : MonoBehaviour
{
        
}
