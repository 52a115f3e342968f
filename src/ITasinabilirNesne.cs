/*
 * Two interfaces: one exposes a Transform, a MediaBoxData, a data name and an overlay toggle; the
 * other exposes a Transform, a bool and a notification method.
 */
using UnityEngine;
    
    public interface ITasinabilirNesne
    {
        Transform getTransform();
        MediaBoxData getMedya();
        string getDataName();
        void ShowHideOverlay(bool deger);
    }

    public interface ITasinabilirNesneTutucu
    {
        void bir_nesne_tasindiginda();
        Transform nesne_transformu();
        bool yataymi();
    }
