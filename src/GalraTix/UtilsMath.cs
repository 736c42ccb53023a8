/*
 * Static helpers for clamping, signed angles between direction vectors, wrapping angles into about
 * ±180 degrees, linear or power-curve interpolation over a range, and formatting counts for
 * display. The signed-angle methods combine AngleDir, which supplies only the sign, with
 * Vector3.Angle or Vector2.Angle, which supply the unsigned size.
 */
using UnityEngine;
using System.Text;

namespace GalraTix
{
	public class UtilsMath
	{
	    public static float ClampValue(float val, float min, float max)
	    {
	        if (val < min) return min;
	        if (val > max) return max;
	        return val;
	    }

	    public static float AngleDir(Vector2 fwd, Vector2 targetDir)
	    {
	        var current = new Vector3(fwd.x, fwd.y, 0.0f);
	        var target = new Vector3(targetDir.x, targetDir.y, 0.0f);
	        // Lifting to 3D with Vector3.forward as up makes a counter-clockwise turn from fwd to
	        // targetDir positive, e.g. (1,0) to (0,1) gives 1.
	        return AngleDir(current, target, Vector3.forward);
	    }

	    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	    {
	        var perp = Vector3.Cross(fwd, targetDir);
	        var dir = Vector3.Dot(perp, up);

	        // A zero dot, as with parallel or opposite vectors, counts as positive and returns 1.
	        if (dir >= 0) return 1.0f;
	        else if (dir < 0) return -1.0f;
	        else return 0.0f;
	    }

	    public static float AngleDiff(Vector3 fwd, Vector3 targetDir, Vector3 upDir)
	    {
	        var angleDiff = Vector3.Angle(fwd, targetDir);
	        return angleDiff * AngleDir(fwd, targetDir, upDir);
	    }

	    public static float AngleDiff(Vector2 fwd, Vector2 targetDir)
	    {
	        var angleDiff = Vector2.Angle(fwd, targetDir);
	        return angleDiff * AngleDir(fwd, targetDir);
	    }

	    public static float NormalizeAngle(float angle)
	    {
	        // Only one adjustment is made, e.g. 270 becomes -90, so inputs must lie within ±540 to
	        // end up in range.
	        if (angle > 180f) angle -= 360f;
	        if (angle < -180f) angle += 360f;
	        return angle;
	    }

	    public static float SmallestDiffBetweenAngles(float from, float to)
	    {
	        var diff = to - from;

	        // Example: from 350 to 10 gives -340, which becomes 20, the short way round.
	        if (diff > 180f) diff -= 360f;
	        if (diff < -180f) diff += 360f;

	        return diff;
	    }

	    public static float LinearFunc(float x1, float x2, float y1, float y2, float x)
	    {
	        if (x1 < x2 && x >= x1 && x <= x2)
	        {
	            // Example: x1=0, x2=10, y1=0, y2=100, x=5 gives 50; any x outside [x1,x2] falls
	            // through to the warning and 0.
	            return (x - x1) / (x2 - x1) * (y2 - y1) + y1;
	        } else if (x1 == x2 && x == x1)
	        {
	            // A zero-width range would divide by zero above, so the midpoint of y1 and y2 is
	            // returned instead.
	            return (y1 + y2) / 2;
	        }
	        Debug.LogWarning("Error linear function!");
	        return 0;
	    }

	    public static float LinearFuncPow(float x1, float x2, float y1, float y2, float x, float sqPower)
	    {
	        if (x1 < x2 && x >= x1 && x <= x2)
	        {
	            float linearVal = (x - x1) / (x2 - x1);
	            // The 0..1 position is raised to sqPower before scaling, e.g. 0.5 with power 2
	            // lands a quarter of the way from y1 to y2.
	            return Mathf.Pow(linearVal, sqPower) * (y2 - y1) + y1;
	        }
	        Debug.LogWarning("Error linear function!");
	        return 0;
	    }

	    public static string GetNumberToGUIString(int number)
	    {
	        StringBuilder strBuilder = new StringBuilder();
	        strBuilder.Append(number);

	        if (number >= 1000)
	        {
	            int ix = strBuilder.Length;
	            // Puts a single comma three digits from the end, e.g. 12345 becomes 12,345; values
	            // under 1000, including negatives, are left unchanged.
	            strBuilder.Insert(ix - 3, ',');
	        }

	        return strBuilder.ToString();
	    }
	}
}
