// The game's three scenes, built in code for the engine stand-in: each holds only the objects the
// game's scripts look up there (by name, tag or type) and the inspector fields their code uses.
using System;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// The scene Program loads first, before any command is read.
    /// </summary>
    public const string First = "Splash";

    /// <summary>
    /// Each name is bound to the method that builds that scene's objects.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(First, BuildSplash);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Game", BuildGame);
    }

    static void BuildSplash()
    {
        Make("FlagManager").AddComponent<FlagManager>();
        Make("SplashMenu").AddComponent<SplashMenu>().menuCamera = MenuCamera(0);
    }

    static void BuildMain()
    {
        // The menu camera's return value is dropped here; the object stays in the scene under its
        // MenuCamera tag.
        MenuCamera(0);
        Shared();
        var app = Make("App").AddComponent<App>();
        app.squareSprite = Resources.Load<Sprite>("Menus/square");
        app.bgSprite = Resources.Load<Sprite>("Menus/background");
        var merchandise = Make("MerchandiseManager").AddComponent<MerchandiseManager>();
        // Shared must run before this line, because it creates the AvatarManager and fills the
        // shirtNames read here.
        merchandise.shirtTypes = AvatarManager.instance.shirtNames;
        merchandise.topShirtSprites = Sprites("Merchandise/top_shirt_", 4);
        merchandise.merchandiseKeys = (MerchandiseManager.MerchKey[])Enum.GetValues(typeof(MerchandiseManager.MerchKey));
        // One prefab per MerchKey value, all of them the same MerchandiseItem, so
        // merchandisePrefabs is always as long as merchandiseKeys.
        merchandise.merchandisePrefabs = Array.ConvertAll(merchandise.merchandiseKeys, k => Resources.Load<GameObject>("Prefabs/Items/HD/MerchandiseItem"));
        Make("RefreshProfile").AddComponent<RefreshProfile>();
        Make("MenuTouchTracker").AddComponent<MenuTouchTracker>();
    }

    /// <summary>The pitch faces +z: goal line at z = 0.25, posts at x = ±3.75, crossbar at 2.44.</summary>
    static void BuildGame()
    {
        int pitch = LayerMask.NameToLayer(LayerNames.PitchLayer), game = LayerMask.NameToLayer("Game");
        Camera hud = MenuCamera(1);
        // The HUD camera draws every layer except pitch and game, and the game camera below draws
        // only those two. If pitch were layer 8 and game layer 9, this mask would clear bits 8 and
        // 9.
        hud.cullingMask = ~((1 << pitch) | (1 << game));
        Shared();
        Make("App").AddComponent<App>();
        Make("MenuTouchTracker").AddComponent<MenuTouchTracker>();

        var cameraObject = Make("GameCamera", new Vector3(0, 10, -40));
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        camera.cullingMask = (1 << pitch) | (1 << game);
        var gameCamera = cameraObject.AddComponent<GameCamera>();

        var formations = Make("FormationManager").AddComponent<FormationManager>();
        formations.defenderPrefab = Resources.Load<GameObject>("Prefabs/Game/Defender");
        formations.cameraTransform = cameraObject.transform;

        var balls = Make("BallManager").AddComponent<BallManager>();
        balls.ballPrefab = Resources.Load<GameObject>("Prefabs/Game/Ball");
        balls.goldenBallPrefab = Resources.Load<GameObject>("Prefabs/Game/GoldenBall");
        // The delivery points, under the BallManager that the match moves to the camera (1.8 m up):
        // on the ground ahead of the kicker, to one side; each rolls the ball across along its right.
        float[] side = { -3f, -3.5f, -2.5f, -3f, -3f };
        // The three arrays are read together by index. BallPoint1 therefore sits at (-3.5, -1.69,
        // 4.5) with power 5. Lifted 1.8 with the BallManager, each point ends up 0.11 above the
        // ground.
        float[] ahead = { 4f, 4.5f, 3.5f, 3.8f, 4f };
        float[] power = { 4f, 5f, 3f, 4.5f, 4f };
        for (int i = 0; i < 5; i++)
            Make("BallPoint" + i, new Vector3(side[i], -1.69f, ahead[i]), balls.transform).AddComponent<BallPoint>().power = power[i];

        var keeperObject = Make("GoalKeeper", new Vector3(0, 0, 1), null, game);
        var keeperBox = keeperObject.AddComponent<BoxCollider>();
        // The keeper's trigger box spans x from -4 to 4 and y from 0 to 2.6, so it covers the
        // whole mouth between the posts at ±3.75 and under the 2.44 bar.
        keeperBox.size = new Vector3(8f, 2.6f, 0.5f);
        keeperBox.center = new Vector3(0, 1.3f, 0);
        keeperBox.isTrigger = true;
        var builder = keeperObject.AddComponent<PlayerBuilder>();
        builder.hairMaterial = new Material(); builder.skinMaterial = new Material(); builder.shirtMaterial = new Material();
        builder.socksMaterial = new Material(); builder.shortsMaterial = new Material();
        var keeper = keeperObject.AddComponent<GoalKeeper>();
        var model = Make("Model", Vector3.zero, keeperObject.transform, game);
        keeper.goalKeeperModel = model.transform;
        // Each space-separated entry gives a state name and a number, followed by either ":loop"
        // or ">onAnimationEnd". Only Idle_Anim and StepJump_Anim loop.
        model.AddComponent<Animator>().states = "Idle_Anim:1:loop StepJump_Anim:0.4:loop StandUp_Anim:0.8>onAnimationEnd "
            + "HighCatch_Anim:0.6>onAnimationEnd MidCatch_Anim:0.6>onAnimationEnd LowCatch_Anim:0.6>onAnimationEnd "
            + "HighDive_Anim:0.9>onAnimationEnd MidDive_Anim:0.9>onAnimationEnd LowDive_Anim:0.9>onAnimationEnd";
        // These components sit on the Model child, the same transform that goalKeeperModel points
        // to.
        model.AddComponent<AnimationHandler>();
        model.AddComponent<GoalKeeperAnimator>();

        Make("EntityManager").AddComponent<EntityManager>();

        // The slab is 1 thick and centred at y -0.5, so its top lies at y 0.
        Solid("Pitch", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), TagNames.Pitch, pitch);
        // The posts are 2.44 tall and centred at 1.22, so they rise from 0 to 2.44. The crossbar
        // is 7.62 long, reaching x ±3.81, which are the outer faces of the posts (3.75 + 0.06).
        Solid("PostLeft", new Vector3(-3.75f, 1.22f, 0.25f), new Vector3(0.12f, 2.44f, 0.12f), TagNames.Post, game);
        Solid("PostRight", new Vector3(3.75f, 1.22f, 0.25f), new Vector3(0.12f, 2.44f, 0.12f), TagNames.Post, game);
        Solid("CrossBar", new Vector3(0, 2.44f, 0.25f), new Vector3(7.62f, 0.12f, 0.12f), TagNames.CrossBar, game);
        // As a trigger it spans x from -3.7 to 3.7, y from 0 to 2.4 and z from 0.4 to 2.0, inside
        // the posts, under the bar and behind the goal line at 0.25.
        Solid("GoalTrigger", new Vector3(0, 1.2f, 1.2f), new Vector3(7.4f, 2.4f, 1.6f), TagNames.Goal, game).isTrigger = true;
        // The four net walls are solid and tagged Goal. The back wall is at z 2.2, the sides at x
        // ±3.9 and the top at y 2.55, and the side and top walls run from z 0.3 to 2.2.
        Solid("NetBack", new Vector3(0, 1.25f, 2.2f), new Vector3(8f, 2.5f, 0.05f), TagNames.Goal, game);
        Solid("NetLeft", new Vector3(-3.9f, 1.25f, 1.25f), new Vector3(0.05f, 2.5f, 1.9f), TagNames.Goal, game);
        Solid("NetRight", new Vector3(3.9f, 1.25f, 1.25f), new Vector3(0.05f, 2.5f, 1.9f), TagNames.Goal, game);
        Solid("NetTop", new Vector3(0, 2.55f, 1.25f), new Vector3(8f, 0.05f, 1.9f), TagNames.Goal, game);
        // This trigger spans y from 2.5 to 8.5, which starts exactly at the bar's top face (2.44 +
        // 0.06). It is 16 wide, and it keeps the "Untagged" tag.
        var overBar = Solid("OverTheCrossbar", new Vector3(0, 5.5f, 1f), new Vector3(16f, 6f, 1.5f), "Untagged", game);
        overBar.isTrigger = true;
        overBar.gameObject.AddComponent<OverTheCrossbarTrigger>();
        Solid("Stadium", new Vector3(0, 10, 12), new Vector3(200, 20, 1), TagNames.Stadium, game);
        var crowdLeft = Make("CrowdLeft", new Vector3(-30, 5, 10), null, game).AddComponent<MeshRenderer>();
        var crowdRight = Make("CrowdRight", new Vector3(30, 5, 10), null, game).AddComponent<MeshRenderer>();

        // The Game component is created last because its fields point at objects built above.
        var match = Make("Game").AddComponent<Game>();
        match.crowdRendererLeft = crowdLeft;
        match.crowdRendererRight = crowdRight;
        match.formationManager = formations;
        match.ballManager = balls;
        match.gameCamera = gameCamera;
        match.goalKeeper = keeper;
    }

    /// <summary>What the menus need in both Main and Game: the sound, the avatars and the tween anchors.</summary>
    static void Shared()
    {
        var avatars = Make("AvatarManager").AddComponent<AvatarManager>();
        avatars.shirtNames = new[] { "vstripe", "sleeves", "hstripe", "plain" };
        avatars.maleShirtVariants = Sprites("Avatars/male_shirt_", 4);
        avatars.femaleShirtVariants = Sprites("Avatars/female_shirt_", 4);
        avatars.maleShirtBase = Resources.Load<Sprite>("Avatars/male_shirt_base");
        avatars.femaleShirtBase = Resources.Load<Sprite>("Avatars/female_shirt_base");
        var audio = Make("AudioManager").AddComponent<AudioManager>();
        // Every public AudioClip field is filled from "Audio/" plus the field's own name. A clip
        // field therefore loads only when a resource of exactly that name exists.
        foreach (var field in typeof(AudioManager).GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(audio, Resources.Load<AudioClip>("Audio/" + field.Name));
        var tween = Make("TweenHelper").AddComponent<TweenHelper>();
        // The anchors lie two display widths and two display heights out from the TweenHelper in
        // eight directions. scrollOutRight and scrollOutLeft share the spots of right and left.
        float x = 2 * Dimensions.displayWidth, y = 2 * Dimensions.displayHeight;
        tween.topLeft = Anchor("TopLeft", -x, y, tween);
        tween.top = Anchor("Top", 0, y, tween);
        tween.topRight = Anchor("TopRight", x, y, tween);
        tween.right = Anchor("Right", x, 0, tween);
        tween.bottomRight = Anchor("BottomRight", x, -y, tween);
        tween.bottom = Anchor("Bottom", 0, -y, tween);
        tween.bottomLeft = Anchor("BottomLeft", -x, -y, tween);
        tween.left = Anchor("Left", -x, 0, tween);
        tween.scrollOutRight = Anchor("ScrollOutRight", x, 0, tween);
        tween.scrollOutLeft = Anchor("ScrollOutLeft", -x, 0, tween);
    }

    /// <summary>The orthographic camera that shows the menus and the HUD, in display units.</summary>
    static Camera MenuCamera(float depth)
    {
        // Each call makes a new camera object at z -100; only depth differs between the splash,
        // main and game scenes.
        var go = Make("MenuCamera", new Vector3(0, 0, -100));
        go.tag = TagNames.MenuCamera;
        var camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = Dimensions.cameraOrthographicSize;
        camera.depth = depth;
        return camera;
    }

    /// <summary>
    /// The position is local to the TweenHelper object, which Make leaves at the origin.
    /// </summary>
    static Transform Anchor(string name, float x, float y, TweenHelper tween)
    {
        return Make(name, new Vector3(x, y, 0), tween.transform).transform;
    }

    /// <summary>
    /// Loads path plus each index from 0 to count - 1, as in "Avatars/male_shirt_0" to
    /// "Avatars/male_shirt_3".
    /// </summary>
    static Sprite[] Sprites(string path, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(path + i);
        return sprites;
    }

    /// <summary>
    /// Only the collider's size is set and its centre is left alone, so the given position is the
    /// box's centre.
    /// </summary>
    static BoxCollider Solid(string name, Vector3 position, Vector3 size, string tag, int layer)
    {
        var go = Make(name, position, null, layer);
        go.tag = tag;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    static GameObject Make(string name, Vector3 position = default(Vector3), Transform parent = null, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        // The parent is set before localPosition so the position is taken relative to it; with a
        // null parent it is the world position.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }
}
