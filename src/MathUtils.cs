/*
 * Static integer helpers (GCD, LCM), easing curves that remap a 0..1 value before interpolating,
 * and a square root built from three Newton steps.
 */
using UnityEngine;

public static class MathUtils
{
	public static int GCD(int a, int b)
	{
		// Swapping keeps a as the larger value, so GCD(12, 18) runs on 18 and 12: remainders 6
		// then 0, result 6.
		if (a < b)
		{
			int c = a;
			a = b;
			b = c;
		}
		
		int r;
		
		do
		{
			r = a % b;
			a = b;
			b = r;
		} while (r != 0);
		
		return a;
	}
	
	public static int LCM(int a, int b)
	{
		// Product over GCD, so LCM(4, 6) is 24 / 2 = 12.
		return (a * b) / GCD(a, b);	
	}   
	
    public static float Berp(float start, float end, float value)
    {
        value = Mathf.Clamp01(value);
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
        return start + (end - start) * value;
    }
	
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(	start, end, value * value * (3.0f - 2.0f * value));
	}
	
	public static float Hermite2(float start, float end, float value)
	{
		return Mathf.Lerp(	start, end, value * value * value * value * (5.0f - 4.0f * value));
	}
	
	public static float Sinerp(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
    }	
	
	public static float Sqrt(float fValue)
	{
	    // Newton steps from a seed of 3: Sqrt(16) goes 4.1667, 4.0033, 4.0000.
	    float fApproximValue = ApproximSqrt(fValue, 3.0f);
		
		for (int i = 0; i < 2; ++i)
		{
			fApproximValue = ApproximSqrt(fValue, fApproximValue);
		}
		
		return fApproximValue;
	}
	
	static float ApproximSqrt(float fValue, float fApproximValue)
	{
		return 0.5f * (fApproximValue + fValue / fApproximValue);	
	}
}
