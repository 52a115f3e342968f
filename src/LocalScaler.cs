/*
 * Singleton that holds registered scalers and calls each one's OnUpdate in LateUpdate, after every
 * Update of the frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalScaler : Single.SingletonBase<LocalScaler>
{
	private readonly List<HaveYourOwnScale> _scaleList = new List<HaveYourOwnScale>();

	public void AddScaler(HaveYourOwnScale ownScale)
	{
		_scaleList.Add(ownScale);
	}

	public void RemoveScaler(HaveYourOwnScale ownScale)
	{
		_scaleList.Remove(ownScale);
	}

	public void LateUpdate()
	{
		// Scalers must not add or remove themselves from inside OnUpdate, since changing a List
		// during foreach throws.
		foreach (HaveYourOwnScale own in _scaleList)
		{
			own.OnUpdate();
		}
	}
}
