/*
 * Holds a presentation in its web form, with properties, POIs and the start camera kept as
 * serialized strings and the intro and logo kept as file ids, and turns it into an editable
 * PresentData. GetForEditCoroutine first resets and stacks progress through StackProcess. It then
 * awaits the root group, then the intro and logo files, and builds the result only when none of
 * those steps failed. The result goes to an optional DataHolder and an optional callback, so
 * callers can either yield on the coroutine or call GetForEdit with a callback alone. Date is
 * stored as a UTC file time, and _date converts it to and from DateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataServer;
using Single;
using UnityEngine;

[Serializable]
public class PresentDataWeb
{
	#region Public Fields

	/// <summary>
	/// Identity of the presentation; Equals and GetHashCode look at this field only.
	/// </summary>
	public int Id;
	public string Name = string.Empty;
	/// <summary>
	/// UTC Windows file time, counted in 100-nanosecond ticks since 1601; defaults to the moment
	/// the instance is created.
	/// </summary>
	public long Date = DateTime.UtcNow.ToFileTimeUtc();
	public bool IsShared;
	public int UserId;
	public string Properties = string.Empty;
	public GroupDataWeb RootGroup = new GroupDataWeb();
	public string StartCam = string.Empty;
	public int Intro;
	public int Logo;
	public string POIs = string.Empty;
	public string ExtraData = string.Empty;
	public int Version;
	public int GroupPresentId;
	#endregion

	#region NonSerialized Fields
	[NonSerialized]
	public UserInfo UserInfo;
	[NonSerialized]
	public List<int> SharedUsers = new List<int>();

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		var objAsPart = (PresentDataWeb)obj;
		return Id == objAsPart.Id;
	}

	public override int GetHashCode()
	{
		// Equality compares Id only, so the hash is taken from Id as well.
		return Id.GetHashCode();
	}



	/// <summary>
	/// Copies the fields the info record carries. RootGroup, StartCam, POIs and ExtraData are left
	/// as they were, and SharedUsers ends up as the same list object as in the info record.
	/// </summary>
	public void ApplyInfoData(PresentInfoWeb infoData)
	{
		Id = infoData.Id;
		Name = infoData.Name;
		Date = infoData.Date;
		IsShared = infoData.IsShared;
		UserId = infoData.UserId;
		Properties = infoData.Properties;
		Intro = infoData.Intro;
		Logo = infoData.Logo;
		Version = infoData.Version;
		UserId = infoData.UserId;
		UserInfo = infoData.UserInfo;
		SharedUsers = infoData.SharedUsers;
		GroupPresentId = infoData.GroupPresentId;
	}

	public DateTime _date
	{
		get
		{
			return DateTime.FromFileTimeUtc(Date);
		}
		set
		{
			Date = value.ToFileTimeUtc();
		}
	}
	#endregion

	public void StackProcess()
	{
		// Progress is reset before the root group registers its processes, and GetForEditCoroutine
		// relies on this by calling it before any loading starts.
		XProgress.ClearProcess();
		RootGroup.StackProcess();
	}

	public void GetForEdit(Action<PresentData> editablePresentationData)
	{
		// Runs the coroutine under XProgress without a holder, so the callback is the only way the
		// result is delivered and a failed load calls nothing.
		XProgress.Run(GetForEditCoroutine(null, editablePresentationData));
	}

	public IEnumerator GetForEditCoroutine(DataHolder<PresentData> editablePresentationDataHolder = null, Action<PresentData> editablePresentationCallback = null)
	{
		StackProcess();
		var operationStatus = OperationStatus.COMPLETED;
		var editableRootGroupDataHolder = new DataHolder<GroupData>();
		yield return RootGroup.GetForEditCoroutine(editableRootGroupDataHolder);
		if (editableRootGroupDataHolder.Status == OperationStatus.FAILED)
		{
			Debug.LogWarning("Editable RootGroup " + Id + " not produced!");
			operationStatus = OperationStatus.FAILED;
		}
		// Holders start with an empty XFile, so an Intro or Logo id of 0 still yields a non-null
		// file in the built PresentData.
		var editableIntroHolder = new DataHolder<XFile>() { Data = new XFile() };
		if (Intro != 0)
		{
			yield return FileWizard.GetXFile(editableIntroHolder, Intro);
			if (editableIntroHolder.Status == OperationStatus.FAILED)
			{
				Debug.LogWarning("Editable Intro " + Intro + "not produced!");
				operationStatus = OperationStatus.FAILED;
			}
		}
		var editableLogoHolder = new DataHolder<XFile>() { Data = new XFile() };
		if (Logo != 0)
		{
			yield return FileWizard.GetXFile(editableLogoHolder, Logo);
			if (editableLogoHolder.Status == OperationStatus.FAILED)
			{
				Debug.LogWarning("Editable Logo " + Logo + "not produced!");
				operationStatus = OperationStatus.FAILED;
			}
		}
		// If any of the three loads failed, nothing is built: the holder, when given, is marked
		// FAILED and the callback is not invoked.
		if (operationStatus == OperationStatus.COMPLETED)
		{
			var properties = new PresentProperties();
			// Empty serialized strings fall back to defaults: new properties, an empty POI list
			// and Vector3.zero for the start camera.
			if (Properties.HasValue())
			{
				properties = Tools.DeserializeObject<PresentProperties>(Properties);
			}
			var pOIs = new List<POIData>();
			if (POIs.HasValue())
			{
				pOIs = Tools.DeserializeList<POIData>(POIs);
			}
			var startCam = Vector3.zero;
			if (StartCam.HasValue())
			{
				startCam = Tools.DeserializeObject<Vector3>(StartCam);
			}
			var editablePresentData = new PresentData()
			{
				Id = Id,
				UserId = UserId,
				IsShared = IsShared,
				Version = Version,
				StartCam = startCam,
				Date = Date,
				Name = Name,
				RootGroup = editableRootGroupDataHolder.Data,
				Intro = editableIntroHolder.Data,
				Logo = editableLogoHolder.Data,
				POIs = pOIs,
				Properties = properties,
				SharedUsers = SharedUsers,
				GroupPresentId = GroupPresentId
			};
			if (editablePresentationDataHolder != null)
			{
				editablePresentationDataHolder.Data = editablePresentData;
				editablePresentationDataHolder.Status = OperationStatus.COMPLETED;
			}
			editablePresentationCallback?.Invoke(editablePresentData);
		}
		else if (editablePresentationDataHolder != null)
		{
			editablePresentationDataHolder.Status = OperationStatus.FAILED;
		}
	}
}
