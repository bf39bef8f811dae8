/*
 * Random numbers for the game from one shared generator. As in Unity, the int Range leaves out
 * its maximum and the float Range may reach it.
 */
using System;

public class NMRandom {
	private static Random _random = new Random();

	public static int Range(int min, int max) {
		return _random.Next(min, max);
	}

	public static float Range(float min, float max) {
		return min + (float)_random.NextDouble() * (max - min);
	}

	public static int Int(int max) {
		return _random.Next(max);
	}

	public static float Float(float max) {
		return (float)_random.NextDouble() * max;
	}

	public static int PlusMin() {
		return _random.Next(2) == 0 ? 1 : -1;
	}

	public static float Neg() {
		return Range(-1.0f, 1.0f);
	}
}
