/*
 * Abstract MonoBehaviour base that lets validators be assigned in inspector lists and queried
 * through IsValid.
 */
using Single;
using UnityEngine;

[System.Serializable]
public abstract class ContextItemValidator : MonoBehaviour, IContextItemValidator
{
    public abstract bool IsValid();
}
