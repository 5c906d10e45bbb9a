// Stands in for the game servers' logic: the protocol API (plain and AES), the form endpoints and the egg
// time service. Answers are computed from the requests and the State.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public partial class GameServer
{
    // Key string of NetworkConstant.TOUCHTOUCH_AES_KEY: AES-128-ECB-PKCS7 over UTF-8, Base64 on the wire.
    public const string AesKey = "AES_KEY_16_CHARS";
    static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] WarCats = { "getMoney", "donateMoney", "touchCount", "feverCount", "buildCount", "playTime", "rulletCount" };
    static readonly string[] WarLists = { "warRankGetmoneyList", "warRankDonatemoneyList", "warRankTouchcountList", "warRankFevercountList", "warRankBuildList", "warRankPlaytimeList", "warRankRulletList" };

    public static string Encrypt(string text)
    {
        using (var aes = Aes.Create()) { aes.Key = Encoding.UTF8.GetBytes(AesKey); return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7)); }
    }

    public static string Decrypt(string base64)
    {
        using (var aes = Aes.Create()) { aes.Key = Encoding.UTF8.GetBytes(AesKey); return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(base64.Trim()), PaddingMode.PKCS7)); }
    }

    static Resp Json(JsonNode o) { return new Resp { Body = Encoding.UTF8.GetBytes(o.ToJsonString(JsonOut)) }; }

    Resp Route(Req r)
    {
        if (r.Path == "/protocol.api" || r.Path == "/protocolAES.api")
        {
            bool aes = r.Path == "/protocolAES.api";
            JsonObject q;
            try { var text = Encoding.UTF8.GetString(r.Body).Trim('\uFEFF', ' ', '\r', '\n'); q = JsonNode.Parse(aes ? Decrypt(text) : text) as JsonObject; }
            catch (Exception e) { return Text(400, "bad request: " + e.Message); }
            if (q == null) return Text(400, "bad request: not a JSON object");
            var reply = Protocol(q).ToJsonString(JsonOut);
            return aes ? Text(200, Encrypt(reply)) : new Resp { Body = Encoding.UTF8.GetBytes(reply) };
        }
        var f = Form(r);
        switch (r.Path)
        {
            case "/xiaoxiaotime": return Json(new JsonObject { ["time"] = State.UnixNow() });
            case "/xiaoxiaoboss": return Json(new JsonObject { ["Boss_Switch"] = State.BossSwitch });
            case "/api/game/upgrade/check.do": return CheckUpdate(f);
            case "/api/base/download.do": return Download(r, f);
            case "/api/game/notice/get.do":
                {
                    int cat; int.TryParse(Get(f, "noticeCategory"), out cat);
                    List<string> list;
                    var notices = new JsonArray();
                    if (State.Notices.TryGetValue(cat, out list)) foreach (var n in list) notices.Add(new JsonObject { ["content"] = n });
                    return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success", ["notices"] = notices });
                }
            case "/api/game/switch/get.do":
                {
                    var info = new JsonArray();
                    foreach (var kv in State.Switches) info.Add(new JsonObject { ["switchCode"] = kv.Key, ["status"] = kv.Value });
                    return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success", ["switchInfo"] = info });
                }
            case "/api/game/redeem.do":
                {
                    var code = Get(f, "redeemCode");
                    List<State.Goods> goods;
                    if (!State.RedeemCodes.TryGetValue(code, out goods)) return Json(new JsonObject { ["statusCode"] = 404, ["msg"] = "兑换码无效" });
                    if (State.UsedRedeemCodes.Contains(code)) return Json(new JsonObject { ["statusCode"] = 409, ["msg"] = "兑换码已被使用" });
                    var arr = new JsonArray();
                    foreach (var g in goods) arr.Add(new JsonObject { ["goodsCode"] = g.Code, ["num"] = g.Num });
                    return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success", ["giftPackageInfos"] = new JsonArray(new JsonObject { ["redeemCode"] = code, ["goods"] = arr }) });
                }
            case "/api/game/redeem/notify.do":
                {
                    var code = Get(f, "redeemCode");
                    if (!State.RedeemCodes.ContainsKey(code)) return Json(new JsonObject { ["statusCode"] = 404, ["msg"] = "兑换码无效" });
                    State.UsedRedeemCodes.Add(code);
                    return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success" });
                }
            case "/api/user/top/query.do":
                {
                    int no, size;
                    if (!int.TryParse(Get(f, "pageNo"), out no) || no < 1) no = 1;
                    if (!int.TryParse(Get(f, "pageSize"), out size) || size < 1) size = 50;
                    var tops = new JsonArray();
                    foreach (var t in State.Tops.Where(t => t.Vi == Get(f, "vi")).OrderByDescending(t => t.DataVal).Skip((no - 1) * size).Take(size))
                        tops.Add(new JsonObject { ["userId"] = t.UserId, ["headImage"] = t.HeadImage, ["nickname"] = t.Nickname, ["topDataVal"] = t.DataVal.ToString() });
                    return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success", ["tops"] = tops });
                }
            case "/api/user/top/save.do":
                {
                    long val = (long)Num(Get(f, "dataVal"));
                    var t = State.Tops.FirstOrDefault(x => x.UserId == Get(f, "userId") && x.Vi == Get(f, "vi"));
                    if (t == null) State.Tops.Add(t = new State.TopEntry { UserId = Get(f, "userId"), Vi = Get(f, "vi"), DataVal = val });
                    t.Nickname = Get(f, "nickname");
                    t.HeadImage = Get(f, "headImage");
                    t.DataVal = Math.Max(t.DataVal, val);
                    return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success" });
                }
            case "/omsweixinpayinfo":
            case "/omsalipayinfo":
                {
                    var o = new State.PayOrder { OrderId = State.Now().ToString("yyyyMMddHHmmss") + (State.NextId++).ToString("D6"), UserId = Get(f, "user_id"),
                        PayType = Get(f, "pay_type"), Describe = Get(f, "shop_describe"), Amount = Get(f, "total_amount") };
                    State.PayOrders[o.OrderId] = o;
                    var info = "out_trade_no=" + o.OrderId + "&subject=" + Uri.EscapeDataString(o.Describe) + "&total_amount=" + o.Amount + "&pay_type=" + Uri.EscapeDataString(o.PayType);
                    return Json(new JsonObject { ["return_code"] = "1", ["out_trade_no"] = o.OrderId, ["orderInfo"] = info });
                }
            case "/omspayinfoconfirm":
                {
                    State.PayOrder o;
                    bool ok = State.PayOrders.TryGetValue(Get(f, "out_trade_no"), out o) && o.Paid && !o.Confirmed; // no payment is ever made here
                    if (ok) o.Confirmed = true;
                    return Json(new JsonObject { ["return_code"] = ok ? 1 : 0, ["out_trade_no"] = Get(f, "out_trade_no") });
                }
            case "/omsxiaoxiaofuweng":
                {
                    if (State.RedPackets.Count == 0) return Json(new JsonObject { ["redpackage_return_code"] = "0", ["msg"] = "红包已领完" });
                    var p = State.RedPackets[0];
                    State.RedPackets.RemoveAt(0);
                    var id = "RP" + State.Now().ToString("yyyyMMddHHmmss") + (State.NextId++).ToString("D6");
                    State.RedPacketOrders[id] = p;
                    return Json(new JsonObject { ["redpackage_return_code"] = "1", ["redpackage_amount"] = p.Amount, ["redpackage_itemid"] = p.ItemId,
                        ["redpackage_orderid"] = id, ["wx_mp_openid_state"] = p.MpState });
                }
            case "/omsxiaoxiaofuwengconfirm":
                {
                    State.RedPacket p;
                    bool ok = State.RedPacketOrders.TryGetValue(Get(f, "redpackage_orderid"), out p) && !p.Claimed;
                    if (ok) p.Claimed = true;
                    return Json(new JsonObject { ["result_code"] = ok ? "1" : "0" });
                }
        }
        return Text(404, "not found: " + r.Path);
    }

    Resp CheckUpdate(Dictionary<string, string> f)
    {
        if (State.UpdatePackage == null || Get(f, "currentVersion") == State.UpdateVersion)
            return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "no update", ["isUpgrade"] = 0 });
        return Json(new JsonObject { ["statusCode"] = 200, ["msg"] = "success", ["isUpgrade"] = 1, ["version"] = State.UpdateVersion,
            ["upgradeType"] = State.UpgradeType, ["fileId"] = State.UpdateFileId });
    }

    // The package bytes, whole or the "Range: bytes=a-b" part (also "a-" and "-n"); State.DownloadCuts drops replies halfway.
    Resp Download(Req r, Dictionary<string, string> f)
    {
        var data = State.UpdatePackage;
        if (data == null || Get(f, "attId") != State.UpdateFileId.ToString()) return Text(404, "no such file");
        string range;
        bool cut = State.DownloadCuts > 0 && State.DownloadCuts-- > 0;
        if (!r.Headers.TryGetValue("Range", out range) || !range.StartsWith("bytes="))
            return new Resp { Type = "application/octet-stream", Body = data, Cut = cut, Extra = "Accept-Ranges: bytes\r\n" };
        var ab = range.Substring(6).Split(',')[0].Split('-');
        long len = data.Length, from, to;
        if (ab[0].Trim() == "") { from = Math.Max(0, len - long.Parse(ab[1])); to = len - 1; }
        else { from = long.Parse(ab[0]); to = ab.Length > 1 && ab[1].Trim() != "" ? Math.Min(long.Parse(ab[1]), len - 1) : len - 1; }
        if (from >= len || from > to) return new Resp { Code = 416, Type = "text/plain", Body = new byte[0], Extra = "Content-Range: bytes */" + len + "\r\n" };
        var part = new byte[to - from + 1];
        Array.Copy(data, from, part, 0, part.Length);
        return new Resp { Code = 206, Type = "application/octet-stream", Body = part, Cut = cut, Extra = "Accept-Ranges: bytes\r\nContent-Range: bytes " + from + "-" + to + "/" + len + "\r\n" };
    }

    static string Get(Dictionary<string, string> f, string k) { string v; return f.TryGetValue(k, out v) ? v : ""; }
    static string Str(JsonObject q, string k) { var n = q[k]; return n == null ? "" : n.ToString(); }
    static double Num(string s) { double d; return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? Math.Floor(d) : 0; }
    static long Lng(JsonObject q, string k) { return (long)Num(Str(q, k)); }
    // Versions compare by their numbers when both are numbered (1.0.10 > 1.0.9), else as text.
    static bool Older(string sent, string current) { Version a, b; return Version.TryParse(sent, out a) && Version.TryParse(current, out b) ? a < b : string.CompareOrdinal(sent, current ?? "") < 0; }
    static void Fail(JsonObject o, string msg) { o["resultCode"] = 0; o["resultMessage"] = msg; }
    string RoundKey(int hoursBack) { return State.Kst().AddHours(-hoursBack).ToString("yyyyMMddHH"); }
    string WarKey(int daysBack) { return State.Kst().AddDays(-daysBack).ToString("yyyyMMdd"); }
    int Vip(string user) { int v; return State.VipLevels.TryGetValue(user, out v) ? v : 0; }
    static int Team(string user) { return string.IsNullOrEmpty(user) ? 0 : user[user.Length - 1] % 2; }

    // P and A protocols, dispatched on requestProtocol.
    JsonObject Protocol(JsonObject q)
    {
        string p = Str(q, "requestProtocol"), user = Str(q, "userID");
        var now = State.Now().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        var o = new JsonObject { ["responseProtocol"] = p, ["resultCode"] = 1, ["resultMessage"] = "success", ["currentTimeAtServer"] = State.UnixNow(), ["moneyWarCount"] = RoundKey(0) };
        switch (p)
        {
            case "protocolDateCheck": o["resultMessage"] = now; break;
            case "protocolVersionCheck":
                if (Older(Str(q, "version"), State.ClientVersion)) Fail(o, "发现新版本 " + State.ClientVersion + "，请更新后再进入游戏。");
                else o["resultMessage"] = "version " + Str(q, "version");
                break;
            case "protocolRulletDate": o["今日"] = now; break;
            case "protocolVipListR": o["vipLevel"] = Vip(user); break;
            case "protocolGiftListR": o["giftList"] = GiftList(user); break;
            case "protocolGiftListU":
                {
                    List<State.Gift> box;
                    long idx = Lng(q, "idx");
                    var g = State.Gifts.TryGetValue(user, out box) ? box.FirstOrDefault(x => x.Idx == idx && x.Until > State.Now()) : null;
                    if (g == null) { Fail(o, "礼物不存在或已过期"); break; }
                    box.Remove(g);
                    o["礼物种类"] = g.Kind; o["数量"] = g.Amount; o["resultMessage"] = "已领取礼物"; o["giftList"] = GiftList(user);
                    break;
                }
            case "protocolSave": State.SaveBlobs[user] = Str(q, "userData"); break;
            case "protocolLoad":
                {
                    string blob;
                    if (State.SaveBlobs.TryGetValue(user, out blob)) o["userData"] = blob; else Fail(o, "没有服务器存档");
                    break;
                }
            case "protocolClientMessage": State.ClientMessages.Add(user + ": " + Str(q, "message")); break;
            case "protocolScoreRankR":
                {
                    if (user != "") { var e = Entry(State.ScoreRanks, q); e.Score = Math.Max(e.Score, Lng(q, "score")); }
                    var list = new JsonArray();
                    foreach (var e in State.ScoreRanks.Values.OrderByDescending(x => x.Score).Take(100))
                        list.Add(new JsonObject { ["userID"] = e.UserID, ["nickname"] = e.Nickname, ["item1"] = e.Item1, ["item2"] = e.Item2, ["score"] = e.Score });
                    o["scoreRankList"] = list;
                    break;
                }
            case "protocolDonateRankR":
                {
                    if (user != "") { var e = Entry(State.DonateRanks, q); e.Count = Lng(q, "count"); e.Score = Lng(q, "score"); }
                    var list = new JsonArray();
                    foreach (var e in State.DonateRanks.Values.OrderByDescending(x => x.Score).ThenByDescending(x => x.Count).Take(100))
                        list.Add(new JsonObject { ["userID"] = e.UserID, ["nickname"] = e.Nickname, ["donateCount"] = e.Count, ["donateScore"] = e.Score, ["count"] = e.Count, ["score"] = e.Score });
                    o["donateRankList"] = list;
                    break;
                }
            case "protocolMoneyWarRankCU":
                {
                    Dictionary<string, State.RankEntry> round;
                    if (!State.MoneyWar.TryGetValue(RoundKey(0), out round)) State.MoneyWar[RoundKey(0)] = round = new Dictionary<string, State.RankEntry>();
                    var e = Entry(round, q);
                    e.Score = Math.Max(e.Score, Lng(q, "score"));
                    e.UseGem = Lng(q, "useGem"); e.UseWingGem = Lng(q, "useWingGem"); e.UseMinigame = Lng(q, "useMinigame");
                    MoneyWarLists(o, user);
                    break;
                }
            case "protocolIsAvailableMoneyWarRankR": break;
            case "protocolMoneyWarRankR": MoneyWarLists(o, user); break;
            case "protocolMoneyWarRankResultR": MoneyWarResult(o, user); break;
            case "protocolMoneyWarRankHistoryR":
                {
                    var list = new JsonArray();
                    for (int h = 5; h >= 1; h--)
                    {
                        var ranked = Ranked(RoundKey(h));
                        int mine = ranked.FindIndex(x => x.UserID == user);
                        list.Add(new JsonObject { ["moneyWarCount"] = (State.Kst().AddHours(-h).Hour + 1).ToString(), ["sumScore"] = ranked.Sum(x => x.Score).ToString(),
                            ["moneyWarResult"] = mine < 0 ? "未参加" : "第" + (mine + 1) + "名" });
                    }
                    o["moneyWarRankHistoryList"] = list;
                    break;
                }
            case "protocolWarRankCU":
                {
                    Dictionary<string, State.TeamEntry> round;
                    if (!State.TeamWar.TryGetValue(WarKey(0), out round)) State.TeamWar[WarKey(0)] = round = new Dictionary<string, State.TeamEntry>();
                    State.TeamEntry e;
                    if (!round.TryGetValue(user, out e)) round[user] = e = new State.TeamEntry { UserID = user };
                    e.Nickname = Str(q, "nickname"); e.Item1 = (int)Lng(q, "item1"); e.Item2 = (int)Lng(q, "item2");
                    foreach (var c in WarCats) e.Values[c] = Lng(q, c);
                    TeamWar(o, WarKey(0), user, State.ScoreOpen);
                    break;
                }
            case "protocolPreWarRankR": TeamWar(o, WarKey(1), user, 0); break;
            default: Fail(o, "unknown protocol: " + p); break;
        }
        return o;
    }

    State.RankEntry Entry(Dictionary<string, State.RankEntry> d, JsonObject q)
    {
        var user = Str(q, "userID");
        State.RankEntry e;
        if (!d.TryGetValue(user, out e)) d[user] = e = new State.RankEntry { UserID = user };
        e.Nickname = Str(q, "nickname");
        e.Item1 = (int)Lng(q, "item1"); e.Item2 = (int)Lng(q, "item2");
        return e;
    }

    JsonArray GiftList(string user)
    {
        var list = new JsonArray();
        List<State.Gift> box;
        if (State.Gifts.TryGetValue(user, out box))
            foreach (var g in box.Where(x => x.Until > State.Now()))
                list.Add(new JsonObject { ["idx"] = g.Idx, ["礼物种类"] = g.Kind, ["数量"] = g.Amount, ["消息1"] = g.Msg1 ?? "", ["消息2"] = g.Msg2 ?? "",
                    ["remaindate"] = g.Until.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + ".0" });
        return list;
    }

    List<State.RankEntry> Ranked(string round)
    {
        Dictionary<string, State.RankEntry> d;
        return State.MoneyWar.TryGetValue(round, out d) ? d.Values.OrderByDescending(x => x.Score).ToList() : new List<State.RankEntry>();
    }

    // This round's and the previous round's lists; a round is one KST hour.
    void MoneyWarLists(JsonObject o, string user)
    {
        for (int i = 0; i < 2; i++)
        {
            var ranked = Ranked(RoundKey(i));
            var list = new JsonArray();
            foreach (var e in ranked.Take(100))
                list.Add(new JsonObject { ["userID"] = e.UserID, ["nickname"] = e.Nickname, ["vipLevel"] = Vip(e.UserID), ["item1"] = e.Item1, ["item2"] = e.Item2, ["score"] = e.Score });
            int mine = ranked.FindIndex(x => x.UserID == user);
            string sfx = i == 0 ? "" : "Pre";
            o["moneyWarRankList" + sfx] = list;
            o["myWarRank" + sfx] = mine < 0 ? -1 : mine + 1;
            o["moneyWarRankSumScore" + sfx] = ranked.Count;
        }
    }

    // Honours over the finished rounds: summed score and the times placed 1st, 2nd, 3rd and in the top 10.
    void MoneyWarResult(JsonObject o, string user)
    {
        var sums = new Dictionary<string, long[]>();
        var names = new Dictionary<string, string>();
        foreach (var key in State.MoneyWar.Keys.Where(k => string.CompareOrdinal(k, RoundKey(0)) < 0).ToList())
        {
            var ranked = Ranked(key);
            for (int i = 0; i < ranked.Count; i++)
            {
                long[] s;
                if (!sums.TryGetValue(ranked[i].UserID, out s)) sums[ranked[i].UserID] = s = new long[5];
                names[ranked[i].UserID] = ranked[i].Nickname;
                s[0] += ranked[i].Score;
                if (i < 3) s[i + 1]++;
                if (i < 10) s[4]++;
            }
        }
        var list = new JsonArray();
        int rank = 0;
        foreach (var kv in sums.OrderByDescending(x => x.Value[0]).Take(100))
            list.Add(new JsonObject { ["userID"] = kv.Key, ["vipLevel"] = Vip(kv.Key), ["rank"] = (++rank).ToString(), ["nickname"] = names[kv.Key], ["score"] = kv.Value[0].ToString(),
                ["grade1"] = kv.Value[1].ToString(), ["grade2"] = kv.Value[2].ToString(), ["grade3"] = kv.Value[3].ToString(), ["grade10"] = kv.Value[4].ToString() });
        o["moneyWarRankResultList"] = list;
        o["myWarRankScore"] = sums.ContainsKey(user) ? sums[user][0] : -1;
    }

    // Team war of one KST day: teams by the parity of the last character of the userID.
    void TeamWar(JsonObject o, string key, string user, int scoreOpen)
    {
        Dictionary<string, State.TeamEntry> round;
        var all = State.TeamWar.TryGetValue(key, out round) ? round.Values.ToList() : new List<State.TeamEntry>();
        int myTeam = Team(user);
        var total = new JsonObject();
        var myRank = new JsonObject();
        for (int t = 0; t < 2; t++)
        {
            var sums = new JsonObject();
            foreach (var c in WarCats) sums[c] = all.Where(e => Team(e.UserID) == t).Sum(e => V(e, c));
            total["team" + (t + 1)] = sums;
        }
        for (int c = 0; c < WarCats.Length; c++)
        {
            var cat = WarCats[c];
            var teams = new[] { all.Where(e => Team(e.UserID) == 0).OrderByDescending(e => V(e, cat)).ToList(), all.Where(e => Team(e.UserID) == 1).OrderByDescending(e => V(e, cat)).ToList() };
            var rows = new JsonArray();
            for (int i = 0; i < Math.Min(50, Math.Max(teams[0].Count, teams[1].Count)); i++)
            {
                var row = new JsonObject();
                for (int t = 0; t < 2; t++)
                    if (i < teams[t].Count)
                        row["team" + (t + 1)] = new JsonObject { ["userID"] = teams[t][i].UserID, ["nickname"] = teams[t][i].Nickname, ["score"] = V(teams[t][i], cat), ["item1"] = teams[t][i].Item1, ["item2"] = teams[t][i].Item2 };
                rows.Add(row);
            }
            o[WarLists[c]] = rows;
            int mine = teams[myTeam].FindIndex(e => e.UserID == user);
            myRank[cat] = mine < 0 ? -1 : mine + 1;
        }
        o["rankTotal"] = total; o["scoreOpen"] = scoreOpen; o["team1Name"] = "红队"; o["team2Name"] = "蓝队"; o["teamNo"] = myTeam;
        o["teamDesc"] = "ID最后一位字符编码为偶数→红队，奇数→蓝队"; o["myRank"] = myRank; o["warCount"] = key;
    }

    static long V(State.TeamEntry e, string c) { long v; return e.Values.TryGetValue(c, out v) ? v : 0; }
}
