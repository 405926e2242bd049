/*
 * Static float helpers for distance on the horizontal plane and for decimal rounding at a given
 * number of places.
 */
using UnityEngine;

public class BiMath
{
    /// <summary>
    /// y축을 배재한 거리를 구함
    /// </summary>
    static public float GetDistance(Vector3 lhs, Vector3 rhs)
    {
        return Vector3.Distance(new Vector3(lhs.x , 0,  lhs.z), new Vector3(rhs.x , 0 ,  rhs.z));
    }

    /// <summary>
    /// Scales by ten to the power of digits, adds one half and truncates through an int cast: 1.236
    /// with 2 digits gives 123.6, then 124.1, then 124, then 1.24.
    /// </summary>
    static public float Round(float value, int digits)
    {
        float multiplier = Mathf.Pow(10.0f, digits);

        value *= multiplier;
        value += 0.5f;

        int result = (int)value;

        return result / Mathf.Pow(10.0f, digits);
    }

    /// <summary>
    /// Drops the digits past the given place, so 1.239 with 2 digits becomes 1.23.
    /// </summary>
    static public float Truncate(float value, int digits)
    {
        float multiplier = Mathf.Pow(10.0f, digits);

        value *= multiplier;

        int result = (int)value;

        return result / Mathf.Pow(10.0f, digits);
    }

    static public float Ceiling(float value, int digits)
    {
        float multiplier = Mathf.Pow(10.0f, digits);

        value *= multiplier;

        value = Mathf.Ceil(value);
      

        int result = (int)value;

        return result / Mathf.Pow(10.0f, digits);
    }
   
}
