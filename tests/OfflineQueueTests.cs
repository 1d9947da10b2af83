using System.Linq;
using Xunit;

[Collection(GameWorld.Collection)]
public class OfflineQueueTests
{
    public OfflineQueueTests() { GameWorld.Open(); }

    /// <summary>The urls of the posts queued, in the order written.</summary>
    static string[] Queued() { return GameWorld.Query("SELECT url FROM pendingPosts ORDER BY id").Select(u => EncryptionHelper.DecryptString((string)u)).ToArray(); }

    static void Send(int playerId) { new GarteNoLogin().sendTimeAttack(new TimeAttackScoreData { playerId = playerId, score = 200 }); }

    // Offline a post is kept on "Check your internet connection"; signed out none is sent. Online
    // they go oldest first (by the time stored, not the order written), and a post the server
    // rejects (an unknown player) is dropped while the queue goes on.
    [Fact]
    public void PostsAreKeptOfflineAndSentOldestFirstOnline()
    {
        SettingsStore.storeSetting(SettingsIds.playerId, 1);
        Send(0);
        Send(999);
        new GarteNoLogin().sendWorldDom(new WorldDomScoreData { id = "worldDom01", index = 1, country = "Brazil", stars = 2, playerGoals = 3 });
        GameWorld.Query("UPDATE pendingPosts SET timestamp = timestamp - id WHERE id <> ?", 2);
        RetryingPostManager.sendPendingPosts();
        GameWorld.Run(0.5f);
        RetryingPostManager.sendPendingPosts();
        GameWorld.Run(0.5f);
        string[] queued = { "/api/soccer/player/{playerId}/timeattack/result", "/api/soccer/player/999/timeattack/result", "/api/soccer/player/{playerId}/worlddom/1/result" };
        Assert.Equal(queued, Queued());

        using (var server = new GameServer())
        {
            SettingsStore.storeSetting(SettingsIds.playerId, 0);
            RetryingPostManager.sendPendingPosts();
            GameWorld.Run(0.5f);
            Assert.Empty(server.Requests());
            Assert.Equal(queued, Queued());

            int player = server.NewPlayer("queue-test");
            SettingsStore.storeSetting(SettingsIds.playerId, player);
            RetryingPostManager.sendPendingPosts();
            GameWorld.Run(1);
            string at = "POST /api/soccer/player/" + player + "/";
            Assert.Equal(new[] { "POST /api/soccer/player/auth 200", at + "worlddom/1/result 200", at + "timeattack/result 200",
                "POST /api/soccer/player/999/timeattack/result 404" }, server.Requests(4));
            Assert.Empty(Queued());
        }
    }

    // A stored row that cannot be read (here one left unencrypted) is dropped, and the queue goes on.
    [Fact]
    public void AnUnreadablePostIsDroppedAndTheQueueGoesOn()
    {
        SettingsStore.storeSetting(SettingsIds.playerId, 1);
        GameWorld.Query("INSERT INTO pendingPosts (timestamp, url, body) VALUES (0, ?, ?)", "/api/soccer/player/1/timeattack/result", "{}");
        Send(0);
        GameWorld.Run(0.5f);
        Assert.Equal(new[] { "/api/soccer/player/{playerId}/timeattack/result" }, Queued());
    }
}
