using System;
using UnityEngine;

[Serializable]
public class Lesson{
	public string title; // lesson title
	public Texture2D picture; // lesson cover picture
	public Texture2D[] slide_pic; // lesson complete slides picture[0-com;1-u_com]
	public LessonType lesson_type; // lesson methods
	public string text_data; // using for programs, containing data in format
	public int total_slides;
	public int com_slides;
	public int[] scores;
	public static string[] pic_ext = {".jpg", ".png", ".jpg"};
	public static string[] sound_ext = {".wav", ".mp3"};

	/// <summary>
	/// Only assigns fields. The arrays are kept as passed, not copied, and nothing checks their
	/// lengths or that com_slides stays within total_slides.
	/// </summary>
	public Lesson(string _title, Texture2D _picture, Texture2D[] _slide_pic, 
		LessonType _type, string _text_data, int _total_slides, int _com_slides, int[] _scores){
		title = _title;
		picture = _picture;
		slide_pic = _slide_pic;
		lesson_type = _type;
		text_data = _text_data;
		total_slides = _total_slides;
		com_slides = _com_slides;
		scores = _scores;
	}
}
