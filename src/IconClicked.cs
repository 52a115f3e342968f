/// <summary>
/// Delegate type that takes one IconData argument and returns nothing.
/// </summary>
public delegate void IconClickedDelegate(IconData args);
