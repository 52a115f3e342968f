/*
 * Plays enter and exit animations on media elements by adding the animation component mapped to an
 * animation type in an inspector table. Each call adds a fresh component of the mapped behaviour's
 * type. Setup copies Reverse to every animation component on the object and marks it as destroying
 * when there is more than one, which is how an element that already played its entrance becomes
 * the outgoing one. A destroying animation destroys its game object when its sequence completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class AnimationTypeAnimationPair
{
    public MediaAnimationType Type;
    public AnimationTransformBehaviour AnimationBehaviour;
}

public abstract class AnimationTransformBehaviour : AnimationCore.Behaviour.AnimationBehaviour<Transform>
{
    [NonSerialized]
    public bool Reverse;

    [NonSerialized]
    public bool Destroying;

    public void Setup()
    {
        var behaviours = gameObject.GetComponents<AnimationTransformBehaviour>();
        foreach (var b in behaviours)
        {
            b.Reverse = Reverse;
        }
        Destroying = behaviours.Length > 1;
    }

    public void OnAnimationCompleted()
    {
        Destroy(gameObject);
    }
}

public class MediaViewAnimation : Single.SingletonBase<MediaViewAnimation>
{
    [ReorderableList]
    public List<AnimationTypeAnimationPair> Pairs = new List<AnimationTypeAnimationPair>();
    public float Speed;

    public void PlayAnimationOn(MediaAnimationType currentAnimationType, GameObject newMedia, bool reverse = false)
    {
        if(currentAnimationType == MediaAnimationType.Default)
        {
            currentAnimationType = UserSettings.DefaultAnimationType;
        }

        // Default resolves to the user's setting; SingleOrDefault gives null when no pair matches,
        // so nothing plays, and throws when two pairs share a type.
        AnimationTypeAnimationPair pair = Pairs.SingleOrDefault(t => t.Type == currentAnimationType);

        if (pair != null)
        {
            // AddComponent creates a new component of that type with default field values; the
            // listed behaviour only supplies the type.
            var behaviour = (AnimationTransformBehaviour)newMedia.AddComponent(pair.AnimationBehaviour.GetType());
            behaviour.Reverse = reverse;
            behaviour.Setup();
            behaviour.ResetAnimation(newMedia.transform);
            var seq = behaviour.RunAnimation(newMedia.transform, Speed);
            if(behaviour.Destroying)
            {
                seq.OnComplete(behaviour.OnAnimationCompleted);
            }
        }
    }
}
