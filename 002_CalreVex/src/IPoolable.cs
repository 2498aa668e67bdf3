/*
 * Poolable contract made of a single parameterless Reset method.
 */
using UnityEngine;

public interface IPoolable
{
    void Reset();
}
