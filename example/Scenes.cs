// The game's scenes as the editor would have saved them: Menu, Level_1 … Level_12 and Infinit_Mode.
// No art: sprites are blank placeholders. Awake order: GameCenter, DataSave, Infinit_Mode, the player, the rest.
using System.Collections.Generic;
using System.Linq;
using Animancer;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D.Animation;
using UnityEngine.UI;
using static Build;

public static class Scenes
{
    // the scene's prefabs by name, for the parts that hold a prefab directly
    static Dictionary<string, GameObject> fx = new Dictionary<string, GameObject>();

    /// <summary>
    /// Maps each scene name to the method that builds that scene. Every Level_N shares the same
    /// Level builder, so all twelve levels have the same layout.
    /// </summary>
    public static void Register()
    {
        EngineHost.Scenes["Menu"] = Menu;
        // Inclusive bounds: i runs 1 to 12, giving Level_1 through Level_12.
        for (int i = 1; i <= 12; i++)
        {
            EngineHost.Scenes[$"Level_{i}"] = Level;
        }
        EngineHost.Scenes["Infinit_Mode"] = Endless;
    }

    /// <summary>
    /// Builds no GameCenter and no player, only DataSave and the level-select UI.
    /// </summary>
    static void Menu()
    {
        Add<DataSave>(Obj("DataSave"));
        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        var panel = new GameObject("Panel", typeof(RectTransform));
        panel.transform.SetParent(canvas, false);
        ((RectTransform)panel.transform).anchoredPosition = new Vector2(0, -600);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(panel.transform, false);
        // Templates with no parent, registered through EngineHost.Asset and handed to LevelSelect
        // as UI_LevelButton and UI_Tip; only the tip gets an Image.
        var levelButton = Button("LEVEL", null, null, null).gameObject;
        EngineHost.Asset(levelButton);
        var tip = Button("Tip", null, null, null).gameObject;
        Add<Image>(tip);
        EngineHost.Asset(tip);
        // LevelParent is Content, which sits inside Panel, so anything parented there moves with
        // the panel.
        var select = Add<LevelSelect>(Obj("LevelSelect", canvas), s =>
        {
            s.UI_LevelButton = levelButton;
            s.UI_Tip = tip;
            s.LevelParent = content.transform;
        });
        Set(Add<LevelSelectLimit>(content), "MyTransform", content.transform);
        Add<UIShow>(panel, u => u.AllNeedAnimationUI = new List<AuiAimpoint>
        {
            new AuiAimpoint { aim = (RectTransform)panel.transform, Aimpoint = Vector2.zero, Time = 0.5f }
        });
        // The "Infinit_Mode" argument matches the scene name that Register gives Endless. Host's
        // click command finds these buttons by their labels.
        Button("无尽模式", panel.transform, select, "Goto_Level_Name", "Infinit_Mode");
        Button("清除数据", panel.transform, select, "ClearAllData");
    }

    static void Level()
    {
        // Center goes first, because Player and every Limb read fx.
        var gc = Center();
        Player(gc, 0, 0);
        // The ground is centred at x 190 with width 420, so it spans x -20 to 400; the wall at -21
        // sits just past its left end.
        Add<BoxCollider2D>(Obj("Ground", null, 190, -0.5f, 3), c => c.size = new Vector2(420, 1));
        Box(Obj("Wall", null, -21, 5, 3), 1, 12);
        var zombies = Obj("Zombies").transform;
        // Zombies stand at x 12 to 120, the spring at 140 and the exit at 160.
        NormalZombie("普通僵尸", zombies, 12);
        PoleZombie(zombies, 30);
        BalloonZombie(zombies, 45);
        DigZombie(zombies, 55);
        PaperZombie(zombies, 70);
        // Passing "普通僵尸AI" gives this zombie the Walk/Eat transitions that Zombie adds for that AI
        // name.
        StickZombie("棍子僵尸", zombies, 85, "普通僵尸AI");
        ConeZombie(zombies, 100);
        Giant(zombies, 120);
        Spring(140);
        var background = Add<BackGround>(Obj("BackGround", null, 0, 5), b => b.BackGroundMoveSpeed = 0.5f);
        Add<SpriteRenderer>(Add<AutoMove>(Obj("云", background.transform, 10, 6)).gameObject);
        // The first room covers x -30 to 140 and the second 140 to 410, so they meet where the
        // spring stands, and the exit at 160 falls in the second room.
        var rooms = Add<ProCamera2DRooms>(gc.ProCamera2D.gameObject, r => r.Rooms = new List<Rect> { new Rect(-30, -20, 170, 60), new Rect(140, -20, 270, 60) });
        var roomsLog = Add<RoomsEventsExample>(Obj("RoomsEvents"));
        // Listen hooks the camera's transition events to RoomsEventsExample methods by name.
        Listen(rooms.OnStartedTransition, roomsLog, "StartedRoomTransition");
        Listen(rooms.OnFinishedTransition, roomsLog, "FinishedRoomTransition");
        var exit = Obj("Exit", null, 160, 0);
        exit.tag = "Exit";
        Box(exit, 2, 6, 0, 3, true);
    }

