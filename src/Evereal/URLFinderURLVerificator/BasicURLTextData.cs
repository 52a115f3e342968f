/*
 * Serializable class that declares no fields, so nothing is serialized from it.
 */
using UnityEngine;
using TMPro;

namespace Evereal.URLFinderURLVerificator
{
    [System.Serializable]
    public class BasicURLTextData
    {
    }
}
