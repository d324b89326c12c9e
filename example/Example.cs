// The host's part, not game code: it registers the game's scenes by build index and builds each in
// code as its scene file would hold it (art is a named blank asset), feeds the player's input from
// standard input, runs the frames and prints a status line after each input line.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Input tokens by name. A token that is not mouse=, scroll= or send= must be a key here, or
    /// the lookup at the end of Play throws KeyNotFoundException. "fire" and "soul" are mouse
    /// buttons 0 and 1, because the input stub reads button n as Mouse0 plus n.
    /// </summary>
    static Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["W"] = KeyCode.W, ["A"] = KeyCode.A, ["S"] = KeyCode.S, ["D"] = KeyCode.D, ["space"] = KeyCode.Space,
        ["1"] = KeyCode.Alpha1, ["2"] = KeyCode.Alpha2, ["3"] = KeyCode.Alpha3, ["fire"] = KeyCode.Mouse0, ["soul"] = KeyCode.Mouse1,
    };

    static void Main()
    {
        // Scenes must be registered before the first load, because Engine.Load takes the builder
        // from Engine.scenes by index.
        Register();
        Engine.Load(0);
        string line;
        // Reading stops at the end of input, or once Application.Quit has set Engine.quit.
        while (!Engine.quit && (line = System.Console.ReadLine()) != null)
        {
            // Everything after '#' is a remark: "10 D # walk" becomes "10 D". A line that is empty
            // after this runs no frames and prints no status.
            line = line.Split('#')[0].Trim();
            if (line != "")
            {
                Play(line);
                System.Console.WriteLine(Status());
            }
        }
    }

    /// <summary>
    /// Only these indexes can be loaded, since Engine.Load looks the index up in this dictionary.
    /// Both endings get a scene loader without a controls panel.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = ("Menu", Menu);
        Engine.scenes[1] = ("Level1", () => Level(false));
        Engine.scenes[3] = ("BossFight", () => Level(true));
        Engine.scenes[5] = ("Ending1", () => Loader(false));
        Engine.scenes[6] = ("Ending2", () => Loader(false));
    }

    // "N token...": calls what is sent, then holds the tokens for N frames.
    public static void Play(string line)
    {
        string[] tokens = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Keys are held only for the frames of this line, and scroll lasts one line. The mouse
        // position stays where the last mouse= token put it.
        Input.held.Clear();
        Input.scroll = 0;
        foreach (string token in tokens.Skip(1))
        {
            string[] pair = token.Split('=');
            if (pair[0] == "mouse")
            {
                // mouse=x,y is a screen pixel. With the camera at the origin, "mouse=1068,540" is
                // (1068 - 960) / 108 = one unit right of the world origin.
                float[] xy = pair[1].Split(',').Select(float.Parse).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1], 0);
            }
            else if (pair[0] == "scroll")
            {
                Input.scroll = float.Parse(pair[1]);
            }
            else if (pair[0] == "send")
            {
                string[] call = pair[1].Split('.');
                // send=Object.Method makes the call at once, before this line's frames. If no live
                // object has that name, Find returns null and the call throws.
                GameObject.Find(call[0]).SendMessage(call[1]);
            }
            else
            {
                Input.held.Add(keys[token]);
            }
        }
        // tokens[0] is the frame count. Each frame is 0.02 s at time scale 1, so "50 D" holds D
        // for one second of game time.
        for (int i = 0; i < int.Parse(tokens[0]) && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    public static string Status()
    {
        string status = $"{Time.time,7:0.00}  == {SceneManager.GetActiveScene().name}";
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            // Folds the angle into 0 to 360, because C# % keeps the sign: -90 gives (-90 + 360) %
            // 360 = 270.
            float aim = (player.transform.Find("Aim").eulerAngles.z % 360 + 360) % 360;
            string facing = player.transform.Find("Body").localScale.x < 0 ? "right" : "left";
            status += $": player at {player.transform.position}, aim {aim:0}, facing {facing}";
        }
        return status;
    }

    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
    {
        GameObject obj = new GameObject(name);
        // Parenting comes before the position, so x and y are local to the parent. With no parent
        // the object stays a root of the running scene.
        obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    static void Menu()
    {
        Loader(true);
        Make("Cursor").AddComponent<cursorSettings>().cursorArrow = new Texture2D("cursorArrow");
    }

    static void Loader(bool controls)
    {
        GameObject loader = Make("SceneLoader");
        // A fadeOut trigger calls onFadeComplete on the loader one frame later. The entry state,
        // played from the Animator's Start, calls onFadeIn one frame after the scene starts.
        loader.AddComponent<Animator>().events = new Dictionary<string, string> { ["fadeOut"] = "onFadeComplete", [""] = "onFadeIn" };
        SceneLoader sceneLoader = loader.AddComponent<SceneLoader>();
        sceneLoader.blackImage = Make("BlackImage", 0, 0, loader.transform).AddComponent<Image>();
        // Only the menu has a Controls panel; the other scenes leave the field null.
        sceneLoader.controls = controls ? Make("Controls", 0, 0, loader.transform) : null;
    }

    // The level and the boss fight: one player, camera and UI.
    static void Level(bool boss)
    {
        Loader(false);
        // Camera.main looks for the MainCamera tag. The camera stays at the origin, and the mouse
        // mapping in Play relies on that.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        GameObject virtualCamera = Make("Virtual Camera");
        // The noise component must be on this object, because CinemachineShake gets the virtual
        // camera from its own object and the noise lookup searches that same object.
        virtualCamera.AddComponent<CinemachineVirtualCamera>();
        virtualCamera.AddComponent<CinemachineBasicMultiChannelPerlin>();
        virtualCamera.AddComponent<CinemachineShake>();
        new GameObject("AmmoText") { tag = "AmmoText" }.AddComponent<TextMeshProUGUI>();
        GameObject icon = Make("WeaponIcon");
        icon.AddComponent<Image>();
        icon.AddComponent<UIWeaponChange>();
        GameObject sound = Make("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>().powerUpSFX = new AudioClip("powerUp");
        new GameObject("GameLogic") { tag = "GameLogic" }.AddComponent<Logic>();
        Make("GameSession").AddComponent<GameSession>();
        // Prefabs are built in place and then pulled out of the scene roots, so they never run and
        // are only copied by Instantiate.
        GameObject bullet = Engine.Prefab(Make("Bullet"));
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Collider2D>().radius = 0.2f;

        GameObject player = new GameObject("Player") { tag = "Player" };
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.theRB = player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        controller.animator = player.AddComponent<Animator>();
        controller.body = Make("Body", 0, 0, player.transform);
        controller.aim = Make("Aim", 0, 0, player.transform);
        // Guns must be direct children of Aim, in slot order. Bullet.Start reads the selected
        // slot's Weapon through GetChild on the WeaponSwitching object, so the Pistol here is slot
        // 0.
        controller.aim.AddComponent<WeaponSwitching>();
        Gun("Pistol", -0.3f, 0, controller.aim.transform, bullet, 0.25f, 10, 20);
        controller.moveSpeed = 5;
        controller.dashSpeed = 1000;
        controller.dashTime = 0.1f;
        // Local left, the way projectiles fly, points at the mouse.
        controller.offset = 180;
        controller.soulFireRate = 0.5f;
        controller.healthText = Make("HealthText").AddComponent<TextMeshProUGUI>();
        controller.bloodVFX = Engine.Prefab(Make("BloodVFX"));
        controller.deathScreen = Make("DeathScreen");

        // The boss fight returns before the enemies, wave spawner, pickups and souls are built,
        // and gives the player a soul projectile instead.
        if (boss)
        {
            GameObject bossObject = Make("Boss", 0, 4);
            bossObject.tag = "Boss";
            bossObject.AddComponent<Boss>();
            bossObject.AddComponent<Collider2D>().radius = 1;
            Make("BossSoulManager").AddComponent<BossSoulManager>().soulText = Make("SoulText").AddComponent<TextMeshProUGUI>();
            controller.soulProjectile = Engine.Prefab(Make("SoulProjectile"));
            controller.soulProjectile.AddComponent<Collider2D>().radius = 0.3f;
            SoulProjectile soulProjectile = controller.soulProjectile.AddComponent<SoulProjectile>();
            soulProjectile.soulSpeed = 10;
            soulProjectile.soulHit = Engine.Prefab(Make("SoulHitVFX"));
            return;
        }

        // Tagged Enemy, so a Bullet that touches a copy destroys it.
        GameObject enemy = Engine.Prefab(new GameObject("Enemy") { tag = "Enemy" });
        enemy.AddComponent<Collider2D>();
        GameObject spawner = Make("WaveSpawner");
        // A WaveComplete trigger makes SpawnNextWave run on the spawner one frame later.
        spawner.AddComponent<Animator>().events["WaveComplete"] = "SpawnNextWave";
        WaveSpawner waveSpawner = spawner.AddComponent<WaveSpawner>();
        waveSpawner.waveName = Make("WaveName").AddComponent<TextMeshProUGUI>();
        waveSpawner.spawnPoints = new[] { Make("SpawnPoint", 6, 0.5f).transform, Make("SpawnPoint", 6, -0.5f).transform };
        waveSpawner.waves = new[]
        {
            new Wave { waveName = "Wave 1", numberOfEnemies = 2, typeOfEnemies = new[] { enemy }, timeBtwnSpawns = 1 },
            new Wave { waveName = "Wave 2", numberOfEnemies = 1, typeOfEnemies = new[] { enemy }, timeBtwnSpawns = 1 },
        };

        // Two guns on the ground: a new one, and a second Pistol, which only gives ammo.
        PickUp(Gun("Shotgun", -3, 0, null, bullet, 0.8f, 6, 15));
        PickUp(Gun("Pistol", 0, -3, null, bullet, 0.25f, 10, 20));

        GameObject soulTaken = Engine.Prefab(Make("SoulTakenVFX"));
        // Five souls start together at (0, 3), share one SoulTakenVFX prefab, and get bounds 0.2
        // units around that point.
        for (int i = 0; i < 5; i++)
        {
            GameObject soul = Make("Soul", 0, 3);
            soul.AddComponent<Collider2D>().radius = 0.3f;
            Souls souls = soul.AddComponent<Souls>();
            souls.soulTakenVFX = soulTaken;
            souls.moveSpeed = 1;
            souls.startWaitTime = 1;
            souls.minX = -0.2f;
            souls.maxX = 0.2f;
            souls.minY = 2.8f;
            souls.maxY = 3.2f;
        }
    }

    /// <summary>
    /// With a parent the gun is held; with none it lies in the scene. Its ShotPoint sits 0.4
    /// further along local left, so the Pistol's muzzle is 0.7 from Aim.
    /// </summary>
    static Weapon Gun(string name, float x, float y, Transform parent, GameObject bullet, float fireRate, int ammoCapacity, float bulletSpeed)
    {
        GameObject gun = Make(name, x, y, parent);
        gun.AddComponent<SpriteRenderer>();
        gun.AddComponent<AudioSource>();
        Weapon weapon = gun.AddComponent<Weapon>();
        weapon.gunName = name;
        weapon.gunSprite = new Sprite(name);
        weapon.gunShotSFX = new AudioClip(name + "Shot");
        weapon.fireRate = fireRate;
        weapon.ammoCapacity = ammoCapacity;
        weapon.bulletSpeed = bulletSpeed;
        weapon.projectile = bullet;
        weapon.shotPoint = Make("ShotPoint", -0.4f, 0, gun.transform).transform;
        return weapon;
    }

    static void PickUp(Weapon weapon)
    {
        WeaponPickUp pickUp = weapon.gameObject.AddComponent<WeaponPickUp>();
        // The pickup plays its sound through the gun's own AudioSource. The collider, of default
        // radius 0.5, makes the engine send OnTriggerEnter2D to this object when a collider on
        // another root comes within reach.
        pickUp.audioSource = weapon.GetComponent<AudioSource>();
        pickUp.pickupSFX = new AudioClip("pickup");
        weapon.gameObject.AddComponent<Collider2D>();
    }
}
