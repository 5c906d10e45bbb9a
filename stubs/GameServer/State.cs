// Stands in for the game servers' storage: the in-memory data the GameServer stand-in answers from.
// Tests may set any member directly (lock the State object while the server runs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class State
{
    public class Goods { public string Code; public int Num; }
    public class Gift { public long Idx; public int Kind; public string Amount; public string Msg1; public string Msg2; public DateTime Until; }
    public class RedPacket { public string ItemId; public string Amount; public string MpState = "1"; public bool Claimed; }
    public class PayOrder { public string OrderId, UserId, PayType, Describe, Amount; [System.Text.Json.Serialization.JsonIgnore] public bool Paid; public bool Confirmed; } // Paid: only a test's own call, never the data file
    public class TopEntry { public string UserId, Vi, Nickname, HeadImage; public long DataVal; }
    public class RankEntry { public string UserID, Nickname; public int Item1, Item2; public long Score, Count, UseGem, UseWingGem, UseMinigame; }
    public class TeamEntry { public string UserID, Nickname; public int Item1, Item2; public Dictionary<string, long> Values = new Dictionary<string, long>(); }

    public TimeSpan TimeOffset;                                                       // added to the server clock
    public string ClientVersion;                                                      // current game version: an older one must update
    public Dictionary<string, string> Switches = new Dictionary<string, string>();     // switchCode -> status
    public Dictionary<int, List<string>> Notices = new Dictionary<int, List<string>>(); // noticeCategory -> contents
    public Dictionary<string, List<Goods>> RedeemCodes = new Dictionary<string, List<Goods>>();
    public HashSet<string> UsedRedeemCodes = new HashSet<string>();
    public Dictionary<string, List<Gift>> Gifts = new Dictionary<string, List<Gift>>(); // userID -> gift box
    public Dictionary<string, int> VipLevels = new Dictionary<string, int>();           // userID -> level
    public Dictionary<string, string> SaveBlobs = new Dictionary<string, string>();     // userID -> userData
    public List<string> ClientMessages = new List<string>();
    public string BossSwitch = "1";
    public List<RedPacket> RedPackets = new List<RedPacket>();                          // handed out in order
    public Dictionary<string, RedPacket> RedPacketOrders = new Dictionary<string, RedPacket>(); // orderid -> packet
    public byte[] UpdatePackage;                                                      // null = no update
    public string UpdateVersion;
    public int UpdateFileId = 1, UpgradeType = 2;
    public int DownloadCuts;                                                          // the next N download.do replies stop halfway
    public Dictionary<string, PayOrder> PayOrders = new Dictionary<string, PayOrder>(); // out_trade_no -> order
    public List<TopEntry> Tops = new List<TopEntry>();                                  // top/save.do, best per userId+vi
    public Dictionary<string, RankEntry> ScoreRanks = new Dictionary<string, RankEntry>();  // total (floor) rank
    public Dictionary<string, RankEntry> DonateRanks = new Dictionary<string, RankEntry>();
    public Dictionary<string, Dictionary<string, RankEntry>> MoneyWar = new Dictionary<string, Dictionary<string, RankEntry>>(); // KST "yyyyMMddHH" round -> userID
    public Dictionary<string, Dictionary<string, TeamEntry>> TeamWar = new Dictionary<string, Dictionary<string, TeamEntry>>();  // KST "yyyyMMdd" round -> userID
    public int ScoreOpen;                                                             // team war: 0 shows values
    public long NextId = 1;

    public DateTime Now() { return DateTime.Now + TimeOffset; }
    public long UnixNow() { return DateTimeOffset.UtcNow.Add(TimeOffset).ToUnixTimeSeconds(); }
    public DateTime Kst() { return DateTime.UtcNow + TimeOffset + TimeSpan.FromHours(9); }

    public static State Load(string file)
    {
        if (file == null || !File.Exists(file)) return new State();
        var o = new JsonSerializerOptions { IncludeFields = true, AllowTrailingCommas = true, ReadCommentHandling = JsonCommentHandling.Skip };
        return JsonSerializer.Deserialize<State>(File.ReadAllText(file), o) ?? new State();
    }
}
