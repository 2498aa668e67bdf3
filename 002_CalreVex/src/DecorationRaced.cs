/*
 * Displays the build countdown of one decoration slot as formatted text and as a radial slider
 * that fills from 0 to 1. StartRaced binds the component to a slot type and room id and draws the
 * first values. After that, each DecorTimeBuildEvent for that same pair redraws them. The listener
 * is added in OnEnable and removed in OnDestroy.
 */
using System;
using TMPro;
using UnityEngine.UI.Extensions;
using UnityEngine;

public class DecorationRaced : MonoBehaviour
{
    [SerializeField] private RadialSlider slideValue;
    [SerializeField] private TextMeshPro timeValue;
    float growFactor;
    private float TotalTime, originalValue;

    int DecorSlotType, SlotRoomId;

    float maxSize = 2.56f;

    Vector2 vector2OneX = new Vector2(1f, 1f);

    private void OnEnable()
    {
        EventManager.Instance.AddListener<DecorTimeBuildEvent>(OnDecorTimeBuildEvent);
    }


    
    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<DecorTimeBuildEvent>(OnDecorTimeBuildEvent);
    }
    
    System.Action OnShowDecor;


    DecorTimeBuildEvent decorTimeBuildEvent;
    void OnDecorTimeBuildEvent(DecorTimeBuildEvent eventDecor)
    {
        if (eventDecor.slotId == SlotRoomId && eventDecor.slotType == DecorSlotType)
        {
            timeValue.text = TimeUtils.FormatTime(eventDecor.timeCountdown);
            // Progress is the elapsed share of TotalTime, which StartRaced must have set first: a
            // total of 100 with 25 left gives 0.75.
            slideValue.Value = (TotalTime - eventDecor.timeCountdown) / TotalTime;

            // On completion the slider is forced full and the text set to "0", replacing the
            // values drawn just above.
            if (eventDecor.isComplete)
            {
                slideValue.Value = 1;
                timeValue.text = "0";
            }
        }
    }

    public void StartRaced(int decorType, int slotRoomId , long timeCountdown , long totalTime ,System.Action ShowTimeDecor)
    {
        timeValue.text = TimeUtils.FormatTime(timeCountdown);
        // Both values are long, so multiplying by 1f keeps the division fractional: (100 - 25) /
        // 100 in long arithmetic would give 0 instead of 0.75.
        slideValue.Value = (totalTime - timeCountdown) * 1f / totalTime;
        
        TotalTime = totalTime;
        DecorSlotType = decorType;
        SlotRoomId = slotRoomId;
        OnShowDecor = ShowTimeDecor;
    }
    public void ShowTimeDecor()
    {
        OnShowDecor.Invoke();
    }

}
