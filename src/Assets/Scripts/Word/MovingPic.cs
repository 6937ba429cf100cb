/*
 * Runs a listening quiz slide: four pictures slide across the screen in alternating directions
 * while a voice clip plays, and the player must pick the picture that matches it. Start splits the
 * lesson text into slides, then BeginATest loads one slide's pictures, clips and sentences and
 * shuffles two index orders, one for which item is asked and one for which row shows which
 * picture. Update grades the points available by how early in the clip a picture was picked, and
 * once the clip ends it submits the pick through Clicked and ClickedResult. OnGUI draws either the
 * PC or the mobile layout, and after four correct answers StopSlide_M offers Continue or Restart,
 * which go through RoundCheck back into BeginATest.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MovingPic : MonoBehaviour
{
	public static GUISkin test_skin;
	public static GUISkin test_skin_M;

	public Texture2D bg_pic;
	public Texture2D correct_line;
	public Texture2D wrong_line;
	public GameObject slides_control;

	private Vector2 pic_size = new Vector2(220, 140);
	private Vector2 begin_pos = new Vector2( 0, 100);
	/// <summary>
	/// Horizontal offset of each row: rows 0 and 2 start at the left edge, and rows 1 and 3 start
	/// one picture width (220) from the right edge.
	/// </summary>
	private float[] moving_pos = new float[4] {0, Conf.X - 220, 0, Conf.X - 220};
	
	private Rect score_rect = new Rect(130, 30, 100, 40);
	private Rect quit_rect = new Rect(790, 0, 80, 40);
	private Rect repeat_rect = new Rect(790, 60, 100, 40);
	
	private Vector2 mark_begin_pos = new Vector2(20, 100);
	private Vector2 pic_gap_2 = new Vector2(84, 60);
	
	private Vector2 mark_size = new Vector2(60, 60);
	
	private Vector2 pic_size_M = new Vector2(300, 190);
	private float pic_gap = 30;
	private Vector2 begin_pos_M = new Vector2(0, 130);
	private float[] moving_pos_M = new float[4] {0, Conf.X_M - 300, 0, Conf.X_M - 300};
	
	private Rect score_rect_M = new Rect(5, 5, 130, 60);
	private Rect quit_rect_M = new Rect(535, 5, 100, 60);
	private Rect repeat_rect_M = new Rect(535, 75, 100, 60);
	
	private Vector2 mark_size_M = new Vector2(100, 100);
	private Vector2 mark_begin_pos_M = new Vector2(30, 160);
	private Vector2 pic_gap_M = new Vector2(180, 2);
	
	private Vector2 temp_pos = new Vector2();
	private int i = 0, j = 0;
	
	/// <summary>
	/// Order in which the four items are asked: cur_num indexes it to pick the current voice clip
	/// and sentence.
	/// </summary>
	private UnityScript.Lang.Array pic_run_sequence = new UnityScript.Lang.Array(0,1,2,3);
	private int cur_num = 0;
	
	/// <summary>
	/// Maps each on-screen row to the picture index it shows; a row answers correctly when its
	/// entry equals the current pic_run_sequence entry.
	/// </summary>
	private UnityScript.Lang.Array pic_show_sequence = new UnityScript.Lang.Array(0,1,2,3);
	private bool running = true;
	
	/// <summary>
	/// Remaining playback time of the current clip; while it is positive, picks only set up a
	/// selection, and once it drops below zero the pick is submitted.
	/// </summary>
	private float can_click_timer;
	private float moving_speed = 2;
	private int score = 0;
	private bool[] sel = new bool[4];	
	
	public GUISkin interface_skin;
	public GUISkin interface_skin_M;
	
	private Rect test_border_rect = new Rect(0, 0, Conf.X, Conf.Y);
	private Rect test_border_rect_M = new Rect(0, 0, Conf.X_M, Conf.Y_M);
	
	public string[] sentence = new string[4];
	public AudioClip[] voice = new AudioClip[4];
	public Texture2D[] picture = new Texture2D[4];
	
	public int cur_test_num = 1;
	public int total_test_num;
	public string url;
	
	private string lesson_path;
	private int max_score = 5, cur_score = 1;
	
	private float sound_time;
	private bool random_flag;
	
	public string[] slides;
	public bool slide_end = false;

	void Start () {
		cur_test_num 	= SlidesControl.begin_slide;
		// Slides are separated by '<' in the lesson text; each slide holds its own lines of
		// picture names, voice names and sentences.
		slides = Account.lessons[Control_Lessons.play_lesson_i].text_data.Split('<');
		total_test_num = slides.Length;
		
		for(i = 0; i < slides.Length; ++i){
			slides[i] = slides[i].Trim();
		}
		
		StartCoroutine( BeginATest() );
	}
	
	public IEnumerator BeginATest(){
		InitialAssets();
		cur_num = 0;
		
		running = true;
		pic_run_sequence.sort(Com_Func.randomSort);
		pic_show_sequence.sort(Com_Func.randomSort);
		
		// Polls every 0.1 s until the current item's clip is loaded, then plays it once and starts
		// the answer window.
		for(;;){
			if( voice[(int)pic_run_sequence[cur_num % 4]] != null ){
				GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num % 4]]);
				can_click_timer = voice[(int)pic_run_sequence[cur_num]].length;
				sound_time = 0;
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void InitialAssets(){
		string[] tmp = slides[cur_test_num].Split('\n');
		
		for(i = 0; i < tmp.Length; ++i){
			tmp[i] = tmp[i].Trim();
		}
		
		// Third line: four '/'-separated sentences, indexed in the same order as the pictures and
		// clips.
		sentence = tmp[2].Split('/');
		
		string[] tmp_pic = tmp[0].Split('/');
		string[] tmp_voice = tmp[1].Split('/');
		
		for(i = 0; i < 4; ++i){
			// First line holds picture names and second line voice names, both '/'-separated;
			// exactly four of each are read.
			picture[i] = (Texture2D)Resources.Load(Conf.Pic_Path + tmp_pic[i], typeof(Texture2D));
			voice[i] = (AudioClip)Resources.Load(Conf.Sound_Path + tmp_voice[i], typeof(AudioClip));
		}
	}

	void Update () {
		if( Input.GetKeyUp(KeyCode.Escape) )
			LessonFinish();
			
		if( slide_end )
			return;
		
		sound_time += Time.deltaTime;
		float sound_totaltime = voice[(int)pic_run_sequence[cur_num]].length;
		
		// Points drop as the clip plays: with a 5 s clip, a pick at 1.5 s (under 60% but not under
		// 40%) is worth 3, and a pick after the clip ends is worth 1. Between 80% and 100% the
		// previous value, 2, is kept.
		if( sound_time >= sound_totaltime ){
			max_score = 1;
		} else if( sound_time < sound_totaltime*0.8f ){
			max_score = 2;
			if( sound_time < sound_totaltime*0.6f ){
				max_score = 3;
				if( sound_time < sound_totaltime*0.4f ){
					max_score = 4;
					if( sound_time < sound_totaltime*0.2f ){
						max_score = 5;
					}
				}
			}
		}
		
		if( can_click_timer > 0 ){
			can_click_timer -= Time.deltaTime;
		}
		
		// After the clip ends, the first selected row is cleared and submitted, so only one answer
		// is graded per frame.
		if( can_click_timer < 0 ){
			for(i = 0; i < 4; ++i){
				if( sel[i] ){
					sel[i] = false;
					Clicked(i);
					break;
				}				
			}
		}
		
		Run();
	}
	
	void OnGUI(){			
		if( Data.runplatform == Platform.PC ){		
			GUI.skin = interface_skin;
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, 
				new Vector3(1.0f * Screen.width / Conf.X, 1.0f * Screen.height / Conf.Y, 1f));
				
			GUI.DrawTexture( test_border_rect, bg_pic );
			
			GUI.BeginGroup ( test_border_rect );
				Play();
			GUI.EndGroup ();
		} else {
			GUI.skin = interface_skin_M;
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, 
				new Vector3(1.0f * Screen.width / Conf.X_M, 1.0f * Screen.height / Conf.Y_M, 1f));
				
			GUI.DrawTexture( test_border_rect_M, bg_pic );
				
			GUI.BeginGroup ( test_border_rect_M );
				Play_M();
			GUI.EndGroup ();
		}
	}
	
	public void LessonFinish(){
		Instantiate(slides_control);
		GameObject.Find("Main Camera").audio.Stop();
		Destroy(gameObject);
	}
	
	public void Run(){
		if( Data.runplatform == Platform.PC ){
			// Chained assignment: row 2 moves right and row 0 copies its position, so the two rows
			// stay aligned; rows 1 and 3 move left together.
			moving_pos[0] = moving_pos[2] += moving_speed;
			moving_pos[1] = moving_pos[3] -= moving_speed;
					
			// When the right-moving rows leave the screen, all rows return to their start
			// positions and the pictures are reshuffled.
			if( moving_pos[0] >= Conf.X ){
				moving_pos[0] = moving_pos[2] = 0;
				moving_pos[1] = moving_pos[3] = Conf.X - 220;
				
				RandomPic();
			}
		} else if( Data.runplatform == 1 ){
			moving_pos_M[0] = moving_pos_M[2] += moving_speed;
			moving_pos_M[1] = moving_pos_M[3] -= moving_speed;
					
			if( moving_pos_M[0] >= Conf.X_M ){
				moving_pos_M[0] = moving_pos_M[2] = 0;
				moving_pos_M[1] = moving_pos_M[3] = Conf.X_M - 300;
				
				RandomPic();
			}
		}
	}
	
	/// <summary>
	/// Reshuffles the row order only when a picture is selected, then re-selects the same picture
	/// in its new row. random_flag tells Select to keep the points already earned instead of taking
	/// the current lower max_score.
	/// </summary>
	public void RandomPic(){
		for(i = 0; i < 4; ++i){
			if( sel[i] ){
				random_flag = true;
				int tmp_int = (int)pic_show_sequence[i];
				
				pic_show_sequence.sort(Com_Func.randomSort);
				
				for(j = 0; j < 4; ++j){
					if( tmp_int == (int)pic_show_sequence[j] ){
						Select(j);
					}
				}
				break;
			}
		}
	}
	
	public void RoundCheck(){
		// Restart in StopSlide_M lowers cur_test_num first, so the increment here reloads the same
		// slide.
		if( cur_test_num == total_test_num ){
			LessonFinish();
		} else{
			cur_test_num += 1;	
			StartCoroutine( BeginATest() );
		}			
	}
	
	public void UpdadeScore(){
		// Keeps only the best score per slide, both in memory and in PlayerPrefs under the lesson
		// index and slide number.
		if( score > Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num] ){
			Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num] = score;
			PlayerPrefs.SetInt(Conf.Pref_Scores + Control_Lessons.play_lesson_i + "-" + cur_test_num, score);
		}
		score = 0;
	}
	
	public void Play(){
		GUI.skin = test_skin; 
		
		GUI.Label(new Rect(350, 0, 304, 35), "Select The Correct Picture");
		GUI.Label(score_rect, "Score: " + score, "score");
		GUI.Label(new Rect((Conf.X - 404)*0.5f, 40, 404, 40), sentence[(int)pic_run_sequence[cur_num % 4]], "Title");
	
		if( GUI.Button(quit_rect, "Lesson") ){
			LessonFinish();
		}
		
		if( slide_end ){
			StopSlide_M();
			return;
		}
		
		if( max_score == 1 && GUI.Button(repeat_rect, "Repeat") ){
			GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num]]);
		}
		
		for(i = 0; i < 4; ++i){
			bool tmp_sel = sel[i];

			// The toggle is 5 px larger on every side than the picture so its border frames it;
			// row 2, for example, sits at y = 100 + 2*(140+30) = 440.
			sel[i] = GUI.Toggle(new Rect(begin_pos.x + moving_pos[i] - 5, begin_pos.y + i*(pic_size.y + pic_gap) - 5, pic_size.x + 10, pic_size.y + 10),
				 sel[i], string.Empty, "Pic");
			
			// A change in the toggle state this frame counts as a pick and goes through Select.
			if( tmp_sel != sel[i]){
				Select(i);
			}
			
			GUI.DrawTexture(new Rect(begin_pos.x + moving_pos[i], begin_pos.y + i*(pic_size.y + pic_gap),
				pic_size.x, pic_size.y), picture[(int)pic_show_sequence[i]]);
			
			if( sel[i] ){
				temp_pos.x = mark_begin_pos.x + moving_pos[i];
				temp_pos.y = mark_begin_pos.y + (pic_size.y + pic_gap)*i;
					
				if( (int)pic_run_sequence[cur_num] == (int)pic_show_sequence[i] ){
					GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size.x, mark_size.y), Data.pic_correct);
					
					// The "Pic" style belongs to the shared skin, so this border change affects
					// every toggle drawn with that style afterwards.
					GUI.skin.GetStyle("Pic").onNormal.background = correct_line;
					GUI.skin.GetStyle("Pic").active.background = correct_line;
					
				} else {
					GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size.x, mark_size.y), Data.pic_wrong);
					
					GUI.skin.GetStyle("Pic").onNormal.background = wrong_line;
					GUI.skin.GetStyle("Pic").active.background = wrong_line;
				}
			}
		}
	}
	
	public void Play_M(){		
		GUI.skin = test_skin_M;
		GUI.enabled = true;
		
		if( GUI.Button(quit_rect_M, "Lesson") ){
			LessonFinish();
		}
		
		if( slide_end ){
			StopSlide_M();
		} else {
			GUI.Label(new Rect((Conf.X_M - 400)*0.5f, 10, 400, 50), "Select The Correct Picture");
			GUI.Label(score_rect_M, "Score: " + score, "score");
			GUI.Label(new Rect((Conf.X_M - 640)*0.5f, 65, 640, 80), sentence[(int)pic_run_sequence[cur_num % 4]], "Title");
		
			for(i = 0; i < 4; ++i){
				bool tmp_sel = sel[i];
	
				// Mobile rows sit at y = 130 + i*190 + 30, so row 1 starts at 350, and the toggle
				// is padded 10 px on each side.
				sel[i] = GUI.Toggle(new Rect(begin_pos_M.x + moving_pos_M[i] - 10, begin_pos_M.y + i*(pic_size_M.y) + pic_gap - 10, pic_size_M.x + 20, pic_size_M.y + 20),
					 sel[i], string.Empty, "Pic");
				
				if( tmp_sel != sel[i]){
					Select(i);
				}
				
				GUI.DrawTexture(new Rect(begin_pos_M.x + moving_pos_M[i], begin_pos_M.y + i*(pic_size_M.y) + pic_gap,
					pic_size_M.x, pic_size_M.y), picture[(int)pic_show_sequence[i]]);
				
				if( sel[i] ){
					temp_pos.x = mark_begin_pos_M.x + moving_pos_M[i];
					temp_pos.y = mark_begin_pos_M.y + (pic_size_M.y + pic_gap_M.y)*i;
						
					if( (int)pic_run_sequence[cur_num] == (int)pic_show_sequence[i] ){
						GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size_M.x, mark_size_M.y), Data.pic_correct);
						
						GUI.skin.GetStyle("Pic").onNormal.background = correct_line;
						GUI.skin.GetStyle("Pic").active.background = correct_line;
						
					} else {
						GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size_M.x, mark_size_M.y), Data.pic_wrong);
						
						GUI.skin.GetStyle("Pic").onNormal.background = wrong_line;
						GUI.skin.GetStyle("Pic").active.background = wrong_line;
					}
				}
			}
		
			if( max_score == 1 && GUI.Button(repeat_rect_M, "Repeat") ){
				GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num]]);
			}
		}
	}
	
	public void StopSlide_M(){
		GUI.Label(new Rect((Conf.X_M - 400)*0.5f, 100, 400, 50), "Score " + Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num]);
		
		// Continue appears only when the next slide number differs from the lesson's slide count.
		if( (cur_test_num + 1) != Account.lessons[Control_Lessons.play_lesson_i].total_slides && 
			GUI.Button(new Rect(0, 340, Conf.X_M, 70), "Continue", "continue") ){
			
			RoundCheck();
			slide_end = false;
			Data.DestroyAd();
		}
		
		// Both buttons reset slide_end after RoundCheck so Update and the picture rows resume for
		// the loaded slide.
		if( GUI.Button(new Rect(0, 665, Conf.X_M, 70), "Restart", "continue") ){
			cur_test_num -= 1;
				
			RoundCheck();
			slide_end = false;
			Data.DestroyAd();
		}
	}
	
	/// <summary>
	/// During playback a pick makes the chosen row the only selection, and clicking it again leaves
	/// it selected. A pick after playback is worth only 1 point.
	/// </summary>
	public void Select(int _j){		
		if( can_click_timer < 0 ){
			cur_score = 1;
		} else {
			for(j = 0; j < 4; ++j){
				sel[j] = false;
			}
			sel[_j] = true;
			
			if(random_flag){
				random_flag = false;
			} else {
				cur_score = max_score;
			}
			
		}
	}
	
	public void Clicked(int _num){
		GameObject.Find("Main Camera").audio.Stop();
			
		// Uses the cur_num % 4 item as the answer, matching the sentence shown in the title.
		if( (int)pic_run_sequence[cur_num % 4] == (int)pic_show_sequence[_num] ){
			GameObject.Find("Main Camera").audio.PlayOneShot(Data.sound_correct);
			StartCoroutine( ClickedResult(true) );
		} else {
			GameObject.Find("Main Camera").audio.PlayOneShot(Data.sound_wrong);
			StartCoroutine( ClickedResult(false) );
		}
	}
	
	/// <summary>
	/// A wrong answer only plays the wrong sound; the selection was already cleared in Update, so
	/// the player can pick again.
	/// </summary>
	public IEnumerator ClickedResult(bool _correct){
		if( _correct ){
			// The one-second wait lets the correct sound play before the next clip starts.
			yield return new WaitForSeconds (1);
			
			cur_num += 1;
			score+= cur_score;
			
			// Every fourth correct answer ends the slide: the best score is saved, and the next
			// slide is passed to SlidesControl.
			if( cur_num % 4 == 0 ){
				Data.RandomRow();
				Data.CreateAd();
				UpdadeScore();
				
				slide_end = true;
				
				SlidesControl.UpdateNewSlide(Control_Lessons.play_lesson_i, cur_test_num + 1);
			} else {
				GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num % 4]]);	
				// Restarts the answer window and the points-by-time clock for the new item and
				// clears every selection.
				can_click_timer = voice[(int)pic_run_sequence[cur_num]].length;
				sound_time = 0;
				
				for(i = 0; i < 4;++i){
					sel[i] = false;
				}
			}
		}
	}
}