    static void Endless()
    {
        var gc = Center();
        // Infinit_Mode is created right after Center and before the player.
        var mode = Add<Infinit_Mode>(Obj("Infinit_Mode"));
        Player(gc, 0, -6);
        var ground = Obj("Ground", null, 0, -6.5f, 3);
        // With offset 300 and width 1200, the collider spans x -300 to 900 around the ground's
        // origin at 0.
        Add<BoxCollider2D>(ground, c => { c.size = new Vector2(1200, 1); c.offset = new Vector2(300, 0); });
        // The wall is a child of the ground, so it moves whenever the ground's transform moves;
        // the mode holds both transforms.
        var wall = Obj("Wall", ground.transform, -40, 15, 14);
        Box(wall, 1, 30);
        // The score text sits under DieUI. The distance text shares a parent with the 阳光 text,
        // which is the HUD.
        var score = Text("最远距离", gc.DieUI.transform, "");
        mode.Score = score;
        mode.行走距离 = Text("行走距离", gc.UI_SunAmount.transform.parent, "0米");
        mode.SpawnPoint = Obj("SpawnPoint", null, 30, -6).transform;
        mode.Ground = ground.transform;
        mode.Wall = wall.transform;
        // Added with AddComponent, not Add, so no configuring callback runs.
        mode.Boundaries = gc.ProCamera2D.gameObject.AddComponent<ProCamera2DNumericBoundaries>();
        // This is the same list object as gc.PrePrefabs, so each Add below extends the
        // GameCenter's list. fx was already built, so none of these prefabs are in fx.
        var prefabs = gc.PrePrefabs;
        // i % 3 picks the kind: i = 1 and 4 give NormalZombie, 2 and 5 give StickZombie, 3 and 6
        // give ConeZombie, named 普通僵尸_1 to 普通僵尸_6.
        for (int i = 1; i <= 6; i++)
        {
            // Built with no parent at x 0 and passed through EngineHost.Asset before being added.
            prefabs.Add(EngineHost.Asset(i % 3 == 2 ? StickZombie($"普通僵尸_{i}", null, 0, "普通僵尸AI").gameObject
                : i % 3 == 0 ? ConeZombie(null, 0, $"普通僵尸_{i}").gameObject : NormalZombie($"普通僵尸_{i}", null, 0).gameObject));
        }
        prefabs.Add(EngineHost.Asset(BalloonZombie(null, 0, "气球僵尸").gameObject));
        prefabs.Add(EngineHost.Asset(PoleZombie(null, 0, "撑杆僵尸").gameObject));
        prefabs.Add(EngineHost.Asset(DigZombie(null, 0, "挖掘僵尸").gameObject));
        prefabs.Add(EngineHost.Asset(PaperZombie(null, 0, "报纸僵尸").gameObject));
        prefabs.Add(EngineHost.Asset(Giant(null, 0, "红眼巨人").gameObject));
        // Nine map pieces, each with a SpriteRenderer; the tree prefab is added last.
        foreach (var map in new[] { "草坪_1", "草坪_2", "草坪_3", "草坪_4", "草坪_5", "土地_1", "土地_2", "蘑菇林_1", "蘑菇林_2" })
        {
            var piece = Prefab(map);
            Add<SpriteRenderer>(piece);
            prefabs.Add(piece);
        }
        prefabs.Add(TreePrefab());
    }

