/*
 * Hides the mouse cursor once the mouse has stayed still for two seconds, and shows it again on
 * any movement. Update starts CheckMouseMovements on a still frame. While that check waits, locked
 * stops another from starting. mouseStayinglocked stays true only if no movement has happened
 * since the check began.
 */
using System.Collections;
using UnityEngine;

namespace Altevel.MetropolisConnect.Behaviours
{
    public class CursorHideBehaviour : MonoBehaviour
    {
        private bool locked = false;
        private bool mouseStayinglocked = false;
        void Update()
        {
            if (Input.GetAxis("Mouse X") < 0 || Input.GetAxis("Mouse Y") < 0 || Input.GetAxis("Mouse X") > 0 || Input.GetAxis("Mouse Y") > 0)
            {
                mouseStayinglocked = false;
                Cursor.visible = true;
            }

            if (Input.GetAxis("Mouse X") ==0 && Input.GetAxis("Mouse Y") == 0 && !locked && !mouseStayinglocked)
            {
                mouseStayinglocked = true;
                locked = true;
                StartCoroutine(CheckMouseMovements());
            }
        }

        private IEnumerator CheckMouseMovements()
        {
            // Real time is used, so the two seconds still pass when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(2);
            locked = false;
            if (mouseStayinglocked)
                Cursor.visible = false;
        }

        private void OnDestroy()
        {
            Cursor.visible = true;
            StopAllCoroutines();
        }
    }
}
