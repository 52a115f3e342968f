/*
 * Global hub of static Action fields through which separate parts of the program announce scene,
 * camera, upload, marker, presentation and save events. The fields are public, so any code can
 * invoke or reassign them. Raisers such as PieceLogic use ?.Invoke, so a field with no subscribers
 * is skipped. Assigning with = instead of += replaces every existing subscriber.
 */
using System;

public static class EventManager
{
    public static Action<bool> OnDataServerConnectionChanged;    
    public static Action OnSceneChanged;
    public static Action OnSceneChangeStarted;
    public static Action OnSceneChangeEnded;    
    public static Action OnGroupChanged;
    public static Action OnCameraCloseToMarkers;
    public static Action OnCameraTargetInViewport;
    public static Action OnCameraMovementStart;
    public static Action OnSceneMapTypeChanged;
    public static Action OnCameraMovementStop;
    public static Action<UploadStatus> OnFileUploadStatusChanged;
    public static Action OnFileUploadStopped;
    public static Action<int> OnMapMarkerCountChanged;
    public static Action<float> OnAltitudeChanged;
    public static Action<int> OnRescanRequired;
	public static Action<int> OnScanCompleted;
	public static Action OnPresenterPlay;
	public static Action OnPresentSaveRequired;
	public static Action OnSaveRequiredOperation;
	public static Action OnPresentSavedToCache;
	public static Action OnPresentFirstCreate;
}
