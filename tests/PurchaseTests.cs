using System.Linq;
using Xunit;

[Collection(GameWorld.Collection)]
public class PurchaseTests
{
    public PurchaseTests() { GameWorld.Open(); }

    static bool Owned(string bootId) { return BootsStore.retrieveBoots().Single(b => b.id == bootId).owned; }

    // With billing unpaid only the first boots are owned, whatever their row holds; a stored
    // purchase counts for its own id only, so a record copied to another boot or a plain "1" does not.
    [Fact]
    public void OnlyFirstBootsAndOwnRecordsCountAsOwned()
    {
        Assert.Equal(new[] { "boots_01" }, BootsStore.retrieveBoots().Where(b => b.owned).Select(b => b.id).ToArray());
        GameWorld.Query("DELETE FROM purchases WHERE id=?", "boots_01");
        Assert.True(Owned("boots_01"));

        PurchaseStore.storePurchase("boots_03");
        Assert.True(Owned("boots_03"));
        Assert.True(BootsStore.retrieveBootById("boots_03").owned);

        GameWorld.Query("UPDATE purchases SET value=(SELECT value FROM purchases WHERE id=?) WHERE id=?", "boots_03", "boots_04");
        GameWorld.Query("UPDATE purchases SET value=? WHERE id=?", "1", "boots_05");
        Assert.False(Owned("boots_04"));
        Assert.False(Owned("boots_05"));
    }

    // A boot is unlocked by achievements only when all of its unlockables are complete; then it is
    // owned and the boot room is flagged for a visit.
    [Fact]
    public void AchievementsUnlockABootOnlyWhenAllAreComplete()
    {
        ProgressStore.storeUnlockable(UnlockableIds.TimeAttackScore01, 1f, true);
        Assert.False(ProgressStore.checkBootUnlocked());
        Assert.False(Owned("boots_03"));
        Assert.False(SettingsStore.retrieveSetting<bool>(SettingsIds.hasToVisitBootRoom));

        ProgressStore.storeUnlockable(UnlockableIds.InviteFriends, 1f, true);
        Assert.True(ProgressStore.checkBootUnlocked());
        Assert.True(Owned("boots_03"));
        Assert.False(Owned("boots_02"));
        Assert.True(SettingsStore.retrieveSetting<bool>(SettingsIds.hasToVisitBootRoom));
    }
}
