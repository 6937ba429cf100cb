/*
 * Draws the mobile lesson menu in a 640x960 portrait space that is scaled to the screen. Its pages
 * have 5 single-column rows, and one row per page is left free for the ad banner at Data.ad_row.
 * Start and each tab switch destroy and recreate the banner through Data. Paging uses
 * Control_Lessons, whose mobile page count assumes 4 lessons per page.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUI_Lessons_M:MonoBehaviour {
	public GUISkin interface_skin;
	public Texture2D bg_pic;
	public Texture2D frame;
	public Texture2D logo;
	public Texture2D tick;
	private Rect left_pos=new Rect(340,865,100,65);
	private Rect page_pos=new Rect(450,875,65,40);
	private Rect right_pos=new Rect(500,865,100,65);
	private int sel_tab=0;	
	private Rect tabs_rect=new Rect(20,20,320,60);
	private Rect lessons_border_rect=new Rect(20,80,Conf.X_M-40,Conf.Y_M-100);
	private string[] lessons_tabs=new string[]{"MyLessons","About us"};
	private float lesson_gap_x=20;
	private float lesson_gap_y=0;
	private Rect lesson_rect=new Rect(10,10,580,150);
	//About us
	private Rect url_rect=new Rect(((Conf.X_M-40)-500)*0.5f,640,500,50);
	private Rect url_btn_rect=new Rect((Conf.X_M-500)*0.5f,160,500,700);
	public static int rows=5;
	public static int columns=1;

	public IEnumerator Start(){
		Data.RandomRow();
		Control_Lessons.GetTotalPage();
		//wait create ad
		yield return new WaitForSeconds(0.1f);
	    Data.CreateAd();
	}
	
	public void OnGUI(){
		GUI.skin=interface_skin;
		GUI.matrix=Matrix4x4.TRS(Vector3.zero, Quaternion.identity,new Vector3(1.0f*Screen.width/Conf.X_M,1.0f*Screen.height/Conf.Y_M,1.0f));
		//background
		GUI.DrawTexture(new Rect(0,0,Conf.X_M,Conf.Y_M),bg_pic);
		
		//selection
		var curseltab=sel_tab;
		sel_tab=GUI.SelectionGrid(tabs_rect,sel_tab,lessons_tabs,lessons_tabs.Length,"tab");
		// Acts only on the frame where the tab changes. Returning to lessons picks a new random ad
		// row, and the about tab puts the banner at row 5, the last position.
		if(sel_tab!=curseltab){
			if(sel_tab==0){//lesson
			   Data.DestroyAd();
			   Data.RandomRow();
			   Data.CreateAd();
			}else{
				Data.DestroyAd();
				Data.ad_row=5;//bottom
				Data.CreateAd();
			}	
		}
		
		GUI.color=new Color(1,1,1,0.2f);
		GUI.Box(lessons_border_rect,string.Empty);
		GUI.color=new Color(1,1,1,1);
		///MyLessons
		if(sel_tab==0){
			GUI.BeginGroup(lessons_border_rect);
			MyLessons();
			GUI.EndGroup();
			if(GUI.Button(left_pos,string.Empty,"left")) Control_Lessons.LeftPage();
			if(GUI.Button(right_pos,string.Empty,"right")) Control_Lessons.RightPage();
			if(sel_tab==0) GUI.Label(page_pos,Control_Lessons.cur_page+"/"+Control_Lessons.total_page);	
		}
		//AboutUs
		if(sel_tab==1) AboutUs();
		
		// Escape quits the app, and on Android the back button arrives as Escape.
		if(Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
	}
	
	public void MyLessons(){
		var k=0;
		// k counts slots, including the ad slot, while i counts lessons. The bound grows by
		// cur_page-1 because the index shown is shifted back by that amount.
		for(var i=0;i<Account.lessons.Length+Control_Lessons.cur_page-1;i++){
			if(k>=(Control_Lessons.cur_page-1)*(rows*columns)
				&&k<(Control_Lessons.cur_page)*(rows*columns)){
					
				//ad display
				if(Data.ad_row==k%(rows*columns)){
					// The decrement cancels the loop increment, so the ad slot uses up a slot
					// without using up a lesson.
					i--;//do not involve ad	
				}else{
					// Each earlier page skipped one ad slot, so subtracting cur_page-1 realigns
					// the index. With ad_row 2, page 1 shows lessons 0-3, and page 2 (slots 5-9)
					// shows lessons 4, 5, 6 and 7, skipping slot 7.
					DisplayLesson(k%(rows*columns),i-(Control_Lessons.cur_page-1));	
				}
			}				
			k++;
		}
	}
	
	public void DisplayLesson(int _count,int _i){
		var the_lesson_rect=lesson_rect;
		the_lesson_rect.x=lesson_rect.x+(_count%columns)*(lesson_gap_x+480);
		// There is one column, so x is always 10. Slot 4 gives y = 10+4*155 = 630.
		the_lesson_rect.y=lesson_rect.y+(_count/columns)*(lesson_gap_y+155);
		
		GUI.color=new Color(1,1,1,0.8f);
		if(GUI.Button(the_lesson_rect,string.Empty,"Lesson")){
			GameObject.Find("Lessons").GetComponent<Control_Lessons>().StartLesson(_i);
		}
		GUI.color=new Color(1,1,1,1);
		
		GUI.BeginGroup(the_lesson_rect);
		if(Account.lessons[_i].picture)
			GUI.DrawTexture(new Rect(7,23,104,104),Account.lessons[_i].picture);
		GUI.DrawTexture(new Rect(5,19,110,110),frame);
		
		GUI.Label(new Rect(125,10,455,80),Account.lessons[_i].title);
		
		//completion of the lesson
		var ratio=((Account.lessons[_i].com_slides*100)/Account.lessons[_i].total_slides).ToString("f0");
		if(ratio=="100"){
			GUI.Label(new Rect(125,100,355,50),"Completed  ","completion");
			GUI.DrawTexture(new Rect(50,70,70,70),tick);
		}else{
			GUI.Label(new Rect(125,100,355,50),"Completion  "+ratio+" %","completion");	
		}
		//lesson scores for quiz and storybook
		if(Account.lessons[_i].lesson_type<LessonType.Video){
			var the_total_scores=0;
			for(var j=0;j<Account.lessons[_i].scores.Length;j++) the_total_scores+=Account.lessons[_i].scores[j];
			GUI.Label(new Rect(380,100,200,50),"Score  "+the_total_scores,"score");
		} 

		
		GUI.EndGroup();
	}
	
	//About US
	public void AboutUs(){
		// The logo fills the border area and is drawn outside any group.
		GUI.DrawTexture(lessons_border_rect,logo);
		GUI.Label(url_rect,"www.kidslessons.example","url");
		if(GUI.Button(url_btn_rect,string.Empty,"url_btn")) Application.OpenURL(Conf.Company_URL);
	}
	
}
