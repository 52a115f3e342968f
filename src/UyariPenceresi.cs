/*
 * Shows a message window that closes on Space, Escape, Return or keypad Enter, or through kapat,
 * and then runs an optional callback. Hazirla fills the text and records the window in the static
 * aktif field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
using UnityEngine.Video;
using TMPro;
using Vectrosity;

public class UyariPenceresi : RayBlocker
{
	public Text mesajKutusu;
	public UnityEngine.Events.UnityAction kapandiginda;
	public static UyariPenceresi aktif = null;

	public UyariPenceresi Hazirla(string mesaj, UnityEngine.Events.UnityAction kapandiginda = null)
	{
		mesajKutusu.text = mesaj;
		// A null callback keeps any callback set earlier.
		if (kapandiginda != null)
		{
			this.kapandiginda = kapandiginda;
		}
		UyariPenceresi.aktif = this;
		return this;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			kapat();
		}
	}

	public void kapat()
	{
		// Destroy completes at the end of the frame, so the callback below still runs in this
		// call.
		Destroy(gameObject);
		if (kapandiginda != null)
		{
			kapandiginda();
		}
	}
}
