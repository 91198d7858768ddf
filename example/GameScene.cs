// The Game scene, built in code as the scene file would hold it. Challenges 1-3 are not in this
// part: their Games slots stay empty objects. Prefabs sit under an inactive holder, so nothing of
// theirs runs until Instantiate makes a copy. Sprites are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build is the builder Host registers under the name Game. Engine calls it after the old scene's
/// objects are removed, and all references between the new scene's objects are wired here by
/// assignment.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The inactive holder for prefabs. Build sets it first, and StarPrefab and the challenge
    /// builders parent their prefabs to it, so none of them may run before Build has set it.
    /// </summary>
    static Transform prefabs;
    static Animator camAnim;

    public static void Build()
    {
        prefabs = Obj("Prefabs").transform;
        // Children of an inactive holder are inactive in hierarchy, so Engine gives them no Start,
        // Update or physics. Instantiate copies them with no parent, so each copy comes out
        // active.
        prefabs.gameObject.SetActive(false);

        GameObject cam = Obj("Main Camera", tag: "MainCamera");
        cam.AddComponent<Camera>();
        camAnim = cam.AddComponent<Animator>();

        GameManager gm = Obj("GameManager").AddComponent<GameManager>();
        Transform canvas = Obj("Canvas").transform;
        gm.Bg = Obj("Bg", canvas).AddComponent<Image>();
        gm.EnemyLogo = Obj("EnemyLogo", canvas).AddComponent<Image>();
        gm.BgSprite = Sprites("Bg", 2);
        gm.EnemySprite = Sprites("Enemy", 6);
        gm.Games = new GameObject[6];
        // Six slots, one per challenge, indexed by challenge number minus one. Each is made
        // inactive, so nothing under it runs until the slot is activated.
        for (int i = 0; i < gm.Games.Length; i++)
        {
            gm.Games[i] = Obj("Game" + (i + 1));
            gm.Games[i].SetActive(false);
        }
        gm.VsWindow = Window("VsWindow", canvas);
        gm.Tutorial = Window("Tutorial", canvas);
        gm.ReadyWindow = Window("ReadyWindow", canvas);
        gm.GameOverWindow = Window("GameOverWindow", canvas);
        gm.WinGameWindow = Window("WinGameWindow", canvas);
        gm.PauseWindow = Window("PauseWindow", canvas);
        gm.PauseWindow.AddComponent<Animator>();
        gm.BlackPanel = Obj("BlackPanel", canvas).AddComponent<Animator>();
        // Each text sits under its own panel. Host shows a text only while it is active in
        // hierarchy, so the panel's state matters too.
        gm.TimerTitle = Obj("TimerTitle", Obj("TimerPanel", canvas).transform).AddComponent<Text>();
        gm.StarsTitle = Obj("StarsTitle", Obj("StarsPanel", canvas).transform).AddComponent<Text>();
        gm.Cam = camAnim;
        gm.HitSound = Obj("HitSound").AddComponent<AudioSource>();
        gm.PauseButton = Obj("PauseButton", canvas);
        gm.VideoButton = Obj("VideoButton", canvas);
        gm.RecordPanel = Obj("RecordPanel", canvas);
        // This must stay the first child of RecordPanel, because Host.Status reads it with
        // GetChild(0).
        Obj("RecordTitle", gm.RecordPanel.transform).AddComponent<Text>();

        Obj("Admob").AddComponent<Admob_Runner>();
        GameObject analytics = Obj("GoogleAnalytics");
        analytics.AddComponent<GoogleAnal>().Gav4 = analytics.AddComponent<GoogleAnalyticsV4>();

        // Slots 3 to 5 are challenges 4 to 6. These builders must run after Games is filled.
        BuildChallenge4(gm.Games[3].transform);
        BuildChallenge5(gm.Games[4].transform);
        BuildChallenge6(gm.Games[5].transform);
    }

    // The ground's top is the player's feet; fruits fly at the player's height.
    static void BuildChallenge4(Transform game)
    {
        // The ground's top is -1.71 + 1/2 = -1.21, and the player's bottom is -0.81 - 0.8/2 =
        // -1.21. Engine's landing test therefore stops the falling player here from the first
        // frame.
        Box(Obj("Ground", game, 0, -1.71f, "Ground"), 10, 1);
        GameObject player = Obj("Player", game, 0, -0.81f, "Player");
        player.AddComponent<Rigidbody2D>().gravityScale = 0.5f;
        player.AddComponent<SpriteRenderer>();
        Box(player, 0.8f, 0.8f);
        Player_Challenge_4 script = player.AddComponent<Player_Challenge_4>();
        script.PlayerSprite = Sprites("Player", 2);
        script.Shadow = Obj("Shadow", game, 0, -1.21f).transform;
        script.Shadow.gameObject.AddComponent<SpriteRenderer>();

        GameObject fruit = Obj("Fruit", prefabs, 0, 0, "Enemy");
        fruit.AddComponent<Rigidbody2D>().gravityScale = 0;
        fruit.AddComponent<SpriteRenderer>();
        Box(fruit, 0.4f, 0.4f);
        Enemy_Challenge_4 enemy = Obj("Enemy", game).AddComponent<Enemy_Challenge_4>();
        enemy.Fruit = fruit;
        enemy.SpawnPoint = new[] { SpawnPoint("SpawnLeft", game, -3.2f), SpawnPoint("SpawnRight", game, 3.2f) };
        enemy.fruitSprite = Sprites("Fruit", 3);
        enemy.Star = StarPrefab();
    }

    /// <summary>
    /// Obj sets the world position after parenting, so passing the point's own coordinates puts the
    /// hidden Warning at local (0, 0). Host.Status names a shown warning by this point's name.
    /// </summary>
    static Transform SpawnPoint(string name, Transform game, float x)
    {
        Transform point = Obj(name, game, x, -0.81f).transform;
        Obj("Warning", point, x, -0.81f).SetActive(false);
        return point;
    }

    // The enemies start above the player's line and bounce between the walls.
    static void BuildChallenge5(Transform game)
    {
        // The player and both walls are triggers, so Engine never stops a body on them. Contact
        // reaches scripts only as OnTriggerEnter2D, once per entry.
        Box(Player5(game), 0.6f, 0.8f, true);
        Box(Obj("WallTop", game, 0, 2.5f, "Wall"), 10, 0.2f, true);
        Box(Obj("WallBottom", game, 0, -3.5f, "Wall"), 10, 0.2f, true);
        foreach (Vector2 at in new[] { new Vector2(-1.5f, -0.3f), new Vector2(1.5f, 0.3f) })
        {
            GameObject enemy = Obj("Enemy", game, at.x, at.y, "Enemy");
            enemy.AddComponent<Rigidbody2D>().gravityScale = 0;
            enemy.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Enemy" };
            Box(enemy, 0.7f, 0.7f);
            enemy.AddComponent<Enemy_Ch5>();
        }
        // Each StarPrefab call makes its own prefab, so challenges 4, 5 and 6 each hold a separate
        // one.
        Obj("EnemyManager", game).AddComponent<Enemy_Challenge_5>().Star = StarPrefab();
    }

    // Three cannons above the player; ZRot turns each Cannon so that FirePos.up points at the player.
    static void BuildChallenge6(Transform game)
    {
        // The ground's top is -2.23 + 1/2 = -1.73, which is the bottom of the player's 0.8 box at
        // y -1.33.
        Box(Obj("Ground", game, 0, -2.23f, "Ground"), 10, 1);
        GameObject player = Player5(game);
        // The box is solid here, so a solid bullet's hit arrives as OnCollisionEnter2D rather than
        // as a trigger message.
        Box(player, 0.6f, 0.8f);

        GameObject boom = Obj("Boom", prefabs);
        boom.AddComponent<DestroyObj>().Delay = 0.5f;
        GameObject bullet = Obj("Bullet", prefabs);
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(bullet, 0.3f, 0.3f);
        bullet.AddComponent<BulletCh6>().BoomEffect = boom;

        Challenge_6_Manager manager = Obj("Challenge6Manager", game).AddComponent<Challenge_6_Manager>();
        manager.Star = StarPrefab();
        manager.Cannons = new GameObject[3];
        // Cannon1 is in the middle, Cannon2 2 units left and Cannon3 2 units right, all at y 3.5.
        float[] xs = { 0, -2, 2 };
        for (int i = 0; i < xs.Length; i++)
        {
            GameObject cannon = Obj("Cannon" + (i + 1), game, xs[i], 3.5f);
            cannon.AddComponent<Animator>();
            cannon.AddComponent<AudioSource>();
            Enemy_Challenge_6 script = cannon.AddComponent<Enemy_Challenge_6>();
            script.Bullet = bullet;
            script.Player = player.transform;
            script.camAnim = camAnim;
            // Target and Barrel sit at the cannon's own position. FirePos is 0.6 above the barrel
            // and is its child, so turning Barrel swings FirePos around it.
            script.targetPos = Obj("Target", cannon.transform, xs[i], 3.5f).transform;
            script.Cannon = Obj("Barrel", cannon.transform, xs[i], 3.5f).transform;
            script.FirePos = Obj("FirePos", script.Cannon, xs[i], 4.1f).transform;
            script.NameAnimation = "CannonPose";
            script.ZRot = -90;
            manager.Cannons[i] = cannon;
        }
    }

    // The player of challenges 5 and 6, on the star line; its collider differs.
    static GameObject Player5(Transform game)
    {
        GameObject player = Obj("Player", game, 0, -1.33f, "Player");
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Player_Challenge_5>();
        return player;
    }

    /// <summary>
    /// Copies have no parent and are named Star(Clone), the name Host.Status counts. The box is a
    /// trigger, so the player passes through it.
    /// </summary>
    static GameObject StarPrefab()
    {
        GameObject star = Obj("Star", prefabs);
        Box(star, 0.5f, 0.5f, true);
        star.AddComponent<Star>();
        return star;
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates. In the other order
    /// they would become offsets from the parent, since setting the parent keeps localPosition.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent;
        obj.transform.position = new Vector3(x, y);
        return obj;
    }

    static GameObject Window(string name, Transform canvas)
    {
        GameObject window = Obj(name, canvas);
        window.SetActive(false);
        return window;
    }

    /// <summary>
    /// The box is centred on the object's position, and Engine ignores its rotation. A solid box on
    /// an object without a Rigidbody2D is a floor that falling bodies land on.
    /// </summary>
    static void Box(GameObject obj, float width, float height, bool trigger = false)
    {
        Collider2D box = obj.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = name + i };
        }
        return sprites;
    }
}
