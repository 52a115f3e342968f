/*
 * Imports external files through the file wizard by media type and tracks completions against the
 * number of paths. Failures count too, so the batch always finishes. When the last one completes,
 * each box with media is added to the active scene and announced, and the presentation is saved.
 * Compare pictures share one box; every other type gets one box per file.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MediaBoxFactory
{
	public static System.Action<MediaBoxData> OnMediaCreated;

	public static void CreateMediasFromPaths(string[] externalMediaPaths, MediaType mediaType)
	{
		// More than two paths are rejected for a photo pair. Fewer than two pass, so a pair can
		// end up with one picture or none.
		if (mediaType == MediaType.ComparePicture && externalMediaPaths.Length > 2)
		{
			Tools.WarningMessage(STR.Required_2PicturesForComparePicture);
			return;
		}

		int selectedMediaCount = externalMediaPaths.Length;
		int loadedMediaCount = 0;
		List<MediaBoxData> createdMediaBoxDatas = null;
		// An empty path array starts no progress bar and imports nothing.
		if (selectedMediaCount > 0)
		{
			Tools.Progress_Start(STR.ProcessingMedias, selectedMediaCount, false, null, false);

			createdMediaBoxDatas = new List<MediaBoxData>();
			// A failed file warns and still counts as completed, so the progress bar and the final
			// save happen even if every import fails.
			System.Action onMediaFailed = () =>
			{
				Tools.WarningMessage(STR.AnErrorOccuredWhileAddingMedia);
				MediaLoaded(selectedMediaCount, ref loadedMediaCount, createdMediaBoxDatas);
			};

			switch (mediaType)
			{
				case MediaType.ComparePicture:
					MediaBoxData comparePictureMediaBoxData = new MediaBoxData
					{
						MediaType = mediaType,
						MediaDatas = new List<XFile>(externalMediaPaths.Length)
					};

					FileWizard.ImportFiles(
						FileFormat.jpg,
						externalMediaPaths,
						(xFile) =>
						{
							comparePictureMediaBoxData.MediaDatas.Add(xFile);
							MediaLoaded(selectedMediaCount, ref loadedMediaCount, createdMediaBoxDatas);
						},
						null,
						onMediaFailed
					);

					// Added before any callback runs and filled as imports finish, so it is in the
					// list at completion even if empty.
					createdMediaBoxDatas.Add(comparePictureMediaBoxData);
					break;
				case MediaType.Picture:
				case MediaType.Video:

					// Only Picture and Video reach here, so one of the two formats always replaces
					// none.
					var mediaFormat = FileFormat.none;

					switch(mediaType)
					{
						case MediaType.Picture: mediaFormat = FileFormat.jpg; break;
						case MediaType.Video: mediaFormat = FileFormat.mp4; break;
					}

					FileWizard.ImportFiles(
						mediaFormat,
						externalMediaPaths,
						(xFile) =>
						{
							Debug.Log("vxFile.BackgroundValue " + xFile.BackgroundValue);

							var singleMediaBoxData = new MediaBoxData();

							singleMediaBoxData.MediaDatas = new List<XFile>(1);
							singleMediaBoxData.MediaDatas.Add(xFile);
							singleMediaBoxData.MediaType = mediaType;

							createdMediaBoxDatas.Add(singleMediaBoxData);

							MediaLoaded(selectedMediaCount, ref loadedMediaCount, createdMediaBoxDatas);
						},
						null,
						onMediaFailed
					);

					break;
				// Tables import as xlsx, one box per file.
				case MediaType.Table:
					FileWizard.ImportFiles(
						FileFormat.xlsx,
						externalMediaPaths,
						(xFile) =>
						{
							var singleMediaBoxData = new MediaBoxData();

							singleMediaBoxData.MediaDatas = new List<XFile>(1);
							singleMediaBoxData.MediaDatas.Add(xFile);
							singleMediaBoxData.MediaType = mediaType;

							createdMediaBoxDatas.Add(singleMediaBoxData);

							MediaLoaded(selectedMediaCount, ref loadedMediaCount, createdMediaBoxDatas);
						},
						null,
						onMediaFailed
					);
					break;
			}
		}
	}

	/// <summary>
	/// Every success or failure callback calls this once per path. The loaded count holds
	/// completions seen before the current call, so the call that finds it equal to the path count
	/// minus one is the last. With 3 paths, the first two calls raise it to 1 and 2, and the third
	/// sees 2 and finishes.
	/// </summary>
	private static void MediaLoaded(int selectedMediaCount, ref int loadedMediaCount, List<MediaBoxData> createdMediaBoxDatas)
	{
		Tools.Progress_Update();

		if (selectedMediaCount - 1 == loadedMediaCount)
		{
			foreach (var mediaBoxData in createdMediaBoxDatas)
			{
				// Boxes are added in completion order, which may differ from the path order. A
				// photo pair whose pictures all failed has no media and is left out.
				if (mediaBoxData.MediaDatas.Count == 0)
					continue;
				// An active scene must exist when the last import completes.
				SceneListView.ActiveScene.Medias.Add(mediaBoxData);
				OnMediaCreated(mediaBoxData);
			}

			Static.ActivePresent.Save(true);
		}
		else
		{
			// The count is a local captured by the lambdas, passed by ref so every callback shares
			// one tally.
			loadedMediaCount++;
		}
	}

	/// <summary>
	/// Imports one JPEG and passes the result to onSaved. On failure it only logs and warns, and
	/// onSaved is not called.
	/// </summary>
	public static void CreateNewImageMediaData(string originalPath, System.Action<XFile> onSaved)
	{
		FileWizard.ImportFile(
			FileFormat.jpg,
			originalPath,
			onSaved,
			() =>
			{
				Debug.LogWarning("File Import Failed: " + originalPath);
				Tools.WarningMessage(STR.AnErrorOccuredWhileAddingMedia);
			}
		);
	}
}
