/*
 * Static helpers: a random comparer for shuffling, and conversions between clock parts and seconds
 * or a minutes:seconds string.
 */
using UnityEngine;

[System.Serializable]
public class Com_Func:MonoBehaviour {
	//compare funcion for sorting algo
	public static int  randomSort(object a, object b){
		// Even values give 0, odd values up to 5 give -1, and larger odd values give 1; for
		// example 8 gives 0 and 7 gives 1.
		var rand =(int) (Random.value*10);
		var sign=rand%2;
		var rank=rand<=5?-1:1;
		return sign*rank;
	}
	//usually for speedcards
	//timestamp
	public static float TimeToSeconds(int _h,int _m,int _s,int _o){
		// Milliseconds become a fraction, so 0,1,5,250 gives 65.25.
		return ((_h*3600+_m*60+_s)+_o*0.001f);
	}
	//format time
	public static string SecsToTime(float _secs){
		var tmptime=new int[3];
		string timestr=null;
		// The cast binds before the division, so 75.9 gives 1 minute and 15 seconds and the result
		// is "01:15"; minutes never roll over into hours, so 6000 gives "100:00".
		tmptime[1]=(int) _secs/60;
		tmptime[2]=(int) _secs%60;

		if(tmptime[1]<10) timestr+="0"+tmptime[1]+":"; else timestr+=tmptime[1]+":";
		if(tmptime[2]<10) timestr+="0"+tmptime[2]; else timestr+=tmptime[2];

		return timestr;
	}
}
