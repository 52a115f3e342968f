/*
 * Holds presentation-wide settings: company and presenter text, visibility, map type, camera
 * speed, a data-source flag and start rotation. GetNew builds a new instance carrying over the
 * name, identity, visibility, map type, camera speed and rotation values.
 */
using System;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class PresentProperties
{
	public string CompanyName = string.Empty;
	public string PresenterName = string.Empty;
	public string PresenterIdentity = string.Empty;
	public bool Visibility = true;
	public int MapType = 2;
	public float CameraSpeed = 5;
	public bool IsDataSource = false;
	public int StartRotation = 0;
	public PresentProperties GetNew()
	{
		return new PresentProperties()
		{
			CompanyName = CompanyName,
			PresenterIdentity = PresenterIdentity,
			PresenterName = PresenterName,
			Visibility = Visibility,
			MapType = MapType,
			CameraSpeed = CameraSpeed,
			StartRotation = StartRotation
		};
	}
}
