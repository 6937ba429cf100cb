/*
 * Shows a paged grid of the current lesson's slides with Unity's immediate-mode GUI, using a PC or
 * a mobile layout depending on Data.runplatform. Start works out the page count and places an ad
 * row. OnGUI then redraws the background, the menu button, the current page of slides and the page
 * arrows on every frame. Clicking a playable slide stores its index in begin_slide, instantiates
 * the prefab for the lesson's type and destroys this screen. UpdateNewSlide raises a lesson's
 * completed-slide count and saves it to PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public enum LessonType
{
	CorrectPic=0,
	MovingPic=1,
	FillWord=2,
	StoryBook=3,
	Video=4
}	

[System.Serializable]
public class SlidesControl : MonoBehaviour
{
	public GameObject lesson_correct_pic;
	public GameObject lesson_moving_pic;
	public GameObject lesson_fill_word;
	public Texture2D bg_pic;
	public GUISkin interface_skin;
	public GUISkin interface_skin_M;
	public Texture2D frame;
	public Texture2D tick;
	private int total_page;
	/// <summary>
	/// One-based page number, kept within 1..total_page by LeftPage and RightPage.
	/// </summary>
	private int cur_page = 1;
	private Rect test_border_rect = new Rect( 0, 0, Conf.X, Conf.Y);
	private Rect title_rect = new Rect((Conf.X-400)*.5f, 50, 400, 50);
	private float slide_gap_x = 15;
	private float slide_gap_y = 70;
	private Rect slide_rect = new Rect(20,150,140,140);
	private int rows =4;
	private int columns =4;//number of slides
	private Rect quit_rect = new Rect(905, 30, 80, 40);
	private Rect left_pos = new Rect(735, 680, 60, 50);
	private Rect page_pos = new Rect(800, 680, 60, 40);
	private Rect right_pos = new Rect(845, 680, 60, 50);
	//Modile UI
	private Rect quit_rect_M = new Rect( 520,5,100, 60),			
					test_border_rect_M = new Rect( 0, 0, Conf.X_M, Conf.Y_M),
					title_rect_M = new Rect((Conf.X_M-400)*.5f, 20, 400, 50);
	private float slide_gap_x_M = 20;
	/// <summary>
	/// Never assigned, so it keeps its default of 0.
	/// </summary>
	private float slide_gap_y_M;
	public static int rows_M = 5, columns_M = 1;//number of slides				
	private Rect slide_rect_M = new Rect(10,10,580,150);
	
	private Rect left_pos_M = new Rect(340, 865, 100, 65);
	private Rect page_pos_M = new Rect(450, 875, 65, 40);
	private Rect right_pos_M = new Rect(500, 865, 100, 65);		
				
	private Rect slides_border_rect = new Rect(20, 80, Conf.X_M-40, Conf.Y_M-100);
	
	public static int begin_slide;
	
	public virtual void Start() {
		GetTotalPage();
		Data.RandomRow();
		Data.CreateAd();
	}
	
	
	public virtual void LeftPage()
	{
		if(cur_page <= 1)
			return;
		cur_page--;
	}
	public virtual void RightPage()
	{
		if(cur_page >= total_page)
			return;
		cur_page++;
	}
	
	public virtual void GetTotalPage()
	{
		if(Data.runplatform == Platform.PC)
			total_page = (Account.lessons[Control_Lessons.play_lesson_i].total_slides - 1) / (rows*columns) + 1;
		else
			total_page = (Account.lessons[Control_Lessons.play_lesson_i].total_slides - 1) / (rows_M*columns_M-1) + 1;		
	}
	
	
	public virtual void OnGUI(){
		if(Data.runplatform == Platform.PC)
		{
			GUI.skin = interface_skin;
			// Scales a fixed Conf.X by Conf.Y design canvas to the screen, so every Rect here is
			// in design units.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f * Screen.width /  Conf.X, 1.0f * Screen.height / Conf.Y, 1.0f));
			GUI.DrawTexture(test_border_rect, bg_pic);			
			GUI.Label(title_rect,"Select Slide", "url");
			if(GUI.Button(quit_rect, "Menu"))
				Menu();
			
			GUI.BeginGroup(test_border_rect);
			ShowSlides();
			GUI.EndGroup();
			
			if(Input.GetKeyDown(KeyCode.Escape))
				Menu();
			
			if(GUI.Button(left_pos, "<"))
				LeftPage();
			if(GUI.Button(right_pos, ">"))
				RightPage();
			GUI.Label(page_pos, cur_page+"/"+total_page);
		}
		else//mobile
		{
			GUI.skin = interface_skin_M;
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f * Screen.width /  Conf.X_M, 1.0f * Screen.height / Conf.Y_M, 1.0f));
			GUI.DrawTexture(test_border_rect_M, bg_pic);
			
			// Draws a faint box behind the slides, then resets to opaque before the title is
			// drawn.
			GUI.color = new Color(1,1,1, 0.2f);
			GUI.Box(slides_border_rect, "");
			GUI.color = new Color(1,1,1, 1f);
			GUI.Label(title_rect_M,"Select Slide", "url");
			if(GUI.Button(quit_rect_M, "Menu"))
				Menu();
			
			GUI.BeginGroup(slides_border_rect);
			ShowSlides_M();
				
			GUI.EndGroup();
			
			if(Input.GetKeyDown(KeyCode.Escape))
				Menu();
			
			if(GUI.Button(left_pos_M, "", "left"))
				LeftPage();
			if(GUI.Button(right_pos_M, "", "right"))
				RightPage();			
			GUI.Label(page_pos_M, cur_page+"/"+total_page);
		}
	}
	
	public virtual void ShowSlides()
	{
		// Page 2 covers slides 16..31, and i%16 gives each slide's cell on the page.
		for(int i = (cur_page-1)*(rows*columns); i < Account.lessons[Control_Lessons.play_lesson_i].total_slides && i < cur_page*(rows*columns); i++)
			DisplaySlide(i%(rows*columns), i);
	}
	
	public virtual void ShowSlides_M()
	{
		int index = 0;
		// index counts grid cells across all pages, while i counts slides. Earlier pages are not
		// decremented for their ad cells, so subtracting cur_page-1 corrects this. With ad_row 2
		// on page 2, cells 5, 6, 8 and 9 show slides 4, 5, 6 and 7.
		for(int i = 0; i < Account.lessons[Control_Lessons.play_lesson_i].total_slides + cur_page-1; i++)
		{
			if(index >= (cur_page-1)*(rows_M * columns_M) && index < cur_page * (rows_M*columns_M))
			{
				if(Data.ad_row == index%(rows_M * columns_M))
				{
					// Repeats this slide id in the next cell, leaving the ad's cell empty.
					i --;
				}
				else 
				{
					DisplaySlide_M(index%(rows_M * columns_M), i-(cur_page-1));
				}
			}
			index ++;
		}
	}	
	
	public virtual void DisplaySlide_M(int _count, int _i)
	{	
		Rect slide_pos = slide_rect_M;
		// With the default single column, x stays at 10 and row r sits at y = 10+155r.
		slide_pos.x = slide_rect_M.x + _count%columns_M *(slide_gap_x_M+480);
		slide_pos.y = slide_rect_M.y + _count/columns_M *(slide_gap_y_M+155);
		DrawSlide(slide_pos, _i);
	}
	
	public virtual void DisplaySlide(int _count, int _i)
	{
		Rect slide_pos = slide_rect;
		// With 4 columns, _count 5 is column 1, row 1, at x = 175, y = 290.
		slide_pos.x = slide_rect.x + _count%columns *(slide_gap_x+140);
		slide_pos.y = slide_rect.y + _count/columns *(slide_gap_y+70);
		DrawSlide(slide_pos, _i);
	}
	
	public virtual void DrawSlide(Rect slide_pos, int _i)
	{
		GUI.color = new Color(1,1,1, 0.8f);
		// com_slides counts completed slides. Slides up to and including that index can be played,
		// so the next unfinished slide is clickable as well.
		if(_i <= Account.lessons[Control_Lessons.play_lesson_i].com_slides)
		{
			if(GUI.Button(slide_pos, "Slide "+(_i+1)+"\n"+"Score  "+Account.lessons[Control_Lessons.play_lesson_i].scores[_i], "slide"))
				StartLesson(_i);		
		}
		else
			GUI.Button(slide_pos, "Slide "+(_i+1), "slide_off");
		
		GUI.color = new Color(1,1,1, 1f);
		GUI.BeginGroup(slide_pos);	
		// Draws the thumbnail only when this slide has a texture set.
		if(Account.lessons[Control_Lessons.play_lesson_i].slide_pic[_i])		
			GUI.DrawTexture(new Rect(7,23,104,104), Account.lessons[Control_Lessons.play_lesson_i].slide_pic[_i]);
		GUI.DrawTexture(new Rect(5,19,110,110), frame);
		// A tick marks only completed slides: with com_slides 3, indices 0..2.
		if(_i+1 <= Account.lessons[Control_Lessons.play_lesson_i].com_slides)
			GUI.DrawTexture(new Rect(50,70,70,70), tick);			
		GUI.EndGroup();
	}	
	
	public virtual void Menu()
	{
		// Replaces the ad with one in a newly chosen row before returning to the lesson list.
		Data.DestroyAd();
		Data.RandomRow();
		Data.CreateAd();
		
		GameObject.Find("Lessons").GetComponent<Control_Lessons>().ShowLessonsGUI(true);
     	GameObject.Destroy(gameObject);
	}
	
	public virtual void StartLesson(int _i)
	{
		Data.DestroyAd();
		begin_slide = _i;
		// The ad is removed and not recreated, because the lesson takes over the screen.
		if(Account.lessons[Control_Lessons.play_lesson_i].lesson_type == LessonType.CorrectPic)
			GameObject.Instantiate(lesson_correct_pic);
		else if(Account.lessons[Control_Lessons.play_lesson_i].lesson_type == LessonType.MovingPic)
			GameObject.Instantiate(lesson_moving_pic);
		else if(Account.lessons[Control_Lessons.play_lesson_i].lesson_type == LessonType.FillWord)
			GameObject.Instantiate(lesson_fill_word);
     	GameObject.Destroy(gameObject);
	}

	public static void UpdateNewSlide(int _id, int _slide)
	{
		int com_slides = Account.lessons[_id].com_slides;
		// Only raises the stored count; equal or lower values are ignored. The PlayerPrefs key is
		// Conf.Pref_Com_Slide followed by the lesson id.
		if(_slide > com_slides)
		{
			Account.lessons[_id].com_slides = _slide;
			PlayerPrefs.SetInt(Conf.Pref_Com_Slide+_id, _slide);			
		}
	}
}
