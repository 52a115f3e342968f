/*
 * Uses the assigned box's presentation when one is set, and otherwise the active presentation.
 */
using UnityEngine;

public class PresentIsDataSourceValidator : ContextItemValidator
{
	[SerializeField]
	private PresentBox PresentBox;

	public override bool IsValid()
	{
		if (PresentBox != null)
			return PresentBox.PresentData.IsDataSource;

		return Static.ActivePresent.IsDataSource;
	}
}
