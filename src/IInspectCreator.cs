/*
 * Creates an InspectElement of subtype T for the given draw target.
 */
using UnityEngine;

public interface IInspectCreator
{
    T Create<T>(IInspectDrawTarget target) where T : InspectElement;
}
