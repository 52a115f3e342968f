/*
 * Declares a GroupBox subtype that adds no members.
 */
using UnityEngine;

public class PlayerGroupBox : GroupBox
{
	
}
