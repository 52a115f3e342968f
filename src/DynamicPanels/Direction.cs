/*
 * The four panel sides take fixed values 0 to 3, and None is -1.
 */
namespace DynamicPanels
{
	public enum Direction
	{
		None = -1,
		Left = 0,
		Top = 1,
		Right = 2,
		Bottom = 3,
	}
}
