/*
 * Lists the online library's presentations as rows cloned from a row prefab. Initialize rebuilds
 * the whole list on every call, and Open only makes the window visible.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the online library's presentations.
/// </summary>
public class OnlineLibraryWindow : MonoBehaviour
{
    [SerializeField] private Transform ListContent;
    /// <summary>
    /// A row is a button with a label below it.
    /// </summary>
    [SerializeField] private Button RowPrefab;

    private readonly List<Button> rows = new List<Button>();

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Initialize(List<LibraryPresentData> libraryPresentations)
    {
        // Rows from an earlier call are destroyed first, so calling Initialize again leaves no
        // duplicates.
        foreach (Button row in rows)
        {
            Destroy(row.gameObject);
        }
        rows.Clear();

        foreach (LibraryPresentData data in libraryPresentations)
        {
            Button row = Instantiate(RowPrefab, ListContent);
            row.gameObject.SetActive(true);
            // First line is the name, second line is the owner and the local date, for example
            // "Plan\nAnna  05.03.2024".
            row.GetComponentInChildren<TMP_Text>().text =
                data.Name + "\n" + data.OwnerName + "  " + data.Date.ToLocalTime().ToString("dd.MM.yyyy");
            rows.Add(row);
        }
    }
}
