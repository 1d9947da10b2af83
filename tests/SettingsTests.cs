using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection(GameWorld.Collection)]
public class SettingsTests
{
    static string Raw(string id) { var rows = GameWorld.Query("SELECT value FROM settings WHERE id=?", id); return rows.Count > 0 ? (string)rows[0] : null; }

    // Each kind of value comes back as stored, whatever the device's number format; bools are "1"/"0".
    // Config values and the bundled formations read their decimals with dots too.
    [Fact]
    public void ValuesRoundTripInAnyCulture()
    {
        GameWorld.Open();
        CultureInfo before = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            SettingsStore.storeSetting(SettingsIds.country, "Brazil");
            SettingsStore.storeSetting(SettingsIds.numberOfGames, 12);
            SettingsStore.storeSetting(SettingsIds.isMuted, true);
            SettingsStore.storeSetting(SettingsIds.fcPlayerLevel, 3.75f);
            Assert.Equal("Brazil", SettingsStore.retrieveSetting<string>(SettingsIds.country));
            Assert.Equal(12, SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames));
            Assert.True(SettingsStore.retrieveSetting<bool>(SettingsIds.isMuted));
            Assert.Equal("1", Raw(SettingsIds.isMuted));
            Assert.Equal(3.75f, SettingsStore.retrieveSetting<float>(SettingsIds.fcPlayerLevel));
            GameWorld.Query("CoreData", "INSERT INTO config VALUES (?, ?)", new object[] { "testFloat", "0.5" });
            Assert.Equal(0.5f, ConfigStore.retrieveConfig<float>("testFloat"));
            Assert.Equal(new Vector3(0, 1.8f, -20), FormationsStore.retrieveFormationAndCameraById("Formation_01_01", "Camera_01").cameraPosition);
        }
        finally { Thread.CurrentThread.CurrentCulture = before; }
    }

    // An account's achievement progress, which the server sends as text, reads with a dot too.
    [Fact]
    public void AccountAchievementsReadInAnyCulture()
    {
        GameWorld.Open();
        using (var server = new GameServer())
        {
            int id = server.NewPlayer("device-de");
            SettingsStore.storeSetting(SettingsIds.playerId, id);
            new GarteNoLogin().sendAchievementState(id, UnlockableIds.BeatWorldDomLevel01, 0.5f);
            GameWorld.Until(() => server.Requests().Length == 2);
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                UserData account = null;
                var login = new GarteNoLogin();
                login.fetchProfileComplete += user => account = user;
                login.fetchPlayerProfile(id);
                GameWorld.Until(() => account != null);
                Assert.Equal(0.5f, account.achievements[0].progress);
            }
            finally { Thread.CurrentThread.CurrentCulture = before; }
        }
    }

    // Encrypted ids keep no plain value in Progress.db, read back through the id they were stored
    // under (also the defaults SqliteUtils writes), and a value moved to another id reads as nothing.
    [Fact]
    public void EncryptedIdsHideTheirValueAndBindItToTheId()
    {
        GameWorld.Open();
        Assert.Equal("boots_01", SettingsStore.retrieveSetting<string>(SettingsIds.bootId));
        Assert.Equal(0, SettingsStore.retrieveSetting<int>(SettingsIds.playerId));
        Assert.NotEqual("0", Raw(SettingsIds.playerId));

        SettingsStore.storeSetting(SettingsIds.playerId, 4711);
        Assert.DoesNotContain("4711", Raw(SettingsIds.playerId));
        Assert.Equal(4711, SettingsStore.retrieveSetting<int>(SettingsIds.playerId));
        SettingsStore.storeSetting(SettingsIds.hasPurchased, true);
        Assert.True(SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased));

        GameWorld.Query("UPDATE settings SET value=? WHERE id=?", Raw(SettingsIds.playerId), SettingsIds.facebookPlayerId);
        Assert.Null(SettingsStore.retrieveSetting<string>(SettingsIds.facebookPlayerId));
        GameWorld.Query("UPDATE settings SET value=? WHERE id=?", "4711", SettingsIds.playerId);
        Assert.Equal(0, SettingsStore.retrieveSetting<int>(SettingsIds.playerId));
    }

    // Progress from version 1 (a build up to 319) is carried over at the start: plain and
    // twice-encrypted ids are encrypted once, owned purchases ("1") are kept as owned, and queued
    // posts are moved to the new queue, encrypted.
    [Fact]
    public void VersionOneProgressIsCarriedOver()
    {
        string twice = EncryptionHelper.EncryptString(SettingsIds.bootId + EncryptionHelper.EncryptString(SettingsIds.bootId + "boots_03"));
        GameWorld.Open("CREATE TABLE settings (id TEXT PRIMARY KEY, value TEXT); CREATE TABLE purchases (id TEXT PRIMARY KEY, value TEXT);"
            + "CREATE TABLE pendingPosts (timestamp INTEGER, url TEXT, body TEXT);"
            + "INSERT INTO settings VALUES (@1, @2), (@3, @4), (@5, @6), (@7, @8); INSERT INTO purchases VALUES (@9, @10), (@11, @12);"
            + "INSERT INTO pendingPosts VALUES (@13, @14, @15);",
            "version", "1.3.6", "buildNumber", "300", "playerId", "7", "bootId", twice, "boots_04", "1", "boots_05", "0",
            1, "/api/soccer/player/{playerId}/timeattack/result", "{\"points\": 500}");
        Assert.Equal(7, SettingsStore.retrieveSetting<int>(SettingsIds.playerId));
        Assert.Equal("boots_03", SettingsStore.retrieveSetting<string>(SettingsIds.bootId));
        Assert.True(PurchaseStore.retrievePurchase("boots_04"));
        Assert.False(PurchaseStore.retrievePurchase("boots_05"));
        Assert.Equal("/api/soccer/player/{playerId}/timeattack/result", EncryptionHelper.DecryptString((string)GameWorld.Query("SELECT url FROM pendingPosts")[0]));
        Assert.Equal(AppConfig.version, Raw(SettingsIds.version));
        Assert.Empty(Engine.Errors);
    }
}
