/// <summary>
/// Serializable value types pair latitude with longitude and projected x with z, and a component
/// holds a reference point's coordinates for the Inspector.
/// </summary>
[System.Serializable]
public struct GPS
{
	public double latitude;
	public double longitude;

	public GPS(double latitude, double longitude)
	{
		this.latitude = latitude;
		this.longitude = longitude;
	}
}

[System.Serializable]
public struct Mercator
{
	public double x;
	public double z;
	public Mercator(double x, double z)
	{
		this.x = x;
		this.z = z;
	}
}

public class GPS_Referans : UnityEngine.MonoBehaviour
{
	public double latitude;
	public double longitude;
}
