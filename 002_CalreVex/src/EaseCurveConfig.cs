/*
 * Maps each EaseType to an AnimationCurve set in the Inspector and hands out curves by type.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

    [CreateAssetMenu(fileName = "Ease Curve Config", menuName = "CalreVex/Ease Curve Config", order = 3)]
    public class EaseCurveConfig : SerializedScriptableObject
    {
        [SerializeField]
        Dictionary<EaseType, AnimationCurve> animationCurveDict;
        public AnimationCurve GetEaseCurve(EaseType easeType)
        {
            // A missing dictionary or an unmapped type logs an error and returns null instead of
            // throwing, so callers must handle a null curve.
            if (animationCurveDict == null || !animationCurveDict.ContainsKey(easeType))
            {
                Debug.LogError($"No animation Curve for {easeType}");
                return null;
            }

            return animationCurveDict[easeType];
        }
    }
