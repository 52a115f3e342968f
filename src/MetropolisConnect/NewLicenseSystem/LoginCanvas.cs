/*
 * Runs the login screen. A first Login press with the fields hidden tests the license server and
 * the version, then reveals the fields; a later press validates email and password and logs in to
 * the license server. On success it picks a data server configuration, finds a reachable address,
 * checks the user, reads the upload size limit, marks the user logged in and loads the home scene,
 * each step starting the next from its callback. Failing steps hide the loading overlay and mostly
 * offer a retry prompt. It also keeps the last three emails in PlayerPrefs for a dropdown and
 * moves focus with Tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataServer;
using LicenseServer;
using MetropolisConnect.NewLicenseSystem;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MetropolisConnect.NewLicenseSystem
{
    public class LoginCanvas : MonoBehaviour
    {
        private const string Endpoint_Data_TestConnection = "/api/connection/test";

        public GameObject InputFieldsTransform;

        public InputField emailInput;

        public InputField passwordInput;

        public Toggle ToggleRememberPassword;

        public GameObject ButtonForgetUser, KeepingMail, MailItem, InnerPanel, ButtonShowPassword, BtnExit, Logo, LogoText, Logo2;

        /// <summary>
        /// Set by On_Input_Field_Selected; Update looks it up among the active fields to know where
        /// Tab starts from.
        /// </summary>
        private InputField selected_input_field;

        public InspectDropdown LanguageSelectionDropdown;

        public List<InputField> InputFieldsTabList;

        public GameObject Loading;

        public Text LoadingText;

        public Canvas Canvas;

        public TMP_Text WindowHeader;

        /// <summary>
        /// Holds the two older remembered emails, read from PREF_KEY_LAST_MAIL + "1" and + "2";
        /// entries are empty strings when those keys are unset.
        /// </summary>
        List<string> itemlist = new List<string>();
        
        /// <summary>
        /// Turned on by F8 in Update and reset nowhere in this class; while set, a successful login
        /// sends data requests to localhost instead of the test or login-provided servers.
        /// </summary>
        private bool useLocalHost;

        private void Awake()
        {
            // Cleared on each load of this scene, so it becomes true again only at the end of
            // DataServerCheckUploadFileSize.
            FileWizard.IsLoggedIn = false;

            // mobile states
            if (Static.IsMobile)
            {
                Canvas.scaleFactor = 2f;
                BtnExit.SetActive(false);
            }
            // Set in Awake, so the id is in place before Start or any button handler can send a
            // request.
            ApplicationContainer.ApplicationId = Encyription.GetSHA512(ApplicationContainer.RuneToken);
        }

        private void Start()
        {
            // Hidden at start; OnPasswordValueChanged shows it whenever the password field holds
            // text.
            ButtonShowPassword.SetActive(false);
            SelectEmptyInputField();

            ItemlistFiil();
            passwordInput.onValueChanged.AddListener(OnPasswordValueChanged);

            // Without AskForLogin the fields stay hidden, and OnClicked_Login runs
            // LicenseServerTest, whose OnReadyForLogin reveals them.
            if (LoginController.AskForLogin)
            {
                InputFieldsTransform.SetActive(true);
            }

            if (Tools.GetInitConfig().IsLanguageOptionDisabled)
            {
                LanguageSelectionDropdown.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                // Index 0 means Turkish and 1 the other language; setting it without notify keeps
                // OnLanguageToggleChanged from firing and reloading the scene.
                LanguageSelectionDropdown.SetValueWithoutNotify(Tools.GetInitConfig().IsTurkish ? 0 : 1);
            }
        }

        public void OpenLandingPage()
        {
            Application.OpenURL(LicenseServerController.ServerAdress);
        }

        public void OpenMetropolisPage()
        {
            Application.OpenURL(LicenseServerController.ServerAdress + "/metropolis");
        }

        /// <summary>
        /// Reaching the license server leads to a version check; a current version, a declined
        /// update or a failed version lookup all continue to OnReadyForLogin, while failing to
        /// reach the server offers to call this method again.
        /// </summary>
        public void LicenseServerTest()
        {
            LoadingText.text = STR.PleaseWait;
            Loading.gameObject.SetActive(true);
            new LicenseServer_ConnectionTest().Send((LicenseServerResponse response) =>
            {
                new LicenseServer_GetVersionInfo().Send((VersionInfo latestVersionInfo) =>
                {
                    if (latestVersionInfo.Result == VersionComparisonResult.HasUpdates)
                    {
                        // The first callback opens the downloader and quits the application; the
                        // second goes on to the login fields.
                        Tools.VersionWarning(Tools.GetInitConfig().IsTurkish ? latestVersionInfo.NotesTr : latestVersionInfo.NotesEn, () =>
                        {
                            Debug.Log(STR.Downloading_NewVersion);
                            Application.OpenURL("https://vendor.example/downloader-macos");
                            Application.Quit();
                            return;
                        }, () =>
                        {
                            OnReadyForLogin();
                        });

                        return;
                    }
                    else
                    {
                        OnReadyForLogin();
                    }
                },
                (string versionInfoError) => // ERROR
                {
                    OnReadyForLogin();
                });
            },
            (string error) => // ERROR
            {
                Loading.gameObject.SetActive(false);
                Tools.ConfirmPromptV1(STR.Confirm_TryAgain_ConnectLicenseServer, () =>
                {
                    LicenseServerTest();
                });
            });
        }

        /// <summary>
        /// Pre-fills the email with the most recently saved address before showing the fields.
        /// </summary>
        private void OnReadyForLogin()
        {
            Loading.gameObject.SetActive(false);
            emailInput.text = PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL);
            InputFieldsTransform.SetActive(true);
        }

        public void LoginLicenseServer()
        {
            LoadingText.text = STR.PleaseWait;
            Loading.gameObject.SetActive(true);
            DropDownClose();
            
            // Stored for the account page links opened by the Expired, NoLicense and NotActivated
            // branches below.
            LicenseServerController.URL_Parameter_UserMail = $"?mail={emailInput.text}";
            new LicenseServer_Login(emailInput.text, passwordInput.text).Send((LoginResponse loginResponse) =>
            {
                // Any TeamID below 1, including 0, becomes -1.
                if (loginResponse.TeamID < 1)
                {
                    loginResponse.TeamID = -1;
                }

                switch (loginResponse.Result)
                {
                    case LoginResult.Success:
                        
                        ApplicationContainer.LicenseLoginData = loginResponse;

                        // Order of precedence: F8 localhost, then the test server from the init
                        // config, then the addresses in the login response.
                        if (useLocalHost)
                        {
                            DataServerController.DataServerConfig = new DataServerConfig
                            {
                                LAN = "http://localhost:80",
                                WAN = "http://localhost:80",
                                UsedAdressType = DataServerAddressType.LAN
                            };
                        }
                        else if (Tools.GetInitConfig().UseTestServer)
                        {
                            DataServerController.DataServerConfig = Tools.GetInitConfig().TestServerConfig;
                            // The test server is always reached through its LAN address.
                            DataServerController.DataServerConfig.UsedAdressType = DataServerAddressType.LAN;
                        }
                        else
                        {
                            DataServerController.DataServerConfig = new DataServerConfig();
                            if (!string.IsNullOrEmpty(loginResponse.DataServer) && !string.IsNullOrWhiteSpace(loginResponse.DataServer))
                            {
                                DataServerController.DataServerConfig.WAN = loginResponse.DataServer;
                                DataServerController.DataServerConfig.UsedAdressType = DataServerAddressType.WAN;
                            }
                            
                            // When the response gives both addresses, this LAN branch runs second,
                            // so LAN ends up as the used type.
                            if (!string.IsNullOrEmpty(loginResponse.DataServerLocal) && !string.IsNullOrWhiteSpace(loginResponse.DataServerLocal))
                            {
                                DataServerController.DataServerConfig.LAN = loginResponse.DataServerLocal;
                                DataServerController.DataServerConfig.UsedAdressType = DataServerAddressType.LAN;
                            }
                        }

                        // When no address type was chosen above, the license server is asked for a
                        // data server with the argument "0", and its WAN address is used.
                        if(DataServerController.DataServerConfig.UsedAdressType == DataServerAddressType.None)
                        {
                            new LicenseServer_GetDataServer("0").Send((GetDataServerResponse defaultDataServerResponse) =>
                            {
                                DataServerController.DataServerConfig.WAN = defaultDataServerResponse.DataServer;
                                DataServerController.DataServerConfig.LAN = defaultDataServerResponse.DataServerLocal;
                                DataServerController.DataServerConfig.UsedAdressType = DataServerAddressType.WAN;

                                DataServerTest();
                            },
                            (string error) => // ERROR
                            {
                                Loading.gameObject.SetActive(false);

                                // Retrying from this prompt calls DataServerTest with the
                                // configuration as it stands, not this lookup.
                                Tools.ConfirmPromptV1(STR.Confirm_TryAgain_GetDataServer, () =>
                                {
                                    DataServerTest();
                                });
                            });
                            // Returns so DataServerTest runs only from the lookup callback and not
                            // also below.
                            return;
                        }

                        DataServerTest();

                        break;
                    // Every non-success result hides the overlay; Expired, NoLicense and
                    // NotActivated offer the account page with the mail parameter, Error offers
                    // the landing page.
                    case LoginResult.WrongInfo:
                        Loading.gameObject.SetActive(false);

                        Tools.WarningMessage( STR.Wrong_UserNamePass );
                        break;
                    case LoginResult.Expired:
                        Loading.gameObject.SetActive(false);

                        Tools.ConfirmPromptV1(STR.Required_RenewLicense, () =>
                        {
                            Application.OpenURL(LicenseServerController.ServerAdress + "/login-user" + LicenseServerController.URL_Parameter_UserMail);
                        });
                        break;
                    case LoginResult.NoLicense:
                        Loading.gameObject.SetActive(false);

                        Tools.ConfirmPromptV1(STR.Confirm_AccountPage_AcquireLicense, () =>
                        {
                            Application.OpenURL(LicenseServerController.ServerAdress + "/login-user" + LicenseServerController.URL_Parameter_UserMail);
                        });
                        break;
                    case LoginResult.NotActivated:
                        Loading.gameObject.SetActive(false);

                        Tools.ConfirmPromptV1( STR.Required_EMailActivation, () =>
                        {
                            Application.OpenURL(LicenseServerController.ServerAdress + "/login-user" + LicenseServerController.URL_Parameter_UserMail);
                        });
                        break;
                    case LoginResult.Error:
                        Loading.gameObject.SetActive(false);

                        Tools.ConfirmPromptV1(STR.Error_Unknown, () =>
                        {
                            Application.OpenURL(LicenseServerController.ServerAdress);
                        });
                        break;
                }
            },
            (string error) => // ERROR
            {
                // A failed login request only hides the overlay, with no message or retry.
                Loading.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// GetAvailableAdress reports whether a configured address answers; a found address becomes
        /// DataServerAdress and the chain moves to the user check, otherwise the prompt can call
        /// this method again.
        /// </summary>
        public void DataServerTest()
        {
            DataServerController.Instance.GetAvailableAdress(delegate(bool isFound, string adress)
            {
                if (isFound)
                {
                    DataServerController.DataServerAdress = adress;
                    Debug.Log("Connected Server: " + DataServerController.DataServerConfig.UsedAdressType + ": " + DataServerController.DataServerAdress);
                    DataServerUserCheck();
                }
                else
                {
                    Loading.gameObject.SetActive(false);
                    Tools.ConfirmPromptV1(STR.Error_NoAccessToDataServer, () => { DataServerTest(); });
                }
            });
        }

        /// <summary>
        /// The response content is not read; success only moves on to the upload size step, and
        /// failure offers a prompt that retries this check.
        /// </summary>
        private void DataServerUserCheck()
        {
            new DataServer_UserCheckRequest().Send((UserCheckResponse userCheckResponse) =>
            {
                DataServerCheckUploadFileSize();
            },
            (string error) => // ERROR
            {
                Loading.gameObject.SetActive(false);
                Debug.Log($"User Check Failed: {error}");
                Tools.ConfirmPromptV1(STR.Error_UserVerification, DataServerUserCheck);
            });
        }

        private void DataServerCheckUploadFileSize()
        {
            new DataServer_GetUploadFileSize().Send((GetUploadFileSizeResponse fileSizeResponse) =>
            {
                // Takes 96% of the limit in megabytes, e.g. 104857600 bytes gives 100 MB, then 96.
                int newSize = Mathf.RoundToInt((float)(fileSizeResponse.MaxUploadSize / 1024 / 1024) * 0.96f );

                // Results of 1 or less keep the existing MaxSizePerFileInitial.
                if (newSize > 1)
                {
                    Tools.GetInitConfig().MaxSizePerFileInitial = newSize;
                }

                // Marks the login done before starting the connection tests and leaving for the
                // home scene.
                FileWizard.IsLoggedIn = true;
                ConnectionStatus.BeginDataServerConnectionTests();
                SceneManager.LoadScene(STR.SceneHome);
            },
            (string error) => // ERROR
            {
                Loading.gameObject.SetActive(false);
                Tools.ConfirmPromptV1(STR.Error_FailedToGetMaxFileSize, () =>
                {
                    LoadingText.text = STR.PleaseWait;
                    Loading.gameObject.SetActive(true);
                    DataServerCheckUploadFileSize();
                },
                () =>
                {
                    // Declining the retry warns that uploads stay limited to the current
                    // MaxSizePerFileInitial, then finishes the login the same way as the success
                    // path.
                    Loading.gameObject.SetActive(false);
                    Tools.WarningMessage(string.Format(string.Format(STR.Message_UploadSizeLimitedToXmb, Tools.GetInitConfig().MaxSizePerFileInitial)), () =>
                    {
                        LoadingText.text = STR.PleaseWait;
                        Loading.gameObject.SetActive(true);
                        FileWizard.IsLoggedIn = true;
                        ConnectionStatus.BeginDataServerConnectionTests();
                        SceneManager.LoadScene(STR.SceneHome);
                    });
                });
            });
        }

        /// <summary>
        /// Dropdown index 0 selects Turkish; the active scene is then reloaded.
        /// </summary>
        public void OnLanguageToggleChanged()
        {
            int value = LanguageSelectionDropdown.Value;
            Tools.GetInitConfig().IsTurkish = value == 0;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void Exit()
        {
            Application.Quit();
        }

        private void OnPasswordValueChanged(string value)
        {
            ButtonShowPassword.SetActive(!string.IsNullOrEmpty(value));
        }

        public void SetPasswordInputContentVisibility(bool visibility)
        {
            if (visibility)
            {
                passwordInput.contentType = InputField.ContentType.Standard;
            }
            else
            {
                passwordInput.contentType = InputField.ContentType.Password;
            }

            // Redraws the field text so the new content type shows at once.
            passwordInput.ForceLabelUpdate();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F8))
            {
                useLocalHost = true;
                WindowHeader.text = "Metropolis Connect (Localhost:80)";
            }
            
            // Tab moves forward and Shift+Tab back through the active fields of
            // InputFieldsTabList, wrapping at both ends: with three fields and the third selected,
            // Tab gives index 3, which wraps to 0. If the selected field is not among them,
            // IndexOf gives -1, so Tab picks the first and Shift+Tab the last.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                List<InputField> activeInputFields = InputFieldsTabList.FindAll(it => it.gameObject.activeSelf);
                int index = activeInputFields.IndexOf(selected_input_field);
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    index--;
                    if (index < 0)
                    {
                        index = activeInputFields.Count - 1;
                    }
                }
                else
                {
                    index++;
                    if (index > activeInputFields.Count - 1)
                    {
                        index = 0;
                    }
                }

                activeInputFields[index].Select();
            }
            else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Enter behaves like pressing the Login button.
                OnClicked_Login();
            }
        }

        /// <summary>
        /// Deletes only the most recent email key; the two older numbered entries stay in
        /// PlayerPrefs.
        /// </summary>
        public void OnClicked_ForgetUser()
        {
            PlayerPrefs.DeleteKey(STR.PREF_KEY_LAST_MAIL);
            ButtonForgetUser.SetActive(false);
            emailInput.text = string.Empty;
        }

        /// <summary>
        /// Enters the home scene without setting FileWizard.IsLoggedIn.
        /// </summary>
        public void OnClicked_OfflinePlayer()
        {
            SceneManager.LoadScene(STR.SceneHome, LoadSceneMode.Single);
        }

        public void OnClicked_Login()
        {
            if ( Static.IsMobile )
            {
                Logo.SetActive(false);
                Logo2.SetActive(false);
                LogoText.SetActive(false);
            }

            // While the fields are hidden, a press starts the connection test instead of signing
            // in.
            if (!InputFieldsTransform.activeSelf)
            {
                LicenseServerTest();
                return;
            }

            // Trimmed before Saving, so remembered emails carry no surrounding spaces.
            emailInput.text = emailInput.text.Trim();
            // Runs before the empty checks below; Saving itself skips an empty email.
            Saving();

            if (string.IsNullOrEmpty(emailInput.text))
            {
                Tools.WarningMessage(STR.Required_EMail, ()=> { emailInput.Select(); });
                return;
            }
            if (string.IsNullOrEmpty(passwordInput.text))
            {
                Tools.WarningMessage(STR.Required_Password, ()=> { passwordInput.Select(); });
                return;
            }

            LoadingText.text = STR.SigningIn;
            Loading.gameObject.SetActive(true);
            LoginLicenseServer();
        }

        /// <summary>
        /// Focuses the email field when it is blank or whitespace, otherwise the password field if
        /// it is active and blank; when both hold text nothing is selected.
        /// </summary>
        private void SelectEmptyInputField()
        {
            if (string.IsNullOrEmpty(emailInput.text) || string.IsNullOrWhiteSpace(emailInput.text))
            {
                emailInput.Select();
                return;
            }
            else
            {
                if (emailInput.gameObject.activeSelf)
                {
                    if (string.IsNullOrEmpty(emailInput.text) || string.IsNullOrWhiteSpace(emailInput.text))
                    {
                        emailInput.Select();
                        return;
                    }
                }
                if (passwordInput.gameObject.activeSelf)
                {
                    if (string.IsNullOrEmpty(passwordInput.text) || string.IsNullOrWhiteSpace(passwordInput.text))
                    {
                        passwordInput.Select();
                        return;
                    }
                }
            }
        }

        public void On_Input_Field_Selected( InputField selected_input_field )
        {
            this.selected_input_field = selected_input_field;
        }

        /// <summary>
        /// Toggles the remembered-email list: when hidden, it refills itemlist and clones MailItem
        /// under KeepingMail for each non-empty entry; when shown, it starts the close coroutine.
        /// </summary>
        public void DropDownOpen()
        {
            if (!KeepingMail.activeSelf)
            {
                ItemlistFiil();
                for (int i = 0; i < itemlist.Count; i++)
                {
                    if (!itemlist[i].IsNullOrEmpty() )
                    {
                        // Clones are appended after KeepingMail's existing children;
                        // InputMailObjectDestroy leaves child 0 in place and removes the rest.
                        GameObject mailItem = Instantiate(MailItem, KeepingMail.transform);
                        mailItem.GetComponentInChildren<TextMeshProUGUI>(true).text = itemlist[i];
                        mailItem.SetActive(true);
                    }
                }
                KeepingMail.SetActive(true);
            }
            else
            {
                StartCoroutine(InputMailObjectDestroy());
            }
        }

        public void DropDownClose()
        {
            StartCoroutine(InputMailObjectDestroy());
        }

        /// <summary>
        /// PlayerPrefs.GetString returns an empty string for unset keys, so the list always has two
        /// entries.
        /// </summary>
        private void ItemlistFiil()
        {
            itemlist.Clear();

            itemlist.Add(PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL + 1.ToString()));

            itemlist.Add(PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL + 2.ToString()));
        }

        /// <summary>
        /// Copies the clicked entry into the email field and closes the list.
        /// </summary>
        public void ToogleSelected(TextMeshProUGUI text)
        {
            emailInput.text = text.text;
            StartCoroutine(InputMailObjectDestroy());
        }

        /// <summary>
        /// Hides KeepingMail 0.1 seconds after being started, then destroys every child from index
        /// 1 up.
        /// </summary>
        IEnumerator InputMailObjectDestroy()
        {
            yield return new WaitForSeconds(0.1f);
            KeepingMail.SetActive(false);

            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs.
            for (int i = 1; i <= KeepingMail.transform.childCount - 1; i++)
            {
                Destroy(KeepingMail.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Shifts the history when a non-empty email differs from the latest one: slot 2 takes slot
        /// 1, slot 1 takes the latest, the latest takes the new email. With latest a, 1 b, 2 c,
        /// entering d gives d, a, b and c is dropped; entering b gives b, a, b.
        /// </summary>
        public void Saving()
        {
            if (!emailInput.text.Equals(PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL)) && !emailInput.text.IsNullOrEmpty() )
            {
                PlayerPrefs.SetString(STR.PREF_KEY_LAST_MAIL + 2.ToString(), PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL + 1.ToString()));

                PlayerPrefs.SetString(STR.PREF_KEY_LAST_MAIL + 1.ToString(), PlayerPrefs.GetString(STR.PREF_KEY_LAST_MAIL));


                PlayerPrefs.SetString(STR.PREF_KEY_LAST_MAIL, emailInput.text);

                // Writes the changed preferences to disk straight away.
                PlayerPrefs.Save();
            }
        }

        private void DisableAllInputFields()
        {
            InputFieldsTabList.ForEach(it => it.gameObject.SetActive(false));
        }

        private void EnableAllInputFields()
        {
            InputFieldsTabList.ForEach(it => it.gameObject.SetActive(true));
        }

        public void OnClicked_Exit()
        {
            Application.Quit();
        }
    }
}
