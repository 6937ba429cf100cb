/*
 * Drives the lesson menu state. It keeps the static current and total page counts that both menu
 * GUIs read and change. It starts the chosen lesson by spawning a story book or slide prefab, or
 * by playing a video, and it hides or shows whichever menu component matches Data.runplatform.
 * Account.lessons must already be loaded before GetTotalPage or StartLesson is called.
 */
using UnityEngine;

[System.Serializable]
public class Control_Lessons:MonoBehaviour {
	public GameObject slides_control;
	public GameObject lesson_story_book;
	public static int play_lesson_i;
	public static int total_page;
	/// <summary>
	/// Pages are 1-based, and LeftPage and RightPage keep cur_page within 1..total_page.
	/// </summary>
	public static int cur_page=1;
	
	//show Lesson Interface
	public void ShowLessonsGUI(bool show){
		// Data.Plaftorm sets runplatform to 1 on both mobile platforms, so 1 selects the mobile
		// menu.
		if(Data.runplatform==Platform.PC){
			GetComponent<GUI_Lessons>().enabled=show;
		}else if(Data.runplatform==1){
			GetComponent<GUI_Lessons_M>().enabled=show;	
		}
	}
	
	public static void LeftPage(){
		if(cur_page>1)
			cur_page--;		
	}
	
	public static void RightPage(){
		if(cur_page<total_page)
			cur_page++;
	}
	
	public static void GetTotalPage(){
		if(Data.runplatform==Platform.PC)
			total_page=(Account.lessons.Length-1)/(GUI_Lessons.rows*GUI_Lessons.columns)+1;
		else
			total_page=(Account.lessons.Length-1)/(GUI_Lessons_M.rows*GUI_Lessons_M.columns-1)+1;
	}
	
	public void StartLesson(int _i){
		Data.DestroyAd();
		// PlayVideo reads play_lesson_i rather than its argument, so this must be set before it
		// runs.
		play_lesson_i=_i;
		GameObject.Find("Lessons").GetComponent<Control_Lessons>().ShowLessonsGUI(false);

		if(Account.lessons[_i].lesson_type==LessonType.StoryBook){
			Instantiate(lesson_story_book);	
		}else if(Account.lessons[_i].lesson_type==LessonType.Video){
			PlayVideo(_i);
		}else{
			Instantiate(slides_control);
		}
		
	
		
	}
	
	public void PlayVideo(int _i){
		if(Data.runplatform==Platform.PC){
			// On PC the video is a prefab whose name is the lesson's trimmed text_data.
			var keyslide=Resources.Load(Conf.Video_Path+Account.lessons[play_lesson_i].text_data.Trim(),typeof(GameObject)) as GameObject;
			Instantiate(keyslide);	
			SlidesControl.UpdateNewSlide(play_lesson_i,1);
		}else if(Data.runplatform==1){
			// The movie plays full screen in landscape with the lesson text_data plus ".mp4" as
			// its file name. After that the screen returns to portrait and the menu is shown
			// again.
			Screen.orientation=ScreenOrientation.LandscapeLeft;
			iPhoneUtils.PlayMovie(Account.lessons[play_lesson_i].text_data.Trim()+".mp4", Color.black, iPhoneMovieControlMode.Full);
			SlidesControl.UpdateNewSlide(play_lesson_i,1);
			Screen.orientation=ScreenOrientation.Portrait;
			GameObject.Find("Lessons").GetComponent<Control_Lessons>().ShowLessonsGUI(true);
		}
	}
	
	#region for debug
	public void Update(){
		//check all Prefs will be delete after run
		if(Debug.isDebugBuild&&Input.GetKeyDown(KeyCode.Space)){
			PlayerPrefs.DeleteAll();
			print("All prefs deleted");
		}
	}
	#endregion
}
