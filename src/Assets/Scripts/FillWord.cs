/*
 * Runs a picture quiz in which each slide of the current lesson supplies four pictures, four voice
 * clips, four sentences with a blank, and two candidate words per sentence; the learner picks the
 * right word under the right picture. Start splits the lesson text into slides, and BeginATest
 * loads one slide and shuffles both the question order and the on-screen picture order. OnGUI
 * draws the PC or mobile layout, and its buttons feed Clicked and ClickedResult. These lock input
 * for a delay that Update counts down through Run, which then moves to the next question. After
 * the fourth correct answer and a Continue or Restart press on the end screen, Run moves to the
 * next slide through RoundCheck.
 */
using UnityEngine;

[System.Serializable]
public class FillWord : MonoBehaviour {
	// 保留原来的 Test_Skin
	public static GUISkin test_skin;
	public static GUISkin test_skin_M;
	//
	public Texture2D bg_pic;			
	public GameObject slides_control;

	public GUISkin interface_skin;
	public GUISkin interface_skin_M;

	/// <summary>
	/// Parallel per-item arrays: index k of sentence, voice, picture, word1, word2 and correct all
	/// describe the same item, k from 0 to 3, and InitialAssets replaces them for each slide.
	/// </summary>
	public string[] sentence = new string[4];
	public AudioClip[] voice = new AudioClip[4];
	public Texture2D[] picture = new Texture2D[4];	
	public string[] word1 = new string[4];
	public string[] word2 = new string[4];
	/// <summary>
	/// 0 means word1 is the right answer for that item, 1 means word2.
	/// </summary>
	public int[] correct = new int[4];	
	/// <summary>
	/// This is an index into slides, not a count; Restart in StopSlide lowers it by one so that
	/// RoundCheck's increment lands on the same slide again.
	/// </summary>
	public int cur_test_num = 1;
	public int total_test_num;
	
	
	// 本子程序涉及 (包括开始暂停, 音量等等) 的所有cod文件
	public string url;
	private string lesson_path;
	
	public string[] slides;
	/// <summary>
	/// ClickedResult sets this after a slide's last question; while it is true, both layouts show
	/// StopSlide instead of the quiz and Run holds off RoundCheck.
	/// </summary>
	public bool slide_end;
	private Vector2 temp_pos = new Vector2( 0, 0);
	
	// big
	// 背景
	private Rect test_border_rect = new Rect( 0, 0, Conf.X, Conf.Y);
	
	// 图片大小
	private Vector2 pic_size = new Vector2( 380, 260);
	
	// 对号叉大小
	private Vector2 mark_size = new Vector2( 60, 60);
	
	// 按钮大小
	private Vector2 button_char_size = new Vector2( 30, 60);
	
	// 选项起始坐标
	private Vector2 begin_pos = new Vector2( 70, 140);
	// 对号叉起始坐标
	private Vector2 mark_begin_pos = new Vector2( 80, 130);
	
	// 按钮起始Y
	private int button_pos_y = 280;
	// 按钮间隔
	private int button_gap = 40;
	
	// 图片横纵距离
	private Vector2 pic_gap = new Vector2( 90, 50);
	
	// 退出按钮
	private Rect quit_rect = new Rect( 790, 30, 80, 40 );
		
	// medium
	private Rect test_border_rect_M = new Rect( 0, 0, Conf.X_M, Conf.Y_M);
	
	// 图片大小
	private Vector2 pic_size_M = new Vector2( 320, 200);
	
	// 对号叉大小
	private Vector2 mark_size_M = new Vector2( 100, 100);
	
	// 按钮大小
	private Vector2 button_char_size_M = new Vector2( 40, 75);
	
	// 选项起始坐标
	private Vector2 begin_pos_M = new Vector2( 50, 140);
	// 对号叉起始坐标
	private Vector2 mark_begin_pos_M = new Vector2( 70, 150);
	
	// 按钮起始Y
	private int button_pos_y_M = 240;
	// 按钮间隔
	private int button_gap_M = 10;
	
	// 图片横纵距离
	private Vector2 pic_gap_M = new Vector2( 230, 5);
	
	// 退出按钮
	private Rect quit_rect_M = new Rect( 535, 5, 100, 60 ); 
	
	// ------
	int i;
	
	private int score = 0;
	
	// 图片的随机数组
	private UnityScript.Lang.Array pic_run_sequence = new UnityScript.Lang.Array( 0,1,2,3);
	/// <summary>
	/// cur_num indexes pic_run_sequence, so pic_run_sequence[cur_num] is the item being asked; it
	/// runs from 0 to 3 and advances only on a correct answer.
	/// </summary>
	private int cur_num = 0;
	
