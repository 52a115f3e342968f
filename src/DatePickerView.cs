/*
 * MonoBehaviour with empty Start and Update; it holds no behaviour.
 */
using UnityEngine;

public class DatePickerView : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
