/*
 * Two helpers that return display strings: one names the part of the day from the local clock
 * time, the other formats the current music's total length as minutes and seconds.
 */
using UnityEngine;

public class ToolFunction{
    public ToolFunction(){ }  
    /// <summary>  
    /// 获取当前时间段返回提示字符  
    /// </summary>  
    /// <returns></returns>  
    public  string CompareTime()
    {
        string hour1 = "12:00";
        string hour2 = "18:00";
        // A time-only string parses to that time on today's date, so the comparisons below depend
        // on the clock time alone.
        System.DateTime noon = System.Convert.ToDateTime(hour1);
        System.DateTime evening = System.Convert.ToDateTime(hour2);
        System.DateTime now = System.DateTime.Now;
        // Exactly 12:00 counts as morning and exactly 18:00 as afternoon. Any earlier time,
        // including just after midnight, returns morning.
        if (System.DateTime.Compare(now, noon) <= 0)
        {
            Debug.Log("现在是上午");
            return "上午";
        }
        else if (System.DateTime.Compare(now, noon) > 0 && System.DateTime.Compare(now, evening) <= 0)
        {
            Debug.Log("现在是下午");
            return "下午";
        }
        else
        {
            Debug.Log("现在是晚上");
            return "晚上";
        }
    }
    /// <summary>
    /// 格式化音乐播放总时长
    /// </summary>
    /// <returns></returns>
    public string ViewTotalMusicLenght() {
        
        int totalTime = MainScnenDataManager._instace.soundItem.GetMusicTotalTime();
        // The total is treated as seconds: 125 gives "02:05" and 725 gives "12:05". Minutes are
        // not capped, so 6000 gives "100:00".
        int min = totalTime / 60;
        int second = totalTime % 60;
        if (min < 10)
        {
            if (second < 10)
            {
                
                    return "0"+min + ":" + "0"+second;
            }
            else if (second >= 10 && second < 60)
            {
                
                    return "0" + min + ":" + second ;
                
            }

        }
        else if (min >= 10)
        {
            if (second < 10)
            {
              
                    return min + ":" + "0" + second;
            }
            if (second >= 10 && second < 60)
            {
               
                return min + ":" + second ;
            }
        }

        return "00:00";
    }
  
}
