/*
 * Builds eight popups through Popup's chained calls, each mixing text, colors, icons and timing
 * settings. It then shows them one at a time, each after a press of Space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Altevel.MetropolisConnect.Popup;

namespace Altevel.MetropolisConnect.Popup.Example
{
    public class TestPopup : MonoBehaviour
    {
        public Sprite LoadingSprite;
        public Sprite CompletedSprite;
        void Start()
        {
            List<Popup> popups = new List<Popup>();
            
            popups.Add(Popup.New().Text("Popup ile popupları test edin").Infinity());
            popups.Add(Popup.New().Background(Color.cyan).Text("Yükleniyor. Sonsuz olmalı", Color.yellow).Icon(LoadingSprite,true).Infinity());
            popups.Add(Popup.New().Text("Sarı renkli yazı güzel 3 saniye sonra kapanmalı :)",Color.yellow).Icon(CompletedSprite,false));
            popups.Add(Popup.New().Text("Default denebilir 3 saniye sonra kapanmalı"));
            popups.Add(Popup.New().Text("1 saniye sonra kapanmalı").Time(1f));
            popups.Add(Popup.New().Icon(LoadingSprite,Color.cyan,true).Infinity());
            popups.Add(Popup.New().Background(Color.yellow).Text("sarı/beyaz yazı 2 saniye sonra kapanmalı",Color.white).Time(2f));
            popups.Add(Popup.New().Background(Color.white).Text("Selam",Color.black));

            StartCoroutine(ShowPopups(popups));
        }

        IEnumerator ShowPopups(List<Popup> popups)
        {
            Debug.Log(popups.Count + " tane popup çıkmalı. Space ile tetikleyin.");
            
            // For each popup, the coroutine waits frame by frame for Space, logs its position such
            // as 3/8, and calls Pop. It then yields one frame so the same key press cannot also
            // count for the next popup.
            for (int i = 0; i < popups.Count; i++)
            {
                while (!Input.GetKeyDown(KeyCode.Space))
                {
                    yield return null;
                }
                
                Debug.Log(i+1 + "/" + popups.Count);
                popups[i].Pop();
                yield return null;
            }
        }
    }
}
