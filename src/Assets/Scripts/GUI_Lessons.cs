/*
 * Draws the PC lesson menu in a 1024x768 space that is scaled to the screen. One tab shows a paged
 * grid of lesson cards: 4 rows by 2 columns, 8 per page. The other tab shows the logo and a link
 * button. Paging goes through Control_Lessons, and clicking a card calls StartLesson with the
 * lesson's index in Account.lessons.
 */
using UnityEngine;

[System.Serializable]
public class GUI_Lessons:MonoBehaviour {
	public GUISkin interface_skin;
	public Texture2D bg_pic;
	public Texture2D frame;
	public Texture2D logo;
	public Texture2D tick;
	private Rect left_pos=new Rect(735,680,60,50);
	private Rect page_pos=new Rect(800,680,60,40);
	private Rect right_pos=new Rect(845,680,60,50);
	private int sel_tab=0;	
	private Rect tabs_rect=new Rect(50,20,240,40);
	private Rect lessons_border_rect=new Rect(50,60,Conf.X-100,Conf.Y-100);
	private string[] lessons_tabs=new string[]{"MyLessons","About us"};
	private float lesson_gap_x=25;
	private float lesson_gap_y=25;
	private Rect lesson_rect=new Rect(20,20,430,120);
	//About us
	private Rect logo_rect=new Rect(0,-140,Conf.X,Conf.Y+200);
	private Rect url_rect=new Rect((Conf.X-500)*0.5f,550,500,50);
	private Rect url_btn_rect=new Rect((Conf.X-800)*0.5f,100,800,600);
	public static int rows=4;
	public static int columns=2;

	public void Start(){
		// Computes the page count once when this component is enabled. Data enables it only after
		// the lessons are loaded.
		Control_Lessons.GetTotalPage();	
	}
	
	public void OnGUI(){
		GUI.skin=interface_skin;
		// The scale maps design coordinates to the real screen, so all the rects below are in
		// 1024x768 units.
		GUI.matrix=Matrix4x4.TRS(Vector3.zero, Quaternion.identity,new Vector3(1.0f*Screen.width/Conf.X,1.0f*Screen.height/Conf.Y,1.0f));
		//background
		GUI.DrawTexture(new Rect(0,0,Conf.X,Conf.Y),bg_pic);
		
		//tabs
		sel_tab=GUI.SelectionGrid(tabs_rect,sel_tab,lessons_tabs,lessons_tabs.Length,"tab");
		GUI.color=new Color(1,1,1,0.2f);
		GUI.Box(lessons_border_rect,string.Empty);
		GUI.color=new Color(1,1,1,1);
		///MyLessons
		if(sel_tab==0){
			GUI.BeginGroup(lessons_border_rect);
			MyLessons();
			GUI.EndGroup();
			if(GUI.Button(left_pos,"<")) Control_Lessons.LeftPage();
			if(GUI.Button(right_pos,">")) Control_Lessons.RightPage();
			if(sel_tab==0) GUI.Label(page_pos,Control_Lessons.cur_page+"/"+Control_Lessons.total_page);	
		}
		//AboutUs
		if(sel_tab==1){
			GUI.BeginGroup(lessons_border_rect);
			AboutUs();
			GUI.EndGroup();
		}
	}
	
	public void MyLessons(){
		var k=0;
		for(var i=0;i<Account.lessons.Length;i++){
			// k always equals i, so the lessons shown are indices in [(page-1)*8, page*8). For
			// example, page 2 shows 8..15, and lesson 10 goes into slot 2.
			if(k>=(Control_Lessons.cur_page-1)*(rows*columns)
				&&k<(Control_Lessons.cur_page)*(rows*columns)){
				DisplayLesson(k%(rows*columns),i);	
			}				
			k++;
		}
	}
	
	public void DisplayLesson(int _count,int _i){
		var the_lesson_rect=lesson_rect;
		// Slot 3 gives x = 20+1*455 = 475 and y = 20+1*145 = 165.
		the_lesson_rect.x=lesson_rect.x+(_count%columns)*(lesson_gap_x+430);
		the_lesson_rect.y=lesson_rect.y+(_count/columns)*(lesson_gap_y+120);
		
		GUI.color=new Color(1,1,1,0.8f);
		if(GUI.Button(the_lesson_rect,string.Empty,"Lesson")){
			GameObject.Find("Lessons").GetComponent<Control_Lessons>().StartLesson(_i);
		}
		GUI.color=new Color(1,1,1,1);
		
		GUI.BeginGroup(the_lesson_rect);
		// Later draws are relative to the card because of the group. The frame is drawn after the
		// picture so it sits on top.
		if(Account.lessons[_i].picture)
			GUI.DrawTexture(new Rect(7,13,94,94),Account.lessons[_i].picture);
		GUI.DrawTexture(new Rect(5,10,100,100),frame);
		
		GUI.Label(new Rect(110,10,310,60),Account.lessons[_i].title);
		
		//completion of the lesson
		var ratio=((Account.lessons[_i].com_slides*100)/Account.lessons[_i].total_slides).ToString("f0");
		if(ratio=="100"){
			GUI.Label(new Rect(110,80,355,60),"Completed  ","completion");
			GUI.DrawTexture(new Rect(45,55,70,70),tick);
		}else{
			GUI.Label(new Rect(110,80,355,60),"Completion  "+ratio+" %","completion");	
		}
		//lesson scores for quiz and storybook
		if(Account.lessons[_i].lesson_type<LessonType.Video){
			var the_total_scores=0;
			for(var j=0;j<Account.lessons[_i].scores.Length;j++) the_total_scores+=Account.lessons[_i].scores[j];
			GUI.Label(new Rect(300,80,80,60),"Score  "+the_total_scores,"score");
		}

		
		GUI.EndGroup();
	}
	
	//About US
	public void AboutUs(){
		GUI.DrawTexture(logo_rect,logo);
		GUI.Label(url_rect,"www.kidslessons.example","url");
		if(GUI.Button(url_btn_rect,string.Empty,"url_btn")) Application.OpenURL(Conf.Company_URL);
	}
}
