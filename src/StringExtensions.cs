/*
 * Adds Repeat, which builds a string of n copies of a char.
 */
using System;
using UnityEngine;

//String extensions
public static class StringExtensions {
	public static string Repeat(this char c, int n) {
	    return new string(c, n);
    }
}
