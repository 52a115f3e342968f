/*
 * Shows one name label. UpdateName sets the text, capped at 50 characters, and sizes a background
 * to fit. UpdateScreenPosition moves the label to where a map coordinate appears on screen.
 */
using UnityEngine;
using TMPro;
using Altevel.MetropolisConnect.ScriptableData;

namespace Altevel.MetropolisConnect.Marker.Utils
{
    public class MarkerNameView : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text        _nameLabel             = null;
        [SerializeField]
        private RectTransform   _backgroundRectTransform = null;
        private string          _name                  = null;

        public void UpdateName(string name)
        {
            if (_name == name) return;
            _name = name;

            if (_name.Length > 50)
                _name = _name.Substring(0, 50);

            _nameLabel.text = _name;
            UpdateBackgroundSize();
        }

        private void UpdateBackgroundSize()
        {
            // The background is 10 units wider than the text and as tall, and it is recomputed
            // only when the name changes.
            _backgroundRectTransform.sizeDelta = new Vector2(10 + _nameLabel.preferredWidth, _nameLabel.preferredHeight);
        }

        public void UpdateScreenPosition(Camera _camera, Vector2 cord)
        {
            // The coordinate is an offset from the map streamer's origin on the ground plane, at
            // height 0. The Vector2 cast drops the screen point's depth.
            var screenPos = (Vector2)_camera.WorldToScreenPoint(new Vector3(MapStreamer.Instance.Origin.position.x + cord.x, 0, MapStreamer.Instance.Origin.position.z + cord.y));
            transform.position = screenPos;
        }
    }
}
