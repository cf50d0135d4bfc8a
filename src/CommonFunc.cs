/*
 * Static angle helpers: signed angles in degrees from directions on the XY or XZ plane, a unit XZ
 * direction from a yaw angle, and folding angles into -180..180.
 */
using UnityEngine;

public class CommonFunc
{
    /// <summary>
    /// Angle of v1 minus v2 against +X on the XY plane, counterclockwise positive; v1-v2 = (0,1,0)
    /// gives euler.z 270, then -90, returned as 90.
    /// </summary>
    public static float GetDegree(Vector3 v1, Vector3 v2)
    {
        Vector3 v = v1 - v2;
        v.z = 0;
        Quaternion q = Quaternion.FromToRotation(v, Vector3.right);

        Vector3 euler = q.eulerAngles;
        //angle ~= e.z
        if (euler.z > 180)
        {
            euler.z -= 360f;
        }

        return euler.z * -1;
    }

    /// <summary>
    /// Yaw of v against +Z, the inverse of GetVectorFromDegree; (1,0,0) gives euler.y 270, then
    /// -90, returned as 90.
    /// </summary>
    public static float GetDegree(Vector3 v1)
    {
        Vector3 v = v1;
        v.y = 0;
        Quaternion q = Quaternion.FromToRotation(v, Vector3.forward);

        Vector3 euler = q.eulerAngles;
        if (euler.y > 180)
        {
            euler.y -= 360f;
        }

        return euler.y * -1;
    }

    public static Vector3 GetVectorFromDegree(float degree)
    {
        Vector3 moveVector = Vector3.forward;
        moveVector.y = 0;
        moveVector = Quaternion.Euler(0, degree, 0) * moveVector;
        moveVector.Normalize();

        return moveVector;
    }

    public static float GetDegreeAbs(float degree)
    {
        // C# % keeps the dividend's sign, so -190 stays -190 here and becomes 170; 540 becomes 180
        // and is kept.
        degree = degree % 360;
        if(degree > 180)
        {
            degree -= 360;
        }
        else if(degree < -180)
        {
            degree += 360;
        }

        return degree;
    }
}
