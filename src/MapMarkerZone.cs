/*
 * Divides the world-space area spanned by bot_left, bot_right and top_center into a grid of
 * marker_boyutu-sized cells, with one bool per cell in gridler. Awake builds the area and the
 * grid, and they are rebuilt whenever the RectTransform's dimensions change, which discards every
 * cell value. Sifirla sets every cell back to false without resizing the grid.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapMarkerZone : SingletonBase<MapMarkerZone>
{
    public Rect gorunur_bolge;
    public GameObject bot_left;
    public GameObject bot_right;
    public GameObject top_center;
    public Vector3 top_right_vector2;

    bool[,] gridler;
    bool[] y_gridler_bos;
    public Vector2Int marker_boyutu;
    public Vector2Int marker_adedi;

    public Canvas canvas;
    public RectTransform rectTransform;

    void Awake()
    {
        Create_Test_Rect();
    }

    public float GetWidth()
    {
        return rectTransform.rect.width * canvas.scaleFactor;
    }

    public float GetHeight()
    {
        return rectTransform.rect.height * canvas.scaleFactor;
    }

    void Create_Test_Rect()
    {
        gorunur_bolge = new Rect(bot_left.transform.position.x, bot_left.transform.position.y, bot_right.transform.position.x - bot_left.transform.position.x, top_center.transform.position.y - bot_left.transform.position.y);
        top_right_vector2 = new Vector2(bot_right.transform.position.x, top_center.transform.position.y);

        // Cell counts round up, so a partly covered edge still gets a cell; for example, a width
        // of 1000 with marker_boyutu.x of 64 gives 16 columns.
        marker_adedi = new Vector2Int(Mathf.CeilToInt(gorunur_bolge.width / marker_boyutu.x), Mathf.CeilToInt(gorunur_bolge.height / marker_boyutu.y));

        gridler = new bool[marker_adedi.x, marker_adedi.y];
    }

    private void OnRectTransformDimensionsChange()
    {
        Create_Test_Rect();
    }
    public void Sifirla()
    {
        System.Array.Clear(gridler, 0, gridler.Length);
    }
}