	/// <summary>
	/// Maps each screen slot 0..3 to the item drawn there, so slot i shows
	/// picture[pic_show_sequence[i]] and that item's two words.
	/// </summary>
	private UnityScript.Lang.Array pic_show_sequence = new UnityScript.Lang.Array( 0, 1, 2, 3);
	/// <summary>
	/// Screen slot of the last click, used to place the tick or cross over that picture.
	/// </summary>
	private int clicked_num;
	
	// checking
	private bool locked = false;
	/// <summary>
	/// Seconds left before Run unlocks: 1.5 plus the voice clip's length after a correct answer, or
	/// 1.5 after a wrong one.
	/// </summary>
	private float locked_time = 0;
	private bool valid_answer;
	
	// toggle
	private bool running = true;
	
	/// <summary>
	/// Each slide is the text between '&lt;' marks of the playing lesson; trimming removes the
	/// surrounding line breaks so InitialAssets sees the slide's own lines first.
	/// </summary>
	void Start(){
		// 开始时为记录最后进度
		cur_test_num = SlidesControl.begin_slide;
		
		// loading
		slides = Account.lessons[Control_Lessons.play_lesson_i].text_data.Split('<');
		total_test_num = slides.Length;

		for( i = 0; i < slides.Length; i++) slides[i] = slides[i].Trim();

		// 开始第一组测试
		BeginATest();		
	}
		
	/// <summary>
	/// Resets the per-slide state and reshuffles; it must run after cur_test_num is set, since
	/// InitialAssets reads slides[cur_test_num].
	/// </summary>
	public void BeginATest(){
		// - 初始化资源
		InitialAssets();
		
		cur_num = 0;
		clicked_num = 0;
		locked = false;
		running = true;
		
		// 随机重组
		pic_run_sequence.sort(Com_Func.randomSort);
		// The two arrays are shuffled separately, so the order of questions has no link to where
		// each picture sits on screen.
		pic_show_sequence.sort(Com_Func.randomSort);
	}
	
	// ----------------------------------------------------
	// 初始化
	// ----------------------------------------------------
	public void InitialAssets(){
		// sentence/word1/word2/correct
		string[] template = slides[cur_test_num].Split( '\n');
		
		// Trimming each line drops spaces and carriage returns left around the '\n' split, so
		// names and numbers parse cleanly.
		for( i = 0; i < template.Length; i++) template[i] = template[i].Trim();
			
		// The third line holds four '|' fields (sentences, first words, second words, right-answer
		// flags), each with four '/'-separated entries; for example a last field of 0/1/1/0 gives
		// correct = {0,1,1,0}.
		string[] temp = template[2].Split( '|');
		sentence = temp[0].Split( '/');
		word1 = temp[1].Split( '/');
		word2 = temp[2].Split( '/');
		temp = temp[3].Split( '/');
		// picture/voice
		string[] pic_url = template[0].Split( '/');
		string[] voice_url = template[1].Split( '/');

		// 4 pictures
		for( i = 0; i <4; i++){
			// Lines one and two name the pictures and clips, loaded from Resources under the
			// configured folders; the loop reads exactly four entries from each list.
			picture[i] = (Texture2D) Resources.Load( Conf.Pic_Path + pic_url[i], typeof(Texture2D));
			voice[i] = (AudioClip) Resources.Load( Conf.Sound_Path + voice_url[i], typeof(AudioClip));	
			correct[i] = UnityScript.Lang.UnityBuiltins.parseInt(temp[i]);
		}
	}
	
	/// <summary>
	/// _i is 1-based: the asset named _i in the folder for cur_test_num goes into slot _i - 1.
	/// </summary>
	public void GetPic( int _i ){
		picture[_i - 1] = (Texture2D) Resources.Load( lesson_path + cur_test_num + "/" + _i, typeof( Texture2D ));
	}
	
	public void GetVoice( int _i ){
		voice[_i - 1] = (AudioClip) Resources.Load( lesson_path + cur_test_num + "/" + _i, typeof(AudioClip));
	}
	// ----------------------------------------------------
	// control scoript
	// ----------------------------------------------------
	
	void Update(){
		// 退出课程事件
		if( Input.GetKeyUp( KeyCode.Escape)) LessonFinish();

		// 随机刷新顺序
		Run();
	}
		