    // GameCenter, its UI, the camera and the prefabs it fetches by name; then DataSave
    static GameCenter Center()
    {
        // GameCenter is added before DataSave. The pool cap is set to 40 right after.
        var gc = Add<GameCenter>(Obj("GameCenter"));
        Add<DataSave>(Obj("DataSave"));
        // Host's state printout skips inactive zombies found under this transform.
        gc.recovery = Obj("Recovery").transform;
        gc.PoolObjMaxCount = 40;
        var cam = Obj("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        // The camera sits at z -10 and is tagged MainCamera; its targets are added later, in
        // Player.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Add<Camera>(cam);
        gc.ProCamera2D = Add<ProCamera2D>(cam);
        gc.CameraShake = Add<ProCamera2DShake>(cam);

        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        var hud = Obj("HUD", canvas);
        gc.UI_SunAmount = Text("阳光", hud.transform, "0");
        gc.UI_Brain_Group = Obj("脑子组", hud.transform);
        gc.UI_Brain_Prefab = Prefab("脑子");
        Add<Image>(gc.UI_Brain_Prefab);
        // Each Button call names a GameCenter method to run, such as "UI_Pause". 返回菜单 appears
        // under three parents: DieUI, GameCompleteUI and the pause menu.
        Button("暂停", hud.transform, gc, "UI_Pause");
        // DieUI, GameCompleteUI and the pause menu all start inactive.
        gc.DieUI = Obj("DieUI", canvas, active: false);
        Button("重新开始", gc.DieUI.transform, gc, "GameRestart");
        Button("返回菜单", gc.DieUI.transform, gc, "GotoMenu");
        gc.GameCompleteUI = Obj("GameCompleteUI", canvas, active: false);
        var done = gc.GameCompleteUI.transform;
        gc.UI_MaxCombo = Text("最大连击", done, "0");
        gc.UI_CompleteTime = Text("通关时间", done, "0");
        gc.UI_MaxComboHistory = Text("历史最大连击", done, "0");
        gc.UI_CompleteTimeHistory = Text("历史最短时间", done, "0");
        Button("下一关", done, gc, "NextLevel");
        Button("返回菜单", done, gc, "GotoMenu");
        Button("关注作者", done, gc, "GotoPelbevexSpace");
        // UI_Pause_Prefab is an inactive object in the scene, not something made with Prefab.
        gc.UI_Pause_Prefab = Obj("暂停菜单", canvas, active: false);
        Button("继续", gc.UI_Pause_Prefab.transform, gc, "UI_Continue");
        Button("返回菜单", gc.UI_Pause_Prefab.transform, gc, "GotoMenu");
        Button("退出游戏", gc.UI_Pause_Prefab.transform, gc, "QuitGame");

        var card = Prefab("Card");
        Set(Add<道具>(card), "mtransform", card.transform);
        // One inactive child per ToolsType value, named 卡_ plus the value.
        foreach (ToolsType type in System.Enum.GetValues(typeof(ToolsType)))
        {
            Add<SpriteRenderer>(Obj($"卡_{type}", card.transform, active: false));
        }
        var word = Prefab("字");
        Add<TMP_Text>(word);
        var list = new List<GameObject> { card, word };
        foreach (var fx in new[] { "FightActionFx", "RepareOk", "Spark", "BloodBoom2", "Boom", "EndSun", "BloodFx", "MeleeFx", "BreakFx" })
        {
            var p = Prefab(fx);
            Add<SpriteRenderer>(p);
            list.Add(p);
        }
        // Only Bullet gets "Spark" as its HitFx; the other two bullets get an empty string.
        list.Add(BulletPrefab("Bullet", "Spark", 3, 7));
        list.Add(BulletPrefab("RPG弹药", "", 3, 7));
        list.Add(BulletPrefab("小鬼僵尸_Bullet", "", 3, 9));
        gc.PrePrefabs = list;
        // ToDictionary throws on a repeated key. The 14 names here are distinct, so any new prefab
        // added to this list needs a unique name.
        fx = list.ToDictionary(p => p.name);
        return gc;
    }

    /// <summary>
    /// Bullet uses 3, 7; 小鬼僵尸_Bullet uses 3, 9. These are the same numbers passed when creating the
    /// ground (3), the limbs (7) and the player (9).
    /// </summary>
    static GameObject BulletPrefab(string name, string hitFx, params int[] layers)
    {
        var p = Prefab(name);
        Add<SpriteRenderer>(p);
        var b = Add<Bullet>(p, x => x.NeedLayer = layers.ToList());
        Set(b, "HitFx", hitFx);
        Set(b, "DieFx", "");
        return p;
    }

    static Daifu Player(GameCenter gc, float x, float y)
    {
        // Player reads fx["Bullet"], so it must run after Center. It also sets gc.Player and adds
        // the camera target.
        var go = Obj("戴夫", null, x, y, 9);
        go.tag = "Player";
        // Rotation is frozen so the capsule stays upright.
        var rb = Add<Rigidbody2D>(go, r => { r.mass = 0.2f; r.gravityScale = 4; r.constraints = RigidbodyConstraints2D.FreezeRotation; });
        // Height 2.6 with offset 1.3 puts the collider's bottom at the object's origin and its top
        // at 2.6.
        Add<CapsuleCollider2D>(go, c => { c.size = new Vector2(0.8f, 2.6f); c.offset = new Vector2(0, 1.3f); });
        var health = Add<Health>(go, h => h.GetAttackSound = "受伤");
        Set(health, "maxhealth", 500f);
        var rush = new List<AnimationEvent>();
        var rushBack = new List<AnimationEvent>();
        var rushMelee = new List<AnimationEvent> { Ev(0.01f, "BodyPhysicsAttackBegin") };
        // Ten steps at 0.02 to 0.20. rush and rushBack each get ten RushMove events (30 and -30)
        // plus RushOver, 11 in all. rushMelee starts with BodyPhysicsAttackBegin, then pairs each
        // move with a BodyAttack 0.005 later (0.025 to 0.205), then adds two closing events, 23 in
        // all.
        for (int i = 1; i <= 10; i++)
        {
            rush.Add(Ev(i * 0.02f, "RushMove", i: 30));
            rushBack.Add(Ev(i * 0.02f, "RushMove", i: -30));
            rushMelee.Add(Ev(i * 0.02f, "RushMove", i: 30));
            rushMelee.Add(Ev(i * 0.02f + 0.005f, "BodyAttack"));
        }
        rush.Add(Ev(0.28f, "RushOver"));
        rushBack.Add(Ev(0.28f, "RushOver"));
        rushMelee.Add(Ev(0.25f, "BodyPhysicsAttackOver"));
        rushMelee.Add(Ev(0.28f, "RushOver"));
        // RushBack_1 and RushBack_2 share the same rushBack events; only Rush_2 uses the melee
        // list.
        var anim = Anim(go, "Idle",
            Clip("Idle", 0.5f, true, 0, null, Ev(0.25f, "PlayAudio_Daifu", s: "踩草地")),
            Clip("Jump", 0.3f, false, 0, "Jump_fall"),
            Clip("Jump_fall", 0.5f, true),
            Clip("Jump_fall_down", 0.2f, false, 0, "Idle"),
            Clip("Die", 1f),
            Clip("Rush_1", 0.3f, false, 0, "Idle", rush.ToArray()),
            Clip("RushBack_1", 0.3f, false, 0, "Idle", rushBack.ToArray()),
            Clip("Rush_2", 0.3f, false, 0, "Idle", rushMelee.ToArray()),
            Clip("RushBack_2", 0.3f, false, 0, "Idle", rushBack.ToArray()),
            Clip("ShotGun_Shoot", 0.3f, false, 1, null, Ev(0.02f, "ShootBullet")),
            Clip("WaveGunPre", 0.2f, false, 1, "WaveGunHold", Ev(0.18f, "MeleePrepare")),
            Clip("WaveGunHold", 0.02f, true, 1, null, Ev(0.01f, "AddMeleePower")),
            Clip("WaveGun", 0.4f, false, 1, null, Ev(0.05f, "MeleeBeginAttack"), Ev(0.1f, "PhysicsAttack"), Ev(0.15f, "PhysicsAttack"),
                Ev(0.2f, "PhysicsAttack"), Ev(0.3f, "WaveGunOver"), Ev(0.35f, "SetMeleeZero")),
            Clip("WaveGun2", 0.3f, false, 1, null, Ev(0.05f, "MeleeBeginAttack"), Ev(0.1f, "PhysicsAttack", 1), Ev(0.15f, "PhysicsAttack", 1),
                Ev(0.2f, "WaveGunOver"), Ev(0.25f, "SetMeleeZero")),
            Clip("HoldSpring", 1f, true, 2),
            Clip("None", 0.02f, false, 2),
            Clip("Reload", 0.6f, false, 3));
        // GunPos hangs from the Body bone at height 1.5, while the Gun object is a direct child of
        // the player.
        var bone = Obj("Body", go.transform, 0, 1.5f);
        var gunPos = Obj("GunPos", bone.transform);
        var gunGo = Obj("Gun", go.transform);
        var shotgun = Obj("霰弹枪", gunGo.transform);
        // AllGunSprite index 0 holds the shotgun sprite and index 1 the RPG sprite, which starts
        // inactive.
        var rpg = Obj("火箭筒", gunGo.transform, active: false);
        Add<SpriteRenderer>(shotgun);
        Add<SpriteRenderer>(rpg);
        // The gun's Reload clip resets ammo and the reloading flag through SetNowBulletCount and
        // SetReloading, each with 0.
        Anim(gunGo, "Idle", Clip("Idle", 1, true), Clip("Shoot", 0.1f),
            Clip("Reload", 0.6f, false, 0, "Idle", Ev(0.05f, "ReloadSound"), Ev(0.5f, "SetNowBulletCount", i: 0), Ev(0.55f, "SetReloading", i: 0)));
        var gun = Add<Gun>(gunGo, g =>
        {
            g.AllGunSprite = new List<AllGuns> { new AllGuns { spirte = { shotgun } }, new AllGuns { spirte = { rpg } } };
            g.Bullet = fx["Bullet"];
            g.HandHoldPos = Obj("HandHoldPos", gunGo.transform, 0, -0.4f).transform;
            g.ShootPos = Obj("ShootPos", gunGo.transform, 0, -1.6f).transform;
            g.PhysicsAttackPos = Obj("PhysicsAttackPos", gunGo.transform, 0, -1.4f).transform;
            g.TrailFx = Obj("TrailFx", gunGo.transform, active: false);
        });
        var d = Add<Daifu>(go, p =>
        {
            p.Myrigidbody2d = rb;
            p.Myanimator = anim;
            p.HeadPos = Obj("HeadPos", go.transform, 0, 2.5f).transform;
            p.RightHandPos = Obj("RightHand", go.transform, 0.6f, 1.6f).transform;
            p.BodyAttackPos = Obj("BodyAttackPos", go.transform, 1f, 1.2f).transform;
            p.LeftPosOffset = -0.4f;
            p.RightPosOffset = 0.4f;
            p.ColliderObj = go;
            p.GunPos = gunPos.transform;
            p.BodyBone = bone.transform;
            p.HandGun = gun;
            p.myhealth = health;
        });
        // The health events call Daifu's methods by name.
        Listen(health.OnDie, d, "PlayerOnDie");
        Listen(health.OnGetAttack, d, "GetAttack");
        gc.Player = d;
        gc.ProCamera2D.CameraTargets.Add(new CameraTarget { TargetTransform = go.transform });
        return d;
    }

    /// <summary>
    /// Each limb is a child of the zombie with a static Rigidbody2D, a box and its own Health. It
    /// is appended to z.AllBodies, so call order decides each limb's index. Only limbs with a
    /// BodyType other than Null get a HingeJoint2D.
    /// </summary>
    static limbs Limb(Zombie z, string name, float x, float y, float w, float h, float hp, BodyType type, bool active = true)
    {
        var go = Obj(name, z.transform, x, y, 7, active);
        Add<SpriteRenderer>(go);
        Add<SpriteSkin>(go, s => s.rootBone = z.transform);
        Add<Rigidbody2D>(go, r => r.bodyType = RigidbodyType2D.Static);
        Box(go, w, h);
        Set(Add<Health>(go), "maxhealth", hp);
        if (type != BodyType.Null)
        {
            Add<HingeJoint2D>(go);
        }
        var l = Add<limbs>(go, x2 =>
        {
            x2.DisconnectType = type;
            x2.ZombieBodyCenter = z;
            // These fx lookups need Center to have run first.
            x2.GetHitFxs = new List<GameObject> { fx["BloodFx"] };
            x2.GetHitMeleeFxs = new List<GameObject> { fx["MeleeFx"] };
            x2.BreakBodyFxs = new List<GameObject> { fx["BreakFx"] };
        });
        z.AllBodies.Add(l);
        return l;
    }

    // a zombie with head, body, two legs and two arms; AllBodies[3] and [4] are the arms that 出手/收手 swap
    static Zombie Zombie(string name, Transform parent, float x, string ai, float scale = 1, params AnimationClip[] clips)
    {
        var go = Obj(name, parent, x, 0);
        // The default state is Walk only when clips are given; Giant passes none.
        var zAnim = Anim(go, clips.Length > 0 ? "Walk" : null, clips);
        if (ai == "普通僵尸AI")
        {
            // A bool parameter "Eat" moves the animator from Walk to Eat and back. Only zombies
            // built with 普通僵尸AI get these transitions.
            zAnim.transitions.Add(new AnimatorTransition { from = "Walk", parameter = "Eat", value = true, to = "Eat" });
            zAnim.transitions.Add(new AnimatorTransition { from = "Eat", parameter = "Eat", value = false, to = "Walk" });
        }
        // AllBodies must exist here, before the Limb calls below append to it.
        var z = Add<Zombie>(go, z2 =>
        {
            // Worked for scale 2.5: offsets ±1.5, BodyOffset 2.5, EatRange 4 by 4. FootOffset
            // stays 0.1 at every scale.
            z2.MyOffset = new SelfOffset { LeftPosOffset = -0.6f * scale, RightPosOffset = 0.6f * scale, BodyOffset = 1 * scale, FootOffset = 0.1f };
            z2.Eatpos = Obj("Eatpos", go.transform, -1.2f * scale, 1.2f * scale).transform;
            z2.AttackPos = Obj("AttackPos", go.transform, -1f * scale, 2f * scale).transform;
            z2.EatRange = new Vector2(1.6f, 1.6f) * scale;
            z2.EatDamage = -100;
            z2.WalkSpeed = 2;
            z2.ExternSun = 20;
            z2.IsStickGround = true;
            z2.AllBodies = new List<limbs>();
        });
        // Call order fixes the indices: 0 头, 1 身体, 2 腿1, 3 手臂1, 4 手臂2, 5 腿2. Limbs added later,
        // such as 路障 or 报纸, take index 6. Health scales too, so the head gets 50 at scale 1 and
        // 125 at scale 2.5.
        Limb(z, "头", 0, 2.2f * scale, 0.7f * scale, 0.7f * scale, 50 * scale, BodyType.Head);
        var body = Limb(z, "身体", 0, 1.3f * scale, 0.9f * scale, 1.2f * scale, 80 * scale, BodyType.Body);
        Limb(z, "腿1", -0.2f * scale, 0.35f * scale, 0.3f * scale, 0.7f * scale, 40 * scale, BodyType.Foot1);
        var arm1 = Limb(z, "手臂1", -0.45f * scale, 1.4f * scale, 0.3f * scale, 0.8f * scale, 30 * scale, BodyType.Null);
        var arm2 = Limb(z, "手臂2", 0.45f * scale, 1.4f * scale, 0.3f * scale, 0.8f * scale, 30 * scale, BodyType.Null);
        Limb(z, "腿2", 0.2f * scale, 0.35f * scale, 0.3f * scale, 0.7f * scale, 40 * scale, BodyType.Foot2);
        body.ChildLinkBodies = new List<limbs> { arm1, arm2 };
        // With a null ai, the caller hooks its own AI component to MY_AI.
        if (ai != null)
        {
            Listen(z.MY_AI, z, ai);
        }
        return z;
    }

    /// <summary>
    /// When no eat events are passed, Eat gets EatPlayerDodelta and OverWaveStick.
    /// </summary>
    static AnimationClip[] ZombieClips(params AnimationEvent[] eat) => new[]
    {
        Clip("Walk", 1, true),
        Clip("Eat", 1, true, 0, null, eat.Length > 0 ? eat : new[] { Ev(0.5f, "EatPlayerDodelta"), Ev(0.9f, "OverWaveStick") }),
        Clip("liewalkpre", 0.5f, false, 0, "lieWalk"),
        Clip("lieWalk", 1, true),
    };

    static Zombie NormalZombie(string name, Transform parent, float x) => Zombie(name, parent, x, "普通僵尸AI", 1, ZombieClips());

    // a zombie whose arm AllBodies[4] holds a stick that swings while the arm is out (出手 … 收手)
    static Zombie StickZombie(string name, Transform parent, float x, string ai, float reach = -1.5f, params AnimationClip[] clips)
    {
        // The default clips wrap EatPlayerDodelta between 出手 and 收手.
        var z = Zombie(name, parent, x, ai, 1, clips.Length > 0 ? clips : ZombieClips(Ev(0.1f, "出手"), Ev(0.5f, "EatPlayerDodelta"), Ev(0.8f, "收手"), Ev(0.9f, "OverWaveStick")));
        // Index 4 is 手臂2; it starts hidden and carries the stick.
        var arm = z.AllBodies[4];
        arm.gameObject.SetActive(false);
        var stick = Add<棍子>(arm.gameObject, s =>
        {
            // 棍头 sits reach units along x: -1.5 by default and -6.2 for PoleZombie.
            s.AttackPos = Obj("棍头", arm.transform, reach, 0).transform;
            s.AttackArea = 1.5f;
        });
        Anim(arm.gameObject, "Swing", Clip("Swing", 0.6f, true, 0, null, Ev(0.3f, "AttackPlayer"), Ev(0.55f, "SetAttacked", i: 0)));
        return z;
    }

    static Zombie PoleZombie(Transform parent, float x, string name = "撑杆僵尸")
    {
        var eat = new[] { Ev(0.1f, "出手"), Ev(0.9f, "收手"), Ev(1.1f, "OverWaveStick") };
        // Passes its own clips, so ZombieClips is not used. Its AI name is not 普通僵尸AI, so no
        // Walk/Eat transitions are added.
        return StickZombie(name, parent, x, "撑杆僵尸AI", -6.2f,
            Clip("Walk", 1, true), Clip("lieWalk", 1, true), Clip("liewalkpre", 0.5f, false, 0, "lieWalk"),
            Clip("Eat1", 1.2f, false, 0, null, eat), Clip("Eat2", 1.2f, false, 0, null, eat),
            Clip("LieEat", 1, false, 0, null, Ev(0.9f, "OverWaveStick")));
    }

    static Zombie BalloonZombie(Transform parent, float x, string name = "气球僵尸")
    {
        var z = NormalZombie(name, parent, x);
        z.IsStickGround = false;
        // Not stuck to the ground and lifted to y 3; the balloon sits 5 above the zombie.
        z.transform.localPosition = new Vector3(x, 3, 0);
        var ballGo = Obj("气球", z.transform, 0, 5, 7);
        Box(ballGo, 1, 1.2f);
        var ballHealth = Add<Health>(ballGo);
        Set(ballHealth, "maxhealth", 20f);
        var ball = Add<NormalAnimation>(ballGo, n => n.MyAnimator = Anim(ballGo, null, Clip("Play", 0.3f)));
        var ai = Add<Zombie_气球僵尸>(z.gameObject, b => b.Ball = ball);
        Set(ai, "Myself", z);
        // When the balloon's Health dies, 落下 runs on the balloon AI.
        Listen(ballHealth.OnDie, ai, "落下");
        // A fresh event drops the 普通僵尸AI listener that Zombie hooked up, so only 气球僵尸AI runs. The
        // animator transitions stay.
        z.MY_AI = new UnityEvent();
        Listen(z.MY_AI, ai, "气球僵尸AI");
        return z;
    }

    static Zombie DigZombie(Transform parent, float x, string name = "挖掘僵尸")
    {
        var z = Zombie(name, parent, x, null, 1, Clip("Walk", 1, true), Clip("Move", 1, true),
            Clip("Show", 1, false, 0, null, Ev(0.5f, "AttackPlayer"), Ev(0.95f, "AttackeOver")),
            Clip("liewalkpre", 0.5f, false, 0, "Move"));
        // No AI name is passed, so only Dig_Zombie_AI listens to MY_AI.
        z.WalkSpeed = 3;
        var dig = Add<Dig_Zombie>(z.gameObject, d => { d.Myself = z; d.ShowObj = Obj("土堆", z.transform, 0, 0.2f); });
        Listen(z.MY_AI, dig, "Dig_Zombie_AI");
        return z;
    }

    static Zombie PaperZombie(Transform parent, float x, string name = "报纸僵尸")
    {
        var z = Zombie(name, parent, x, null, 1, Clip("Walk", 1, true), Clip("Run", 0.5f, true),
            Clip("Eat", 1, false, 0, null, Ev(0.5f, "AttackPlayer"), Ev(0.95f, "AttackeOver")),
            Clip("Angry", 1, false, 0, null, Ev(0.95f, "SetAttacking", i: 0)),
            Clip("JumpPre", 0.3f), Clip("Attack", 0.5f, false, 1, null, Ev(0.25f, "AttackPlayer")), Clip("None", 0.02f, false, 1),
            Clip("liewalkpre", 0.5f, false, 0, "Walk"));
        // The 报纸 limb takes AllBodies index 6; its death calls PaperNone.
        var paper = Limb(z, "报纸", -0.8f, 1.5f, 0.3f, 1f, 40, BodyType.Null);
        // Overrides the 1.6 by 1.6 EatRange set in Zombie.
        z.EatRange = new Vector2(3, 6);
        var erye = Add<二爷>(z.gameObject, e => e.Myself = z);
        Listen(paper.GetComponent<Health>().OnDie, erye, "PaperNone");
        Listen(z.MY_AI, erye, "报纸僵尸_AI");
        return z;
    }

    static Zombie ConeZombie(Transform parent, float x, string name = "路障僵尸")
    {
        var z = NormalZombie(name, parent, x);
        // The 路障 limb starts inactive and takes index 6. The equip state lists it as enabled and
        // arm AllBodies[4] as disabled.
        var cone = Limb(z, "路障", 0, 2.8f, 0.9f, 0.6f, 150, BodyType.Null, false);
        Add<Tools>(cone.gameObject, t => t.MySprite = cone.GetComponent<SpriteRenderer>());
        Add<EquipMent>(z.gameObject, e =>
        {
            e.Myself = z;
            e.states.Add(new EquipStateList
            {
                Name = "路障",
                Enable = true,
                AllrelevantLimbs = { new EquipLimb { enabled = true, SoloLimb = cone }, new EquipLimb { enabled = false, SoloLimb = z.AllBodies[4] } }
            });
        });
        return z;
    }

    static Zombie Giant(Transform parent, float x, string name = "红眼巨人")
    {
        // Scale 2.5 with no clips: its animations come from the NamedAnimancerComponent list
        // instead.
        var z = Zombie(name, parent, x, null, 2.5f);
        z.WalkSpeed = 1.5f;
        z.ExternSun = 200;
        var giant = Add<RedEyeGiant>(z.gameObject, g =>
        {
            g.Myself = z;
            g.MyAnimancer = Add<NamedAnimancerComponent>(z.gameObject, a => a.Animations = new List<AnimationClip>
            {
                Clip("Idle", 1, true), Clip("Walk", 1, true), Clip("Defend", 1), Clip("RushAttack_Pre", 1), Clip("RushAttacking", 0.5f, true),
                Clip("RushAttackEnd", 0.8f), Clip("RushAttack_Continue", 1.5f), Clip("Jump_shoot_Pre", 0.6f), Clip("Jump_shooting", 1.2f),
                Clip("Jump_fall", 0.6f), Clip("Jump_Down", 0.5f), Clip("FootAttack", 1),
            });
        });
        Listen(z.MY_AI, giant, "红眼巨人_AI");
        return z;
    }

    static void Spring(float x)
    {
        var go = Obj("Spring", null, x, 0);
        var line = Add<LineRenderer>(go);
        var p2 = Obj("Point_2", go.transform, 0, 3.5f);
        Add<Spring>(go, s =>
        {
            s._LineRenderer = line;
            // Point_1 is at height 8; Point_2, at 3.5, has a kinematic Rigidbody2D.
            s.Point_1 = Obj("Point_1", go.transform, 0, 8).transform;
            s.Point_2 = p2.transform;
            s.Point_2_rig = Add<Rigidbody2D>(p2, r => r.bodyType = RigidbodyType2D.Kinematic);
            s.PlayerOffset = new Vector3(-0.6f, -1.6f, 0);
        });
    }

    static GameObject TreePrefab()
    {
        var go = Prefab("智慧树");
        var icon = Obj("Icon", go.transform, 0, 5, active: false);
        var tree = Add<Tree>(go, t =>
        {
            t.FTransform = Obj("果子", go.transform, 0, 3).transform;
            t.Myspriterender = Add<SpriteRenderer>(go);
            // States and StateCost both have two entries in the same order: 枯树 with 300, 果树 with
            // 150.
            t.States = new List<Sprite> { new Sprite { name = "枯树" }, new Sprite { name = "果树" } };
            t.Icon = icon;
            t.Title = Text("Title", icon.transform);
            t.ToolPos = Obj("ToolPos", go.transform, 0, 4).transform;
            t.StateCost = new List<int> { 300, 150 };
            t.ImportantToolList = new List<ToolsType> { ToolsType.子弹上限, ToolsType.射击速度增加, ToolsType.野生脑子, ToolsType.击杀刷新冲刺, ToolsType.冲刺近战, ToolsType.RPG };
            t.NormalToolList = new List<ToolsType> { ToolsType.伤害提升小, ToolsType.穿透几率小, ToolsType.近战伤害小 };
        });
        Set(tree, "MyAnimancer", Add<AnimancerComponent>(go));
        Set(tree, "mTransform", go.transform);
        // AllAnimation[0] gives a random tool and [1] gives a chosen one.
        tree.AllAnimation = new List<ClipTransition> { Give(tree, "给随机道具", "Spawn_A_Random_Tool"), Give(tree, "给道具", "Spawn_A_Tool") };
        return go;
    }

    /// <summary>
    /// Builds a clip transition whose single event, at time 0.5, invokes the named Tree method.
    /// </summary>
    static ClipTransition Give(Tree tree, string clip, string method)
    {
        var e = new UnityEvent();
        Listen(e, tree, method);
        return new ClipTransition { Clip = Clip(clip, 1), EventTimes = new[] { 0.5f }, EventCallbacks = new[] { e } };
    }
}
