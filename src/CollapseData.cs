/*
 * Serializable pairs for a collapsible section: its start state, title and click event, plus the
 * UI pieces showing it.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class CollapseData
{
	public bool StartValue;
	public string Title;
	public UnityEvent OnClicked = new();
}

[System.Serializable]
public class CollapseDataView
{
	public Button CollapseButton;
	public Image DropDownIcon;
	public TMP_Text Title;
}
