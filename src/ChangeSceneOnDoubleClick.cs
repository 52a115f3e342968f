/*
 * Polls the Escape key each frame until this object is destroyed. Presses with gaps under 250 ms
 * form one burst, and a burst of two or more presses offers a prompt to go to the home screen.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
public class ChangeSceneOnDoubleClick : MonoBehaviour
{
    IObservable<long> clickStream;

    void Start()
    {
        clickStream = Observable.EveryUpdate().RepeatUntilDestroy(this).Where(_ => Input.GetKeyDown(KeyCode.Escape));

        clickStream
            .Buffer(clickStream.Throttle(TimeSpan.FromMilliseconds(250))) // Rx operators
            .Where(xs => xs.Count >= 2)
            .Subscribe(xs =>
            {
                // No prompt opens while RayBlocker.Count is non-zero or XProgress.InProgress is
                // set.
                if (RayBlocker.Count == 0 && !XProgress.InProgress)
                {

                    Tools.YesOrNoPrompt(STR.GoHomeScene, transform,
                        () =>
                        {
                            Static.LoadHomeScreen();
                        });
                }
            });
    }

}
