using UnityEngine;

public static class MathHelper
{
	// Easing curves in the (t, b, c, d) form: time t running from 0 to duration d, start value b,
	// change c. With b = 0, c = 1 and d = 1 they map 0..1 onto 0..1. Q is the quadratic curve.

	public static float EaseInQ(float t, float b, float c, float d = 1f)
	{
		t /= d;
		return c * t * t + b;
	}

	public static float EaseOutQ(float t, float b, float c, float d = 1f)
	{
		t /= d;
		return -c * t * (t - 2f) + b;
	}

	public static float EaseInOutQ(float t, float b, float c, float d = 1f)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t + b;
		}
		t--;
		return -c / 2f * (t * (t - 2f) - 1f) + b;
	}

	public static float EaseInCubic(float t, float b, float c, float d = 1f)
	{
		t /= d;
		return c * t * t * t + b;
	}

	public static float EaseOutCubic(float t, float b, float c, float d = 1f)
	{
		t = t / d - 1f;
		return c * (t * t * t + 1f) + b;
	}

	public static float EaseInQuint(float t, float b, float c, float d = 1f)
	{
		t /= d;
		return c * t * t * t * t * t + b;
	}

	public static float EaseInExpo(float t, float b, float c, float d = 1f)
	{
		return (t == 0f) ? b : c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
	}

	public static float EaseOutExpo(float t, float b, float c, float d = 1f)
	{
		return (t == d) ? b + c : c * (-Mathf.Pow(2f, -10f * t / d) + 1f) + b;
	}

	/// <summary>
	/// A dropped ball: 0..1 is mapped so that the value reaches 1 (the ground), then bounces back
	/// bounces times, each bounce lower and shorter than the one before (restitution 0.5), and
	/// ends at 1. With bounceAtStart the curve is mirrored in time: it bounces away from 0 first
	/// and then runs to 1. Without damped every bounce keeps the height of the first one.
	/// </summary>
	public static float LerpBounce(float t, int bounces = 3, bool bounceAtStart = false, bool damped = true)
	{
		t = Mathf.Clamp01(t);
		if (bounceAtStart)
		{
			return 1f - LerpBounce(1f - t, bounces, false, damped);
		}

		const float restitution = 0.5f;

		// The fall takes 1 time unit; a bounce of height h takes 2 * sqrt(h).
		float[] halfDurations = new float[Mathf.Max(0, bounces)];
		float total = 1f;
		float halfDuration = 1f;
		for (int i = 0; i < halfDurations.Length; i++)
		{
			halfDuration = damped ? halfDuration * restitution : restitution;
			halfDurations[i] = halfDuration;
			total += 2f * halfDuration;
		}

		float time = t * total;
		if (time <= 1f)
		{
			return time * time;
		}
		time -= 1f;

		for (int i = 0; i < halfDurations.Length; i++)
		{
			float h = halfDurations[i];
			if (time <= 2f * h)
			{
				float s = time - h;
				return 1f - (h * h - s * s);
			}
			time -= 2f * h;
		}
		return 1f;
	}

	/// <summary>
	/// The angle in degrees (0..180) between from and to, signed by the turn direction around
	/// normal (e.g. the globe's up at that point): positive when Cross(from, to) points along
	/// normal, so a turn to the right in Unity's left-handed space, else negative.
	/// </summary>
	public static float GetPosNegAnlge(Vector3 normal, Vector3 from, Vector3 to)
	{
		float angle = Vector3.Angle(from, to);
		return Vector3.Dot(normal, Vector3.Cross(from, to)) < 0f ? -angle : angle;
	}

	/// <summary>
	/// Rounds halves up (2.5 gives 3, -2.5 gives -2), unlike Mathf.RoundToInt which rounds halves
	/// to the even number.
	/// </summary>
	public static int RoundToInt(float value)
	{
		return Mathf.FloorToInt(value + 0.5f);
	}

	/// <summary>
	/// Rounds value to the given number of decimals, e.g. (3.14159, 2) gives 3.14.
	/// </summary>
	public static float RoundWithPrecision(float value, int decimals)
	{
		return (float)System.Math.Round(value, decimals);
	}

	public static bool IsPowerOfTwo(int value)
	{
		return value > 0 && (value & (value - 1)) == 0;
	}

	/// <summary>
	/// The nearest power of two at or above value (roundUp) or at or below it; values below 1 give 1.
	/// </summary>
	public static int MakePowerOfTwo(int value, bool roundUp)
	{
		if (value <= 1)
		{
			return 1;
		}
		int result = 1;
		while (result < value)
		{
			result <<= 1;
		}
		if (!roundUp && result > value)
		{
			result >>= 1;
		}
		return result;
	}

	/// <summary>
	/// value moved by a random amount of at most x, y and z along each axis (either way).
	/// </summary>
	public static Vector3 Randomize(this Vector3 value, float x, float y, float z)
	{
		return new Vector3(value.x + Random.Range(-x, x), value.y + Random.Range(-y, y), value.z + Random.Range(-z, z));
	}
}
