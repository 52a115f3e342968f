/*
 * Turns the first touch into swipe gestures. A touch that ends within MAX_SWIPE_TIME of starting
 * and travels at least MIN_SWIPE_DISTANCE is classified by its dominant axis. Horizontal swipes
 * call into SunumHaritaModulu only while Escape is held. Vertical swipes raise the public
 * OnSwipeUp and OnSwipeDown actions. Arrow keys can fire the same handlers for testing.
 */
using System;
using UnityEngine;

public class SwipeController : SingletonBase<SwipeController>
{
    private System.Action OnSwipeRight;
    private System.Action OnSwipeLeft;
    public System.Action OnSwipeUp;
    public System.Action OnSwipeDown;
    public const float MAX_SWIPE_TIME = 0.5f;
    public const float MIN_SWIPE_DISTANCE = 0.2f;


    private Vector2 startPos;
    private float startTime;
    public bool debugWithArrowKeys = true;

    public void SwipeRight()
    {
        if(Input.GetKey(KeyCode.Escape))
        {
            SunumHaritaModulu.Instance.tiklandi_eksi_gosterge_boyutu();
        }
    }

    public void SwipeLeft()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            SunumHaritaModulu.Instance.tiklandi_arti_gosterge_boyutu();
        }
    }

    public void SwipeUp()
    {
        OnSwipeUp?.Invoke();
    }

    public void SwipeDown()
    {
        OnSwipeDown?.Invoke();
    }

    public void Update()
    {
        if (Input.touches.Length > 0)
        {

            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                // Both coordinates are divided by screen width, so distances use screen-width
                // units on both axes, and MIN_SWIPE_DISTANCE 0.2 means a fifth of the width.
                startPos = new Vector2(touch.position.x / (float)Screen.width, touch.position.y / (float)Screen.width);
                startTime = Time.time;
            }

            if (touch.phase == TouchPhase.Ended)
            {
                if (Time.time - startTime > MAX_SWIPE_TIME)
                {
                    // Returning leaves Update entirely, so the arrow-key checks below are also
                    // skipped in this frame.
                    return;
                }

                Vector2 endPos = new Vector2(touch.position.x / (float)Screen.width, touch.position.y / (float)Screen.width);
                Vector2 swipeon = new Vector2(endPos.x - startPos.x, endPos.y - startPos.y);

                if (swipeon.magnitude < MIN_SWIPE_DISTANCE)
                {
                    return;
                }

                // Example with width 1000: a drag from (100,500) to (400,500) gives (0.3, 0), with
                // magnitude 0.3. It is horizontal and positive, so SwipeLeft runs.
                if (Mathf.Abs(swipeon.x) > Mathf.Abs(swipeon.y))
                {
                    if (swipeon.x > 0)
                    {
                        SwipeLeft();
                    }
                    else
                    {
                        SwipeRight();
                    }
                }
                else
                {
                    if (swipeon.y > 0)
                    {
                        SwipeUp();
                    }
                    else
                    {
                        SwipeDown();
                    }
                }


            }
        }



        // Without braces this if governs the whole else-if chain, so at most one arrow key is
        // handled per frame, and GetKeyDown fires once per press.
        if (debugWithArrowKeys)

            if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            SwipeDown();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SwipeUp();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SwipeRight();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SwipeLeft();
        }
    }
}
