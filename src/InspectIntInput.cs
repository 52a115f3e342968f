/*
 * Inspector control for an integer input; ApplyData hands the data to the serialized IntInputView.
 */
using UnityEngine;

public class InspectIntInput : ViewContextController<GenericInputData<int>>
{
    #region Fields

    [SerializeField] private IntInputView View;

    #endregion

    #region Overrides of ViewContextController<GenericInputData<int>>

    public override void ApplyData(GenericInputData<int> inputData)
    {
        View.ApplyData(inputData);
    }

    #endregion
}
