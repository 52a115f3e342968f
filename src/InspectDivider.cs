/*
 * Adds nothing to InspectSpacer; only the type name differs.
 */
using UnityEngine;

public class InspectDivider : InspectSpacer
{
}
