/*
 * Groups sounds as All, UIButtons or UIElements. Its namespace keeps it apart from the global
 * SoundType.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using DoozyUI;

namespace DoozyUI
{
    public enum SoundType
    {
        All,
        UIButtons,
        UIElements
    }
}
