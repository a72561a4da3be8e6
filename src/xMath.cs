/*
 * Static easing helpers map a progress value onto a curve chosen by a G_TYPE code, mostly quarter
 * sine waves, and scale it into a min-to-max range; RangePerTension blends linear and eased
 * results.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class xMath
{
	public float min, max, current;		// 시작ㆍ끝ㆍ현재 값
	public int    type;                 // 연산방법
	public float  tension = 1f;				// 중간 개입 값

	// G_TYPE에 따른 범위 퍼센트 반환
	public static float RangePerDef(int g_type, float per)
	{
		switch (g_type)
		{
			case (int)G_TYPE.TYPE_UP_FAST:
				// With per in 0..1 the argument runs to 1.5 rad, near a quarter wave; per 0.5
				// gives sin(0.75), about 0.68.
				return Mathf.Sin(per * 1.5f);
			case (int)G_TYPE.TYPE_DOWN_SLOW:
				return Mathf.Sin(per * 1.5f + 1.5f);
			case (int)G_TYPE.TYPE_DOWN_FAST:
				return Mathf.Sin(per * 1.5f + 3) + 1;
			case (int)G_TYPE.TYPE_UP_SLOW:
				return Mathf.Sin(per * 1.5f + 4.5f) + 1;
		}
		// Unlisted types fall back to linear, with per read as a percentage.
		return per / 100;
	}

	// 범위내 퍼센트 값 G_TYPE에 따라서 다르게 설정하기
	public static float RangePer(float min, float max, int g_type, float per)
	{
		if (g_type == (int)G_TYPE.TYPE_UP_FAST) return min + (max - min) * (Mathf.Sin(per * 1));
		else if (g_type == (int)G_TYPE.TYPE_DOWN_SLOW) return min + (max - min) * (Mathf.Sin(per * 1 + 1.5f));
		else if (g_type == (int)G_TYPE.TYPE_DOWN_FAST) return min + (max - min) * (Mathf.Sin(per * 1 + 3) + 1);
		else if (g_type == (int)G_TYPE.TYPE_UP_SLOW) return min + (max - min) * (Mathf.Sin(per * 1 + 4.5f) + 1);

		return min + (max - min) * (per / 100);
	}

	// 지정된 값에 따른 일정 범위 퍼센트 구하기
	public static float RangePerTension(float min, float max, int g_type, float per, float tension)
	{
		float from = min + (max - min) * (per);
		float to   = 0.0f;

		switch (g_type)
		{
			case (int)G_TYPE.TYPE_UP_FAST:  to = min + (max - min) * (Mathf.Sin(per * 1.5f));       break;
			case (int)G_TYPE.TYPE_DOWN_SLOW:  to = min + (max - min) * (Mathf.Sin(per * 1.5f + 1.5f)); break;
			case (int)G_TYPE.TYPE_DOWN_FAST:  to = min + (max - min) * (Mathf.Sin(per * 1.5f + 3) + 1);   break;
			case (int)G_TYPE.TYPE_UP_SLOW:  to = min + (max - min) * (Mathf.Sin(per * 1.5f + 4.5f) + 1);    break;
			default: return from;
		}
		
		// Tension is capped at 2. A value of 0 or less gives linear, 0..1 blends linear toward
		// eased, and 1..2 blends eased toward max. With min 0, max 10, per 0.5 and TYPE_UP_FAST,
		// from is 5 and to is about 6.82, so tension 0.5 gives about 5.91 and 1.5 about 8.41.
		if (tension > 2.0f) tension = 2.0f;
		if (tension <= 0f)  return from;
		if (tension <= 1f)	return from + (to - from) * tension;
		
		return to + (max - to) * (tension - 1);	
	}
}
