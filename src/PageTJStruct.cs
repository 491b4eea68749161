/// <summary>
/// Holds three strings for one page record: a resource id, a module property and a page property.
/// </summary>
public class PageTJStruct
{
    public string userid;//页面资源ID
    public string userProp;//模块属性，例如教学魔盒，教学魔盒模块ID
    public string pageProp;//页面属性，索引页的属性是目录名称+页模板，页面资源
    public PageTJStruct(string _userid,string _userProp,string _pageProp)
    {
        userid = _userid;
        userProp = _userProp;
        pageProp = _pageProp;
    }
}
