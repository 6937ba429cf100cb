/*
 * Loads the shared game data at startup and manages the mobile ad banner. Start picks the ad row
 * positions, keeps the banner prefabs in statics, and runs Initialization. Initialization loads
 * assets, parses the lesson script into Account.lessons, sets runplatform and the documents
 * folder, and only then enables the menu GUI, whose Start reads the lesson list. CreateAd and
 * DestroyAd are static so the menus and the lesson controller can call them. They share ad_row,
 * which selects a vertical position from admob_android_pos.
 */
using UnityEngine;

[System.Serializable]
public class Data:MonoBehaviour {
	public static AudioClip sound_correct;
	public static AudioClip sound_wrong;
	public static Texture2D pic_correct;
	public static Texture2D pic_wrong;
	/// <summary>
	/// Values are Platform.PC (0) or 1 for Android and iPhone.
	/// </summary>
	public static int runplatform=Platform.PC;

	public GameObject admob_android_prefbab;
	public static GameObject admob_android;
	public GameObject admob_iphone_prefbab;
	public static GameObject admob_iphone;
	public static int ad_row=0;
	public static int[] admob_android_pos=null;

	public void Start(){
		//android
		if(Application.platform==RuntimePlatform.Android){
			// Index 0..5 is the banner y position for each ad_row value. RandomRow uses 0..3, and
			// the about tab uses 5.
			admob_android_pos=new int[]{50,140,230,320,410,480};
		//iphone
		}else if(Application.platform==RuntimePlatform.IPhonePlayer){
			admob_android_pos=new int[]{50,130,210,290,370,430};
		}

		// Copying the inspector prefabs into statics lets the static CreateAd reach them.
		admob_android=admob_android_prefbab;
		admob_iphone=admob_iphone_prefbab;

		Initialization();	
	}

	public static void RandomRow(){
		// Integer Random.Range excludes the upper bound, so the row is 0, 1, 2 or 3.
		ad_row=Random.Range(0,4);	
	}
	
	public void Initialization(){
		// Seeds the generator from the clock's seconds plus minutes, so 10:05:30 seeds 35.
		Random.seed=System.DateTime.Now.Second+System.DateTime.Now.Minute;
		Application.targetFrameRate=30;
		
		InitialAssets();
		InitialLessonInfo();
		// Plaftorm must run before ShowGUI, because ShowGUI branches on the runplatform value it
		// sets.
		Plaftorm();
		ShowGUI();
	}
	
	//read info from SRT: PicPath,Slide Type, Slide Count
	public void InitialLessonInfo(){
		var i=0;var j=0;
		Lesson[] temp_lessons=null;
		var srt=Resources.Load("Lessons/srt",typeof(TextAsset)) as TextAsset;
		// The script holds lessons separated by '*'. Each lesson is a header and a body separated
		// by '&'. The header lines are title, picture name, type number and, for picture lessons,
		// comma-separated slide picture names.
		var slides=srt.text.Split('*');
		//initial Account	
		temp_lessons=new Lesson[slides.Length];

		//for each lesson
		for(i=0;i<slides.Length;i++){
			slides[i]=slides[i].Trim();
			var temp_content=slides[i].Split('&');
			//set lesson data
			var temp_info=temp_content[0].Trim().Split('\n');
			var lesson_title=temp_info[0];
			var lesson_pic=Resources.Load(Conf.Pic_Path+temp_info[1].Trim(),typeof(Texture2D)) as Texture2D;
			// The type is parsed from the third header line as the LessonType numeric value.
			var lesson_type=(LessonType)int.Parse(temp_info[2]);
						
			Texture2D[] story_pics=null;
			var story_slide=0;
			string[] story_pic_urls=null;
			
			// Only types that order below StoryBook carry slide pictures.
			if(lesson_type<LessonType.StoryBook){//pictures exist
				// The slide count is the number of '<'-separated pieces in the body, so "a<b<c"
				// gives 3 slides, and the header must list at least 3 picture names.
				story_slide=temp_content[1].Trim().Split('<').Length;
				story_pics=new Texture2D[story_slide];						
				story_pic_urls=temp_info[3].Trim().Split(',');
				for(j=0;j<story_slide;j++)
					story_pics[j]=Resources.Load(Conf.Pic_Path+story_pic_urls[j].Trim(),typeof(Texture2D)) as Texture2D;	
			}else{
				story_slide=1;
			}
			
			// Saved progress defaults to 0. For lesson 2 the keys are Com_slide2 and Scores2-0,
			// Scores2-1 and so on.
			var com_slide=PlayerPrefs.GetInt(Conf.Pref_Com_Slide+i,0);
			var test_scores=new int[story_slide];
			for(j=0;j<story_slide;j++)
				test_scores[j]=PlayerPrefs.GetInt(Conf.Pref_Scores+i+"-"+j,0);
			temp_lessons[i]=new Lesson(lesson_title,lesson_pic,story_pics,lesson_type,temp_content[1].Trim(),story_slide,com_slide,test_scores);
		}
		
		// The list is published only after every lesson has been parsed.
		Account.lessons=temp_lessons;
	}
	
