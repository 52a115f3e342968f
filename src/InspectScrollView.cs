/*
 * Inspector container that exposes its ScrollRect.
 */
using UnityEngine.UI;

public class InspectScrollView : InspectContainer
{
    #region Fields

    public ScrollRect ScrollRect;

    #endregion
}
