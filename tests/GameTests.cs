/*
 * Plays the built main scene through Engine.Frame and checks the game's rules, from the title
 * screen and stair layout through climbing, aiming, shooting, scoring, losing, restarting, stair
 * growth, the camera and ads. Every test begins with MainScene.start, which rebuilds the scene,
 * and the static properties fetch the live objects afresh on each use. The helpers run frames
 * until a condition holds, capped at 600, and Engine.Frame(true) is the frame on which a tap
 * happens. Tests run one at a time because they share the static scene and redirect Console
 * output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static GameManager game => GameManager.instance;
    static UIManager ui => game.uiMngr;
    static SoundManager sound => SoundManager.instance;
    static Transform player => game.player.transform;
    static Enemy enemy => Object.FindObjectsOfType<Enemy>().Last();
    static Weapon gun => game.player.weaponMngr.weapons[0];
    /// <summary>
    /// Euler z of the weapon manager in degrees, in the range 0 to 360, so an aim below horizontal
    /// reads near 360; the checks below keep only readings under 90.
    /// </summary>
    static float sight => gun.transform.parent.localRotation.eulerAngles.z;
    static string[] texts => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    static Projectile[] bullets => Object.FindObjectsOfType<Projectile>().Where(p => p.isPlayerProjectile).ToArray();

    static void play()
    {
        MainScene.start();
        game.pressedStartBTN();
    }

    static void climb()
    {
        // Waits at most 600 frames for the sight to show, then lets 0.4 s more pass.
        for (int i = 0; i < 600 && !gun.sight.activeSelf; i++)
        {
            Engine.Frame();
        }
        MainScene.frames(0.4f);
    }

    static double angleTo(float height)
    {
        Vector3 from = gun.transform.position, to = enemy.transform.position;
        // Elevation in degrees from the gun to a point height above the enemy's origin; the
        // absolute horizontal gap makes it the same whichever side the enemy is on. Heights 0.4
        // and 0.88 fall inside the body and head triggers.
        return Math.Atan2(to.y + height - from.y, Math.Abs(to.x - from.x)) * 180 / Math.PI;
    }

    static int tapAt(double angle)
    {
        var last = sight;
        // Stops once the sight is rising and under 90 and the target lies in (last + 1.25, sight +
        // 1.25]; for a target of 10, readings 8.5 then 9 stop it, since 9.75 < 10 ≤ 10.25.
        for (int i = 0; i < 600 && !(sight > last && sight < 90 && last + 1.25 < angle && sight + 1.25 >= angle); i++)
        {
            last = sight;
            Engine.Frame();
        }
        Engine.Frame(true);
        var flight = 0;
        // Counts frames until no player bullet is left, so the result is the shot's flight time in
        // frames, capped at 600.
        for (; flight < 600 && bullets.Length > 0; flight++)
        {
            Engine.Frame();
        }
        return flight;
    }

    static void lose()
    {
        tapAt(2);
        MainScene.frames(2);
    }

    /// <summary>
    /// The x and y gaps together must be under 0.01, so both coordinates have to match.
    /// </summary>
    static bool standsOn(Transform point, Transform t) => Math.Abs(point.position.x - t.position.x) + Math.Abs(point.position.y - t.position.y) < 0.01;

    [Fact]
    public void titleScreenAndFirstStairs()
    {
        MainScene.start();
        Engine.Frame();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(new[] { "Tap to play" }, texts);
        Assert.True(ui.pressPlayBTN.activeSelf && ui.score.text == "0");
        Assert.Equal(game.colorsToCycle[0], game.beginningBottomImage.color);
        Assert.Equal(13, game.allstairs.Count);
        var sprites = Object.FindObjectsOfType<SpriteRenderer>();
        for (int i = 0; i < 13; i++)
        {
            var stair = game.allstairs[i];
            // Even stairs face left and odd ones right, with the last step on that side of x = 0.
            Assert.True(stair.isRightDirectionStair == (i % 2 == 1) && stair.lastStep.transform.position.x > 0 == (i % 2 == 1));
            Assert.InRange(stair.steps.Count, 2, 7);
            // Exactly one sprite per stair sits on its last step's scenery point, with sorting
            // order -i and the stair colour cycling through the five colours.
            Assert.Single(sprites, r => r.sortingOrder == -i && r.color.Equals(game.colorsToCycle[i % 5]) && standsOn(stair.lastStep.sceneryObjectPoint, r.transform));
            // Stairs stack: the first starts at y -4 and each later one at the height of its
            // predecessor's last-step top right point.
            Assert.Equal(i == 0 ? -4 : game.allstairs[i - 1].lastStep.topRight.position.y, stair.transform.position.y, 0.01);
        }
    }

    [Fact]
    public void playClimbsTheFirstStairAndBringsAnEnemy()
    {
        play();
        Assert.Equal(new[] { "0" }, texts);
        Assert.True(!ui.pressPlayBTN.activeSelf && sound.music.isPlaying && sound.audioSource2.clip == sound.climbSound);
        climb();
        Assert.True(standsOn(game.allstairs[0].lastStep.standingPoint, player) && player.rotation.eulerAngles.y == 0);
        Assert.True(standsOn(game.allstairs[1].lastStep.enemyStandingPoint, enemy.transform));
        Assert.Contains(enemy.shirtColor.color, enemy.colorsForEnemyShirt);
    }

    [Fact]
    public void theSightSwingsFromZeroToSixtyAndBack()
    {
        play();
        climb();
        var angles = Enumerable.Range(0, 300).Select(i => { Engine.Frame(); return sight; }).Where(a => a < 90).ToList();
        var top = angles.IndexOf(angles.Max());
        Assert.InRange(angles[top], 60, 61);
        Assert.True(angles[top + 2] < angles[top]);
        var bottom = angles.IndexOf(0, top);
        // The reading after 0 equals one frame of aimSpeed, so the swing starts again from exactly
        // zero.
        Assert.Equal(game.player.aimSpeed * Time.deltaTime, angles[bottom + 1], 0.01);
    }

    [Fact]
    public void aTapFiresOneBulletAlongTheWeapon()
    {
        play();
        // A second start press and a tap before the climb ends must not fire.
        game.pressedStartBTN();
        Engine.Frame(true);
        Assert.Empty(bullets);
        climb();
        Assert.True(standsOn(game.allstairs[0].lastStep.standingPoint, player));
        Engine.Frame(true);
        Engine.Frame(true);
        var bullet = Assert.Single(bullets).transform;
        Assert.True(gun.myMuzzleFlare.gameObject.activeSelf && sound.audioSource.clip == sound.shootSound);
        var start = bullet.position;
        MainScene.frames(0.1f);
        Assert.Equal(sight * Math.PI / 180, Math.Atan2(bullet.position.y - start.y, bullet.position.x - start.x), 0.01);
        Assert.False(gun.myMuzzleFlare.gameObject.activeSelf);
    }

    [Fact]
    public void shotsInTheBodyAndHeadKillEnemiesInARow()
    {
        play();
        climb();
        var first = enemy;
        tapAt(angleTo(0.4f));
        Assert.Equal("1", ui.score.text);
        Assert.True(sound.audioSource3.clip == sound.killedEnemySound && first.weaponMngr.weapons[0].transform.parent == null);
        climb();
        tapAt(angleTo(0.88f));
        // A headshot adds 3, taking the score from 1 to 4.
        Assert.Equal("4", ui.score.text);
        Assert.Contains("HEADSHOT", texts);
        Assert.True(ui.flashOverlay.gameObject.activeSelf && sound.audioSource3.clip == sound.headShotSound);
        climb();
        tapAt(angleTo(0.4f));
        Assert.Equal("5", ui.score.text);
        MainScene.frames(5);
        Assert.DoesNotContain(first, Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void aMissLosesTheRun()
    {
        play();
        tapAt(2);
        Assert.False(ui.score.gameObject.activeSelf || sound.music.isPlaying);
        Assert.Contains(Object.FindObjectsOfType<Projectile>(), p => !p.isPlayerProjectile);
        MainScene.frames(0.3f);
        Assert.Equal(sound.diedSound, sound.audioSource3.clip);
        MainScene.frames(1.2f);
        Assert.Equal(new[] { "Score: 0", "Best: " + PlayerPrefs.GetInt("highscore") }, texts);
    }

    [Fact]
    public void restartKeepsOnlyTheBestScore()
    {
        play();
        climb();
        tapAt(angleTo(0.4f));
        lose();
        var best = PlayerPrefs.GetInt("highscore");
        Assert.True(best >= 1);
        var output = new StringWriter();
        Console.SetOut(output);
        game.restartGame();
        Engine.Frame();
        Assert.Equal(new[] { "Tap to play" }, texts);
        // Nothing reaches the console on restart, so no ad is shown there.
        Assert.Equal("", output.ToString());
        game.pressedStartBTN();
        lose();
        Assert.Equal(new[] { "Score: 0", "Best: " + best }, texts);
    }

    [Fact]
    public void newStairsAreBuiltAboveTheHeightNodeAndTheCameraFollows()
    {
        play();
        for (int i = 0; i < 4 && game.allstairs.Count == 13; i++)
        {
            Assert.True(player.position.y <= game.heightNode.position.y);
            climb();
            tapAt(angleTo(0.4f));
        }
        // After at most four kills the stair count goes from 13 to 26, and the height node moves
        // up to stair 16.
        Assert.Equal(26, game.allstairs.Count);
        Assert.Equal(game.allstairs[16].transform.position.y, game.heightNode.position.y);
        MainScene.frames(2);
        Assert.Equal(player.position.y + 2, CameraController.instance.transform.position.y, 0.2);
        lose();
        // After the loss the camera sits 102 above the player instead of the usual 2.
        Assert.Equal(player.position.y + 102, CameraController.instance.transform.position.y, 0.2);
    }

    [Fact]
    public void anAdShowsOnEveryThirdLoss()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        var ads = Enumerable.Range(0, 6).Where(i => { output.GetStringBuilder().Clear(); play(); lose(); return output.ToString().Contains("would show"); }).ToList();
        Assert.Equal(2, ads.Count);
        Assert.Equal(3, ads[1] - ads[0]);
    }

    [Fact]
    public void aBulletStillFlyingAfterFourSecondsLosesTheRun()
    {
        for (int run = 0; run < 50; run++)
        {
            play();
            climb();
            var flight = tapAt(60);
            // A 60 degree shot may hit nothing; 240 frames is four seconds at a delta time of 1/60
            // s, which gives the 235 to 245 window.
            if (flight > 200)
            {
                Assert.InRange(flight, 235, 245);
                Assert.False(ui.score.gameObject.activeSelf);
                return;
            }
        }
        Assert.Fail("no shot at 60 degrees flew free");
    }
}
