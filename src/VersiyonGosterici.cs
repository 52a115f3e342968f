/*
 * When the object wakes, sets both message fields of the target help text to the editor name plus
 * the application version.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
using UnityEngine.Video;
using TMPro;
using Vectrosity;

public class VersiyonGosterici : MonoBehaviour
{
	public YardimMesaji hedef_mesaj;

	void Awake()
	{
		hedef_mesaj.mesaj = "Metropolis Editor v" + Application.version;
		hedef_mesaj.english = "Metropolis Editor v" + Application.version;
	}
}
