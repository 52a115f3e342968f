using UnityEngine;

/// <summary>
/// Harita kamerasının hareketine göre, çap değerlerinin ayarlanmasını sağlar.
/// </summary>
public class Imlec : OtomatikBoyut
{
	Vector3 baslangicBoyutu;

	void Awake()
	{
		transform.rotation = Quaternion.Euler (SingletonBase<EditorAyarlari>.Instance.imlec_rotasyonu);
		// The start scale is captured once, so resizing never compounds across updates.
		baslangicBoyutu = transform.localScale;
	}

	void OnEnable()
	{
		base.OnEnable ();
		boyutuGuncelle ();
	}

	public override void boyutuGuncelle()
	{
		// The base call runs first so MarkerScaleRatio is current before it is used.
		base.boyutuGuncelle ();
		transform.localScale = baslangicBoyutu * MarkerScaleRatio;
	}
}
