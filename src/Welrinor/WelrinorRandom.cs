/*
 * Static helpers on UnityEngine.Random for signed percentage changes, jitter around a value, coin
 * flips and uniform picks from several items. getRandomWeightageBool instead takes a percent
 * chance of returning true.
 */
namespace Welrinor
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public static class WelrinorRandom
	{
		public static float AddPercent(int percent, float value)
		{
			// Scales the magnitude and then restores the sign, so a positive percent moves away
			// from zero: 10 percent of -20 gives -22.
			float result = (1 + (percent / 100f)) * Mathf.Abs (value);
			if (value < 0) {
				result = -result;
			}
			return result;
		}
		
		public static float getRandomDeviation(float value, float deviation)
		{
				// The bounds swap for values that are not positive so that Range gets the smaller
				// bound first: -10 with deviation 0.2 draws from -12 to -8.
				if (value > 0) 
				return UnityEngine.Random.Range(value * (1 - deviation), value * (1 + deviation));
				else
					return UnityEngine.Random.Range(value * (1 + deviation), value * (1 - deviation));
		} 
		
		public static int getRandomSign()
		{
			if (UnityEngine.Random.value < 0.5)
				return -1;
			return 1;
		}
		
		public static bool getRandomBool()
		{
			return getRandomSign() == 1;
		}
		
		public static bool getRandomWeightageBool(float trueWeightage = 50)
		{
			if (UnityEngine.Random.value <= trueWeightage/100.0f)
				return true;
			return false;
		}

		public static int getRandomIndex<T>(T[] objects)
		{
			return UnityEngine.Random.Range(0, objects.Length);
		}
		
		public static T pickRandom<T>(T obj1, T obj2)
		{
			if(getRandomBool())
				return obj1;
			return obj2;
		}
		
		public static T pickRandom<T>(T obj1, T obj2, T obj3)
		{
			// The int overload of Range excludes its maximum, so this draws 1, 2 or 3 with equal
			// odds.
			int r = UnityEngine.Random.Range(1, 4);
			if (r == 1)
				return obj1;
			if (r == 2)
				return obj2;
			return obj3;
		}
		
		public static T pickRandom<T>(T obj1, T obj2, T obj3, T obj4)
		{
			int r = UnityEngine.Random.Range(1, 5);
			if (r == 1)
				return obj1;
			if (r == 2)
				return obj2;
			if (r == 3)
				return obj3;
			return obj4;
		}

		public static T pickRandom<T>(T[] objects)
		{
			int r = UnityEngine.Random.Range(0, objects.Length);
			return objects[r];
		}
		
		public static T pickRandom<T>(List<T> objects)
		{
			// Only this overload guards its input, logging and returning default(T) for both null
			// and empty lists.
			if(objects == null || objects.Count == 0)
			{
				WelrinorLog.Error("pickRandom: passed null");
				return default(T);
			}
			
			int r = UnityEngine.Random.Range(0, objects.Count);
			return objects[r];
		}			
	}
}
