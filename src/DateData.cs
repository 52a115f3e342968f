/*
 * Plain serializable state for one calendar cell and its click event.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class DateData
{
   public int Day;
   public bool IsActive;
   public bool CurrentDay;
   public bool Selected;
   public UnityEvent OnClicked;
}
