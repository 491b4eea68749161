/*
 * The global alias lets code across the project name this namespaced helper class directly. The
 * class checks phone numbers and special characters with regular expressions and copies properties
 * by reflection.
 */
global using StringUitl = MileFen.ReadBirthday.StringUitl;
using System.Reflection;  
using System.Text.RegularExpressions;

namespace MileFen.ReadBirthday;

public class StringUitl
{
    //检查手机号码是否有效
    public static bool CheckPhoneRule(string input)
    {
        // Input under 11 characters fails at once. Every pattern is anchored, so 11 is the only
        // length that can pass; for example, 13812345678 matches the second alternative of the
        // second pattern.
        if (input.Length < 11)
        {
            return false;
        }
        string RegexStr = "^1[345789][013479]\\d{8}$";
        Regex Re = new Regex(RegexStr);

        string RegexStr2 = "^(1[345789]\\d{8}|1[345678][0123456789]\\d{8})$";
        Regex Re2 = new Regex(RegexStr2);

        string RegexStr3 = "^1[345678][01256]\\d{8}$";
        Regex Re3 = new Regex(RegexStr3);


        if (Re.IsMatch(input) || Re2.IsMatch(input) || Re3.IsMatch(input))
        {
            return true;
        }
        return false;
    }

    //检查字符是否有特殊字符串
    public static bool CheckSpechars(string input)
    {
        string RegexStr = @"[~!@#$%^&*\\;',./_+|{}\[\]:""""<>?]";
        Regex Re = new Regex(RegexStr);
        if (Re.IsMatch(input))
        {
            return true;
        }
        return false;
    }

    //自定义复制属性
    public static TChild AutoCopy<TParent, TChild>(TParent parent) where TChild : TParent, new()
    {
        TChild child = new TChild();

        var ParentType = typeof(TParent);

        // Only TParent's public properties that have both a getter and a setter are copied, so
        // TChild's own properties keep their defaults.
        var Properties = ParentType.GetProperties();

        foreach (var Propertie in Properties)
        {
            if (Propertie.CanRead && Propertie.CanWrite)
            {
                Propertie.SetValue(child, Propertie.GetValue(parent, null), null);
            }
        }
        return child;
    }
}
