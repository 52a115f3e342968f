// The person at the keyboard and the screen: runs the engine's frames from the first scene, types the e-mail and
// password into the Login scene's fields and clicks its login button, and reports every dialog text the program
// shows and every URL it opens. It stops when the program quits or waits for input it has no more of.
using System;
using System.Collections.Generic;
using MetropolisConnect.NewLicenseSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public sealed class StartSession
    {
        // Real seconds the program gets to answer one click (its requests time out before that).
        private const float ClickTimeoutSeconds = 30f;

        private readonly Action<string> print;
        private readonly HashSet<int> shownDialogs = new HashSet<int>();
        private int shownUrls;

        // What was printed, in order: "Dialog: <text>" and "URL: <url>" lines.
        public List<string> Transcript { get; } = new List<string>();

        public StartSession(Action<string> print)
        {
            this.print = print ?? (line => { });
        }

        // Starts at scene index 0 (the scenes must be registered) and signs in as a person would. email and
        // password may be null: then nothing is typed and the session ends once the fields are shown.
        public void Run(string email, string password)
        {
            SceneManager.LoadScene(0);
            if (!RunUntil(() => Object.FindObjectOfType<LoginCanvas>() != null, 10f)) return;
            RunFrames(2);
            LoginCanvas login = Object.FindObjectOfType<LoginCanvas>();

            // The first click checks the licence server; the fields appear when it lets the person sign in.
            ClickAndWait(login);
            if (Ended(login) || !login.InputFieldsTransform.activeSelf || email == null) return;

            Player.TypeInto(login.emailInput.gameObject, email);
            Player.TypeInto(login.passwordInput.gameObject, password ?? "");
            ClickAndWait(login);
        }

        private void ClickAndWait(LoginCanvas login)
        {
            int dialogsBefore = shownDialogs.Count;
            Player.Click(StartScenes.LoginButton.gameObject);
            // The program shows the loading panel while it works; it hides it when it is done, or asks something.
            RunUntil(() => Ended(login) || !login.Loading.activeSelf || shownDialogs.Count > dialogsBefore, ClickTimeoutSeconds);
            RunFrames(5);
        }

        private static bool Ended(LoginCanvas login)
        {
            return Player.QuitRequested || login == null;
        }

        private bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            return Player.RunUntil(() =>
            {
                ReportNew();
                return Player.QuitRequested || condition();
            }, timeoutSeconds);
        }

        private void RunFrames(int count)
        {
            for (int i = 0; i < count && !Player.QuitRequested; i++)
            {
                Player.RunFrame();
                ReportNew();
            }
        }

        // Prints the texts of each dialog that has appeared since the last call, then each new URL.
        private void ReportNew()
        {
            var dialogs = new List<Component>(Object.FindObjectsOfType<RayBlocker>());
            dialogs.AddRange(Object.FindObjectsOfType<ProgressBar>());
            foreach (Component dialog in dialogs)
            {
                if (!shownDialogs.Add(dialog.GetInstanceID())) continue;
                foreach (Text text in dialog.GetComponentsInChildren<Text>())
                {
                    Report("Dialog: ", text.text);
                }
                foreach (TMP_Text text in dialog.GetComponentsInChildren<TMP_Text>())
                {
                    Report("Dialog: ", text.text);
                }
            }

            IReadOnlyList<string> urls = Player.OpenedUrls;
            for (; shownUrls < urls.Count; shownUrls++)
            {
                Report("URL: ", urls[shownUrls]);
            }
        }

        private void Report(string kind, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            Transcript.Add(kind + text);
            print(kind + text);
        }
    }
}
