/*
 * Shows a message followed by a running count. StartCounter sets the message and shows the current
 * count, Increase bumps the count and redraws the label, and StopCounter removes the object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Counter : MonoBehaviour
{
    public Text CounterText;
    private int Count;
    private string Message;

    public Counter StartCounter(string counterText)
    {
        Message = counterText;
        CounterText.text = Message + " " + Count.ToString();

        return this;
    }

    public void Increase()
    {
        // The pre-increment means the first call after starting from 0 displays 1.
        CounterText.text = Message + " " + (++Count).ToString();
    }

    public void StopCounter()
    {
        gameObject.SetActive(false);

        Destroy(gameObject);
    }
}
