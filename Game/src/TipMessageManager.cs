/*
 * Shows one random built-in tip in a text mesh and its shadow each time SetMessage is called.
 */
using UnityEngine;

public class TipMessageManager : MonoBehaviour
{
	public TextMesh Text;
	public TextMesh Shadow;

	public void SetMessage()
	{


		string message= "";



        // Integer Random.Range excludes 13, so values run 0–12; message starts empty and keeps
        // that value for any number without a case.
        int messageRandom = Random.Range(0, 13);

        switch (messageRandom)
		{
		case 0:
            message = "购买魔法饮料和魔法棒赚更多的钱吧！！";
			break;
		case 1:
            message = "无敌模式时可以休息一下您的手指头！";
			break;
		case 3:
            message = "存入银行的钱在游戏结束后利息也会增长！";
			break;
		case 4:
            message = "首富聚会是《小小富翁》的官方社区。有各种活动、添加朋友、私聊等功能";
			break;
		case 5:
            message = "因bug导致的损失的金钱、宝石和利息都会为您恢复。请咨询环境设置-顾客中心-1:1";
			break;
		case 6:
			message = "银行，转盘等在无网络下无法使用。";
			break;
		case 7:
            message = "在无敌模式下想赚更多的钱，你必须升级魔法饮料！";
			break;
		case 8:
            message = "免费宝石充值站 观看广告，即可得到免费宝石";
			break;
		case 9:
            message = "收到优惠券相关信息时请确认游戏公告。";
			break;
		case 10:
            message = "签到等级是以签到次数，宝石购买，捐款，业绩等综合因素来评定的。";
			break;
		case 11:
            message = "如果您需要帮助，请参见环境设置 - 顾客中心的常见问题！";
			break;
		case 12:
            message = "货币单位：万->亿->兆->垓->秭->穰->沟->涧->正->载->极->恒->阿->那->不->无->怯->业->万业...";
			break;
		}
		Text.text = Shadow.text = message;
	}
}
