/*
 * Shows a tooltip near the mouse, except on mobile, once the pointer has stayed still for a short
 * delay over something carrying a YardimMesaji. Each frame it raycasts the UI first, then falls
 * back to a physics raycast from the editor camera. It picks one of four corner panels so the
 * tooltip opens toward the centre of the screen. Any mouse movement restarts the delay and hides
 * the tooltip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CursorText : MonoBehaviour
{
    public Text text_on_bot_right;
    public Text text_on_bot_left;
    public Text text_on_top_left;
    public Text text_on_top_right;

    public GameObject object_on_bot_right;
    public GameObject object_on_bot_left;
    public GameObject object_on_top_right;
    public GameObject object_on_top_left;

    public GraphicRaycaster graphicRaycaster;
    public EventSystem eventSystem;

    private PointerEventData m_pointerEventData;
    private List<RaycastResult> results;

    /// <summary>
    /// Gizle clears only the two bottom panels; Update hides the top ones.
    /// </summary>
    public void Gizle()
    {
        object_on_bot_right.SetActive(false);
        object_on_bot_left.SetActive(false);
        text_on_bot_right.text = string.Empty;
        text_on_bot_left.text = string.Empty;
    }

    private string gosterilecek_text = string.Empty;

    private float delay = .2f;
    private float timer = .2f;

    private Vector3 last_mouse_pos;
    private void Update()
    {
        if (Static.IsMobile) return;

        // Fresh pointer data and a fresh result list are built every frame, with only the position
        // set.
        m_pointerEventData = new PointerEventData(eventSystem);
        m_pointerEventData.position = Input.mousePosition;

        results = new List<RaycastResult>();
        graphicRaycaster.Raycast(m_pointerEventData, results);

        // The text is cleared every frame, so the tooltip disappears unless this frame's lookup
        // still finds a message.
        gosterilecek_text = string.Empty;
        YardimMesaji yardimMesaji = null;

        // Exact equality means any movement resets the countdown. With delay 0.2, a message
        // appears after about 0.2 seconds of stillness.
        if (last_mouse_pos == Input.mousePosition)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                if (results.Count > 0)
                {
                    // Only the topmost UI hit is checked. If it has no YardimMesaji, the physics
                    // raycast below is tried even though the pointer is over UI.
                    yardimMesaji = results[0].gameObject.GetComponent<YardimMesaji>();
                }

                if (yardimMesaji != null)
                {
                    gosterilecek_text = yardimMesaji.mesaj;
                }
                else if (SingletonBase<EditorCamera>.Instance != null && Physics.Raycast(SingletonBase<EditorCamera>.Instance.Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                {
                    yardimMesaji = hit.collider.GetComponent<YardimMesaji>();

                    if (yardimMesaji != null)
                    {
                        gosterilecek_text = yardimMesaji.mesaj;
                    }
                }
            }
        }
        else
        {
            timer = delay;
        }

        if (!string.IsNullOrEmpty(gosterilecek_text))
        {
            transform.position = Input.mousePosition;

            // On the left half the panel opens to the right, and on the bottom half it opens
            // upward, since screen y grows upward. For example, the mouse at (100, 100) on a
            // 1920x1080 screen uses the top-right panel.
            if (Input.mousePosition.x < Screen.width * .5f)
            {
                if (Input.mousePosition.y < Screen.height * .5f)
                {
                    text_on_top_right.text = gosterilecek_text;
                    object_on_top_right.SetActive(true);

                    object_on_bot_right.SetActive(false);
                    object_on_bot_left.SetActive(false);
                    object_on_top_left.SetActive(false);
                }
                else
                {
                    text_on_bot_right.text = gosterilecek_text;
                    object_on_bot_right.SetActive(true);

                    object_on_bot_left.SetActive(false);
                    object_on_top_left.SetActive(false);
                    object_on_top_right.SetActive(false);
                }
            }
            else
            {
                if (Input.mousePosition.y < Screen.height * .5f)
                {
                    text_on_top_left.text = gosterilecek_text;
                    object_on_top_left.SetActive(true);

                    object_on_bot_left.SetActive(false);
                    object_on_bot_right.SetActive(false);
                    object_on_top_right.SetActive(false);
                }
                else
                {
                    text_on_bot_left.text = gosterilecek_text;
                    object_on_bot_left.SetActive(true);

                    object_on_bot_right.SetActive(false);
                    object_on_top_right.SetActive(false);
                    object_on_top_left.SetActive(false);
                }
            }
        }
        else
        {
            // With no message, all four panels are hidden.
            object_on_bot_left.SetActive(false);
            object_on_bot_right.SetActive(false);
            object_on_top_left.SetActive(false);
            object_on_top_right.SetActive(false);
        }

        // Stored after use, so the next frame compares against this frame's position.
        last_mouse_pos = Input.mousePosition;
    }
}
