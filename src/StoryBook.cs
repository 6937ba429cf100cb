/*
 * Plays a narrated story lesson in which an audio clip drives time-coded subtitles, one picture
 * per subtitle and titled boxes highlighted on that picture. Start runs SrtParser, which splits
 * the current lesson's text_data into audio, pictures, box definitions and subtitle timings, then
 * NewSub prepares the first line and the audio starts. Each Update compares the audio position
 * with the subtitle and box time windows to move indices and toggle visibility, steps a red
 * highlight across the words, and handles arrow keys or swipes in play mode. OnGUI draws the PC or
 * mobile layout, and a click inside the shown box scores a point. LessonFinish saves a new best
 * score, shows the lessons GUI and destroys this object.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class StoryBook :  MonoBehaviour
{
	public GUISkin interface_skin;
	public GUISkin interface_skin_M;
	
	/// <summary>
	/// PC layout rectangles are in a virtual Conf.X by Conf.Y space that OnGUI scales to the screen
	/// through GUI.matrix.
	/// </summary>
	Rect test_border_rect = new Rect (0, 0, Conf.X, Conf.Y);
	/// <summary>
	/// A Conf.Y-sized square whose left edge is (Conf.X - Conf.Y) / 2, so the picture sits centred
	/// horizontally.
	/// </summary>
	Rect picture_rect = new Rect ((Conf.X - Conf.Y) * 0.5f, 0, Conf.Y, Conf.Y);
	Rect subtitle_pos = new Rect ((Conf.X - 700) * 0.5f, Conf.Y - 60, 700, 40);
	Rect test_mode_btn = new Rect (905, 80, 120, 40);
	Rect quit_rect = new Rect (905, 30, 80, 40);
	Rect time_rect = new Rect (905, 130, 200, 80);
	Rect score_rect = new Rect (905, 230, 80, 55);
	Rect mode_des = new Rect (905, 300, 120, 55);
	Vector2 mark_size = new Vector2 (100, 100);	
	
	/// <summary>
	/// Mobile layout in Conf.X_M by Conf.Y_M space: the square picture starts a quarter of the
	/// width down, and the subtitle area sits under it from 1.25 widths plus 20.
	/// </summary>
	Rect test_border_rect_M = new Rect (0, 0, Conf.X_M, Conf.Y_M);
	Rect picture_rect_M = new Rect (0, Conf.X_M * 0.25f, Conf.X_M, Conf.X_M);
	Rect subtitle_M = new Rect (5, Conf.X_M * 1.25f + 20, Conf.X_M - 10, Conf.X_M * 0.25f - 20);
	Rect test_mode_btn_M = new Rect (360, 20, 140, 55);
	Rect quit_rect_M = new Rect (535, 5, 100, 60);
	Rect time_rect_M = new Rect (100, 20, 300, 55);
	Rect score_rect_M = new Rect (100, 60, 140, 55);
	Rect mode_des_M = new Rect (100, 100, 140, 55);	
	Vector2 mark_size_M = new Vector2 (120, 120);	

	public Texture2D bg_pic;
	public Texture2D border;
	public Texture2D correct;
	public Texture2D white_back;
	Texture2D background_pic;
	AudioClip background_audio;

	AudioSource sound;
	int mode = 1; // Modes: 1-Play; 2-Test

	// Subtitle Variables
	Texture2D[] pictures;
	/// <summary>
	/// For each subtitle, a zero-based index into pictures.
	/// </summary>
	int[] pic_seq;

	/// <summary>
	/// Box definitions from the second text block, looked up by the 1-based box number in a
	/// subtitle line minus one.
	/// </summary>
	string[] box_title;
	Rect[] box_rect;
	/// <summary>
	/// Parallel lists filled by SrtParser, one entry per timed box window: start and end seconds,
	/// title, and a rect in source-picture coordinates.
	/// </summary>
	Array box_seq_start = new Array ();
	Array box_seq_end = new Array ();
	Array box_seq_titles = new Array ();
	Array box_seq_rect = new Array ();

	string[] subtitle;
	string[] words;
	int word_index; // current word index in subtitle
	float[] word_time; // time count for each word
	float word_count; // count down time till next word

	float[,] time; // time for each subtitle, time[0,i]: start; time[1,i]: end
	bool sub_show;
	int sub_index;
	
	bool box_show;
	int box_index;
	
	//Tracking
	int total_subs;
	/// <summary>
	/// Shared loop counters: Play, Play_M and SrtParser reuse i, and SrtParser reuses j.
	/// </summary>
	int i;
	int j;
	string total_time;
	int score;
	/// <summary>
	/// Set once the current box has been hit, so it scores at most once; cleared when its window
	/// ends and by TestMode.
	/// </summary>
	bool correct_click;
	
	// swip variables
	public float startTime;
	public Vector2 startPos;
	public bool couldBeSwipe;
	/// <summary>
	/// Horizontal drift in pixels allowed while a touch is moving.
	/// </summary>
	public float comfortZone;
	public float minSwipeDist;// minimum distance for a swipe
	public float maxSwipeTime;// maximum time for a swipe
	
	public virtual void Start ()
	{
		// Must run before the clip is assigned, because SrtParser loads background_audio.
		InitialAssets();
		
		// The Main Camera's audio source is shared with LessonFinish, which stops it.
		sound = GameObject.Find ("Main Camera").audio;
		sound.clip = background_audio;
		total_time = Com_Func.SecsToTime (sound.clip.length);
		sound.Play ();
	}
	
	public virtual void InitialAssets ()
	{
		// NewSub reads subtitle and time, so parsing has to come first.
		SrtParser();
		NewSub ();
	}

	// prepare subtitle[sub_index]: its words share the line's time
	public virtual void NewSub ()
	{
		words = subtitle [sub_index].Trim ().Split (' ');
		word_time = new float[words.Length];
		// Each word gets an equal share of the line's duration: a line from 2.0 to 5.0 seconds
		// with 3 words gives 1.0 second per word.
		for (int w = 0; w < words.Length; w++)
			word_time [w] = (time [1, sub_index] - time [0, sub_index]) / words.Length;
		word_index = 0;
		// Split always returns at least one element, so index 0 exists even for an empty line.
		word_count = word_time [0];
	}
	
	public virtual void Update ()
	{
		// Callback to lesson
		if (Input.GetKeyUp (KeyCode.Escape))
						LessonFinish ();

		// Before the line's start the subtitle is hidden; inside its window it is shown; past its
		// end the index moves to the next line, at most one per frame; past the last line's end
		// the lesson finishes.
		if (sound.time > time [0, sub_index])
						if (sound.time <= time [1, sub_index])
								sub_show = true;
						else if (sub_index != total_subs - 1) {
								sub_index++;
								NewSub ();
						} else {
								LessonFinish();
								sub_show=false;
						}

				else
						sub_show = false;

		// The box index follows the audio in the same way, except that after the last box it stays
		// put and hides, and when the audio is earlier than the current box's start it steps back
		// one box per frame while still before the previous box's end, which keeps up with seeks
		// made by Reposition.
		if (sound.time > (float)box_seq_start [box_index])
						if (sound.time <= (float)box_seq_end [box_index])
								box_show = true;
						else {
								if (box_index != box_seq_start.length - 1)
										box_index++;
								else
										box_show = false;
								// Leaving a window re-enables scoring for the next box.
								correct_click = false;
						}
				else {
						if (box_index != 0)
								if (sound.time < (float)box_seq_end [box_index - 1])
										box_index--;
						box_show = false;
				}
		
		// Navigation is allowed only in play mode; test mode plays straight through.
		if(mode == 1){
			if(Input.GetKeyDown("left"))
				Reposition(-1);
			else if(Input.GetKeyDown("right"))
				Reposition(1);
			
			if(Data.runplatform == 1)
				Swipe();
		}

		// At most one word advances per frame, and the last word stays highlighted until the line
		// changes.
		if (sub_show) {
			// count down word count
			word_count -= Time.deltaTime;

			// change to next word
			if (word_count <= 0 && word_index < (words.Length - 1)) {
				word_index++;
				word_count = word_time [word_index];
			}
		}
		
	}
	
	public virtual void OnGUI ()
	{
		if (Data.runplatform == Platform.PC) {
			GUI.skin = interface_skin;
			// Scales virtual coordinates to the real screen, so every rect below is in Conf units.
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (1F * Screen.width / Conf.X, 1F * Screen.height / Conf.Y, 1));

			// Test Area
			GUI.DrawTexture (test_border_rect, bg_pic);
			// Inside the group, Play's rects are measured from the group's origin.
			GUI.BeginGroup (test_border_rect);
				Play ();
			GUI.EndGroup ();
		} else {
			GUI.skin = interface_skin_M;
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (1F * Screen.width / Conf.X_M, 1F * Screen.height / Conf.Y_M, 1));
			
			// Test Area_M
			GUI.DrawTexture (test_border_rect_M, bg_pic);
			GUI.BeginGroup (test_border_rect_M);
				Play_M ();
			GUI.EndGroup ();
		}
		
	}
	
	/// <summary>
	/// Clamps at the first and last line, then seeks the audio to the target line's start; Update
	/// shows the line on following frames.
	/// </summary>
	public virtual void Reposition (int _forward)
	{
		if (_forward == -1 && sub_index == 0)
						return;
		else if (_forward == 1 && sub_index == total_subs - 1)
						return;
		
		sub_index += _forward;
		sound.time = time [0, sub_index];
		NewSub ();
	}
	
	/// <summary>
	/// The score is saved and the lessons GUI is shown before this object destroys itself, so
	/// nothing here runs afterwards.
	/// </summary>
	public virtual void LessonFinish ()
	{
		UpdateScore ();
		SlidesControl.UpdateNewSlide (Control_Lessons.play_lesson_i, 1);
		GameObject.Find ("Lessons").GetComponent<Control_Lessons> ().ShowLessonsGUI (true);
		GameObject.Find ("Main Camera").audio.Stop ();
		Destroy (gameObject);
	}
	
	// Update Account data is needed if it's over record
	public virtual void UpdateScore ()
	{
		// Only scores[0] holds the record; the PlayerPrefs key is Conf.Pref_Scores, then the
		// lesson index, then "-0".
		if (score > Account.lessons [Control_Lessons.play_lesson_i].scores [0]) {
			Account.lessons [Control_Lessons.play_lesson_i].scores [0] = score;
			PlayerPrefs.SetInt (Conf.Pref_Scores + Control_Lessons.play_lesson_i + "-" + 0, score);
		}
		score = 0;
	}
	
	public virtual void Play ()
	{
		// The picture follows the current subtitle line.
		GUI.DrawTexture (picture_rect, pictures [pic_seq [sub_index]]);

		if (mode == 1 && GUI.Button (test_mode_btn, "Test Mode"))
						TestMode ();
		
		if (GUI.Button (quit_rect, "Lesson"))
						LessonFinish ();

		GUI.Label (time_rect, "Time: \n" + Com_Func.SecsToTime (sound.time) + "/" + total_time);
		GUI.Label (score_rect, "Score: " + score);
		
		if (mode == 1)
						GUI.Label (mode_des, "Mode: " + "Play");
				else if (mode == 2)
						GUI.Label (mode_des, "Mode: " + "Test");

		// Subtitle showing Area
		if (sub_show) {
						// An empty label in the "white_back" style draws the backing strip behind
						// the words.
						GUI.Label (subtitle_pos, string.Empty, "white_back");
						GUI.BeginGroup (subtitle_pos);
						GUILayout.BeginHorizontal ();
						// The word at word_index uses the "sub_red" style and the rest use "sub".
						for (i = 0; i < words.Length; i++) {
								if (i != word_index)
										GUILayout.Label (words [i], "sub");
								else
										GUILayout.Label (words [i], "sub_red");
						}
						GUILayout.EndHorizontal ();
						GUI.EndGroup ();
				}

		// Picture-Box Showing Area
		if (box_show) {
			GUI.BeginGroup (picture_rect);
				Rect draw_rect = (Rect)box_seq_rect [box_index];
				// Scales the box from source-picture size to the drawn picture: if the picture is
				// drawn at half the source width, a box at x 200 is drawn at x 100.
				float ratio_x = picture_rect.width / Conf.Story_Pic_X;
				float ratio_y = picture_rect.height / Conf.Story_Pic_Y;
				float x = draw_rect.x * ratio_x;
				float width = draw_rect.width * ratio_x;
				float y = draw_rect.y * ratio_y;
				float height = draw_rect.height * ratio_y;
				draw_rect = new Rect (x, y, width, height);

			//clicked
				if ((Input.GetButtonDown ("Fire1")) && !correct_click)
				if (draw_rect.Contains (new Vector2 (Input.mousePosition.x * (Conf.X / Screen.width) - picture_rect.x,
				                                     Conf.Y - Input.mousePosition.y * (Conf.Y / Screen.height) - picture_rect.y))) {
						score +=1;
						correct_click = true;
						audio.Play ();
					}
			// draw	
			if (mode == 1 || correct_click) {
					GUI.DrawTexture (draw_rect, border);

					if (correct_click)
							GUI.DrawTexture (new Rect (draw_rect.x, draw_rect.y, mark_size.x, mark_size.y), correct);
					
					// The 200-wide title is centred on the box and placed 50 above it, or below
					// the box when it is within 50 of the top.
					x = x + width * 0.5f - 100;
					if (y > 50)
							y -= 50;
					else 
						y += height + 50; // no valid check for other condition
						
					string box_title_board = box_seq_titles[box_index] as string;
					draw_rect = new Rect(x, y, 200, 40);
					GUI.Label(draw_rect, box_title_board, "box_text");
				}
			GUI.EndGroup ();
		}
	}
	
	public virtual void Play_M ()
	{
		// Mirrors Play with the mobile rects; it has no backing strip, vibrates on a hit, and does
		// not subtract the picture's x from the click position.
		GUI.DrawTexture (picture_rect_M, pictures [pic_seq [sub_index]]);

		if (mode == 1 && GUI.Button (test_mode_btn_M, "Test Mode"))
						TestMode ();
		
		if (GUI.Button (quit_rect_M, "Lesson"))
						LessonFinish ();

		GUI.Label (time_rect_M, "Time: " + Com_Func.SecsToTime (sound.time) + "/" + total_time);
		GUI.Label (score_rect_M, "Score: " + score);
		
		if (mode == 1)
						GUI.Label (mode_des_M, "Mode: " + "Play");
				else if (mode == 2)
						GUI.Label (mode_des_M, "Mode: " + "Test");

		// Subtitle showing Area
		if (sub_show) {
						GUI.BeginGroup (subtitle_M);
						GUILayout.BeginHorizontal ();
						for (i = 0; i < words.Length; i++) {
								if (i != word_index)
										GUILayout.Label (words [i], "sub");
								else
										GUILayout.Label (words [i], "sub_red");
						}
						GUILayout.EndHorizontal ();
						GUI.EndGroup ();
				}

		// Picture-Box Showing Area
		if (box_show) {
			GUI.BeginGroup (picture_rect_M);
				Rect draw_rect = (Rect)box_seq_rect [box_index];
				float ratio_x = picture_rect_M.width / Conf.Story_Pic_X;
				float ratio_y = picture_rect_M.height / Conf.Story_Pic_Y;
				float x = draw_rect.x * ratio_x;
				float width = draw_rect.width * ratio_x;
				float y = draw_rect.y * ratio_y;
				float height = draw_rect.height * ratio_y;
				draw_rect = new Rect (x, y, width, height);

			//clicked
				if ((Input.GetButtonDown ("Fire1")) && !correct_click)
				if (draw_rect.Contains (new Vector2 (Input.mousePosition.x * (Conf.X_M / Screen.width), 
				                                     Conf.Y_M - Input.mousePosition.y * (Conf.Y_M / Screen.height) - picture_rect_M.y))) {
						score +=1;
						correct_click = true;
						iPhoneUtils.Vibrate();
						audio.Play ();
					}
			// draw	
			if (mode == 1 || correct_click) {
					GUI.DrawTexture (draw_rect, border);

					if (correct_click)
							GUI.DrawTexture (new Rect (draw_rect.x, draw_rect.y, mark_size_M.x, mark_size_M.y), correct);
					
					x = x + width * 0.5f - 100;
					if (y > 50)
							y -= 50;
					else 
						y += height + 50; // no valid check for other condition
						
					string box_title_board = box_seq_titles[box_index] as string;
					draw_rect = new Rect(x, y, 200, 40);
					GUI.Label(draw_rect, box_title_board, "box_text");
				}
			GUI.EndGroup ();
		}
	}	
	
	/// <summary>
	/// Restarts from the beginning with a zero score; box_index is walked back by Update once the
	/// audio is at 0.
	/// </summary>
	public virtual void TestMode ()
	{
		mode = 2;
		sound.time = 0;
		score = 0;
		sub_index = 0;
		correct_click = false;
		NewSub ();
	}
	
	/// <summary>
	/// The text has three '~'-separated blocks. In block 0, the first line names the audio under
	/// Conf.Sound_Path and each later line's field 1 names a picture under Conf.Pic_Path. In block
	/// 1, after a first line that is skipped, each line holds a title and two corners, so fields
	/// "Tree", "10,20", "110,80" give Rect(10, 20, 100, 60). Block 2 holds SRT-style subtitle
	/// entries.
	/// </summary>
	public virtual void SrtParser ()
	{
		string lesson_text = Account.lessons [Control_Lessons.play_lesson_i].text_data;
		string[] board_block = lesson_text.Split ('~');

		//initial picture boards
		string[] board_title = board_block [0].Trim ().Split ('\n');
		background_audio = Resources.Load (Conf.Sound_Path + board_title [0].Trim (), typeof(AudioClip)) as AudioClip;
		pictures = new Texture2D[board_title.Length - 1];
		for (i = 0; i < pictures.Length; i++) {
			string[] board = board_title [i + 1].Split ('|');
			pictures [i] = Resources.Load (Conf.Pic_Path + board [1].Trim (), typeof(Texture2D)) as Texture2D;
		}

		//prepare pics seq for subtitle
		string[] box_lines = board_block [1].Split ('\n');
		box_title = new String[box_lines.Length - 1];
		box_rect = new Rect[box_lines.Length - 1];
		for (i=0; i<box_title.Length-1; i++) {
			string[] box_str = box_lines[i+1].Split ('|');
			box_title[i] = box_str[1];
			string[] box_pos = box_str[2].Split(',');
			string[] box_wh = box_str[3].Split(',');
			box_rect[i] = new Rect(int.Parse(box_pos[0]), int.Parse(box_pos[1]), int.Parse(box_wh[0])-int.Parse(box_pos[0]), int.Parse(box_wh[1])-int.Parse(box_pos[1]));
		}
		
		//find total subs
		string[] sub_blocks = board_block [2].Split ('\n');
		// Scanning backwards, the line before the last "-->" line holds the final entry number,
		// which sizes the per-subtitle arrays.
		for (i = sub_blocks.Length - 1; i > 0; i--)
			if (sub_blocks [i].Contains ("-->")) {
				total_subs = int.Parse (sub_blocks [i - 1]);
				time = new float[2, total_subs];
				subtitle = new string[total_subs];
				pic_seq = new int[total_subs];
				break;
			}
			
		//parser subtitles
		int sub_count = 0;
		int box_count = 0;
		for (i = 0; i < sub_blocks.Length; i++)
				if (sub_blocks [i].Contains ("-->") && sub_count < total_subs) {
						// time line
						int hours = int.Parse (sub_blocks [i].Substring (0, 2));
						int minutes = int.Parse (sub_blocks [i].Substring (3, 2));
						int seconds = int.Parse (sub_blocks [i].Substring (6, 2));
						int millis = int.Parse (sub_blocks [i].Substring (9, 3));
						time [0, sub_count] = Com_Func.TimeToSeconds (hours, minutes, seconds, millis);

						hours = int.Parse (sub_blocks [i].Substring (17, 2));
						minutes = int.Parse (sub_blocks [i].Substring (20, 2));
						seconds = int.Parse (sub_blocks [i].Substring (23, 2));
						millis = int.Parse (sub_blocks [i].Substring (26, 3));
						time [1, sub_count] = Com_Func.TimeToSeconds (hours, minutes, seconds, millis);

						// subtitle line
						i++;
						subtitle [sub_count] = sub_blocks [i];

						// pic_seq line
						i++;
						// The next line is '|'-separated: field 0 is a one-character prefix plus a
						// 1-based picture number, and field 1 is a prefix plus a 1-based box
						// number. Each further field is a "HH:MM:SS,mmm" time, then a box number
						// from char 14, that ends the previous box and starts a new one.
						string[] rect_info = sub_blocks[i].Split ('|');
						pic_seq [sub_count] = int.Parse (rect_info[0].Substring(1)) - 1;
						
						box_seq_start[box_count] = time[0,sub_count];
						box_seq_titles[box_count] = box_title[int.Parse (rect_info[1].Substring(1)) - 1];						
						box_seq_rect[box_count] = box_rect[int.Parse (rect_info[1].Substring(1)) - 1];
						if(rect_info.Length == 2){
							box_seq_end[box_count] = time[1,sub_count];
							box_count++;
						}
						else{
							// For a line from 1.0 to 6.0 seconds with box 1 and one extra field
							// switching to box 3 at 3.0, the entries are box 1 from 1.0 to 3.0 and
							// box 3 from 3.0 to 6.0; when there are more fields, each one
							// overwrites the end of the box opened by the field before it.
							for(j=2; j<rect_info.Length; j++){
								hours = int.Parse (rect_info[j].Substring(0, 2));
								minutes = int.Parse (rect_info[j].Substring(3, 2));
								seconds = int.Parse (rect_info[j].Substring(6, 2));
								millis = int.Parse (rect_info[j].Substring(9, 3));
								if(j == 2){
									box_seq_end[box_count] = Com_Func.TimeToSeconds (hours, minutes, seconds, millis);
									box_count++;}
								else
									box_seq_end[box_count-1] = Com_Func.TimeToSeconds (hours, minutes, seconds, millis);
								
								box_seq_start[box_count] = box_seq_end[box_count-1];
								box_seq_titles[box_count] = box_title[int.Parse (rect_info[j].Substring(14)) - 1];
								box_seq_rect[box_count] = box_rect[int.Parse (rect_info[j].Substring(14)) - 1];
								
								if(j == rect_info.Length-1)
									box_seq_end[box_count] = time[1,sub_count];
								
								box_count++;										
							}
						}

						sub_count++;

				}
	}

	/* Detect simple swip gesture on iPhone */
	public virtual void Swipe (){
		// a touch
		if (iPhoneInput.touchCount > 0) {
			// store touch
			iPhoneTouch touch = iPhoneInput.touches[0]; 
			switch(touch.phase) {
				// started the swip
			case iPhoneTouchPhase.Began : 
				// A touch begins a candidate swipe, and its start position and time are recorded
				// for the Ended phase.
				couldBeSwipe = true;
				startPos = touch.position;
				startTime = Time.time;
				
				break;
				// moved finger on screen
			case iPhoneTouchPhase.Moved : 
				// Only horizontal movement counts, and drift beyond comfortZone clears
				// couldBeSwipe.
				if(Mathf.Abs(touch.position.x - 
				             startPos.x) > comfortZone) {
					couldBeSwipe = false;
				}
				
				break;
				// stationary finger on screen
			case iPhoneTouchPhase.Stationary : 
				couldBeSwipe = false;
				
				break;
				// finger lifted from screen
			case iPhoneTouchPhase.Ended : 
				// mesure how long the swip
				float swipTime = Time.time - startTime;
				// dist of the swip
				float swipDist = touch.position.x - 
				                 startPos.x;
				
				if(!couldBeSwipe && (swipTime < 
				                    maxSwipeTime)) {
					// A rightward distance over minSwipeDist goes to the previous line, and a
					// leftward one goes to the next line.
					if(swipDist > minSwipeDist) {
						// previous
						Reposition(-1);
					}
					else if(swipDist < -minSwipeDist) {
						// next
						Reposition(1);
					}
				}
				break;
			}    
		}    
	}
}
