/*
 * Serializable snapshot of one canvas element for saving and loading; ShapeAssetIndex -1 means the
 * sprite comes from IconData.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class ElementData
{
	public string Id;
	public string Text;
	public Color Color;
	public ElementType ElementType;
	public TextAlignmentOptions TextAlign;
	public int FontAssetIndex;
	public int ShapeAssetIndex = -1;
	public IconData IconData = new();
	public int OrderIndex;
	public RectTransformData RectTransformData = new();
	public bool PreserveAspect;
	public XFile XFile;
}
