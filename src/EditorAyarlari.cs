/*
 * Holds shared editor settings as a singleton; EditorCamera.Drag multiplies its pan step by
 * kaydirma_hiz_carpani.
 */
using UnityEngine;

using Altevel.MetropolisConnect.Toolbox;

public class EditorAyarlari : SingletonBase<EditorAyarlari>
{
	//imlec rotasyonu değeri
	public Vector3 imlec_rotasyonu;
	// kaydirma hiz çarpani
	public float kaydirma_hiz_carpani;

	public Color DefaultMarkerColor;
	public Color DefaultOutlineColor;

	public const string Key_x4a6 = "YOUR_KEY_HERE";
}
