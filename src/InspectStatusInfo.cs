/*
 * Shows a status message whose text color, and optionally an icon sprite, come from the
 * StatusTypePair matching the status type. The controller keeps the last applied data serialized.
 * Through OnValidate it reapplies that data whenever the object is validated in the editor, so
 * inspector edits show right away.
 */
#pragma warning disable CS0618 // Type or member is obsolete
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InspectStatusInfo : ViewContextController<StatusInfoData>
{
    [SerializeField]
    private StatusInfoView view;
    
    [SerializeField]
    private StatusInfoData StatusInfoData;

    #region Overrides of ViewContextController<StatusInfoData>

    public override void ApplyData(StatusInfoData data)
    {
        StatusInfoData = data;
        view.ApplyData(data);
    }

    public void OnValidate()
    {
        ApplyData(this.StatusInfoData);
    }

    #endregion
}
#pragma warning restore CS0618 // Type or member is obsolete

[Serializable]
public class StatusInfoData
{
    public string Description;

    /// <summary>
    /// Defaults to true, so the icon shows unless it is turned off.
    /// </summary>
    public bool HasIcon = true;

    public StatusType StatusType;
}

[Serializable]
public class StatusInfoView : ViewContext<StatusInfoData>
{
    [SerializeField] 
    private TMP_Text DescriptionLabel;

    [SerializeField] 
    private Image Image;

    [SerializeField] 
    private System.Collections.Generic.List<StatusTypePair> statusTypePairs = new System.Collections.Generic.List<StatusTypePair>();
    
    #region Implementation of ViewContext<StatusInfoData>

    public override void ApplyData(StatusInfoData data)
    {
        var pair = GetPair(data.StatusType);
        DescriptionLabel.color = pair.Color;
        if (data.HasIcon)
        {
            // The icon tint is derived from the status color through Alpha(0.7f), while the label
            // takes the color as it is.
            Image.color = pair.Color.Alpha(0.7f);
            Image.sprite = pair.Sprite;
            Image.gameObject.SetActive(true);
        }
        else
        {
            Image.gameObject.SetActive(false);
        }

        DescriptionLabel.text = data.Description;
    }

    #endregion

    /// <summary>
    /// Linear search that returns the first pair with a matching Type; with no match it returns the
    /// default StatusTypePair.
    /// </summary>
    private StatusTypePair GetPair(StatusType statusType)
    {
        foreach (var keyValuePair in statusTypePairs)
        {
            if (keyValuePair.Type == statusType)
                return keyValuePair;
        }

        return default;
    }
}
