// Stand-in for the UiEffect pool helper (UiEffect): a stack of reusable objects with get/release hooks, used by the
// tree's UiEffectListPool.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UiEffect
{
    public class UiEffectObjectPool<T> where T : new()
    {
        private readonly Stack<T> stack = new Stack<T>();
        private readonly UnityAction<T> actionOnGet;
        private readonly UnityAction<T> actionOnRelease;

        public UiEffectObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
        {
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            var element = stack.Count == 0 ? new T() : stack.Pop();
            actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            if (stack.Count > 0 && ReferenceEquals(stack.Peek(), element))
                Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
            actionOnRelease?.Invoke(element);
            stack.Push(element);
        }
    }
}
