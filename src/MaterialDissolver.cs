/*
 * Singleton that ticks registered dissolvers every frame. Add and Remove manage the list, and
 * Update calls OnUpdate on each dissolver whose done flag is still false. Finished dissolvers stay
 * listed until removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialDissolver : SingletonBase<MaterialDissolver>
{
    private readonly List<Dissolver> dissolvers = new List<Dissolver>();

    public void Add(Dissolver fadeInSlowly)
    {
        dissolvers.Add(fadeInSlowly);
    }

    public void Remove(Dissolver fadeInSlowly)
    {
        dissolvers.Remove(fadeInSlowly);
    }

    public void Update()
    {
        for (int i = 0; i < dissolvers.Count; i++)
        {
            if (dissolvers[i].done == false)
            {
                dissolvers[i].OnUpdate();
            }
        }
    }
}
