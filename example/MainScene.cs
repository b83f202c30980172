/*
 * Builds scene "Main" in code and reports what it shows. Load registers Build as the builder of
 * "Main", which the frame loop calls for a pending load of that scene, and then runs one frame.
 * Build makes every object through the helpers Make, Add, Box, Label and Gun. It keeps the
 * templates for stairs, enemies, bullets and scenery under an inactive Prefabs object and fills
 * each script's public fields with what it made. Describe reads the live scene into one line,
 * private fields included through Field.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Scene "Main" as the editor would hold it: the objects, the prefabs and the values of the public fields. Art and
// sound are blank placeholders.
public static class MainScene
{
    // Registers the scene, so that GameManager.restartGame can load it again, and loads it in one frame.
    public static void Load()
    {
        SceneManager.builders["Main"] = Build;
        SceneManager.LoadScene("Main");
        // Frame builds the scene only at its end, after removing the root objects that were not
        // kept, so the new scripts get Start on the following frame.
        PlayerLoop.Frame();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        // The parent is set first because the parent setter keeps the world position, and setting
        // localPosition afterwards makes x and y relative to the parent. In the other order, a
        // step made with x = -2 under a stair at x = 3 would stay at world x = -2 instead of
        // sitting at 1.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static void Box(GameObject go, float width, float height, bool isTrigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
    }

    static Text Label(Transform parent, string name, string text, bool active)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        label.gameObject.SetActive(active);
        return label;
    }

    // A gun held 0.8 above its owner's feet; its bullets fly along the gun, from the muzzle 0.4 ahead.
    static WeaponManager Gun(Transform owner, Transform prefabs, bool isPlayer)
    {
        var weaponManager = Add<WeaponManager>("WeaponManager", owner, 0, 0.8f);
        var weapon = Add<Weapon>("Weapon", weaponManager.transform);
        var body = weapon.gameObject.AddComponent<Rigidbody2D>();
        // Because the weapon's body is kinematic and not simulated, the physics step skips it: it
        // gets no gravity, no movement from velocity and no contacts.
        body.isKinematic = true;
        body.simulated = false;
        weapon.weaponPoint = Make("WeaponPoint", weapon.transform, 0.4f).transform;
        weapon.sight = Make("Sight", weapon.transform, 1);
        weapon.myMuzzleFlare = Add<SpriteRenderer>("MuzzleFlare", weapon.transform, 0.4f);
        weapon.myMuzzleFlare.gameObject.SetActive(false);
        var bullet = Add<Projectile>("Bullet", prefabs);
        bullet.isPlayerProjectile = isPlayer;
        bullet.speed = 18;
        // With gravityScale 0 the physics step adds no fall to the velocity. The bullet's box is
        // solid, so it meets trigger boxes through OnTriggerEnter2D and solid ones, such as steps,
        // through OnCollisionEnter2D.
        bullet.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(bullet.gameObject, 0.1f, 0.1f, false);
        weapon.bulletPrefab = bullet.gameObject;
        weaponManager.weapons = new[] { weapon };
        return weaponManager;
    }

    static void Build()
    {
        Transform prefabs = Make("Prefabs").transform;
        // Prefabs is inactive, so everything under it is inactive in the hierarchy and gets no
        // Start, Update or physics. Instantiate puts a copy at the root, which makes the copy
        // active.
        prefabs.gameObject.SetActive(false);

        // A step is a 1 x 0.5 block around its position. An unmirrored stair rises to the left from x = -2, a mirrored one
        // to the right from x = 2, and the next starts 1 above the top: the shots cross the gap between them.
        var stair = Add<Stair>("Stair", prefabs);
        stair.stairBack = Add<SpriteRenderer>("StairBack", stair.transform);
        var step = Add<Step>("Step", stair.transform, -2);
        step.gameObject.tag = "Step";
        Box(step.gameObject, 1, 0.5f, false);
        step.stepSprites.Add(step.gameObject.AddComponent<SpriteRenderer>());
        step.stepBack = Make("StepBack", step.transform).transform;
        // Around the step's centre its box spans x -0.5..0.5 and y -0.25..0.25. TopMiddle and both
        // standing points lie at the middle of the top face, and BottomRight is the lower right
        // corner. TopRight is 1.25 above the top at the right edge, and TopLeft is 0.5 left of the
        // left edge and 0.25 above the top.
        step.topLeft = Make("TopLeft", step.transform, -1, 0.5f).transform;
        step.topRight = Make("TopRight", step.transform, 0.5f, 1.5f).transform;
        step.bottomRight = Make("BottomRight", step.transform, 0.5f, -0.25f).transform;
        step.topMiddle = Make("TopMiddle", step.transform, 0, 0.25f).transform;
        step.standingPoint = Make("StandingPoint", step.transform, 0, 0.25f).transform;
        step.enemyStandingPoint = Make("EnemyStandingPoint", step.transform, 0, 0.25f).transform;
        step.sceneryObjectPoint = Make("SceneryObjectPoint", step.transform, -0.3f, 0.25f).transform;
        stair.baseStep = step;
        stair.sceneryPrefabs = new[] { Add<SpriteRenderer>("Scenery", prefabs).gameObject };

        var enemy = Add<Enemy>("Enemy", prefabs);
        enemy.shirtColor = Add<SpriteRenderer>("Shirt", enemy.transform, 0, 0.5f);
        enemy.colorsForEnemyShirt = new[] { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.8f), new Color(0.2f, 0.7f, 0.2f) };
        enemy.weaponMngr = Gun(enemy.transform, prefabs, false);
        // Body and head are trigger boxes on tagged child objects. Measured from the enemy's feet,
        // the body spans y 0..1 and the head y 1.05..1.45. Build gives these children no
        // Rigidbody2D, so they are found only as the other collider of a moving body.
        Box(Make("Body", enemy.transform, 0, 0.5f, "Enemy"), 0.6f, 1, true);
        Box(Make("Head", enemy.transform, 0, 1.25f, "Headshot"), 0.4f, 0.4f, true);

        var player = Add<Player>("Player", null, -1, -0.25f);
        player.aimSpeed = 60;
        player.weaponMngr = Gun(player.transform, prefabs, true);

        var camera = Add<CameraController>("Camera");
        camera.transform.position = new Vector3(0, 1.75f, -10);
        camera.target = player.transform;
        camera.speed = 5;
        camera.yOffset = 2;
        // The Bounds triggers are children of the camera, so they move with it. The side walls
        // stand at x = ±10, with inner faces at ±9.5, and the roof is 9 above the camera and 21
        // wide, so it spans x -10.5..10.5 across both walls.
        Box(Make("Bounds", camera.transform, -10, 0, "Bounds"), 1, 40, true);
        Box(Make("Bounds", camera.transform, 10, 0, "Bounds"), 1, 40, true);
        Box(Make("Bounds", camera.transform, 0, 9, "Bounds"), 21, 1, true);

        var sound = Add<SoundManager>("SoundManager");
        AudioSource Source(string clip)
        {
            var source = sound.gameObject.AddComponent<AudioSource>();
            source.clip = new AudioClip { name = clip };
            return source;
        }
        sound.audioSource = Source("shoot");
        sound.audioSource2 = Source("climb");
        sound.audioSource3 = Source("killed enemy");
        sound.music = Source("music");
        sound.shootSound = sound.audioSource.clip;
        sound.climbSound = sound.audioSource2.clip;
        sound.killedEnemySound = sound.audioSource3.clip;
        sound.diedSound = new AudioClip { name = "died" };
        sound.headShotSound = new AudioClip { name = "headshot" };

        var ui = Add<UIManager>("UI");
        ui.pressPlayBTN = Make("PlayButton", ui.transform);
        ui.txtTapToPlay = Label(ui.transform, "TapToPlay", "TAP TO PLAY", true);
        ui.score = Label(ui.transform, "Score", "", false);
        ui.gameOverUI = Make("GameOver", ui.transform);
        // These labels are active themselves but stay hidden while GameOver is inactive, because
        // activeInHierarchy checks every parent. Describe therefore quotes them only once GameOver
        // is shown.
        ui.currentScoreGameOverText = Label(ui.gameOverUI.transform, "CurrentScore", "", true);
        ui.bestScoreText = Label(ui.gameOverUI.transform, "BestScore", "", true);
        ui.gameOverUI.SetActive(false);
        ui.flashOverlay = Add<Image>("FlashOverlay", ui.transform);
        ui.flashOverlay.color = new Color(1, 1, 1, 0.8f);
        ui.flashOverlay.gameObject.SetActive(false);
        ui.headShot = Label(ui.transform, "HeadShot", "HEADSHOT!", false);
        ui.Logo = Add<Image>("Logo", ui.transform);

        var game = Add<GameManager>("GameManager");
        game.stairTemplate = stair.gameObject;
        game.firstStairSpawnPoint = Make("FirstStairSpawnPoint").transform;
        game.heightNode = Make("HeightNode", null, 0, -1).transform;
        game.beginningBottomImage = Add<SpriteRenderer>("BeginningBottomImage", null, 0, -1);
        game.colorsToCycle = new[] { new Color(0.9f, 0.5f, 0.4f), new Color(0.5f, 0.8f, 0.5f), new Color(0.4f, 0.6f, 0.9f), new Color(0.9f, 0.8f, 0.4f) };
        game.player = player;
        game.enemyPrefab = enemy.gameObject;
        game.uiMngr = ui;
    }

    /// <summary>
    /// Reads a non-public instance field declared on the object's runtime type. A public or
    /// misspelt name makes GetField return null, and the call then throws. T must match the field's
    /// type.
    /// </summary>
    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    // One line of what the screen shows.
    public static string Describe()
    {
        GameManager game = GameManager.instance;
        UIManager ui = game.uiMngr;
        var enemy = Field<Enemy>(game, "currentEnemy");
        string At(Transform t) => FormattableString.Invariant($"({t.position.x:F2},{t.position.y:F2})");
        var shown = new[] { ui.currentScoreGameOverText, ui.bestScoreText, ui.headShot }.Where(t => t.gameObject.activeInHierarchy);
        // Time.time is frames/60, so 120 frames give t=2.00. gun is the WeaponManager's local z
        // angle wrapped to 0..360, so a turn of -30 degrees reads 330.0. Because of ||,
        // alreadyDead is read only when enemy is not null.
        return FormattableString.Invariant($"t={Time.time:F2} score={ui.score.text} gun={game.player.weaponMngr.transform.localRotation.eulerAngles.z:F1} player={At(game.player.transform)} enemy={(enemy == null || Field<bool>(enemy, "alreadyDead") ? "none" : At(enemy.transform))} camera={CameraController.instance.transform.position.y:F2} stairs={game.allstairs.Count} shown:")
            + string.Concat(shown.Select(t => " \"" + t.text + "\""));
    }
}
