// Stand-in of the app's servers: the server's own data (the cartoon series catalogue and the song list).
namespace StandIn;

sealed record Series(string Code, string Name, int Episodes, string Tags, string Intro, string Score)
{
    public string Thumb => $"poster/{Code}.png";    // relative to the CDN roots the app prefixes
}

sealed record Song(int Id, string Name);

public sealed partial class Servers
{
    static readonly Series[] Catalogue =
    [
        new("S1001", "西游记", 52, "神话/冒险", "唐僧师徒四人西天取经，一路上降妖除魔、互相帮助的故事。", "9.3"),
        new("S1002", "学跳舞", 26, "舞蹈/启蒙", "小熊果果和朋友们跟着音乐学跳舞。", "8.7"),
        new("S1003", "三个和尚", 10, "寓言/传统", "三个和尚没水喝，最后学会了齐心协力一起挑水。", "8.1"),
        new("S1004", "森林运动会", 20, "运动/友谊", "森林里的小动物们举办运动会，在比赛中学会互相鼓励。", "7.6"),
        new("S1005", "数字王国", 30, "数学/启蒙", "跟着数字精灵认识数字，在游戏里学加减法。", "6.8"),
        new("S1006", "恐龙乐园", 24, "科普/冒险", "小探险家回到恐龙时代，认识各种各样的恐龙。", "9.0"),
        new("S1007", "小熊过冬", 12, "自然/科普", "小熊准备过冬，认识四季。", "5.5"),
    ];

    static readonly Song[] Songs =
    [
        new(1, "蜗牛和黄鹂鸟"), new(2, "小星星"), new(3, "两只老虎"), new(4, "数鸭子"),
        new(5, "拔萝卜"), new(6, "小兔子乖乖"), new(7, "世上只有妈妈好"),
    ];

    static Series SeriesOf(string code) => Catalogue.FirstOrDefault(s => s.Code == code);
}
