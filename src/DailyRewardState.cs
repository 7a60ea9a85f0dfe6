/// <summary>
/// State of one daily reward entry; Active and WantMore can be pressed.
/// </summary>
public enum DailyRewardState
{
    Inactive,
    Active,
    ClaimedBack,
    WantMore
}
