// Stand-in for Malee's ReorderableList (Malee): the list base class and the inspector attribute (no inspector here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    [Serializable]
    public class ReorderableArray<T> : List<T> { }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : PropertyAttribute
    {
        public bool paginate;
        public int pageSize;
    }
}
