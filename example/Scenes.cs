// The host's part: builds each scene that the game loads, with the objects and wiring that the
// inspector would hold. Art is blank: empty objects, blank clips, default colours.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Host wiring for a pointer held down on a UI element (the engine's event trigger).</summary>
public class PointerEvents : MonoBehaviour
{
    /// <summary>
    /// Program's "press" command invokes these. Settings wires them to ActionByTimer's _press and
    /// _unPress.
    /// </summary>
    public UnityEvent down;
    public UnityEvent up;
}

public static class Scenes
{
    /// <summary>
    /// PlayerRig turns off collisions between the weapon layer and the player and eyes layers. As a
    /// result, the sword box and fireballs never collide with the player's own body or a wolf's
    /// sight sphere.
    /// </summary>
    public const int PlayerLayer = 8, WeaponLayer = 9, EyesLayer = 10;
    /// <summary>
    /// Each cutscene's end method is invoked this many seconds after the scene is built, so "wait
    /// 10" plays a cutscene through.
    /// </summary>
    public const float CutsceneLength = 10f;
    /// <summary>
    /// Clip caches by name, so the first call decides the length. For example, Clip("Click", 0.2f)
    /// followed by Clip("Click") returns the same 0.2-second clip.
    /// </summary>
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>Registers every scene's builder and builds the start-up scene.</summary>
    public static void Start()
    {
        Engine.Reset();
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("Settings", Settings);
        SceneManager.Register("Gameplay0", Gameplay0);
        SceneManager.Register("Gameplay1", Gameplay1);
        SceneManager.Register("BossCut1", BossCut1);
        SceneManager.Register("BossFight", BossFight);
        SceneManager.Register("BossCut2", BossCut2);
        SceneManager.Register("Titels", Titels);
        // Startup is built straight away rather than registered like the scenes above.
        Engine.Build("Startup", Startup);
    }

    public static AudioClip Clip(string name, float length = 1f) =>
        clips.TryGetValue(name, out var clip) ? clip : clips[name] = AudioClip.Create(name, length);

    /// <summary>
    /// Each clip goes through the cache, so a name first seen here gets the default length of one
    /// second.
    /// </summary>
    static List<AudioClip> Clips(params string[] names) => new List<AudioClip>(Array.ConvertAll(names, n => Clip(n)));

    /// <summary>
    /// Runs the setter on the target and hands back that same target, so a component can be added
    /// and set up in one expression.
    /// </summary>
    static T With<T>(this T target, Action<T> set)
    {
        set(target);
        return target;
    }

