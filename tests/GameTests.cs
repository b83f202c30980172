/*
 * Exercises the game end to end with no engine running. Each test drives frames one at a time and
 * checks objects, UI text and the console lines the sound and ad stubs write. The constructor
 * redirects the console into a buffer, so Count can tally those lines. It also fixes the random
 * seed and builds the scene. Wait, Until, Press, Tap, Land and AimAndTap stack into longer moves;
 * each ends after whole frames, so state is only read between frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test builds scene "Main" with the start's class, then presses and touches as the start does.
public class GameTests
{
    /// <summary>
    /// Collects every console line from the stubs since this instance's constructor ran; xUnit
    /// makes a new instance for each test.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Console.SetOut(log);
        // A fixed seed makes the stair layout and enemy shirt colours the same in every run.
        UnityEngine.Random.InitState(1);
        MainScene.Load();
        PlayerLoop.Frame();
    }

    static GameManager Game => GameManager.instance;
    static Player Player => Game.player;
    static UIManager UI => Game.uiMngr;
    /// <summary>
    /// The field is fetched by name through MainScene.Field.
    /// </summary>
    static Enemy CurrentEnemy => MainScene.Field<Enemy>(Game, "currentEnemy");
    static GameObject Sight => Player.weaponMngr.weapons[0].sight;
    /// <summary>
    /// The gun's local z angle in degrees, which the aim sweep moves up and down.
    /// </summary>
    static float Gun => Player.weaponMngr.transform.localRotation.eulerAngles.z;
    /// <summary>
    /// Regex.Escape keeps the dots in the ad-call names literal; matches are counted over the whole
    /// buffer, not just new output.
    /// </summary>
    int Count(string line) => Regex.Matches(log.ToString(), Regex.Escape(line)).Count;

    /// <summary>
    /// Counts 60 frames per second and truncates: 1.5 s gives 90 frames and 0.05 s gives 3. Because
    /// done is always false, exactly that many frames run.
    /// </summary>
    static void Wait(float seconds) => Until(() => false, (int)(seconds * 60));

    /// <summary>
    /// Checks done before each frame, so an already-true condition runs no frames. On reaching the
    /// limit (600 frames by default) it returns quietly and leaves the failure to the next assert.
    /// </summary>
    static void Until(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            PlayerLoop.Frame();
        }
    }

    static void Press()
    {
        Game.pressedStartBTN();
        PlayerLoop.Frame();
    }

    static void Tap()
    {
        Input.touchCount = 1;
        PlayerLoop.Frame();
    }

    /// <summary>
    /// The sight is hidden during a climb and shown once the player has landed, so this waits out
    /// the climb.
    /// </summary>
    static void Land()
    {
        Until(() => Sight.activeSelf);
    }

    // Waits for the enemy to arrive, then for the sweep to point the gun at the part, and touches.
    static void AimAndTap(string part)
    {
        Wait(0.4f);
        // Uses the absolute x offset so the wanted angle is the same whichever side the enemy
        // stands on.
        Vector3 d = CurrentEnemy.transform.Find(part).position - Player.weaponMngr.transform.position;
        // Starting last at 360 keeps the first check from counting as rising, since the angle read
        // is always below 360.
        float want = MathF.Atan2(d.y, MathF.Abs(d.x)) * 180 / MathF.PI, last = 360;
        Until(() =>
        {
            bool rising = Gun > last;
            last = Gun;
            // Accepts only an upward sweep with Gun between want−1.5 and want−0.5; for want 20
            // that is 18.5 to 19.5.
            return rising && MathF.Abs(Gun + 1 - want) <= 0.5f;
        });
        Tap();
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void StartRun()
    {
        Press();
        // A second press must not start music or the popup ad again.
        Game.pressedStartBTN();
        Assert.False(UI.pressPlayBTN.activeSelf || UI.txtTapToPlay.gameObject.activeSelf);
        Assert.True(UI.score.gameObject.activeSelf);
        Assert.Equal("0", UI.score.text);
        Assert.Equal(1, Count("sound: music"));
        Assert.Equal(1, Count("Ryze.oPopupFull"));
        Wait(1.5f);
        Assert.Equal(0, UI.Logo.color.a);
        Near(Game.allstairs[0].lastStep.standingPoint.position, Player.transform.position);
    }

    [Fact]
    public void EndlessStairs()
    {
        Assert.Equal(13, Game.allstairs.Count);
        for (int i = 0; i < 13; i++)
        {
            Stair stair = Game.allstairs[i];
            Assert.InRange(stair.steps.Count, 2, 7);
            Assert.Equal(Game.colorsToCycle[i % 4], stair.stairBack.color);
            Assert.Equal(i % 2 == 1, stair.isRightDirectionStair);
            Assert.Equal(i % 2 == 1 ? -1 : 1, stair.transform.localScale.x);
            Assert.NotNull(stair.lastStep.transform.Find("Scenery"));
        }
        // One unit above the height node, a single frame is enough to add another batch of 13
        // stairs.
        Player.transform.position = Game.heightNode.position + Vector3.up;
        PlayerLoop.Frame();
        Assert.Equal(26, Game.allstairs.Count);
    }

    [Fact]
    public void ClimbAndNextEnemy()
    {
        Press();
        Assert.Equal(180, Player.transform.rotation.eulerAngles.y, 1);
        Assert.False(Sight.activeSelf);
        Land();
        // One climb sound per step of the first stair, plus one.
        Assert.Equal(Game.allstairs[0].steps.Count + 1, Count("sound: climb"));
        Near(Game.allstairs[0].lastStep.standingPoint.position, Player.transform.position);
        Assert.Equal(0, Player.transform.rotation.eulerAngles.y, 1);
        Enemy enemy = CurrentEnemy;
        Assert.True(enemy.transform.position.x > 9);
        Wait(0.3f);
        Near(Game.allstairs[1].lastStep.enemyStandingPoint.position, enemy.transform.position);
        Assert.Contains(enemy.shirtColor.color, enemy.colorsForEnemyShirt);
    }

    [Fact]
    public void Aim()
    {
        Press();
        Land();
        // Records 150 frames of gun angle to trace the sweep.
        var angles = Enumerable.Range(0, 150).Select(_ => { PlayerLoop.Frame(); return Gun; }).ToList();
        int top = angles.IndexOf(angles.Max());
        Assert.InRange(angles[top], 60, 62);
        // The angle must come back to exactly 0 after its peak, then rise again past 10 by the
        // last frame.
        Assert.True(angles.IndexOf(0, top) > top);
        Assert.True(angles.Last() > 10);
    }

    [Fact]
    public void Shoot()
    {
        Press();
        Land();
        GameObject flare = Player.weaponMngr.weapons[0].myMuzzleFlare.gameObject;
        Tap();
        Assert.True(flare.activeSelf);
        // A second tap during the same shot must not fire another projectile.
        Tap();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Projectile>());
        Assert.Equal(1, Count("sound: shoot"));
        Wait(0.1f);
        Assert.False(flare.activeSelf);
    }

    [Fact]
    public void KillScoresOnce()
    {
        Press();
        Land();
        Enemy enemy = CurrentEnemy;
        AimAndTap("Body");
        Until(() => UI.score.text != "0");
        // A second death call on a killed enemy must not add score or play the kill sound again.
        enemy.die(true);
        Assert.Equal("1", UI.score.text);
        Assert.Equal(1, Count("sound: killed enemy"));
        Assert.Null(enemy.weaponMngr.weapons[0].transform.parent);
        Wait(2);
        Assert.True(enemy.transform.position.y < -50);
        Near(Game.allstairs[1].lastStep.standingPoint.position, Player.transform.position);
        Near(Game.allstairs[2].lastStep.enemyStandingPoint.position, CurrentEnemy.transform.position);
        Wait(3);
        Assert.False(enemy.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Headshot()
    {
        Press();
        Land();
        AimAndTap("Head");
        Until(() => UI.score.text != "0");
        Assert.Equal("3", UI.score.text);
        Assert.True(UI.flashOverlay.gameObject.activeSelf && UI.headShot.gameObject.activeSelf);
        Assert.Equal(1, Count("sound: headshot"));
        Wait(0.2f);
        Assert.False(UI.flashOverlay.gameObject.activeSelf);
        Wait(4.5f);
        Assert.False(UI.headShot.gameObject.activeSelf);
        Near(Game.allstairs[1].lastStep.standingPoint.position, Player.transform.position);
    }

    [Fact]
    public void MissAndGameOverKeepsAHigherBest()
    {
        // PlayerPrefs is a static dictionary that outlives a test instance, so each test sets the
        // stored best itself.
        PlayerPrefs.SetInt("highscore", 5);
        Press();
        Land();
        Tap();
        // The game-over ad call marks the moment the missed shot ended the run.
        Until(() => Count("Ryze.oShowAd") > 0);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Projectile>(), p => !p.isPlayerProjectile);
        Assert.Equal(1, Count("sound stopped: music"));
        Assert.False(UI.score.gameObject.activeSelf);
        float cameraY = CameraController.instance.transform.position.y;
        Wait(0.3f);
        Assert.Equal(1, Count("sound: died"));
        Wait(1.2f);
        Assert.True(UI.gameOverUI.activeSelf);
        Assert.Equal(1, Count("Ryze.oShowAd"));
        Assert.Equal("Score: 0", UI.currentScoreGameOverText.text);
        Assert.Equal("Best: 5", UI.bestScoreText.text);
        Assert.True(Player.transform.position.y < -50);
        // The camera must stop following once the player falls.
        Assert.Equal(cameraY, CameraController.instance.transform.position.y);
    }

    [Fact]
    public void RestartKeepsTheBestScore()
    {
        PlayerPrefs.SetInt("highscore", 0);
        Press();
        Land();
        AimAndTap("Body");
        Until(() => UI.score.text == "1");
        Land();
        Tap();
        Wait(3);
        Assert.Equal("Best: 1", UI.bestScoreText.text);
        GameManager old = Game;
        Game.restartGame();
        // Three frames are enough for the restart to swap in a new GameManager.
        Wait(0.05f);
        Assert.NotSame(old, Game);
        Assert.True(UI.pressPlayBTN.activeSelf);
        Press();
        Land();
        Tap();
        Wait(3);
        Assert.Equal("Score: 0", UI.currentScoreGameOverText.text);
        Assert.Equal("Best: 1", UI.bestScoreText.text);
    }

    [Fact]
    public void CameraFollows()
    {
        Transform camera = CameraController.instance.transform;
        Press();
        Land();
        Wait(1);
        // The precision argument rounds both values to one decimal place before comparing.
        Assert.Equal(Player.transform.position.y + 2, camera.position.y, 1);
        Assert.Equal(0, camera.position.x);
        Assert.Equal(-10, camera.position.z, 2);
    }

    [Fact]
    public void OnlyAShotThatHitsNothingEndsTheRunAfterFourSeconds()
    {
        Press();
        Land();
        AimAndTap("Body");
        Until(() => UI.score.text == "1");
        Land();
        // Turns off the bounds boxes so the shot can only hit the stairs or nothing at all.
        foreach (var bounds in UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.tag == "Bounds"))
        {
            bounds.gameObject.SetActive(false);
        }
        // Fired low, under the next stair: more than 4 s after the killing shot when the first check runs.
        Tap();
        // At 3.9 s no ad yet, by 4.1 s exactly one, which pins the end of the run to about four
        // seconds after the tap.
        Wait(3.9f);
        Assert.Equal(0, Count("Ryze.oShowAd"));
        Wait(0.2f);
        Assert.Equal(1, Count("Ryze.oShowAd"));
    }
}
