using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the online library's presentations; choosing one copies it into the user's own list.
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

    public void OnClicked_Close()
    {
        gameObject.SetActive(false);
    }

    public void Initialize(List<LibraryPresentData> libraryPresentations)
    {
        foreach (Button row in rows)
        {
            Destroy(row.gameObject);
        }
        rows.Clear();

        foreach (LibraryPresentData data in libraryPresentations)
        {
            Button row = Instantiate(RowPrefab, ListContent);
            row.gameObject.SetActive(true);
            row.GetComponentInChildren<TMP_Text>().text =
                data.Name + "\n" + data.OwnerName + "  " + data.Date.ToLocalTime().ToString("dd.MM.yyyy");
            row.onClick.AddListener(() => CopyToMyPresentations(data));
            rows.Add(row);
        }
    }

    private void CopyToMyPresentations(LibraryPresentData data)
    {
        XProgress.Begin(STR.CopyingPresent);
        new PresentData { Id = data.Id }.CopyPresentByPresentOnlyInfo(data.Name, false, newPresent =>
        {
            PresentListController.LoadedPresentations.Add(newPresent);
            SingletonBase<PresentListController>.Instance.SpawnPresentation(newPresent);
            XProgress.End();
            gameObject.SetActive(false);
        }, error =>
        {
            XProgress.End();
            Tools.WarningMessage(error);
        });
    }
}
