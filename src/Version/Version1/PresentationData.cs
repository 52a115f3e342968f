/*
 * Holds the version-1 shape of a saved presentation and converts it to the current global model.
 * PresentationData.Upgrade walks the tree by calling each nested type's Upgrade: groups recurse
 * into subgroups and scenes, scenes into map icons, markers and media boxes, markers into path
 * points, and media into XFile. Fields absent in version 1 get fresh empty values or a fixed -1
 * map type. None of the Upgrade methods checks for null, so a null nested object or list makes the
 * conversion throw.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS1591

namespace Version.Version1
{
	[System.Serializable]
	public class PresentationData
	{
		public int Id;
		public string Name;
		public long Date;
		public Vector3 StartCam;
		public GroupData RootGroup;
		public MediaData Intro;
		public MediaData Logo;
		public List<POIData> POIs;
		public PresentationProperties Properties;
		public global::PresentData Upgrade()
		{
			// Version is stamped with the loader's currentVersion, not 1, so the result passes the
			// loader's version check.
			var newData = new global::PresentData
			{
                Id = Id,
				Version = Version.Loader.currentVersion,
				StartCam = StartCam,
				Date = Date,
				Name = Name,
				RootGroup = RootGroup.Upgrade(),
				Intro = Intro.Upgrade(),
                POIs = POIs.ConvertAll(it => it.Upgrade()),
                Properties = Properties.Upgrade(),
                Logo = Logo.Upgrade()
            };
			return newData;
		}
	}

	[System.Serializable]
	public class PresentationProperties
	{
		public string CompanyName;
		public string PresenterName;
		public string PresenterIdentity;
		public bool Visibility;
        public global::PresentProperties Upgrade()
        {
            var presentation = new global::PresentProperties
            {
                CompanyName = CompanyName,
                PresenterIdentity = PresenterIdentity,
                PresenterName = PresenterName,
                Visibility = Visibility,
                MapType = -1
            };
            return presentation;
        }
    }

	[System.Serializable]
	public class GroupData
	{
		public int Id;
		public string Name;
		public long Date;
		public bool Active;
		public List<GroupData> Groups;
		public List<SceneData> Scenes;
		public List<int> DisabledScenes;

		public global::GroupData Upgrade()
		{
			var group = new global::GroupData
			{
				Id = Id,
				Name = Name,
				Date = Date,
				Active = Active,
				Scenes = Scenes.ConvertAll(it => it.Upgrade()),
				Groups = Groups.ConvertAll(it => it.Upgrade()),
				DisabledScenes = DisabledScenes,
				ExtraData = new global::GroupExtraData()
			};
			return group;
		}
    }

	[System.Serializable]
	public class SceneData
	{
		public int Id;
		public string Name;
		public long Date;
		public string Description;
		public string Notes;
		public Vector3 ForcedCamera;
		public List<MapMarkerData> MapMarkers;
		public List<MediaBoxData> Medias;
		public List<MapIconData> MapIcons;
		public global::SceneData Upgrade()
		{
			var scene = new global::SceneData()
            {
                Id = Id,
				Date = Date,
				Name = Name,
				Description = Description,
				MapData = new MapData
				{
					ForcedCamera = ForcedCamera,
                    MapIcons = MapIcons.ConvertAll(it => it.Upgrade()),
                    MapMarkers = MapMarkers.ConvertAll(it => it.Upgrade() ),
					MapType = -1
                },
				Medias = Medias.ConvertAll(it => it.Upgrade()),
				Notes = Notes,
				ExtraData = new global::SceneExtraData(),
                ExternalLinks = new List<string>()
            };
			return scene;
		}
    }

	[System.Serializable]
	public class MapMarkerData
	{
		public string Name;
		public MarkerType MarkerType;
		public List<Vector2> Coordinates;
		public List<PathPointData> PathPoints;
		public bool IsPrior;
		public Color Color;
		public Color OutlineColor;
		public bool HideOutline;
		public bool LeftOrRight;
		public global::MapMarkerData Upgrade()
		{
			var mapMarker = new global::MapMarkerData
            {
                Name = Name,
                PathPoints = PathPoints.ConvertAll(it => it.Upgrade()),
                IsPrior = IsPrior,
                MarkerType = (global::MarkerType)MarkerType,
                Color = Color,
                OutlineColor = OutlineColor,
                Coordinates = Coordinates,
                HideOutline = HideOutline,
                LeftOrRight = LeftOrRight
            };
			return mapMarker;
		}
    }

	[System.Serializable]
	public class PathPointData
	{
		public string Name;
		public Vector2 Coordinate;
		public bool LeftOrRight;
		public global::PathPointData Upgrade()
		{
			var pathPointData = new global::PathPointData
            {
                Name = Name,
                Coordinate = Coordinate,
                LeftOrRight = LeftOrRight
            };
			return pathPointData;
		}
    }

	[System.Serializable]
	public class MediaBoxData
	{
		public MediaAnimationType AnimationType;
		public MediaType MediaType;
		public List<MediaData> MediaDatas;
		public global::MediaBoxData Upgrade()
		{
			var mediaBox = new global::MediaBoxData
            {
                Properties = new MediaBoxDataProperties
                {
                    AnimationType = (global::MediaAnimationType)AnimationType
                },
                MediaDatas = MediaDatas.ConvertAll(it => it.Upgrade()),
                MediaType = (global::MediaType)MediaType
            };
			return mediaBox;
		}
    }

	[System.Serializable]
	public class MediaData
	{
		public int Id;
		public string FileName;
		public string Description;
		public string RawData;
		public string PreviewData;
		public global::XFile Upgrade()
		{
			XFile media = new global::XFile {
                Id = Id,
                DataString = RawData,
                PreviewString = PreviewData,
                Name = FileName
            };
            // Format comes from the file name's extension: photo.png gives png, which TryParse
            // maps to FileFormat.png if that member exists. A null name makes GetExtension return
            // null, so ?? supplies an empty string, and an empty or unknown extension fails to
            // parse. Matching is case-sensitive, so PNG would not match png.
            if (!System.Enum.TryParse((System.IO.Path.GetExtension(FileName) ?? string.Empty).TrimStart('.'), out media.Format))
            {
                // On failure TryParse has already written the default value, so this line sets the
                // explicit none instead.
                media.Format = FileFormat.none;
            }
			return media;
		}
    }

	[System.Serializable]
	public class POIData
	{
		public int Id;
		public string Name;
		public bool IsPrior;
		public Vector2 Coordinate;
		public global::POIData Upgrade()
		{
			// Copies only Coordinate, Name and IsPrior.
			var poi = new global::POIData
            {
                Coordinate = Coordinate,
                Name = Name,
                IsPrior = IsPrior
            };
			return poi;
		}
    }

	[System.Serializable]
	public class MapIconData
	{
		public string Name;
		public string Category;
		public Vector2 Coordinate;
		public global::MapIconData Upgrade()
		{
			var mapIconData = new global::MapIconData
            {
                Name = Name,
                Category = Category,
                Coordinate = Coordinate
            };
			return mapIconData;
		}
    }
}

#pragma warning restore CS1591