	// ----------------------------------------------------
	// 绘制
	// ----------------------------------------------------
	void OnGUI(){
		if( Data.runplatform == Platform.PC){
			GUI.skin = interface_skin;
			// The matrix scales the fixed Conf.X by Conf.Y design size to the real screen, so
			// every Rect drawn afterwards is in design units.
			GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3( 1f * Screen.width / Conf.X, 1f * Screen.height / Conf.Y, 1));
			
			GUI.DrawTexture( test_border_rect, bg_pic);
			// 增加背景颜色
			GUI.BeginGroup( test_border_rect);
			Play();
			GUI.EndGroup();
		}
		else{
			GUI.skin = interface_skin_M;
			GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3( 1f * Screen.width / Conf.X_M, 1f * Screen.height / Conf.Y_M, 1));
			
			GUI.DrawTexture( test_border_rect_M, bg_pic);
			// 增加背景颜色
			GUI.BeginGroup( test_border_rect_M);
			Play_M();
			GUI.EndGroup();
		}
	}
	

	// ---
	// 随机刷新
	// ---
	public bool Run(){
		// 如果处于等带模式
		if( locked){
			// 如果上次锁定的时侯过了
			if( locked_time > 0) locked_time -= Time.deltaTime;
			else {	
				// A finished slide sets running false; RoundCheck then waits until StopSlide's
				// buttons clear slide_end.
				if( !running){
					if( !slide_end) RoundCheck();
				}
				else{
					locked = false;
					// Pictures are reshuffled after every answer; a wrong answer keeps cur_num, so
					// the same sentence is asked again with new picture positions.
					pic_show_sequence.sort(Com_Func.randomSort);
					// 如果回答正确且还有其他句子没有出来 继续问下一个问题
					// 如果回答错误 继续回答本题
					if( valid_answer)cur_num++;
				}
			}
		}
		
		return false;
	}
	
	// 检查一组结果是否完成
	public void RoundCheck(){
		// Reaching total_test_num returns to the lesson list; otherwise the next slide is loaded
		// and shuffled.
		if( cur_test_num == total_test_num) LessonFinish();
		else {
			cur_test_num++;
			BeginATest();
		}
	}
		
	// 刷新积分
	public void UpdadeScore(){
		// The stored score for this slide only rises, to 4; it is saved to PlayerPrefs under
		// Conf.Pref_Scores, the lesson index, a dash and the slide index.
		if( 4 > Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num]) {
			Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num] = 4;
			PlayerPrefs.SetInt( Conf.Pref_Scores + Control_Lessons.play_lesson_i + "-" + cur_test_num, 4);
		}
		score = 0;
	}		
		
	// 课程结束 切回课程目录
	public void LessonFinish(){
		// Spawns the slides_control prefab, stops the camera's audio and removes this quiz object.
		Instantiate( slides_control);
		GameObject.Find("Main Camera").audio.Stop();
		Destroy( gameObject);
	}

	// ---
	// 就绪时的显示
	// ---
	public void Play(){
		GUI.skin = test_skin;
		// label
		GUI.enabled = true;
		GUI.Label( new Rect( 100, 20, 804, 45), "Select The Correct Verb In The Correct Picture");
		GUI.Label( new Rect( 300, 60, 404, 45), sentence[(int)pic_run_sequence[cur_num]]);

		// 退出
		if( GUI.Button( quit_rect, "Lesson")) LessonFinish();
		
		// After the last correct answer, the end screen appears only once the lock delay,
		// including the voice clip, has run out.
		if( slide_end && locked_time <= 0){
			StopSlide();
			return;
		}
		
		for( i = 0; i < 4; i++){
			// 记录坐标
			temp_pos.x = begin_pos.x + (pic_size.x + pic_gap.x) * (i % 2);
			temp_pos.y = begin_pos.y + (pic_size.y + pic_gap.y) * (i / 2);
			
			// 绘制图片
			GUI.DrawTexture( new Rect( temp_pos.x, temp_pos.y, pic_size.x, pic_size.y), picture[(int)pic_show_sequence[i]] );
			
			// 绘制选项
			// 指向按钮的位置
			var _x = begin_pos.x * 2 + pic_size.x;
			
			// 文字的总长度 = 绿色的长度 + 空格 + 红色的长度
			_x = _x - ((word1[(int)pic_show_sequence[i]].Length + word2[(int)pic_show_sequence[i]].Length) * button_char_size.x + button_gap);
			// Centres both buttons and their gap under the left picture: with words of 2 and 3
			// letters, (140 + 380 - (5*30 + 40)) / 2 = 165, and 165 + 190/2 = 260 is the picture's
			// centre.
			_x = _x /2;	
						
			// 与图片的位置一致，只归正原本在中间的坐标
			temp_pos.x = _x + (pic_size.x + pic_gap.x) * (i % 2);
			// The buttons sit 50 below button_pos_y, plus one row step per grid row.
			temp_pos.y = button_pos_y + (pic_size.y + pic_gap.y ) * (i / 2) + 50;
			
			GUI.color = new Color( 1, 1, 1, 0.9f);
			
			if( !locked){
				// 绿色按钮
				if( GUI.Button( new Rect( temp_pos.x, temp_pos.y, word1[(int)pic_show_sequence[i]].Length * button_char_size.x, button_char_size.y), 
						word1[(int)pic_show_sequence[i]] , "button")){
					Clicked( i, 0);			
				}
				
				// The second button starts one gap after the first, whose width is 30 per letter.
				temp_pos.x = temp_pos.x + (word1[(int)pic_show_sequence[i]].Length * button_char_size.x + button_gap);
				
				// 红色按钮
				if( GUI.Button( new Rect( temp_pos.x, temp_pos.y, word2[(int)pic_show_sequence[i]].Length * button_char_size.x, button_char_size.y), 
						word2[(int)pic_show_sequence[i]], "button")){
					Clicked( i, 1);
				}
				GUI.color = new Color( 1, 1, 1, 1);
			}
		}
		
		// -- locked --
		if( locked){	
			// 对号 / 叉叉
			temp_pos.x = mark_begin_pos.x + (pic_size.x + pic_gap.x) * (clicked_num % 2);
			// The mark uses the same grid step as the pictures, placed at the clicked slot.
			temp_pos.y = mark_begin_pos.y + (pic_size.y + pic_gap.y ) * (clicked_num / 2);
			if (valid_answer)
				GUI.Label( new Rect( temp_pos.x, temp_pos.y, mark_size.x, mark_size.y ), Data.pic_correct);
			else 
				GUI.Label( new Rect( temp_pos.x, temp_pos.y, mark_size.x, mark_size.y ), Data.pic_wrong);
				
			// 屏幕内非可操作元素关闭
			GUI.enabled = false;
		}
	}
		
	// --------------------------------
	// -------  Medium --------
	// --------------------------------
	
	public void Play_M(){
		// 图标横向偏移
		float x_off;
		
		GUI.skin = test_skin_M;
		GUI.enabled = true;
		
		if( GUI.Button( quit_rect_M, "Lesson")) LessonFinish();
		
		// 最后阶段
		if( slide_end && locked_time <= 0) StopSlide();
		else{
			// label
			GUI.Label( new Rect( (Conf.X_M - 640)*0.5f, 10, 600, 50), "Select The Correct Verb In The Correct Picture", "small");
			GUI.Label( new Rect( (Conf.X_M - 400)*0.5f, 55, 400, 80), sentence[(int)pic_run_sequence[cur_num]]);
					
			for( i = 0; i < 4; i++){
				// 记录坐标
				temp_pos.x = begin_pos_M.x + pic_gap_M.x * (i%2);
				// The mobile layout stacks the four pictures in four rows, alternating between x
				// 50 and x 280.
				temp_pos.y = begin_pos_M.y + (pic_size_M.y + pic_gap_M.y ) * (i);
			
				// 绘制图片
				GUI.DrawTexture( new Rect( temp_pos.x, temp_pos.y, pic_size_M.x, pic_size_M.y), picture[(int)pic_show_sequence[i]] );
			
				// 绘制选项		
				if( i%2 == 0) x_off = 400;
				else x_off = 50;
				
				// Buttons go on the side opposite the picture: x 400 for even slots, whose picture
				// spans 50 to 370, and x 50 for odd slots, whose picture starts at 280.
				temp_pos.x = x_off;
				temp_pos.y = button_pos_y_M + (pic_size_M.y + pic_gap_M.y ) * (i) - 20;
			
				GUI.color = new Color( 1, 1, 1, 0.9f);
				
				if( !locked){	
					GUI.Label( new Rect( temp_pos.x, temp_pos.y - 50, 200, 50), "CLICK!", "click");			

					// 绿色按钮
					if( GUI.Button( new Rect( temp_pos.x, temp_pos.y, word1[(int)pic_show_sequence[i]].Length * button_char_size_M.x, button_char_size_M.y), 
							word1[(int)pic_show_sequence[i]] , "button")){
						Clicked( i, 0);
					}
				
					temp_pos.x = temp_pos.x + (word1[(int)pic_show_sequence[i]].Length * button_char_size.x + button_gap);
				
					// 红色按钮
					if( GUI.Button( new Rect( temp_pos.x, temp_pos.y, word2[(int)pic_show_sequence[i]].Length * button_char_size_M.x, button_char_size_M.y), 
							word2[(int)pic_show_sequence[i]], "button")){
						Clicked( i, 1);
					}
				}	
				GUI.color = new Color( 1, 1, 1, 1);
			}		
						
			if( locked){	
				// 对号 / 叉叉
				temp_pos.x = mark_begin_pos_M.x + pic_gap_M.x * (clicked_num%2);
				temp_pos.y = mark_begin_pos_M.y + (pic_size_M.y + pic_gap_M.y ) * (clicked_num);
				if (valid_answer)
					GUI.Label( new Rect( temp_pos.x, temp_pos.y, mark_size.x, mark_size.y ), Data.pic_correct);
				else 
					GUI.Label( new Rect( temp_pos.x, temp_pos.y, mark_size.x, mark_size.y ), Data.pic_wrong);
					
				// 屏幕内非可操作元素关闭
				GUI.enabled = false;
			}
		}
	}	
	// 结束时显示
	public void StopSlide(){
		// Shows the saved slide score, which UpdadeScore raised to 4.
		GUI.Label( new Rect( (Conf.X_M - 400)*0.5f, 100, 400, 50), "Score " + Account.lessons[Control_Lessons.play_lesson_i].scores[cur_test_num]);
		// Continue is hidden when the next index would equal the lesson's total_slides.
		if( cur_test_num + 1 != Account.lessons[Control_Lessons.play_lesson_i].total_slides)
			if( GUI.Button( new Rect( 0, 340, Conf.X_M, 70), "Continue", "continue")){
				// Clearing slide_end lets Run call RoundCheck once the lock has expired; the ad
				// created in ClickedResult is removed.
				slide_end = false;
				Data.DestroyAd();
			}
			
		if( GUI.Button( new Rect( 0, 665, Conf.X_M, 70), "Restart", "continue")){
			cur_test_num--;
			slide_end = false;
			Data.DestroyAd();
		}
	}
	
	// -------------------------------
	// ------   中小公用
	// -------------------------------
		
	// 点击之后反馈
	public void Clicked( int _num, int _correct ){
			clicked_num = _num;
	
			// The answer is right only if the clicked slot shows the item being asked and the
			// pressed button (0 for word1, 1 for word2) matches that item's correct flag; the
			// right word under the wrong picture counts as wrong.
			if( (int)pic_run_sequence[cur_num] == (int)pic_show_sequence[_num] && correct[(int)pic_run_sequence[cur_num]] == _correct) 
				ClickedResult(true);
			else {
				GameObject.Find( "Main Camera").GetComponent<AudioSource>().PlayOneShot( Data.sound_wrong); 
				ClickedResult(false);
			}
	}
	
	// 显示反馈
	public void ClickedResult( bool _correct ){
		valid_answer = _correct;
		locked = true;
		// Input stays blocked for 1.5 s, and Run in Update counts this down.
		locked_time = 1.5f;
		// 如果回答成功则显示图片
		if( _correct)	{
			// 当结果正确且达到问题上限时 + 1 结束一轮
			if( cur_num == 3){
				Data.RandomRow();
				Data.CreateAd();
				running = false;
				slide_end = true;
				
				// - 更新分数
				UpdadeScore();
				
				// - 更新课程
				// 如果本已经存在于改进度的下一项就忽略
				SlidesControl.UpdateNewSlide( Control_Lessons.play_lesson_i, cur_test_num +1);
			}
			
			// 读音
			GameObject.Find( "Main Camera").GetComponent<AudioSource>().PlayOneShot( voice[(int)pic_run_sequence[cur_num]] );
			
			// delay
			locked_time += voice[(int)pic_run_sequence[cur_num]].length;
						
			// 接句子
			var _temp = "";
			// With the lock already extended by the clip's length, the blank ___ in the asked
			// sentence is filled with the right word, so Play shows the completed sentence until
			// the next question.
			if( correct[(int)pic_run_sequence[cur_num]] == 0){
				_temp = word1[(int)pic_run_sequence[cur_num]];
			}else if( correct[(int)pic_run_sequence[cur_num]] == 1){
				_temp = word2[(int)pic_run_sequence[cur_num]];
			}
			sentence[(int)pic_run_sequence[cur_num]] = sentence[(int)pic_run_sequence[cur_num]].Replace( "___", _temp);	
		}
	}
}
