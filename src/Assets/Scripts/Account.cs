/*
 * Holds the lesson list that the loader fills and the menus and controller read.
 */
using UnityEngine;

[System.Serializable]
public class Account:MonoBehaviour {
	public static Lesson[] lessons;
}
