/*
 * Forwards date picker data to its DateViewContext. Two inspector buttons preview the current
 * month and the next one.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

public class InspectDatePicker : ViewContextController<DatePickerData>
{
    [SerializeField] private DateViewContext dateViewContext;


    public override void ApplyData(DatePickerData data)
    {
        dateViewContext.ApplyData(data);
    }


    [Button("Date Now")]
    public void CreateExample()
    {
        ApplyData(new DatePickerData(){Date = DateTime.Now});
    }
    
    [Button("Next Month")]
    public void CreateExample2()
    {
        ApplyData(new DatePickerData(){Date = DateTime.Now.AddMonths(1)});
    }
}
