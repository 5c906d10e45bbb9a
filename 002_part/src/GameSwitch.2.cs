/// <summary>
/// 游戏参数开关逻辑
/// </summary>
public partial class GameSwitch
{
    public delegate void OnshareSuccessHander();
    public delegate void OnshareFailHander();
    public delegate void OnshareRewardHander();
    public delegate void OnshareRankHander();

}
