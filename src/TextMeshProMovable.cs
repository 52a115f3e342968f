/*
 * Scrolls a label sideways as a looping marquee when its text is at least as wide as the
 * container; otherwise it centres the label and keeps it still. The loop starts once from Start
 * and exits when _move is false, so movement runs only if long text was set before Start.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextMeshProMovable : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public RectTransform Content;
    public int SpaceBetweenText = 7;
    public float MoveSpeed = 120;
    public float WaitTime = 2f;
    private bool _move;

    float time = 0.1f;

    public void SetText(string text)
    {
        Text.text = text;
        CheckText();
    }
    void CheckText()
    {
        var contentWidth = Content.rect.width;
        textMeshWidth = Text.preferredWidth;
        if (contentWidth <= textMeshWidth)
        {
            string spaces = string.Empty;
            for (int i = 0; i < SpaceBetweenText; i++)
            {
                spaces += " ";
            }
            // Doubles the text with SpaceBetweenText spaces between the copies. Example: 200-wide
            // text becoming 430 wide gives spaceWidth 30, and the loop resets after passing x
            // -230.
            Text.text = Text.text + spaces + Text.text;
            spaceWidth = Text.preferredWidth - textMeshWidth * 2;
            resetX = -textMeshWidth;
            _move = true;
        }
        else
        {
            Text.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            Text.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            Text.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            Text.rectTransform.offsetMin = new Vector2(0, 0);
            Text.rectTransform.offsetMax = new Vector2(0, 0);
            Text.alignment = TextAlignmentOptions.Center;
            _move = false;
        }
    }


    float textMeshWidth;
    float resetX;
    float startX;
    float spaceWidth;

    void Start()
    {
        StartCoroutine(UpdateCorroutine());
    }

    public IEnumerator UpdateCorroutine()
    {
        while (_move)
        {
            yield return new WaitForSeconds(0.1f);
            // A short text set during the wait stops the loop before it moves the centred text.
            if (!_move) yield break;

            var currentPos = Text.rectTransform.offsetMin;
            // Each 0.1 s tick moves left by MoveSpeed times the last frame's deltaTime, about 2
            // units at 60 fps.
            var newPos = new Vector2(currentPos.x -
                 MoveSpeed * Time.deltaTime, currentPos.y);


            // Past one text plus gap, the copy sits where the text began, so the jump back to 0
            // lines up. The jump waits until time, reduced by deltaTime each tick, goes negative,
            // and then re-arms at WaitTime × 0.2.
            if (newPos.x < resetX - spaceWidth)
            {

                time -= Time.deltaTime;
                if (time < 0)
                {
                    time = WaitTime * 0.2f;
                    newPos = new Vector2(0, newPos.y);
                    Text.rectTransform.offsetMin = newPos;
                }
            }
            else
            {
                Text.rectTransform.offsetMin = newPos;
            }
        }
    }
}
