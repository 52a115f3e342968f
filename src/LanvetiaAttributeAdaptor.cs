/*
 * Serializable link between an attribute name used by the feature service and a
 * MetropolisAttribute role, with a referral scene id and an optional filter. Two instances are
 * equal when their role and attribute name both match, and the hash is built from the same two
 * values.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class LanvetiaAttributeAdaptor
{
    public string LanvetiaAttributeName;
    public int ReferralSceneId;
    public MetropolisAttribute MetropolisAttribute;
    public FilterBase ConditionAdaptor;

    public override bool Equals(System.Object obj)
    {
        if (obj == null)
            return false;
        else
        {
            // Casting throws if obj is not a LanvetiaAttributeAdaptor, so this only supports comparing
            // against the same type.
            LanvetiaAttributeAdaptor at = (LanvetiaAttributeAdaptor)obj;
            // LanvetiaAttributeName must be non-null on this instance, because Equals is called on
            // it.
            return (MetropolisAttribute == at.MetropolisAttribute && LanvetiaAttributeName.Equals(at.LanvetiaAttributeName));
        }
    }

    public override int GetHashCode()
    {
        return (LanvetiaAttributeName + MetropolisAttribute.ToString()).GetHashCode();
    }
}
