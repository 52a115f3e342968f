/*
 * One end of a linked pair of markers that repositions, rotates and scales a reference image.
 * Dragging with Left Ctrl moves this marker while the image is parented to the other marker, whose
 * scale follows the distance between the two. Dragging with Left Shift only moves it. In both
 * modes the markers face each other, and both colliders stay off until release.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformPivot : OtomatikBoyut
{


    public ReferansDuzlemi duzlem;
    public TransformPivot other_pivot;

    public bool surukleniyor = false;
    public bool tasiniyor = false;
    public SpriteRenderer s_renderer;
    public Collider col;

    float start_distance;
    Vector3 scale_part;
    Vector3 surukleme_offset;

    public override void boyutuGuncelle()
    {
        if (!surukleniyor && !tasiniyor && transform.childCount == 1)
        {
            // Only runs when idle with exactly one child. It applies the inherited
            // MarkerScaleRatio times 3 and resets the sprite that a drag shrank to 0.2.
            transform.localScale = Vector3.one * MarkerScaleRatio * 3;
            s_renderer.transform.localScale = Vector3.one;

        }


    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftShift))
            {
                RaycastHit r;
                bool hit = Physics.Raycast(SingletonBase<EditorCamera>.Instance.Camera.ScreenPointToRay(Input.mousePosition), out r);
                if (hit && r.collider.gameObject == gameObject)
                {
                    if (Input.GetKey(KeyCode.LeftControl))
                    {
                        Vector3 offset = transform.position - r.point;
                        // Keeping the grab offset stops the marker from jumping to the cursor;
                        // only x and z are used later.
                        surukleme_offset = new Vector3(offset.x, transform.position.y, offset.z);
                        start_distance = Vector3.Distance(transform.position, other_pivot.transform.position);
                        duzlem.referans_resmi.transform.SetParent(other_pivot.transform, true);
                        // Scale per unit of distance: with the other marker at (1,1,1) and a
                        // distance of 10 this is 0.1, so at a distance of 15 the other marker and
                        // the image under it become 1.5.
                        scale_part = other_pivot.transform.localScale / start_distance;
                        surukleniyor = true;
                        // With both colliders off, drag raycasts pass through the markers to the
                        // surface below.
                        col.enabled = other_pivot.col.enabled = false;
                    }
                    else if (Input.GetKey(KeyCode.LeftShift))
                    {
                        tasiniyor = true;
                        col.enabled = other_pivot.col.enabled = false;

                    }
                    s_renderer.transform.localScale = Vector3.one * 0.2f;
                    other_pivot.s_renderer.transform.localScale = s_renderer.transform.localScale;
                }


                // Any click with Ctrl or Shift held ends this frame's Update here, even if it
                // missed this marker.
                return;
            }
        }

        if (surukleniyor)
        {

            if (!Input.GetMouseButton(0))
            {
                surukleniyor = false;
                // Reparented with the world pose kept, so the image keeps the scale and rotation
                // it gained during the drag.
                duzlem.referans_resmi.transform.SetParent(duzlem.transform, true);
                col.enabled = other_pivot.col.enabled = true;

                return;
            }
            RaycastHit r;
            bool hit = Physics.Raycast(SingletonBase<EditorCamera>.Instance.Camera.ScreenPointToRay(Input.mousePosition), out r);
            if (hit)
            {
                Vector3 hedef = surukleme_offset + r.point;
                transform.position = new Vector3(hedef.x, transform.position.y, hedef.z);



                float distance = Vector3.Distance(transform.position, other_pivot.transform.position);
                other_pivot.transform.localScale = scale_part * distance;

                transform.LookAt(other_pivot.transform, Vector3.up);
                other_pivot.transform.LookAt(transform, Vector3.up);



            }
        }
        else if (tasiniyor)
        {
            if (!Input.GetMouseButton(0))
            {
                tasiniyor = false;
                col.enabled = other_pivot.col.enabled = true;
                return;
            }
            RaycastHit r;
            bool hit = Physics.Raycast(SingletonBase<EditorCamera>.Instance.Camera.ScreenPointToRay(Input.mousePosition), out r);
            if (hit)
            {
                transform.position = new Vector3(r.point.x, transform.position.y, r.point.z);

                transform.LookAt(other_pivot.transform, Vector3.up);
                other_pivot.transform.LookAt(transform, Vector3.up);



            }
        }
    }


    List<Vector3> pivot1_history_position = new List<Vector3>();
    List<Vector3> pivot1_history_rotation = new List<Vector3>();
    List<Vector3> pivot1_history_scale = new List<Vector3>();

    List<Vector3> referans_history_position = new List<Vector3>();
    List<Vector3> referans_history_rotation = new List<Vector3>();
    List<Vector3> referans_history_scale = new List<Vector3>();


    public void SetRotate(float y_rot)
    {
        // Replaces only the yaw and keeps the current x and z euler angles.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, y_rot, transform.eulerAngles.z);
    }
}
