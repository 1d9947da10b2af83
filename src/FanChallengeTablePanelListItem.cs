/// <summary>
/// League table row in the fixture hub's small table panel; it shows what a table row shows.
/// </summary>
public class FanChallengeTablePanelListItem : FanChallengeTableListItem {
}
