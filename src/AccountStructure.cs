/*
 * Holds the data classes for account and profile state. Person carries the nine editable profile
 * fields, UserInfo adds the icon path, phone and userid, and UpdateUserInfoRequest adds the id
 * that is posted. AccountInfo ties the id, login count, profile and head texture together. Profile
 * values move by copying the nine Person fields between UserInfo and UpdateUserInfoRequest in both
 * directions.
 */
using System;
using UnityEngine;

/// <summary>
/// 用户id
/// </summary>
 public class UserID
 {
    public string id;

    public UserID()
    {
    }
    public UserID(string _id)
    {
        this.id = _id;
    }
 }

/// <summary>
/// 账号信息
/// </summary>
public class Account :UserID
{
    public Account()
    {
    }
    public string mac;
    public void SetAccount(string _id,string _mac)
    {
        this.id = _id;
        this.mac = _mac;
    }
}

public class AccountInfo : UserID
{
    public string bundindTV = string.Empty;
    public UserInfo userInfo;
    public int loginCount;
    public Texture2D HeadIcon;

    public AccountInfo()
    {
       // Starting from the empty string is what lets IsNullAccount compare the id without a null
       // check.
       this.id = string.Empty;
    }

    public void SetAccountInfo(string _id,int _loginCount)
    {
        this.id = _id;
        this.loginCount = _loginCount;
    }

    public void SetUserInfo(UserInfo _userInfo)
    {
        // Stores the reference, not a copy, so the defaults below also change the caller's object.
        userInfo = _userInfo;

        // Defaults replace the incoming values only when loginCount is exactly 1, so loginCount
        // must be set before this call.
        if(this.loginCount == 1)
        {
            ///默认用户信息
            userInfo.nickname = "小宝贝";
            userInfo.birthday = "2015-01-01";
            userInfo.sex = "小王子";
            userInfo.tvBegin = "08:00";
            userInfo.tvEnd = "20:00";
            userInfo.useTime = 60;
        }
    }


    public DateTime GetBirthday()
    {
        // Convert.ToDateTime throws FormatException on text it cannot parse.
        return Convert.ToDateTime(this.userInfo.birthday);
    }
    /// <summary>
    /// 根据生日获取年龄
    /// </summary>
    public int GetAgeByBirthdate()
    {
      

        DateTime birthday = Convert.ToDateTime(this.userInfo.birthday);

        DateTime dt_now = DateTime.Now; ;
        // For example, birth month 6 day 15 and today month 6 day 10, eight years apart: the
        // difference is 8 and the check below lowers it to 7.
        int age = dt_now.Year - birthday.Year;

        if (dt_now.Month < birthday.Month || (dt_now.Month == birthday.Month && dt_now.Day < birthday.Day))
        {
            age--;
        }

        // A birthday later than today gives a negative difference, which is returned as 0.
        return age < 0 ? 0 : age;
    }
}

public class Person
{
    public string nickname;
    public string birthday;
    public string sex;
    public string tvBegin;
    public string tvEnd;
    /// <summary>
    /// Starts at 60 unless a copy or a JSON read sets it.
    /// </summary>
    public int useTime=60;

    public int head;
    public int body;
    public int leg;
    public Person()
    {

    }
}


/// <summary>
/// 用户信息
/// </summary>
public class UserInfo : Person
{
    public string iconSrc;
    public string phone;
    public string userid;

    public UserInfo()
    {
    }

    /// <summary>
    /// Copies the nine Person fields only; iconSrc, phone and userid keep their values.
    /// </summary>
    public void SetUserInfo(Person person)
    {
        this.nickname = person.nickname;
        this.birthday = person.birthday;
        this.sex = person.sex;
        this.tvBegin = person.tvBegin;
        this.tvEnd = person.tvEnd;
        this.useTime = person.useTime;
        this.head = person.head;
        this.body = person.body;
        this.leg = person.leg;
    }
}

public class UpdateUserInfoRequest :Person
{
    public string id;

    public UpdateUserInfoRequest()
    {
    }

    public void SetUserInfo(string _id,UserInfo userInfo )
    {
        this.id = _id;
        this.SetUserInfo(userInfo);
    }

    /// <summary>
    /// Leaves id unchanged, so the id set by the two-argument overload carries over to every later
    /// update.
    /// </summary>
    public void SetUserInfo(UserInfo userInfo)
    {
         
        this.nickname = userInfo.nickname;
        this.birthday = userInfo.birthday;
        this.sex = userInfo.sex;
        this.tvBegin = userInfo.tvBegin;
        this.tvEnd = userInfo.tvEnd;
        this.useTime = userInfo.useTime;
        this.head = userInfo.head;
        this.body = userInfo.body;
        this.leg = userInfo.leg;
    }
}


public class UserInfoResponse : UserInfo
{
    public int code;
    public string text;
    public string tvid;
    public string channel;
    public UserInfoResponse()
    {
    }
}
