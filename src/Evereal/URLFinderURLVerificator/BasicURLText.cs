/*
 * Subclass of RayBlocker that declares no members of its own.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;

namespace Evereal.URLFinderURLVerificator
{
    public class BasicURLText : RayBlocker
    {

    }
}
