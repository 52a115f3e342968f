/*
 * Help panel for logged-in desktop users. The PlayerPrefs key "Help" decides whether it appears at
 * start: "show" keeps it up, any other value hides it, and a missing key is set to "show". The
 * don't-show choice is saved only on Close, and OnHelpClicked resets the preference and reopens
 * the panel. The panel can also save the bundled user guide PDF.
 */
using System.IO;
using DG.Tweening;
using UnityEngine;
using SFB; //Unity özelliği değil

public class HelpMenu : MonoBehaviour
{
    private bool showInfo;
    public GameObject GM_Helpmenu;
    void Start()
    {

        // On mobile or when not logged in, the whole object is disabled and the preference is not
        // read.
        if (Static.IsMobile || !FileWizard.IsLoggedIn)
        {
            gameObject.SetActive(false);
            return;
        }
        CheckPlayerPrefs(); //Kullanım bilgileri gösterilsinmi?

    }
    public void SetActive(bool value)
    {
        GM_Helpmenu.gameObject.SetActive(value);
    }
    public void OnHelpClicked()
    {
        PlayerPrefs.SetString("Help", "show");
        SetActive(true);
    }

    void CheckPlayerPrefs()
    {
        if(PlayerPrefs.HasKey("Help"))
        {
            if (PlayerPrefs.GetString("Help").Equals("show"))
            {

            }else
            {
                SetActive(false);
             
            }
        }else
        {
            PlayerPrefs.SetString("Help", "show");
        }
        
    }
    public void DontShow()
    {
        // Each call flips the flag rather than setting it; Close reads the final value.
        showInfo = !showInfo;
        Debug.Log(showInfo.ToString()+" showInfo");
    }

    public void Clickled_DownloadPdfFile()
    {
        var fileName = "user_guide_tr.pdf";
        string sourcePath = Application.streamingAssetsPath + "/Pdf/" + fileName;
        Debug.Log(sourcePath);
        if (File.Exists(sourcePath))
        {

                // The copy happens only if the bundled PDF exists and the user picks a path;
                // cancelling returns an empty path and nothing is written.
                var path1 = StandaloneFileBrowser.SaveFilePanel("Save File", Directory.GetCurrentDirectory(), "Metropolis_Connect-Kullanim_Bilgileri", "pdf");
        
            if (!path1.IsNullOrEmpty())
            {
                File.WriteAllBytes(path1, File.ReadAllBytes(sourcePath));
            }
        } 
    }
    public void Close()
    {
        if (showInfo)
        {
            PlayerPrefs.SetString("Help", "NotShow");
        }
        // This deactivates this object, not GM_Helpmenu.
        this.gameObject.SetActive(false);
    }

}
