/*
 * Static maths and colour utilities for Unity: packing colours into integers and back, averaging
 * colours from a texture and from arrays, remapping ranges, formatting times, geometry in the XZ
 * plane, searching an AnimationCurve for a time, and converting between centimetres and screen
 * pixels.
 */
using UnityEngine;
using System.Text;

public static class MathHelper
{
	/// <summary>
	/// Reads bits 16–23 as red, 8–15 as green and 0–7 as blue; 0xFF8000 gives (1, 0.502, 0) with
	/// alpha 1.
	/// </summary>
	public static Color IntToColor(int value)
	{
		int tempR = ((value >> 16) & 0xff);
		int tempG = ((value >> 8) & 0xff);
		int tempB = (value & 0xff);

		return new Color ((float)tempR / 255, (float)tempG / 255, (float)tempB / 255);
	}

	public static int ColorToInt(this Color color)
	{
		int r = Mathf.RoundToInt (color.r * 255.0f); //Round before cast are require, otherwise some color can be lost if associate value was  0.99999 
		int g = Mathf.RoundToInt(color.g * 255.0f);
		int b = Mathf.RoundToInt (color.b * 255.0f);
		// Inverse of IntToColor, packed as 0xRRGGBB with alpha dropped.
		return (r << 16) + (g << 8) + b;
	}
	
	/// <summary>
	/// Reads alpha from the lowest byte, as ColorToInt32 packs it: 0xRRGGBBAA.
	/// </summary>
	public static Color IntToColor32(uint value)
	{
		uint r = (value >> 24) & 0xff;
		uint g = (value >> 16) & 0xff;
		uint b = (value >> 8) & 0xff;
		uint a = (value) & 0xff;
		return new Color((float)r / 255, (float)g / 255, (float)b / 255, (float)a / 255);
	}
	
	public static uint ColorToInt32(Color color)
	{
		uint r = (uint)Mathf.RoundToInt (color.r * 255.0f); //Round before cast are require, otherwise some color can be lost if associate value was  0.99999 
		uint g = (uint)Mathf.RoundToInt(color.g * 255.0f);
		uint b = (uint)Mathf.RoundToInt (color.b * 255.0f);
		uint a = (uint)Mathf.RoundToInt (color.a * 255.0f);
		return (r << 24) + (g << 16) + (b << 8) + a;
	}
    public static Color GetAvgColor(Texture2D img, params Color[] colors)
	{
		Color32[] pix = img.GetPixels32();
		Color color1;
        Color color2;
        // Walks the pixels from last to first; the do-while needs at least one pixel.
        int i = pix.Length;
        float r=0;
        float g=0;
        float b=0;
		do
		{
            --i;
            r += pix[i].r;
            g += pix[i].g;
            b += pix[i].b;
		}while(i > 0);
        i = pix.Length;
        // Channel sums are divided by the pixel count and truncated to bytes, with alpha 0; pixels
        // (200,0,0) and (100,50,0) give (150,25,0).
        color1 = (Color)(new Color32((byte)(r / (float)i), (byte)(g / (float)i), (byte)(b / (float)i), 0));
        if (colors.Length > 0){
			color2 = GetColorsAvg(colors);
			// The extra colours are averaged among themselves first, then weighted equally against
			// the texture average, however many of them there are.
			return (((color1+color2)*0.5f));
		}else
			return color1;
    }
	public static Color GetColorsAvg(params Color[] colors)
	{
        int i = colors.Length;
	    float r=0,g=0,b=0;
		do
		{
            r += colors[--i].r;
            g += colors[i].g;
            b += colors[i].b;
		}while(i > 0);
        i = colors.Length;
        // Plain mean of the colours with alpha 0; needs at least one colour.
        return new Color(r / (float)i, g / (float)i, b / (float)i, 0);
    }

    public static float ToNewRange(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax)
	{
		// Linear and unclamped: 5 from 0..10 into 100..200 gives 150, and 15 gives 250.
		return (((OldValue - OldMin) * (NewMax - NewMin)) / (OldMax - OldMin)) + NewMin;
	}

	// Formats a given time interval to 00:00 format
	public static string FormattedTime(float seconds)
	{
		StringBuilder time = new StringBuilder();
		// 125.7 seconds gives 2 minutes and floor(5.7) = 5, so "02:05"; minutes are not wrapped
		// into hours, so 3700 gives "61:40".
		int min = (int) seconds / 60;
		seconds %= 60;
		seconds = Mathf.Floor(seconds);
		if (min < 10) {
			time.Append("0" + min.ToString());
		} else {
			time.Append(min.ToString());
		}
		time.Append(":");
		if (seconds < 10) {
			time.Append("0" + seconds.ToString());
		} else {
			time.Append(seconds.ToString());
		}
		return time.ToString();
	}

	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
			// Returns the sign of (fwd × targetDir)·up: with world up and fwd forward, a target to
			// the right gives 1, one to the left -1, and one straight ahead or behind 0.
			Vector3 perp = Vector3.Cross(fwd, targetDir);
			float dir = Vector3.Dot(perp, up);
			
