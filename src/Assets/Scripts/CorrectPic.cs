/*
 * Runs a listen-and-pick picture quiz. Each slide of the current lesson supplies four pictures,
 * four voice clips and four sentences, and the player must pick the picture that matches the clip
 * being played. Start splits the lesson into slides, and BeginATest loads and shuffles one slide.
 * Update lowers the points on offer as the clip plays and submits a held pick once the clip timer
 * runs out. Run then unlocks and either advances or repeats the target after a two-second feedback
 * pause. OnGUI draws the PC or pad layout, and after the fourth correct target the best score is
 * saved and an end screen waits for Continue or Restart.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CorrectPic : MonoBehaviour
{
	static public GUISkin test_skin;
	static public GUISkin test_skin_M;
	//---phone
	private Vector2 temp_pos = new Vector2(0, 0);
	/// <summary>
	/// Layout in the unscaled Conf.X by Conf.Y space used by Play; the pad set below is used by
	/// Play_M in Conf.X_M by Conf.Y_M space.
	/// </summary>
	private Vector2 pic_size = new Vector2(390, 270);
	private Vector2 mark_size = new Vector2(60, 60);
	private Vector2 begin_pos = new Vector2(70, 140);
	private Vector2 mark_begin_pos = new Vector2(80, 160);
	private Vector2 pic_gap = new Vector2(84, 60);
	private Rect score_rect = new Rect(130, 30, 100, 40);
	private Rect quit_rect = new Rect(790, 30, 60, 40);
	private Rect repeat_rect = new Rect(790, 90, 100, 40);
	//---pad
	private Vector2 pic_size_M = new Vector2(320, 200);
	private Vector2 mark_size_M = new Vector2(100, 100);
	private Vector2 begin_pos_M = new Vector2(50, 150);
	private Vector2 mark_begin_pos_M = new Vector2(70, 150);
	private Vector2 pic_gap_M = new Vector2(180, 2);
	private Rect score_rect_M = new Rect(5, 5, 130, 60);
	private Rect quit_rect_M = new Rect(520, 5, 100, 60);
	private Rect repeat_rect_M = new Rect(520, 155, 100, 60);
	/// <summary>
	/// Loop counters kept as fields and shared by several methods; each loop resets its counter,
	/// and Play's loop over i calls Select, which uses only j.
	/// </summary>
	private int i, j;
	/// <summary>
	/// Order in which the four pictures are asked; entry cur_num indexes sentence, voice and
	/// picture for the current target.
	/// </summary>
	private UnityScript.Lang.Array pic_run_sequence = new UnityScript.Lang.Array(0, 1, 2, 3);
	private int cur_num = 0; //总回合数设为4
	/// <summary>
	/// Picture index shown in each screen slot; a pick in slot k is right when this entry equals
	/// the current run entry.
	/// </summary>
	private UnityScript.Lang.Array pic_show_sequence = new UnityScript.Lang.Array(0, 1, 2, 3);
	/// <summary>
	/// Slot of the last submitted pick, where the feedback mark is drawn while locked.
	/// </summary>
	private int clicked_num = 0;
	private bool locked = false;
	private float locked_time = 0;
	private bool valid_answer = false;
	/// <summary>
	/// Cleared once the fourth target is answered correctly, so Run stops replaying and waits for
	/// the end screen.
	/// </summary>
	private bool running = true;
	/// <summary>
	/// Set to the clip length and counted down in Update; a pick is held while it is zero or above
	/// and submitted once it goes negative.
	/// </summary>
	private float can_click_timer = 0;
	public GUISkin interface_skin;
	public GUISkin interface_skin_M;
	private Rect test_border_rect = new Rect(0, 0, Conf.X, Conf.Y);
	private Rect test_border_rect_M = new Rect(0, 0, Conf.X_M, Conf.Y_M);
	public Texture2D bg_pic;
	public Texture2D black_pic;
	public Texture2D correct_line;
	public Texture2D wrong_line;
	public string[] sentence = new string[4];
	public AudioClip[] voice = new AudioClip[4];
	public Texture2D[] picture = new Texture2D[4];

	//进度条设置
	public int cur_test_num;
	public int total_test_num;
	public string url;
	private int score = 0; //当前得分
	/// <summary>
	/// Toggle state per screen slot; Update submits the first true slot and clears it.
	/// </summary>
	private bool[] sel = new bool[4]	{ false, false, false, false };
	/// <summary>
	/// Points on offer now, from 5 down to 1 as the clip plays; Select copies it into cur_score at
	/// the moment of picking.
	/// </summary>
	private int max_score = 5;
	private int cur_score = 1;
	private float sound_time = 0;
	public GameObject slides_control;
	public string[] slides;
	public bool slide_end;
	/// <summary>
	/// Nine 130x90 cells of a 3x3 grid over a 390x270 picture. Play draws the first 2*max_score-2
	/// of them, so higher indices are uncovered first and the last entry is never drawn.
	/// </summary>
	private Rect[] mask = { new Rect(0, 0, 130, 90), new Rect(260, 180, 130, 90), new Rect(0, 180, 130, 90), 
		new Rect(260, 0, 130, 90), new Rect(130, 180, 130, 90), new Rect(130, 0, 130, 90),
		new Rect(260, 90, 130, 90), new Rect(0, 90, 130, 90), new Rect(130, 90, 130, 90) };
	/// <summary>
	/// The same grid for the 320x200 pad picture.
	/// </summary>
	private Rect[] mask_M = { new Rect(0, 0, 105, 65), new Rect(215, 135, 105, 65), new Rect(0, 135, 105, 65), 
		new Rect(215, 0, 105, 65), new Rect(105, 135, 110, 65), new Rect(105, 0, 110, 65),
		new Rect(215, 65, 105, 70), new Rect(0, 65, 105, 70), new Rect(105, 65, 110, 70) };

	// Use this for initialization
	public void Start()
	{
		cur_test_num = SlidesControl.begin_slide;
		// Slides are separated by '<'; InitialAssets reads each slide's first three lines.
		slides = Account.lessons[Control_Lessons.play_lesson_i].text_data.Split('<');
		total_test_num = slides.Length;
		for (i = 0; i < slides.Length; i++)
			slides[i] = slides[i].Trim();
		StartCoroutine(BeginATest());
	}

	//新回合或新一轮强化
	public IEnumerator BeginATest()
	{
		// Runs before the first yield, so the slide's assets are loaded within Start and are ready
		// for the first Update.
		InitialAssets();
		cur_num = 0;
		clicked_num = 0; //当前选中项默认为0号
		locked = false;
		running = true;
		// The two orders are shuffled independently, so the asking order does not reveal screen
		// positions.
		pic_run_sequence.sort(Com_Func.randomSort);
		pic_show_sequence.sort(Com_Func.randomSort);
		// Polls every 0.1 seconds until the current target's clip is non-null; the timer and score
		// reset only happen once it plays.
		while (true) {
			if (voice[(int)pic_run_sequence[cur_num]] != null)
			{
				GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num]]);
				can_click_timer = voice[(int)pic_run_sequence[cur_num]].length;
				sound_time = 0;
				max_score = 5;
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	//初始化游戏素材
	public void InitialAssets()
	{
		string[] temp;
		temp = slides[cur_test_num].Split('\n');
		for (i = 0; i < temp.Length; i++)
			temp[i] = temp[i].Trim();
		sentence = temp[2].Split('/');
		string[] tpath = temp[0].Split('/');
		string[] vpath = temp[1].Split('/');
		for (i = 0; i < 4; i++){
			picture[i] = (Texture2D)Resources.Load(Conf.Pic_Path + tpath[i], typeof(Texture2D));
			voice[i] = (AudioClip)Resources.Load(Conf.Sound_Path + vpath[i], typeof(AudioClip));
		}
	}

	// Update is called once per frame
	public void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			LessonFinish();
		sound_time += Time.deltaTime;
		// Tiers by fraction of clip played. With a 2 s clip at 0.5 s, the time is under 1.2, 1.0
		// and 0.7 but not under 0.4, so it gives 4. From 60% to 80% the value is left unchanged,
		// and from 80% on it is 1.
		float sound_duration = voice[(int)pic_run_sequence[cur_num]].length;
		if (sound_time < sound_duration * 0.8f)
		{
			if (sound_time < sound_duration * 0.6f)
			{
				max_score = 2;
				if (sound_time < sound_duration * 0.5f)
				{
					max_score = 3;
					if (sound_time < sound_duration * 0.35f)
					{
						max_score = 4;
						if (sound_time < sound_duration * 0.2f)
							max_score = 5;
					}
				}
			}
		}
		else
			max_score = 1;

		if (can_click_timer > 0)
			can_click_timer -= Time.deltaTime;
		// Only a strictly negative timer submits, so a pick made during the clip is scored once
		// the clip ends.
		if (can_click_timer < 0)
		{
			for (i = 0; i < 4; i++)
				if (sel[i])
				{
					sel[i] = false;
					Clicked(i);
					break;
				}
		}
		Run();
	}

	//游戏界面定义区
	public void OnGUI()
	{
		if (Data.runplatform == Platform.PC)
		{
			GUI.skin = interface_skin;

			// Scales the fixed design resolution to the screen so all rects below are in design
			// units.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / Conf.X, Screen.height / Conf.Y, 1f));
			GUI.DrawTexture(test_border_rect, bg_pic);
            GUI.BeginGroup(test_border_rect);
            Play(); //游戏界面		
			GUI.EndGroup();
		}
		else
		{
			GUI.skin = interface_skin_M;

			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / Conf.X_M, Screen.height / Conf.Y_M, 1f));
			GUI.DrawTexture(test_border_rect_M, bg_pic);
            GUI.BeginGroup(test_border_rect_M);
            Play_M();
			GUI.EndGroup();
		}
	}

	//手动返回
	public void LessonFinish()
	{
		// Returns to the slide picker by creating a new slides control, stopping audio and
		// destroying this quiz.
		Instantiate(slides_control);
		GameObject.Find("Main Camera").audio.Stop();
		Destroy(gameObject);
	}

	public void Run()
	{
		if (locked)
		{
			// The pause set by ClickedResult runs out here before anything else happens.
			if (locked_time > 0)
				locked_time -= Time.deltaTime;
			else if (!running)
			{
				// At slide end this waits until the end screen clears slide_end.
				if (!slide_end)
					RoundCheck();
			}
			else
			{
				// A wrong answer keeps cur_num, so the same clip is replayed with freshly shuffled
				// positions.
				locked = false;
				pic_show_sequence.sort(Com_Func.randomSort);
				if (valid_answer)
					cur_num++;
				GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num]]);
				can_click_timer = voice[(int)pic_run_sequence[cur_num]].length;
				sound_time = 0;
			}
		}
	}

	//回合检测区
	public void RoundCheck()
	{
		// Either finishes the lesson after its last slide or loads the next one. Restart makes
		// this reload the same slide by decrementing first.
		if (cur_test_num == total_test_num - 1)
			LessonFinish();
		else
		{
			cur_test_num++;
			StartCoroutine(BeginATest());
		}
	}


	//成绩更新
	public void UpdadeScore()
	{


		// Keeps only a higher score as the slide's best, both in memory and in PlayerPrefs under
		// the lesson-slide key. The running score is then reset for the next slide.
		if (score > Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num])
		{
			Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num] = score;
			PlayerPrefs.SetInt(Conf.Pref_Scores + Control_Lessons.play_lesson_i + "-" + cur_test_num, score);
		}
		score = 0;
	}



	//游戏界面
	public void Play()
	{
		GUI.skin = test_skin;
		GUI.enabled = true;
		GUI.Label(new Rect(350, 20, 304, 35), "Select The Correct Picture");
		GUI.Label(score_rect, "Score: " + score, "score");
		GUI.Label(new Rect(350, 60, 304, 35), sentence[(int)pic_run_sequence[cur_num]]);
		if (GUI.Button(quit_rect, "Lesson"))
			LessonFinish();
        
		// The PC view also uses the pad end screen.
		if (slide_end)
			StopSlide_M();
		else
		{
			// Repeat appears only once points have dropped to 1, after 80% of the clip.
			if (max_score == 1)
			{
				if (GUI.Button(repeat_rect, "Repeat"))
					GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num]]);
			}
			for (i = 0; i < 4; i++)
			{
				// Two-by-two grid; slot 3 lands at x 70+474 = 544 and y 140+330 = 470.
				temp_pos.x = begin_pos.x + (pic_size.x + pic_gap.x) * (i % 2);
				temp_pos.y = begin_pos.y + (pic_size.y + pic_gap.y) * (i / 2);
				if (!locked)
				{
					// A change in the toggle goes through Select, which may re-select it or set
					// the points.
					bool temp = sel[i];
					sel[i] = GUI.Toggle(new Rect(temp_pos.x - 10, temp_pos.y - 10, pic_size.x + 20, pic_size.y + 20), sel[i], string.Empty, "Pic");
					if (temp != sel[i])
						Select(i);
				}
                GUI.DrawTexture(new Rect(temp_pos.x, temp_pos.y, pic_size.x, pic_size.y), picture[(int)pic_show_sequence[i]]);
                GUI.BeginGroup(new Rect(temp_pos.x, temp_pos.y, pic_size.x, pic_size.y));
				// Mask count is 2*max_score-2: 8 cells at 5 points, none at 1.
				for (j = 0; j <= 7 - (5 - max_score) * 2; j++)
                   GUI.DrawTexture(mask[j], black_pic);
				GUI.EndGroup();
				if (sel[i])
				{
					temp_pos.x = mark_begin_pos.x + (pic_size.x + pic_gap.x) * (i % 2);
					temp_pos.y = mark_begin_pos.y + (pic_size.y + pic_gap.y) * (i / 2);
					// The right or wrong mark shows as soon as a slot is selected. The shared
					// "Pic" style's backgrounds are changed to match, which affects every toggle
					// drawn with that skin.
					if ((int)pic_run_sequence[cur_num] == (int)pic_show_sequence[i])
					{
						GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size.x, mark_size.y), Data.pic_correct);
						GUI.skin.GetStyle("Pic").onNormal.background = correct_line;
						GUI.skin.GetStyle("Pic").active.background = correct_line;
					}
					else
					{
						GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size.x, mark_size.y), Data.pic_wrong);
						GUI.skin.GetStyle("Pic").onNormal.background = wrong_line;
						GUI.skin.GetStyle("Pic").active.background = wrong_line;
					}
				}
			}
			// While locked the toggles are skipped and only the submitted slot's verdict is drawn.
			if (locked)
			{
				temp_pos.x = mark_begin_pos.x + (pic_size.x + pic_gap.x) * (clicked_num % 2);
				temp_pos.y = mark_begin_pos.y + (pic_size.y + pic_gap.y) * (clicked_num / 2);
				if (valid_answer)
					GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size.x, mark_size.y), Data.pic_correct);
				else
					GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size.x, mark_size.y), Data.pic_wrong);
				GUI.enabled = false;
			}
		}
	}

	//游戏界面_pad
	public void Play_M()
	{
		GUI.skin = test_skin_M;
		GUI.enabled = true;
		Vector2 show_pic_pos = new Vector2();
		if (GUI.Button(quit_rect_M, "Lesson"))
			LessonFinish();

		if (slide_end)
			StopSlide_M();
		else
		{
			GUI.Label(new Rect((Conf.X_M - 400) * 0.5f, 10, 400, 50), "Select The Correct Picture");
			GUI.Label(score_rect_M, "Score: " + score, "score");
			GUI.Label(new Rect((Conf.X_M - 640) * 0.5f, 65, 640, 80), sentence[(int)pic_run_sequence[cur_num]]);
			if (max_score == 1)
			{
				if (GUI.Button(repeat_rect_M, "Repeat"))
					GameObject.Find("Main Camera").audio.PlayOneShot(voice[(int)pic_run_sequence[cur_num]]);
			}
			for (i = 0; i < 4; i++)
			{
				temp_pos.x = begin_pos_M.x + pic_gap_M.x * (i % 2);
				// Pad slots form one staggered column: slot 3 sits at x 50+180 = 230 and y 150+606
				// = 756.
				temp_pos.y = begin_pos_M.y + (pic_size_M.y + pic_gap_M.y) * i;
				if (!locked)
				{
					bool temp = sel[i];
					sel[i] = GUI.Toggle(new Rect(temp_pos.x - 10, temp_pos.y - 10, pic_size_M.x + 20, pic_size_M.y + 20), sel[i], string.Empty, "Pic");
					if (temp != sel[i])
						Select(i);
				}
				GUI.DrawTexture(new Rect(temp_pos.x, temp_pos.y, pic_size_M.x, pic_size_M.y), picture[(int)pic_show_sequence[i]]);
                GUI.BeginGroup(new Rect(temp_pos.x, temp_pos.y, pic_size_M.x, pic_size_M.y));
                for (j = 0; j <= 7 - (5 - max_score) * 2; j++)
                   GUI.DrawTexture(mask_M[j], black_pic);
				GUI.EndGroup();
				if (sel[i])
				{
					temp_pos.x = mark_begin_pos_M.x + pic_gap_M.x * (i % 2);
					temp_pos.y = mark_begin_pos_M.y + (pic_size_M.y + pic_gap_M.y) * i;
					if ((int)pic_run_sequence[cur_num] == (int)pic_show_sequence[i])
					{
						GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size_M.x, mark_size_M.y), Data.pic_correct);
						GUI.skin.GetStyle("Pic").onNormal.background = correct_line;
						GUI.skin.GetStyle("Pic").active.background = correct_line;
					}
					else
					{
						GUI.Label(new Rect(temp_pos.x, temp_pos.y, mark_size_M.x, mark_size_M.y), Data.pic_wrong);
						GUI.skin.GetStyle("Pic").onNormal.background = wrong_line;
						GUI.skin.GetStyle("Pic").active.background = wrong_line;
					}
				}
			}
			if (locked)
			{
				show_pic_pos.x = mark_begin_pos_M.x + pic_gap_M.x * (clicked_num % 2);
				show_pic_pos.y = mark_begin_pos_M.y + (pic_size_M.y + pic_gap_M.y) * (clicked_num);
				if (valid_answer)
					GUI.Label(new Rect(show_pic_pos.x, show_pic_pos.y, mark_size_M.x, mark_size_M.y), Data.pic_correct);
				else
					GUI.Label(new Rect(show_pic_pos.x, show_pic_pos.y, mark_size_M.x, mark_size_M.y), Data.pic_wrong);
				GUI.enabled = false;
			}
		}
	}


	//崩流游戏结束界面
	public void StopSlide_M()
	{
		// Shows the stored best for this slide; the running score has already been reset by
		// UpdadeScore.
		GUI.Label(new Rect((Conf.X_M - 400) * 0.5f, 100, 400, 50), "Score " + Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num]);
		// Continue is hidden when this slide is the lesson's last by total_slides.
		if (cur_test_num + 1 != Account.lessons[Control_Lessons.play_lesson_i].total_slides)
			if (GUI.Button(new Rect(0, 340, Conf.X_M, 70), "Continue", "continue"))
			{
				slide_end = false;
				Data.DestroyAd();
			}
		if (GUI.Button(new Rect(0, 665, Conf.X_M, 70), "Restart", "continue"))
		{
			// Lowered so the RoundCheck that follows raises it back and reloads the same slide.
			cur_test_num--;
			slide_end = false;
			Data.DestroyAd();
		}
	}

	//选中某幻灯片
	public void Select(int _j)
	{
		// During the clip a pick replaces any earlier one and earns the current max_score. After
		// the clip the toggle's own value stands and the pick earns 1.
		if (can_click_timer >= 0)
		{
			for (j = 0; j < 4; j++)
				sel[j] = false;
		sel[_j] = true;
		cur_score = max_score;
		}
        else
            cur_score = 1;
    }

	//作答
	public void Clicked(int _num)
	{
		clicked_num = _num;
		// Compares the asked picture with the one shown in the picked slot; only a right answer
		// adds the points saved at selection.
		if ((int)pic_run_sequence[cur_num] == (int)pic_show_sequence[_num])
		{
			GameObject.Find("Main Camera").audio.PlayOneShot(Data.sound_correct);
			score += cur_score;
			ClickedResult(true);
		}
		else
		{
			GameObject.Find("Main Camera").audio.PlayOneShot(Data.sound_wrong);
			ClickedResult(false);
		}
	}

	//作答反馈
	public void ClickedResult(bool _correct)
	{
		locked = true;
		locked_time = 2.0f;
		valid_answer = _correct;
		if (_correct)
		{
			// The fourth correct target (cur_num 3) ends the slide. It shows the end screen, saves
			// the best score and passes the next slide number to SlidesControl.
			if (cur_num == 3)
			{
				Data.RandomRow();
				Data.CreateAd();
				running = false;
				slide_end = true;
				UpdadeScore();
				SlidesControl.UpdateNewSlide(Control_Lessons.play_lesson_i, cur_test_num + 1);
			}
		}
	}
}
