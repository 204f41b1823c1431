/*
 * Runs the device location service for this object's lifetime. It measures the great-circle
 * distance from the last fix to a given coordinate with the haversine formula and a fixed Earth
 * radius.
 */
using UnityEngine;

public class LocationManager : MonoBehaviour
{
    /* CONSTS */
    private const float EARTH_RADIUS_IN_KM = 6372.7974f;
    public const string DISTANCE_UNITS = "km";
    /* END CONSTS */

    /* PRIVATE */
    void Start()
    {
        Input.location.Start();
    }
    void OnDestroy()
    {
    	Input.location.Stop();
    }
    /* END PRIVATE */

    /* PUBLIC - METHODS */
    public float GetDistanceFromCurrent(float latitude, float longitude)
    {
    	// Returns -1 while the location service is not running, so callers must treat a negative
    	// value as unknown.
    	float distanceInKm = -1f;
        LocationService locService = Input.location;
        if (locService.status == LocationServiceStatus.Running)
	    {
	        LocationInfo info = locService.lastData;
	        float arcLengthInRadians = this.GetArcLength(info.latitude, info.longitude, latitude, longitude);
	    	distanceInKm = EARTH_RADIUS_IN_KM * arcLengthInRadians;
	    }
    	return distanceInKm;
    }
    
    /* // HAVERSINE FORMULA // */
    private float GetArcLength(float lat1, float long1, float lat2, float long2)
    {
        float toRad = Mathf.PI / 180;
        float dLat = (lat1 - lat2) * toRad;
        float dLong = (long1 - long2) * toRad;
        float temp1 = Mathf.Sin(dLat * 0.5f);
        temp1 *= temp1;
        float temp2 = Mathf.Sin(dLong * 0.5f);
        temp2 *= temp2;
        // Example: a one-degree change in latitude alone gives temp1 ≈ 7.6e-5 and temp2 = 0, so
        // the arc is ≈ 0.01745 rad, about 111.2 km after scaling by the radius.
        return 2 * Mathf.Asin(Mathf.Sqrt(temp1 + Mathf.Cos(lat1 * toRad) * Mathf.Cos(lat2 * toRad) * temp2));
    }
    /* END PUBLIC - METHODS */
}
