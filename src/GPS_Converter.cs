/*
 * Places each GPS_Referans object by projecting its latitude and longitude with a Mercator-style
 * formula and scaling the result by 0.01 onto the plane y = 0.
 */
using UnityEngine;

public class GPS_Converter : MonoBehaviour
{
    public GPS_Referans[] referanslar;

    const double sm_a = 6378137.0;

    void Start()
    {
        foreach (GPS_Referans R in referanslar)
        {
            GPS gps = new GPS(R.latitude, R.longitude);
            Mercator xy = projLatLonToWorldMercator(gps);
            R.transform.position = new Vector3((float)xy.x, 0f, (float)xy.z) * 0.01f;
            Debug.Log(R.gameObject.name + "  " + R.transform.position);
        }
    }

    public double Map(double x, double in_min, double in_max, double out_min, double out_max)
    {
        // Remaps linearly between ranges, for example Map(5, 0, 10, 0, 100) gives 50. Equal input
        // bounds divide by zero.
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    public double InverseLerp(double xx, double yy, double value)
    {
        return (value - xx) / (yy - xx);
    }

    Mercator projLatLonToWorldMercator(GPS gps)
    {

        double lon_rad = 0;
        double lat_rad = projDegToRad(gps.latitude);
        double lat_deg = projDegToRad(gps.longitude);

        // x is lat_deg, which holds the longitude in radians, times sm_a. y applies ln((sin + 1) /
        // cos) to the latitude in float precision. Both are negated before return.
        double x = sm_a * (lat_deg - lon_rad);
        double y = sm_a * Mathf.Log((Mathf.Sin((float)lat_rad) + 1) / Mathf.Cos((float)lat_rad));

        var merc = new Mercator(-x, -y);

        return merc;
    }

    double projDegToRad(double deg)
    {
        return deg / 180 * Mathf.PI;
    }

}
