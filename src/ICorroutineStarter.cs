/*
 * Matches MonoBehaviour's StartCoroutine signature, so any MonoBehaviour can implement it without
 * adding code.
 */
using System.Collections;
using UnityEngine;

public interface ICorroutineStarter
{
    Coroutine StartCoroutine(IEnumerator routine);

}