			if (dir > 0.0f) {
					return 1.0f;
			} else if (dir < 0.0f) {
					return -1.0f;
			} else {
					return 0.0f;
			}
	}
	
	public static float AngleXZ(Vector3 from, Vector3 to)
	{
		// Angle in degrees of the direction from `to` toward `from` in the XZ plane, measured from
		// +X toward +Z; from (0,0,1) to the origin gives 90.
		return Mathf.Atan2(from.z - to.z ,from.x - to.x) * 180f / 3.1415927f;
	}

	public static float PerpProductXZ(Vector3 v1,Vector3 v2)
	{
		return PerpProduct(v1.x ,v1.z ,v2.x ,v2.z );
	}

	public static float PerpProduct(Vector2 v1,Vector2 v2)
	{
		return PerpProduct(v1.x ,v1.y ,v2.x ,v2.y );
	}
	
	public static float PerpProduct(float v1_x,float v1_y,float v2_x,float v2_y)
	{
		// The z component of the 2D cross product: (1,0) with (0,1) gives 1, the reverse order
		// gives -1, and parallel vectors give 0.
		return v1_x * v2_y - v1_y * v2_x;
	}


	public static Vector3 IntersectionPointXZ(Vector3 v1Pos, Vector3 v1Dir, Vector3 v2Pos, Vector3 v2Dir)
	{
		Vector3 result;

		Vector3 AC;
		AC.x = v2Pos.x - v1Pos.x;
		AC.z = v2Pos.z - v1Pos.z;
		AC.y = 0;

		// Solves v1Pos + a·v1Dir = v2Pos + b·v2Dir for a. For a line from the origin along +X and
		// one from (5,0,-3) along +Z, a = 5/1, giving (5,0,0); y of the result is always 0.
		float a = PerpProductXZ (AC,v2Dir) / PerpProductXZ (v1Dir,v2Dir);
		
		result.x = v1Pos.x + v1Dir.x * a;
		result.z = v1Pos.z + v1Dir.z * a;
		result.y = 0;
		return result;
	}

	public static float LerpOverThanRange(float v0, float v1, float t)
	{
		// Unclamped: t = 1.5 between 0 and 10 gives 15.
		return (1 - t) * v0 + t * v1;
	}

	public static float CurveBinarySearchForTime(AnimationCurve curve, float expectedValue, int iterationCount, float maxDistanceFromExpectedValue,float CurveMultipler = 1.0f)
	{
		float mid;
		float max = 1.0f;
		float min = 0.0f;
		float evalValue;
		float upperBound = expectedValue + Mathf.Abs(maxDistanceFromExpectedValue);
		float lowerBound = expectedValue - Mathf.Abs(maxDistanceFromExpectedValue);
		do
		{
			// Bisects t in [0, 1], raising min when the value is low and lowering max when it is
			// high, which assumes the scaled curve rises over that interval. The first midpoint
			// within tolerance is returned; after iterationCount probes it logs and returns NaN.
			mid = (max + min) / 2;
			evalValue = curve.Evaluate(mid) * CurveMultipler;

			if(evalValue<=upperBound && evalValue>=lowerBound)
			{
				return mid;
			}
			else if(evalValue<expectedValue)
			{
				min = mid;
			}
			else if(evalValue>expectedValue)
			{
				max = mid;
			}

			iterationCount--;
			
		}while(iterationCount!=0);

		Debug.LogError("Can not find Value closect is: " + evalValue);
		return float.NaN;
	}

	public static float MaxValue(params float[] values)
	{
		// Returns the element of largest magnitude with its sign kept, and the earlier one on
		// ties; (3, -7, 5) gives -7. Needs at least one value.
		float max = values[0];

		if(values.Length > 1)
		{
			for(int i=1;i<values.Length;i++)
			{
				if(Mathf.Abs(max) < Mathf.Abs(values[i]))
				{
					max = values[i];
				}
			}
		}

		return max;
	}

	public static void RotateInOtherSpace(Transform target, float x, float y, float z, Transform space)
	{
		Vector3 vy = space.TransformVector(Vector3.up);
		Vector3 vx = space.TransformVector(Vector3.right);
		Vector3 vz = space.TransformVector(Vector3.forward);
		// Premultiplying applies world-space rotations to the current orientation: first y, then
		// x, then z, each about the matching axis of space.
		target.rotation = Quaternion.AngleAxis (z, vz) * Quaternion.AngleAxis (x, vx) * Quaternion.AngleAxis (y, vy) * target.rotation;
	}

	public static Vector3 AbsVector(Vector3 vector3)
	{
		vector3.x = Mathf.Abs(vector3.x);
		vector3.y = Mathf.Abs(vector3.y);
		vector3.z = Mathf.Abs(vector3.z);
		return vector3;
	}

	public static Vector3 BezierCurveLerp(Vector3 p0,Vector3 p1,Vector3 p2,float t)
	{
		// Quadratic Bézier by repeated interpolation; t = 0.5 gives 0.25·p0 + 0.5·p1 + 0.25·p2,
		// and Vector3.Lerp clamps t to 0..1.
		return Vector3.Lerp (Vector3.Lerp (p0,p1,t),Vector3.Lerp (p1,p2,t),t);
	}


	public static float Centimeter2Pixel (float Centimeter)
	{
		// 2.54 cm per inch, so 1 cm at 280 dpi is about 110 pixels.
		return Centimeter * GetDPI() / 2.54f;
	}

	public static float Pixel2Centimeter(float pixel)
	{
		return pixel * 2.54f / GetDPI ();
	}

	static float GetDPI()
	{
		// Screen.dpi is 0 when Unity cannot determine it, so 280 is assumed.
		return Screen.dpi == 0 ? 280 : Screen.dpi;
	}
}