	//CommonAssets
	public void InitialAssets(){
		//audio
		sound_correct=Resources.Load("CommonAssets/correct",typeof(AudioClip)) as AudioClip;
		// The same resource names are loaded as both AudioClip and Texture2D, and the requested
		// type selects which asset is returned.
		sound_wrong=Resources.Load("CommonAssets/wrong",typeof(AudioClip)) as AudioClip;
		//picure
		pic_correct=Resources.Load("CommonAssets/correct",typeof(Texture2D)) as Texture2D;
		pic_wrong=Resources.Load("CommonAssets/wrong",typeof(Texture2D)) as Texture2D;
		
		//lessons interface - skin
		CorrectPic.test_skin=Resources.Load("Skins/Skin_CorrectPic") as GUISkin;
		MovingPic.test_skin=Resources.Load("Skins/Skin_MovingPic") as GUISkin;
		FillWord.test_skin=Resources.Load("Skins/Skin_FillWord") as GUISkin;
		
		CorrectPic.test_skin_M=Resources.Load("Skins/Skin_CorrectPic_M") as GUISkin;
		MovingPic.test_skin_M=Resources.Load("Skins/Skin_MovingPic_M") as GUISkin;
		FillWord.test_skin_M=Resources.Load("Skins/Skin_FillWord_M") as GUISkin;
	}
	
	//check platorm
	public void Plaftorm(){
		// Platforms other than iPhone and Android keep this path and runplatform PC.
		Conf.Dir=Application.dataPath+"/../Documents/";
		if(Application.platform==RuntimePlatform.IPhonePlayer){
			runplatform=1;
			Conf.Dir=Application.dataPath+"/../../Documents/";
		}else if(Application.platform==RuntimePlatform.Android){
			runplatform=1;
			Conf.Dir=Application.persistentDataPath+"/Documents/";	
		}
	}
	
	//checkplatform- show gui
	public void ShowGUI(){
		if(runplatform==Platform.PC)
			GameObject.Find("Lessons").GetComponent<GUI_Lessons>().enabled=true;
		else if(runplatform==1)
			GameObject.Find("Lessons").GetComponent<GUI_Lessons_M>().enabled=true;
	}

	public static void CreateAd(){
		GameObject banner=null;
		if(Application.platform==RuntimePlatform.Android){
			var banner_prefab=admob_android;
			// The position is set on the prefab before Instantiate, so the clone carries the y
			// position for the current ad_row.
			banner_prefab.GetComponent<AdMobAndroidAdapter>().y_pos=admob_android_pos[ad_row];
			banner=Instantiate(banner_prefab, Vector3.zero, Quaternion.identity ) as GameObject;
			// DestroyAd finds the banner by this name.
			banner.name="AdMobBanner";
		}else if(Application.platform==RuntimePlatform.IPhonePlayer){

		}
	}
	
	public static void DestroyAd(){
		if(Application.platform==RuntimePlatform.Android){
			AdMobAndroid.destroyBanner();
			Destroy(GameObject.Find("AdMobBanner"));
		}else if(Application.platform==RuntimePlatform.IPhonePlayer){
			
		}
	}
}

//Data.runplatform values
public class Platform {
	/// <summary>
	/// Only PC is named. The code compares against the literal 1 for mobile.
	/// </summary>
	public const int PC=0;
}
