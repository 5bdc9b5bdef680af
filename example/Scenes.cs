/*
 * Builds the game's scenes in code: each build function creates GameObjects, adds components and
 * fills their fields, private ones through Set by reflection. Register gives the scenes their
 * build indexes. The engine runs each build function with waking held back, so Awake comes only
 * after the whole scene exists, and only for objects active in the hierarchy. Objects left
 * inactive, such as the Prefabs holder, the credits screen and the slot machine, are skipped by
 * that wake pass. Art is a blank Sprite known by name, and each sound is an event known only by
 * name.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code from the real scripts as the editor's scene files would hold
/// them: one function per scene, registered in build order. Prefabs are templates under an
/// inactive holder; missing art is a blank placeholder Sprite.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registration order is the build index that SceneManager.LoadScene(int) uses: Menu 0,
    /// DungeonScene 1, GameOver 2.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("DungeonScene", Dungeon);
        // Nothing in the scripts needs more of it: the persistent SceneManagement's LoadMenu leads back.
        Engine.AddScene("GameOver", () => { });
    }

    /// <summary>
    /// Sets a field as the inspector would, private [SerializeField] ones included.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // GetField searches the object's own type and the inherited non-private fields, so a
        // private field of a base class or a misspelled name gives null and a
        // NullReferenceException. SetValue applies no user-defined conversions, which is why
        // GetMask results below are cast to LayerMask first.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to it, or world coordinates for
    /// a root; the angle is a world rotation about z.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float angle = 0)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        return gameObject;
    }

    static AK.Wwise.Event Sound(string name) => new AK.Wwise.Event { Name = name };

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Puts the object on the named layer and adds a box collider; x and y offset the box's centre
    /// from the object.
    /// </summary>
    static void Box(GameObject gameObject, string layer, float width, float height, float x = 0, float y = 0, bool trigger = false)
    {
        gameObject.layer = LayerMask.NameToLayer(layer);
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(x, y);
        box.isTrigger = trigger;
    }

    static void Menu()
    {
        // Both screens are roots: the menu stays active while the credits screen is switched off
        // at once, and SceneManagement and FakeLoader each hold references to both.
        GameObject menu = Make("Menu");
        GameObject credits = Make("Credits");
        credits.SetActive(false);
        SceneManagement manager = Make("SceneManagement").AddComponent<SceneManagement>();
        Set(manager, "_soundBank", new AK.Wwise.Bank { Name = "Main" });
        Set(manager, "_akPlay_music", Sound("Play_music"));
        manager.creditsScreen = credits;
        manager.menuScreen = menu;
        FakeLoader loader = Make("FakeLoader").AddComponent<FakeLoader>();
        loader.creditsScreen = credits;
        loader.menuScreen = menu;
        MenuButton("StartButton", menu.transform);
        MenuButton("CreditsButton", menu.transform);
        MenuButton("QuitButton", menu.transform);
        MenuButton("BackButton", credits.transform);
    }

    /// <summary>
    /// Each button gets an active ButtonOff child and an inactive ButtonOn child, plus its hover
    /// and click sound events in private fields.
    /// </summary>
    static Button MenuButton(string name, Transform parent)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        button.buttonOff = Make("ButtonOff", button.transform);
        button.buttonOn = Make("ButtonOn", button.transform);
        button.buttonOn.SetActive(false);
        Set(button, "_akPlay_UI_hoover", Sound("Play_UI_hoover"));
        Set(button, "_akPlay_UI_click", Sound("Play_UI_click"));
        return button;
    }

    /// <summary>
    /// The weapon's name serves as its asset name, its _weaponName and its sprite name; the bullet
    /// sprite adds Bullet, as in PistolBullet.
    /// </summary>
    static WeaponSkriptObj Weapon(string name, float damage, float fireRate, float range, float bulletSpeed)
    {
        WeaponSkriptObj weapon = ScriptableObject.CreateInstance<WeaponSkriptObj>();
        weapon.name = weapon._weaponName = name;
        weapon._weapondemage = damage;
        weapon._firerate = fireRate;
        weapon._range = range;
        weapon._bulletspeed = bulletSpeed;
        weapon._weaponsprite = Art(name);
        weapon._bulletSprite = Art(name + "Bullet");
        return weapon;
    }

    static void Dungeon()
    {
        // Colliders on the Bullet layer ignore each other and the Player layer.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bullet"), LayerMask.NameToLayer("Bullet"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bullet"), LayerMask.NameToLayer("Player"));
        Transform prefabs = Make("Prefabs").transform;
        // Deactivated so that everything built under it is neither woken nor updated by the
        // engine.
        prefabs.gameObject.SetActive(false);

        // The flags below and the slot machine's tiers pick weapons by their position in this
        // array, from 0 Stick to 6 PortalGun.
        WeaponSkriptObj[] pool =
        {
            Weapon("Stick", 1, 0.5f, 2, 0),
            Weapon("Pistol", 1, 0.5f, 10, 10),
            Weapon("Shotgun", 1, 1, 8, 8),
            Weapon("MachineGun", 0.5f, 0.1f, 10, 14),
            Weapon("Laser", 1, 1, 10, 0),
            Weapon("PigLaser", 1, 1, 10, 0),
            Weapon("PortalGun", 2, 1, 10, 10),
        };
        // Pistol, Shotgun, MachineGun and PortalGun get _isfirearm; Stick, Laser and PigLaser keep
        // it false.
        pool[1]._isfirearm = pool[2]._isfirearm = pool[3]._isfirearm = pool[6]._isfirearm = true;
        pool[2]._isShotgun = true;
        // MachineGun, Laser and PigLaser get _fullauto; Laser and PigLaser also get the laser
        // fields, and only PigLaser gets _isPig.
        pool[3]._fullauto = pool[4]._fullauto = pool[5]._fullauto = true;
        pool[4]._haslaser = pool[5]._haslaser = true;
        pool[4]._laserSpeed = pool[5]._laserSpeed = 5;
        pool[4]._laserCooldown = pool[5]._laserCooldown = 2;
        pool[5]._isPig = true;
        pool[6]._isPortalgun = true;
        WeaponManager weapons = Make("WeaponManager").AddComponent<WeaponManager>();
        // The same array feeds the slot symbols, so each symbol's _whichitemGlobal equals its
        // weapon's index in _weaponPool.
        weapons._weaponPool = pool;

        // The bullet template lives under Prefabs, with a 0.2 by 0.2 collider on the Bullet layer.
        GameObject bullet = Make("Bullet", prefabs);
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<SpriteRenderer>();
        Box(bullet, "Bullet", 0.2f, 0.2f);

        GameObject camera = Make("Main Camera");
        // With screen z 0, the camera's ScreenToWorldPoint returns points at this z of -10.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        GameObject player = Make("Player");
        Make("Body", player.transform).AddComponent<SpriteRenderer>().sprite = Art("Player");
        // The weapon sits 0.6 above the player's centre, and its WeaponTip child sits a further
        // 0.5 beyond it.
        GameObject weapon = Make("Weapon", player.transform, 0, 0.6f);
        weapon.AddComponent<SpriteRenderer>();
        LineRenderer laser = weapon.AddComponent<LineRenderer>();
        laser.enabled = false;
        PlayerController controller = player.AddComponent<PlayerController>();
        Set(controller, "_rb", player.AddComponent<Rigidbody2D>());
        Box(player, "Player", 1, 1);
        Set(controller, "_moovespeed", 0.5f);
        // Five shotgun points at local x = i - 2, that is -2, -1, 0, 1 and 2, all 1.5 out from the
        // weapon.
        Set(controller, "_shotgunpoints", Enumerable.Range(0, 5).Select(i => Make("ShotgunPoint" + i, weapon.transform, i - 2, 1.5f).transform).ToArray());
        Set(controller, "_camera", camera);
        Set(controller, "_weapon", weapon);
        Set(controller, "_laser", laser);
        Set(controller, "_enemylayer", (LayerMask)LayerMask.GetMask("Enemy"));
        Set(controller, "_playerMask", (LayerMask)LayerMask.GetMask("Player"));
        // One mask covering both the Enemy and the Wall layers.
        Set(controller, "_notplayerMask", (LayerMask)LayerMask.GetMask("Enemy", "Wall"));
        Set(controller, "_laserTimerMaxdamege", 0.5f);
        Set(controller, "_akPlay_footstep", Sound("Play_footstep"));
        Set(controller, "_akPlay_punch", Sound("Play_punch"));
        Set(controller, "_akPlay_shoot", Sound("Play_shoot"));
        controller._bullet = bullet;
        controller._weaponManager = weapons;
        controller._weapontip = Make("WeaponTip", weapon.transform, 0, 0.5f).transform;
        // The health bar and the reload bar are root objects with Image components; _barhealth is
        // the health bar's own GameObject.
        controller._healthbar = Make("HealthBar").AddComponent<Image>();
        controller._barhealth = controller._healthbar.gameObject;
        controller._reloadUI = Make("ReloadBar").AddComponent<Image>();

        // Built first so the button can be handed it; it comes back already inactive.
        GameObject machine = SlotMachine(camera.transform, pool);
        // A root button and the only one with slotMachine set.
        MenuButton("SlotButton", null).slotMachine = machine;

        DungeonRoomsScriptableObject rooms = ScriptableObject.CreateInstance<DungeonRoomsScriptableObject>();
        // One floor tile asset is shared by every room's tilemap.
        TileBase floor = ScriptableObject.CreateInstance<TileBase>();
        // Depth bounds per prefab: SquareRoom 0 to 1, SmallRoom and Hall 1 to 3, Corridor 0 to 3.
        // Corridor gets only a far doorway and Hall only side doorways, while the other two get
        // both.
        rooms.rooms = new[]
        {
            new RoomData { prefab = Room("SquareRoom", prefabs, 7, 7, rooms, floor, true, true), minDepth = 0, maxDepth = 1 },
            new RoomData { prefab = Room("SmallRoom", prefabs, 5, 5, rooms, floor, true, true), minDepth = 1, maxDepth = 3 },
            new RoomData { prefab = Room("Corridor", prefabs, 3, 9, rooms, floor, true, false), minDepth = 0, maxDepth = 3 },
            new RoomData { prefab = Room("Hall", prefabs, 11, 9, rooms, floor, false, true), minDepth = 1, maxDepth = 3 },
        };
        // The filler is a 1 by 1 wall kept under Prefabs and stored as the asset's
        // replacementSpawn.
        GameObject filler = Make("Filler", prefabs);
        filler.AddComponent<SpriteRenderer>().sprite = Art("Filler");
        Box(filler, "Wall", 1, 1);
        rooms.replacementSpawn = filler;

        // The level root holds a LevelElements child as levelElementParent. The start room is
        // built directly under the level, not under Prefabs, so it is active and its doorways wake
        // with the scene.
        DungeonUnifyTilemaps level = Make("Level").AddComponent<DungeonUnifyTilemaps>();
        level.levelElementParent = Make("LevelElements", level.transform).transform;
        GameObject start = Room("StartRoom", level.transform, 9, 9, rooms, floor, true, true);
        // Moves the 9 by 9 room so that its centre is the origin: the background's centre at local
        // (0.5, 4.5) ends at (0, 0).
        start.transform.position = new Vector3(-0.5f, -4.5f);
        // A fourth doorway on the bottom edge, facing 180 degrees, gives the start room one
        // doorway on each side; the room prefabs get none there.
        Doorway(start.transform, 0.5f, 0.5f, 180, rooms);
        // Puts a Door at each edge's midpoint, four units out, which are the world spots of the
        // start room's four doorways; the far one, at local (0.5, 8.5), lands at (0, 4).
        foreach (Vector2 exit in new[] { new Vector2(0, 4), new Vector2(4, 0), new Vector2(0, -4), new Vector2(-4, 0) })
        {
            GameObject door = Make("Door", null, exit.x, exit.y);
            door.AddComponent<Door>();
            door.AddComponent<SpriteRenderer>().sprite = Art("Door");
            Box(door, "Wall", 1, 1);
        }

        Enemy(1, 0, 10);
        Enemy(2, 18, 0);
        Enemy(3, 0, -30);
    }

    static GameObject SlotMachine(Transform camera, WeaponSkriptObj[] pool)
    {
        // A child of the camera, nearer to it than the level, so it stays in view and the lever is
        // the collider under the pointer.
        GameObject machine = Make("SlotMachine", camera);
        // Local z 5 under the camera at z -10 puts the machine at world z -5.
        machine.transform.localPosition = new Vector3(0, 0, 5);
        SlotManager slots = machine.AddComponent<SlotManager>();
        Set(slots, "_gamblekeObj", Enumerable.Range(0, 3).Select(i =>
        {
            // Reels at local x = 2i - 2, that is -2, 0 and 2.
            GameObject reel = Make("Reel" + i, machine.transform, 2 * i - 2, 0);
            reel.AddComponent<SpriteRenderer>();
            reel.AddComponent<Rigidbody2D>();
            return reel.transform;
        }).ToArray());
        GameObject skull = Make("Skull", machine.transform, 0, 3.5f);
        skull.AddComponent<SpriteRenderer>();
        Set(slots, "_skull", skull.transform);
        // Five skull sprites, Skull0 to Skull4.
        Set(slots, "_skullRagement", Enumerable.Range(0, 5).Select(i => Art("Skull" + i)).ToArray());
        GameObject lever = Make("Lever", machine.transform, 4, 1);
        Set(slots, "_leveranim", lever.AddComponent<Animator>());
        Set(slots, "_leverMiddle", Make("LeverMiddle", lever.transform, 0, -1.6f).transform);
        Set(slots, "_stick", Make("Stick", lever.transform).AddComponent<LineRenderer>());
        GameObject knob = Make("Knob", lever.transform, 0, 0.8f);
        // Only the Handle under the knob has a collider, a 1 by 1 trigger on the Default layer.
        Box(Make("Handle", knob.transform), "Default", 1, 1, 0, 0, true);
        Set(slots, "_knob", knob.transform);
        Set(slots, "_itemToGetSprite", Make("Item", machine.transform, 0, -3.5f).AddComponent<SpriteRenderer>());
        Set(slots, "_fillBarMask", Make("FillBar", machine.transform, -4, -4).transform);
        // One symbol per weapon in pool order, sharing the weapon's sprite and name, with
        // _whichitemGlobal set to its pool index.
        SlotScriptObj[] symbols = pool.Select((weapon, i) =>
        {
            SlotScriptObj symbol = ScriptableObject.CreateInstance<SlotScriptObj>();
            symbol.name = weapon.name;
            symbol._sprite = weapon._weaponsprite;
            symbol._whichitemGlobal = i;
            return symbol;
        }).ToArray();
        Set(slots, "_slotObjects", symbols);
        // Tiers by pool index: common holds Pistol and Shotgun, uncommon MachineGun, rare
        // PortalGun, epic Laser and legendary PigLaser; Stick is in no tier.
        Set(slots, "_common", new[] { symbols[1], symbols[2] });
        Set(slots, "_uncommon", new[] { symbols[3] });
        Set(slots, "_rare", new[] { symbols[6] });
        Set(slots, "_epic", new[] { symbols[4] });
        Set(slots, "_legendary", new[] { symbols[5] });
        Set(slots, "_akPlay_startRoll", Sound("Play_startRoll"));
        Set(slots, "_akPlay_stopRoll", Sound("Play_stopRoll"));
        Set(slots, "_akPlay_outcome", Sound("Play_outcome"));
        // These fill fields named fail, common, uncommon and so on, separate from the underscored
        // tier arrays above, with the states Outcome_fail to Outcome_legendary.
        foreach (string state in new[] { "fail", "common", "uncommon", "rare", "epic", "legendary" })
        {
            Set(slots, state, new AK.Wwise.State { Name = "Outcome_" + state });
        }
        // Deactivated only after every part is in place, so the scene's wake pass skips the whole
        // machine.
        machine.SetActive(false);
        return machine;
    }

    /// <summary>
    /// A room of width by height cells, centred on the doorway it grows from and reaching away from
    /// it, with doorways in the middle of its far and side edges facing out.
    /// </summary>
    static GameObject Room(string name, Transform parent, int width, int height, DungeonRoomsScriptableObject rooms, TileBase floor, bool far, bool sides)
    {
        // Integer division: width 7 gives left -3 and columns -3 to 3; with the odd widths used
        // here, each room is symmetric about column 0.
        int left = -(width / 2);
        GameObject room = Make(name, parent);
        Tilemap tilemap = room.AddComponent<Tilemap>();
        for (int x = left; x < left + width; x++)
        {
            // Rows start at 0, so the room reaches upward, away from its own origin.
            for (int y = 0; y < height; y++)
            {
                tilemap.SetTile(new Vector3Int(x, y, 0), floor);
            }
        }
        // The trigger background spans x from left to left + width, which is -3 to 4 for width 7,
        // so its centre is 0.5; in y it spans 0 to height.
        Box(Make("Background", room.transform), "Rooms", width, height, left + width / 2f, height / 2f, true);
        // One 1 by 1 wall block, in the second cell in from the left and top edges.
        Box(Make("Wall", room.transform, left + 1.5f, height - 1.5f), "Wall", 1, 1);
        if (far)
        {
            // The far doorway sits at the centre of column 0 in the top row.
            Doorway(room.transform, 0.5f, height - 0.5f, 0, rooms);
        }
        if (sides)
        {
            // Side doorways sit in the outer columns at the middle row; height 9 gives 9 / 2 + 0.5
            // = 4.5. The right one faces -90 degrees and the left one 90 degrees.
            Doorway(room.transform, left + width - 0.5f, height / 2 + 0.5f, -90, rooms);
            Doorway(room.transform, left + 0.5f, height / 2 + 0.5f, 90, rooms);
        }
        return room;
    }

    static void Doorway(Transform room, float x, float y, float angle, DungeonRoomsScriptableObject rooms)
    {
        // Each doorway carries a DungeonGenerate that points at the shared room asset.
        Make("Doorway", room, x, y, angle).AddComponent<DungeonGenerate>().roomSO = rooms;
    }

    /// <summary>
    /// The id picks the Animator field, _enemy1Animator for id 1, so Set finds it only for ids that
    /// the Enemy script declares; every enemy gets all seven sound events, whatever its id.
    /// </summary>
    static void Enemy(int id, float x, float y)
    {
        GameObject body = Make("Enemy" + id, null, x, y);
        body.AddComponent<Rigidbody2D>();
        Box(body, "Enemy", 1, 1);
        body.AddComponent<NavMeshAgent>().speed = 2;
        SpriteRenderer sprite = body.AddComponent<SpriteRenderer>();
        sprite.sprite = Art("Enemy" + id);
        Enemy enemy = body.AddComponent<Enemy>();
        Set(enemy, "_enemyId", id);
        Set(enemy, "_health", 3f);
        Set(enemy, "_spriterend", sprite);
        Set(enemy, "_enemy" + id + "Animator", body.AddComponent<Animator>());
        Set(enemy, "_playerlayer", (LayerMask)LayerMask.GetMask("Player"));
        foreach (string sound in new[] { "GhostDeath", "GhostDamaged", "OldManDeath", "OldManDamaged", "JetonDeath", "JetonDamaged", "PlayerDamaged" })
        {
            Set(enemy, "_akPlay" + sound, Sound("Play_" + sound));
        }
    }
}
