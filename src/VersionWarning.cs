/*
 * Shows version notes with confirm and cancel paths: onayla destroys the window and runs the
 * confirm callback, while kapat or Escape destroys it and runs the optional cancel callback.
 * Hazirla must run first to set the text, the callbacks and the static aktif field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
using UnityEngine.Video;
using TMPro;
using Vectrosity;
using UnityEngine.Events;

public class VersionWarning : RayBlocker
{
	public Text versionNotes;
	public static VersionWarning aktif = null;
	private UnityAction onaylandiginda;
	private UnityAction iptalEdildiginde;

	public VersionWarning Hazirla(string versionNotesText, UnityAction onaylandiginda, UnityAction iptalEdildiginde = null)
	{
		this.onaylandiginda = onaylandiginda;
		this.iptalEdildiginde = iptalEdildiginde;
		versionNotes.text = versionNotesText;
		VersionWarning.aktif = this;
		return this;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			kapat();
		}
	}

	public void onayla()
	{
		Destroy(gameObject);
		onaylandiginda?.Invoke();
	}

	public void kapat()
	{
		Destroy(gameObject);
		iptalEdildiginde?.Invoke();
	}
}
