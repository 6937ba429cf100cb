/*
 * Shared static settings: the design resolutions that the GUIs scale from, Resources folder
 * prefixes, and PlayerPrefs key prefixes that get a lesson index appended.
 */
using UnityEngine;

[System.Serializable]
public class Conf:MonoBehaviour {
	public static string Dir;
	
	/// <summary>
	/// The PC menu lays out in this 1024x768 space, and the mobile menu lays out in the portrait
	/// X_M by Y_M space.
	/// </summary>
	public static float X=1024;
	public static float Y=768;
	public static float X_M=640;
	public static float Y_M=960;

	public static float Story_Pic_X=1024;
	public static float Story_Pic_Y=768;

	//Company
	public static string Company_URL="http://www.kidslessons.example";
	
	//Resource_Path
	public static string Pic_Path="Lessons/Pic/";
	public static string Sound_Path="Lessons/Sound/";
	public static string Video_Path="Lessons/Video/";
	
	//PlayerPrefs keys
	public static string Pref_Com_Slide="Com_slide";
	/// <summary>
	/// The stored key is this prefix plus the lesson index, "-" and the slide index, for example
	/// Scores2-1.
	/// </summary>
	public static string Pref_Scores="Scores";
}
