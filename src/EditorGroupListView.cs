using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DataServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;

// Targeting the Windows platform.
#if UNITY_STANDALONE_WIN
using crass;
#endif

public class EditorGroupListView : GroupListView
{
    [HideInInspector]
    public bool MoveMode;

    public MoveGroupButton Prefab_MoveGroupButton;

    public GameObject HelperCreateNewGroupButton;

    public void RemoveHelpButton()
    {
        if (HelperCreateNewGroupButton)
            HelperCreateNewGroupButton.DisableAndDestroy();
    }


    protected override void Start()
    {
        base.Start();
        if (Static.ActivePresent.RootGroup.Groups.Count > 0)
            RemoveHelpButton();

        
        Static.RunOnEditorStart?.Invoke();
        Static.RunOnEditorStart = null;

        if (EditorHaritaModulu.ScanMapOnStart == false)
            AskForCreateInitialScene();
    }

    void AskForCreateInitialScene()
    {
        // Boş sunum ise Önerilen Sahne Ekle
        if (Static.ActivePresent.RootGroup.Groups.Count == 0 && Static.ActivePresent.IsOwned)
        {
            void kural(string girilenAd)
            {
                void basarili(NewSceneResponse newScene)
                {
                    var yeni_grup = new GroupData
                    {
                        Name = Static.ActivePresent.Name,
                        Scenes = new List<SceneData>
                        {
                            new SceneData{ Id = newScene.Id, Name = girilenAd, UserId = ApplicationContainer.LicenseLoginData.user_id}
                        }
                    };
                    Static.ActivePresent.RootGroup.Groups.Add(yeni_grup);
                    Static.ActivePresent.Save(true);

                    CreateGroupBox(yeni_grup, Static.ActivePresent.RootGroup).OnLeftClicked();
                    RefreshSequence();
                    ChangeScene();
                }

                new DataServer_GetNewScene(girilenAd).Send(basarili, (error) => Tools.WarningMessage(error));
            }

            Tools.ShortTextPrompt(STR.WouldYouLikeToCreateAAndScene, Static.ActivePresent.Name, "", new List<string>(), kural);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (IsInputBusy())
            {
                return;
            }

            ChangeScene();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (IsInputBusy())
            {
                return;
            }

            ChangeScene(false);
        }
    }

    public void OnClicked_PasteLinked()

    {
        if (!Static.ActivePresent.TryToEdit)
            return;

        var grup = Clipboard.Paste<GroupData>().GetLinked();
        if (Static.ActivePresent.TryPasteLinked(grup.GetScenes()))
        {
            Static.ActivePresent.RootGroup.Groups.Add(grup);
            CreateGroupBox(grup, Static.ActivePresent.RootGroup);
            Static.ActivePresent.Save(true);
        }
    }

    public void OnClicked_Paste()
    {
        if (!Static.ActivePresent.TryToEdit) return;
        GroupData clipboardGroupData = Clipboard.Paste<GroupData>().GetLinked();

        void basarili()
        {
            // grup linkini basariyla kaldırdı, şimdi eklesen listeye
            Static.ActivePresent.RootGroup.Groups.Add(clipboardGroupData);
            CreateGroupBox(clipboardGroupData, Static.ActivePresent.RootGroup);
            Static.ActivePresent.Save(true);
        }

        void basarisiz()
        {
            Debug.LogError("Yapıştırılırken grubun bağı kopartılamadı.");
        }

        clipboardGroupData.Unlink(basarili, basarisiz);
    }

    public override void RefreshSequence()

    {
        base.RefreshSequence();
        Static.ActivePresent.RootGroup.IsRoot = true;

        foreach (var groupData in Static.ActivePresent.RootGroup.Groups)
        {
            groupData.ParentGroup = Static.ActivePresent.RootGroup;

            foreach (var sceneData in groupData.Scenes)
            {
                SceneSequence.Add(sceneData);
                sceneData.ParentGroup = groupData;
            }

            foreach (var subGroup  in groupData.Groups)
            {
                subGroup.ParentGroup = groupData;

                foreach (var sceneData in subGroup.Scenes)
                {
                    SceneSequence.Add(sceneData);
                    sceneData.ParentGroup = subGroup;
                }

                foreach (var subSubGroup  in subGroup.Groups)
                {
                    subSubGroup.ParentGroup = subGroup;

                    foreach (var sceneData in subSubGroup.Scenes)
                    {
                        SceneSequence.Add(sceneData);
                        sceneData.ParentGroup = subSubGroup;
                    }
                }
            }
        }

        UpdateSceneIndexFor(SceneListView.ActiveScene);
        isSequenceReady = true;
    }

    public bool IsInputBusy()

    {
        if (EditorCamera.LockCam)
            return true;

        var tumTMPInputlar = FindObjectsOfType<TMP_InputField>();
        if (tumTMPInputlar.Any(t => t.isFocused))
            return true;

        var tumInputlar = FindObjectsOfType<InputField>();
        if (tumInputlar.Any(t => t.isFocused))
            return true;

        if (GameObject.FindGameObjectsWithTag("InputBlocker").Any())
            return true;

        return false;
    }

    public void Start_MoveGroup(EditorGroupBox groupBoxToMove)

    {
        if (!Static.ActivePresent.TryToEdit)
            return;

        var button = Instantiate(Prefab_MoveGroupButton, groupBoxToMove.transform.parent);
        button.Hazirla(this, groupBoxToMove);
    }

    public void OnClicked_NewGroup()

    {
        if (!Static.ActivePresent.TryToEdit)
            return;

        Tools.ShortTextPrompt(STR.EnterGroupName, "", metinGirildiginde: Confirmed_NewGroup,
            yasakliListe: Static.ActivePresent.RootGroup.Groups.ConvertAll(it => it.Name),
            cakismaMesaji: STR.EnteredGroupNameAlreadyExistInPresentation);
    }

    public void Confirmed_NewGroup(string newGroupName)
    {
        if (Static.ActivePresent.IsDataSource)
        {
            XProgress.Begin("Veri grubu oluşturuluyor");
            new DataServer_GetNewScene("GetID").Send(
                response =>
                {
                    CreateNewGroup(newGroupName, response.Id);
                    XProgress.End();
                },
                error =>
                {
                    Tools.WarningMessage(STR.ErrorOnCreatingDataGroup);
                    Debug.LogError(error);
                    XProgress.End();
                }
            );
        }
        else
        {
            CreateNewGroup(newGroupName, 0);
        }
    }

    private void CreateNewGroup(string newGroupName, int Id)
    {
        var newGroup = new GroupData
        {
            Name = newGroupName,
            ParentGroup = Static.ActivePresent.RootGroup,
            ExtraData = new GroupExtraData { UniqueId = Id }
        };

        Static.ActivePresent.RootGroup.Groups.Add(newGroup);

        newGroup.Save();
        CreateGroupBox(newGroup, Static.ActivePresent.RootGroup).OnLeftClicked();
    }
}