    /// <summary>
    /// The parent is set with worldPositionStays false, and the position is set afterwards. So x, y
    /// and z are relative to the parent, or to the world when parent is null.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A private [SerializeField] set as the inspector would.</summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Two opaque keys at the ends. For example, Evaluate(0.5) gives the colour halfway between
    /// from and to, with alpha 1.
    /// </summary>
    static Gradient Gradient(Color from, Color to) => new Gradient().With(g => g.SetKeys(
        new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) },
        new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) }));

    /// <summary>
    /// Leaving trigger false gives a solid collider. Passing true gives an overlap volume that
    /// other colliders pass through.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false) =>
        go.AddComponent<BoxCollider>().With(b => { b.center = center; b.size = size; b.isTrigger = trigger; });

    /// <summary>
    /// The clickable object carries the given name, while its caption child is name + "Text". So
    /// "ui Play" finds the button itself and not its label.
    /// </summary>
    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        Obj(name + "Text", go.transform).AddComponent<Text>().text = name;
        return go.AddComponent<Button>().With(b => b.onClick.AddListener(onClick));
    }

    /// <summary>
    /// The label starts fully transparent.
    /// </summary>
    static Graphic SkipLabel() => Obj("SkipLabel").AddComponent<TextMeshProUGUI>().With(t => { t.text = "Space: skip"; t.color = Color.clear; });

    /// <summary>
    /// The MainCamera tag is what Camera.main searches for.
    /// </summary>
    static void Camera() => Obj("Main Camera", null, 0, 1, -10).With(go => go.tag = "MainCamera").AddComponent<Camera>();

    static void Startup()
    {
        var loader = Obj("SceneLoader").AddComponent<SceneLoader>();
        // GetField returns null when the name does not match a private instance field exactly, and
        // SetValue then throws. So these strings must track the field names in SceneLoader.
        SetField(loader, "_loadingScreenPrefab", Engine.MakePrefab(new GameObject("LoadingScreen", typeof(CanvasGroup))));
        SetField(loader, "_DeathScreenPrefab", Engine.MakePrefab(new GameObject("DeathScreen", typeof(CanvasGroup))));
        var sound = Obj("SoundManager").AddComponent<SoundManager>();
        sound.musicClip = Clip("MainTheme", 120);
        Obj("MainBootstrap").AddComponent<MainBootstrap>().soundManager = sound;
    }

    static void MainMenu()
    {
        Camera();
        var canvas = Obj("Menu").transform;
        var menu = canvas.gameObject.AddComponent<MenuUI>();
        menu.buttonClip = Clip("Click", 0.2f);
        var play = Button("Play", canvas, menu._gotoGameplay);
        Button("Settings", canvas, menu._gotoSettings);
        Button("Exit", canvas, menu._exit);
        var label = Obj("PlayLabel", play.transform).AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<StartButtonApplicator>().With(a =>
        {
            a.label = label;
            a.textByAct.AddRange(new[] { "Начать", "Продолжить: акт 1", "Продолжить: акт 2", "Продолжить: костёр" });
        });
        var tip = Obj("Tip", canvas).AddComponent<TextMeshProUGUI>();
        tip.gameObject.AddComponent<TextApplicator>().With(a =>
        {
            a.label = tip;
            a.texts.AddRange(new[] { "Костры сохраняют игру.", "Каждый удар стоит здоровья.", "Камни лечат." });
        });
        var environments = Obj("Environments").AddComponent<EnvironmentApplicator>();
        // Each environment is shifted 10 units along x, raised one unit and turned a further 90
        // degrees. For example, level 2 sits at (20, 4, -5) facing 180 degrees. Each one is then
        // made into a prefab.
        for (int level = 0; level < 4; level++)
        {
            var env = Obj("Environment" + level, null, level * 10, 2 + level, -5);
            env.transform.rotation = Quaternion.Euler(0, level * 90, 0);
            environments.Environments.Add(Engine.MakePrefab(env));
        }
        // The name is cached, so this is the same clip object that Startup gave the SoundManager.
        Obj("Music").AddComponent<MusicEnabler>().music = Clip("MainTheme", 120);
    }

    static void Settings()
    {
        Camera();
        var canvas = Obj("SettingsMenu").transform;
        var actions = canvas.gameObject.AddComponent<SettingsActions>();
        Button("Back", canvas, actions._gotoMenu);
        Button("Reset", canvas, actions._resetSettings);
        var hold = Obj("ResetSaves", canvas);
        // ResetSaves is a hold-to-confirm control. With ActionByTimer's default timeToAct of 2,
        // "press ResetSaves 2.5" fires _resetSaves. A 1-second press only fills the image halfway,
        // and it then drains back.
        var timer = hold.AddComponent<ActionByTimer>();
        timer.image = hold.AddComponent<Image>();
        timer.gradient = Gradient(Color.white, Color.red);
        timer.OnTimerOut.AddListener(actions._resetSaves);
        hold.AddComponent<PointerEvents>().With(p => { p.down.AddListener(timer._press); p.up.AddListener(timer._unPress); });
        // The object name is the key's ToString, for example "MusicVolume", so "slide MusicVolume
        // 0.5" reaches this slider.
        foreach (var key in new[] { SettingKey.MusicVolume, SettingKey.SoundVolume })
        {
            var go = Obj(key.ToString(), canvas);
            go.AddComponent<Slider>();
            var setting = go.AddComponent<SliderSetting>();
            setting.settingKey = key;
            // Red to white runs the opposite way to the reset timer's white to red.
            setting.gradient = Gradient(Color.red, Color.white);
            setting.graphicToColor = Obj(key + "Fill", go.transform).AddComponent<Image>();
            setting.label = Obj(key + "Caption", go.transform).AddComponent<TextMeshProUGUI>();
            setting.texts.AddRange(new[] { "Громко!", "Слышно", "В самый раз" });
            setting.useSound = true;
            setting.clip = Clip("Click", 0.2f);
        }
    }

    static void Gameplay0()
    {
        Camera();
        var cut = Obj("Cutscene").AddComponent<GotoAct1>();
        // Both methods are invoked by string name, so renaming stopMusic or _gotoAct1 silently
        // stops them. stopMusic runs on the first pass, and the act change comes after
        // CutsceneLength seconds.
        cut.Invoke("stopMusic", 0);
        cut.Invoke("_gotoAct1", CutsceneLength);
        // The skip component holds the same cutscene component that the timed invokes target.
        Obj("Skip").AddComponent<SkipCut1>().With(s => { s.label = SkipLabel(); s.goto1 = cut; });
        Obj("CursorLock").AddComponent<Sun_Temple.CursorLock>();
    }

    static void BossCut1()
    {
        Camera();
        var cut = Obj("Cutscene").AddComponent<BeforeFightCut>();
        // _start is invoked at once and _end after CutsceneLength. Both are looked up by name.
        cut.Invoke("_start", 0);
        cut.Invoke("_end", CutsceneLength);
        Obj("Skip").AddComponent<SkipBefore>().With(s => { s.label = SkipLabel(); s.cutScript = cut; });
    }

    static void BossCut2()
    {
        Camera();
        var cut = Obj("Cutscene").AddComponent<AfterFightCut>();
        // This follows the same timing as the first boss cutscene, with AfterFightCut in place of
        // BeforeFightCut.
        cut.Invoke("_start", 0);
        cut.Invoke("_end", CutsceneLength);
        Obj("Skip").AddComponent<SkipAfter>().With(s => { s.label = SkipLabel(); s.cutScript = cut; });
    }

    static void Titels()
    {
        Camera();
        Obj("Credits").AddComponent<TitleScroller>();
        // The credits have only the scroller and the skip label.
        Obj("Skip").AddComponent<SkipTitles>().label = SkipLabel();
    }

    /// <summary>
    /// The box is centred half a unit down and is one unit tall. Its top face therefore lies at y =
    /// 0, and it spans 400 by 400 units.
    /// </summary>
    static void Ground() => Box(Obj("Ground"), new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400));

    /// <summary>The player rig, its HUD and the pause menu.</summary>
    static Player PlayerRig(bool zoom)
    {
        // Both calls must come before any weapon collider meets the player or a wolf's eyes.
        Physics.IgnoreLayerCollision(WeaponLayer, PlayerLayer);
        Physics.IgnoreLayerCollision(WeaponLayer, EyesLayer);
        var root = Obj("Player");
        root.tag = "Player";
        root.layer = PlayerLayer;
        var rb = root.AddComponent<Rigidbody>();
        // The body box is centred at y = 1 and is 2 units tall, so it stands from 0 to 2 on the
        // ground.
        Box(root, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        root.AddComponent<FirstPersonMovement>();
        var jump = root.AddComponent<Jump>();
        var health = root.AddComponent<PlayerHealth>();
        var player = root.AddComponent<Player>();
        player.health = health;
        player.animator = root.AddComponent<Animator>();
        // After SetTrigger("Melee") or SetTrigger("Ranged"), _resetSwitchingState is sent to the
        // player 0.5 seconds later, as a clip event would.
        player.animator.AddClipEvent("Melee", "_resetSwitchingState", 0.5f);
        player.animator.AddClipEvent("Ranged", "_resetSwitchingState", 0.5f);
        SetField(jump, "groundCheck", Obj("GroundCheck", root.transform).AddComponent<GroundCheck>());

        var eye = Obj("Camera", root.transform, 0, 1.7f, 0);
        // This camera also carries the MainCamera tag. In the gameplay scenes no separate Camera()
        // is built, so this is the one Camera.main finds.
        eye.tag = "MainCamera";
        var cam = eye.AddComponent<Camera>();
        SetField(eye.AddComponent<FirstPersonLook>(), "character", root.transform);
        // Only the boss fight passes true. The first gameplay scene gets FovByVelocity, which
        // reads the body's rigidbody.
        if (zoom) eye.AddComponent<Zoom>();
        else eye.AddComponent<FovByVelocity>().With(f => { f.rb = rb; f.cam = cam; });

        var sword = Obj("Sword", eye.transform, 0.4f, -0.3f, 0.5f);
        var swordAnimator = sword.AddComponent<Animator>();
        // On each Attack trigger, _setDamageTrigger and the sound are sent at 0.2 seconds and
        // _resetDamageTrigger at 0.45. The two calls are 0.25 seconds apart.
        swordAnimator.AddClipEvent("Attack", "_setDamageTrigger", 0.2f);
        swordAnimator.AddClipEvent("Attack", "_AttackSound", 0.2f);
        swordAnimator.AddClipEvent("Attack", "_resetDamageTrigger", 0.45f);
        var damageBox = Obj("SwordDamageBox", sword.transform, 0, 0, 0.8f);
        damageBox.tag = "PlayerWeapon";
        damageBox.layer = WeaponLayer;
        Box(damageBox, Vector3.zero, new Vector3(1.2f, 1.2f, 1.6f), true);
        damageBox.AddComponent<PlayerMeleeDamageBox>().With(d => { d.Damage = 25; d.HitSounds = Clips("SwordHit"); d.bloodPrefab = Blank("Blood"); });
        // The damage box starts inactive.
        damageBox.SetActive(false);
        player.meeleWeapon = sword.AddComponent<MeeleWeapon>().With(m =>
        {
            m.MeeleDamageBox = damageBox;
            m.animator = swordAnimator;
            m.sounds = Clips("Swing1", "Swing2");
            m.hitInterval = 0.6f;
        });

        var staff = Obj("Fireballs", eye.transform, 0, -0.3f, 0.5f);
        var staffAnimator = staff.AddComponent<Animator>();
        // Each shot fires at 0.3 seconds and switches to the other shoot point at 0.35. A right
        // attack therefore leaves the left point ready, and the reverse also holds.
        staffAnimator.AddClipEvent("AttackRight", "Shoot", 0.3f);
        staffAnimator.AddClipEvent("AttackRight", "_setLeftShootpoint", 0.35f);
        staffAnimator.AddClipEvent("AttackLeft", "Shoot", 0.3f);
        staffAnimator.AddClipEvent("AttackLeft", "_setRightShootpoint", 0.35f);
        player.rangedWeapon = staff.AddComponent<RangedWeapon>().With(r =>
        {
            r.AttackCost = 2;
            r.shootpointLeft = Obj("ShootLeft", staff.transform, -0.5f, 0, 0.6f).transform;
            r.shootpointRight = Obj("ShootRight", staff.transform, 0.5f, 0, 0.6f).transform;
            r.fireballSounds = Clips("Fireball");
            r.projectilePrefab = Fireball();
        });

        var hud = Obj("HUD");
        var bar = Obj("HpBar", hud.transform).AddComponent<RectTransform>();
        // The 400-unit width matches maxBarWidth below.
        bar.sizeDelta = new Vector2(400, 20);
        var volume = Obj("PostProcess", hud.transform).AddComponent<PostProcessVolume>();
        // Without this override, the profile's TryGetSettings<ColorGrading> would find nothing and
        // return false.
        volume.profile.AddSettings<ColorGrading>();
        hud.AddComponent<PlayerGUI>().With(g =>
        {
            g.HpBar = bar;
            g.maxBarWidth = 400;
            g.filterByHpPercent = Gradient(Color.red, Color.white);
            g.volume = volume;
            g.meele = Obj("MeleeIcon", hud.transform).AddComponent<CanvasGroup>();
            g.ranged = Obj("RangedIcon", hud.transform).AddComponent<CanvasGroup>();
        });

        var menu = Obj("PauseMenu");
        var group = menu.AddComponent<CanvasGroup>();
        var pause = menu.AddComponent<Pause>();
        // canvasGroup is private, so it is set through reflection like the loader's prefabs.
        SetField(pause, "canvasGroup", group);
        Obj("PauseTitle", menu.transform).AddComponent<Text>().text = "Пауза";
        Button("Resume", menu.transform, pause._resume);
        Button("Menu", menu.transform, pause._menu);
        // These calls come last, once the title and both buttons exist under the menu.
        pause.FindAllButtons();
        pause.FindAllUIElements();
        return player;
    }

    static GameObject Blank(string name) => Engine.MakePrefab(new GameObject(name));

    static GameObject Fireball()
    {
        var ball = Obj("Fireball");
        ball.tag = "PlayerWeapon";
        ball.layer = WeaponLayer;
        // The trigger sphere and the gravity-free rigidbody belong to the fireball prefab that
        // RangedWeapon receives.
        ball.AddComponent<SphereCollider>().With(s => { s.radius = 0.25f; s.isTrigger = true; });
        var rb = ball.AddComponent<Rigidbody>().With(r => r.useGravity = false);
        ball.AddComponent<PlayerProjectiile>().With(p =>
        {
            p.Damage = 20;
            p.rb = rb;
            p._particleSystem = Obj("Trail", ball.transform).AddComponent<ParticleSystem>();
            p.HitSounds = Clips("FireballHit");
            p.bloodPrefab = Blank("Blood");
        });
        return Engine.MakePrefab(ball);
    }

    static GameObject HealingGem()
    {
        var gem = Obj("HealingGem");
        var rb = gem.AddComponent<Rigidbody>();
        // This sphere collider is not a trigger, and the rigidbody keeps gravity.
        gem.AddComponent<SphereCollider>().radius = 0.25f;
        gem.AddComponent<HealingGem>().With(h => { h.rb = rb; h.healParticles = Blank("HealParticles"); });
        return Engine.MakePrefab(gem);
    }

    public static GameObject Wolf(GameObject loot, float x, float z)
    {
        var root = Obj("Wolf", null, x, 0, z);
        // The agent stops 1.5 units short of its destination.
        root.AddComponent<NavMeshAgent>().With(a => { a.speed = 4; a.stoppingDistance = 1.5f; });
        Box(root, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 1.4f));
        // The chained assignment sets both values to 50, so a wolf starts at full health.
        var health = root.AddComponent<EnemyHealth>().With(h => h.maxHealth = h.health = 50);
        var eyes = Obj("Eyes", root.transform);
        eyes.layer = EyesLayer;
        // The sight sphere is a trigger of radius 12 on the eyes layer. Weapons ignore that layer.
        eyes.AddComponent<SphereCollider>().With(s => { s.radius = 12; s.isTrigger = true; });
        var model = Obj("Model", root.transform);
        var view = model.AddComponent<WolfView>().With(v =>
        {
            v.animator = model.AddComponent<Animator>();
            v.DamageSounds = Clips("WolfHurt");
            v.dieSound = Clip("WolfDie");
            v.AttackSound = Clip("WolfBite");
        });
        var hitbox = Obj("Hitbox", root.transform);
        // The hitbox trigger, 1.2 by 1.4 by 1.8, is larger than the 0.8 by 1 by 1.4 body box, so a
        // weapon trigger reaches it before touching the solid body.
        Box(hitbox, new Vector3(0, 0.6f, 0), new Vector3(1.2f, 1.4f, 1.8f), true);
        hitbox.AddComponent<EnemyHitbox>().healthComponent = health;
        var enemyEyes = eyes.AddComponent<EnemyEyes>();
        // The movement and view components sit on the Model child, not on the root that holds the
        // agent.
        var movement = model.AddComponent<EnemyMovement>();
        root.AddComponent<Enemy>().With(e =>
        {
            e.eyes = enemyEyes;
            e.movement = movement;
            e.health = health;
            e.view = view;
            e.lootPrefab = loot;
        });
        return root;
    }

    static void Gameplay1()
    {
        var player = PlayerRig(false);
        // GetComponentInChildren finds the camera made in PlayerRig under the eye object.
        player.GetComponentInChildren<Camera>().gameObject.AddComponent<SunTemple.CullDistances>();
        Ground();
        Obj("Spawns").AddComponent<PlayerPositionSetter>().points.AddRange(new[]
        {
            Obj("Spawn1").transform, Obj("Spawn2", null, -40, 0, 0).transform, Obj("Spawn3", null, 20, 0, 5).transform
        });
        var gem = HealingGem();
        // Both wolves share one healing gem prefab as loot.
        Wolf(gem, 0, 25);
        Wolf(gem, 6, 28);

        var fire = Obj("Bonfire", null, 20, 0, 0);
        Box(fire, new Vector3(0, 1, 0), new Vector3(6, 3, 6), true);
        fire.AddComponent<SaveFire>().With(s =>
        {
            s.saveIndex = 3;
            // The prompt starts hidden with alpha 0.
            s.canvas = Obj("Prompt", fire.transform, 0, 2, 0).AddComponent<CanvasGroup>().With(c => c.alpha = 0);
            s._light = Obj("FireLight", fire.transform, 0, 1, 0).AddComponent<Light>();
            s.SaveSounds = Clips("Save");
        });

        var act2 = Obj("GotoAct2", null, -25, 1, 0);
        Box(act2, Vector3.zero, new Vector3(4, 2, 4), true);
        act2.AddComponent<GotoAct2>();
        act2.AddComponent<MeshRenderer>();
        // The MeshRenderer is added just above so that DisableRenderer has a renderer on this
        // object.
        act2.AddComponent<SunTemple.DisableRenderer>();
        var door = Obj("DoorToBoss", null, 0, 1, -25);
        Box(door, Vector3.zero, new Vector3(4, 2, 4), true);
        door.AddComponent<DoorToBoss>();
        // The howl trigger spans x from -13.5 to -10.5. A player walking from the origin toward
        // the act-two trigger, which spans -27 to -23, crosses it first.
        var howl = Obj("SoundTrigger", null, -12, 1, 0);
        Box(howl, Vector3.zero, new Vector3(3, 2, 3), true);
        howl.AddComponent<SoundTrigger>().clip = Clip("Howl");

        Obj("HpSpawner", null, -6, 1, -6).AddComponent<HpSpawner>().prefab = gem;
        Obj("Music").AddComponent<MusicEnabler>().music = Clip("GameplayTheme", 120);

        Obj("Crosshair").AddComponent<Image>().gameObject.AddComponent<SunTemple.CursorManager>().With(c =>
        {
            c.defaultCursor = new Sprite { name = "Dot" };
            c.lockedCursor = new Sprite { name = "Lock" };
            c.doorCursor = new Sprite { name = "Door" };
        });
        var scenery = Obj("Scenery", null, 30, 0, 30);
        Obj("Rock", scenery.transform, 2, 0, 0);
        scenery.AddComponent<Sun_Temple.MoveToLayer>();
        // At 90 degrees per second, the windmill makes one turn every 4 seconds.
        Obj("Windmill", scenery.transform, 0, 5, 0).AddComponent<Rotator>().angularSpeed = 90;
        var wheel = Obj("Wheel", null, -30, 3, 30);
        // Without gravity, the wheel stays at its starting height of 3.
        wheel.AddComponent<Rigidbody>().useGravity = false;
        wheel.AddComponent<ExampleWheelController>().With(w =>
        {
            w.acceleration = 1;
            w.motionVectorRenderer = Obj("WheelMesh", wheel.transform).AddComponent<MeshRenderer>();
        });
    }

    static void BossFight()
    {
        var player = PlayerRig(true);
        Ground();
        var root = Obj("Boss", null, 0, 0, 15);
        root.AddComponent<NavMeshAgent>();
        var animator = root.AddComponent<Animator>();
        // The 100 health feeds BossHpBar. For example, at 50 health its target width is 500 of the
        // 1000.
        var health = root.AddComponent<EnemyHealth>().With(h => h.maxHealth = h.health = 100);
        var damageBox = Obj("DamageBox", root.transform, 0, 1, 1.2f);
        Box(damageBox, Vector3.zero, new Vector3(1.5f, 2, 1.5f), true);
        var boxScript = damageBox.AddComponent<BossDamageBox>().With(d => d.Damage = 15);
        // The boss's damage box starts inactive.
        damageBox.SetActive(false);
        var hitbox = Obj("Hitbox", root.transform);
        Box(hitbox, new Vector3(0, 1, 0), new Vector3(1.5f, 2.5f, 1.5f), true);
        hitbox.AddComponent<EnemyHitbox>().healthComponent = health;
        var spawner = Obj("WolfSpawner", root.transform).AddComponent<WolfSpawner>();
        // The wolf built here is made into the spawner's prefab, carrying a healing gem prefab of
        // its own.
        spawner.Prefab = Engine.MakePrefab(Wolf(HealingGem(), 0, 0));
        spawner.SpawnClip = Clip("Summon");
        // The four points lie 15 units from the boss, at (0, 15), along both x and z.
        foreach (var (x, z) in new[] { (-15, 0), (15, 0), (-15, 30), (15, 30) })
            spawner.points.Add(Obj("WolfPoint", null, x, 0, z).transform);
        var boss = root.AddComponent<Boss>().With(b =>
        {
            b.animator = animator;
            b.damageBox = boxScript;
            b.wolfSpawner = spawner;
            b.stateText = Obj("StateLabel", root.transform, 0, 3, 0).AddComponent<TextMeshProUGUI>();
            b.SafeDistanceMax = 14;
            b.RestIntervalMin = 4;
            b.DodgeSound = Clip("Dodge");
            b.DeathSound = Clip("BossDie");
            b.Hits = Clips("BossSwing");
            b.Damages = Clips("BossHurt");
        });
        health.OnDamaged.AddListener(boss.DamageSound);
        health.OnDie.AddListener(boss.Death);
        // Every melee swing and every fireball attack from the player calls the boss's _Dodge.
        player.meeleWeapon.OnAttack.AddListener(boss._Dodge);
        player.rangedWeapon.OnAttack.AddListener(boss._Dodge);
        Obj("BossHpBar").AddComponent<BossHpBar>().With(b =>
        {
            b.health = health;
            // The 1000 width matches the full-health width that BossHpBar.Update aims for.
            b.bar = Obj("BossBar", b.transform).AddComponent<RectTransform>().With(r => r.sizeDelta = new Vector2(1000, 30));
        });
    }
}
