/*
 * Treats a file as valid when it is non-null and the sum of its CacheId and Id is positive.
 */
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using UnityEngine;
using Vectrosity;
using Altevel;

public static class XFileExtensions
{
    public static bool IsValid(this XFile x)
    {
        return x != null && x.CacheId + x.Id > 0;
    }
}
