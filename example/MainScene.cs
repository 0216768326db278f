/*
 * Builds the main scene entirely in code and advances it frame by frame. start registers build as
 * the builder for "Main" and then loads that scene, so every load clears the engine and rebuilds
 * all objects. build makes the player, and puts the enemy, bullet, stair and scenery templates
 * under an inactive Prefabs object. It also makes the camera, sound, UI and game manager, then
 * links their fields to one another. The small helpers each create one object or component and
 * return it for more wiring.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MainScene
{
    public static void start()
    {
        // The builder has to be in the dictionary before LoadScene looks it up by this name;
        // calling start again just replaces the entry.
        SceneManager.builders["Main"] = build;
        SceneManager.LoadScene("Main");
        // Runs one frame right after the rebuild, so the new scene has been updated once before
        // the caller inspects it.
        Engine.Frame();
    }

    public static void frames(float seconds)
    {
        // Rounds seconds to a whole number of frames: at a delta time of 1/60 s, 0.4 s gives 24
        // frames, and less than half a frame gives none.
        for (int i = 0; i < System.Math.Round(seconds / Time.deltaTime); i++)
        {
            Engine.Frame();
        }
    }

    static void build()
    {
        // Because this parent is inactive, the templates placed under it stay inactive in the
        // hierarchy until they are copied.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Only the player sits at the scene root, at (0, -4), level with the first stair spawn
        // point; its bullet template is the one given a collider.
        var player = character<Player>("Player", null, 0, -4, bullet(prefabs, true));
        var enemy = character<Enemy>("Enemy", prefabs.transform, 0, 0, bullet(prefabs, false));
        enemy.shirtColor = node("Shirt", enemy.transform, 0, 0.3f).AddComponent<SpriteRenderer>();
        enemy.colorsForEnemyShirt = new[] { new Color(1, 0, 0), new Color(0, 0.6f, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        // The body trigger spans y 0 to 0.55 and the head trigger 0.55 to 1.0 above the enemy's
        // origin, each with its own tag.
        box(node("Body", enemy.transform, 0, 0.275f, "Enemy"), 0.3f, 0.55f).isTrigger = true;
        box(node("Head", enemy.transform, 0, 0.775f, "Headshot"), 0.35f, 0.45f).isTrigger = true;

        var camera = node("Main Camera", null).AddComponent<CameraController>();
        camera.transform.position = new Vector3(0, -2, -10);
        (camera.target, camera.speed, camera.yOffset) = (player.transform, 3, 2);
        // The bounds triggers are children of the camera, so they stay 5.5 units to either side of
        // it as it follows the player.
        box(node("Bounds", camera.transform, -5.5f, 0, "Bounds"), 1, 10).isTrigger = true;
        box(node("Bounds", camera.transform, 5.5f, 0, "Bounds"), 1, 10).isTrigger = true;

        var sound = node("Sound", null).AddComponent<SoundManager>();
        (sound.climbSound, sound.shootSound, sound.killedEnemySound, sound.diedSound, sound.headShotSound) = (clip("climb"), clip("shoot"), clip("killed enemy"), clip("died"), clip("headshot"));
        (sound.audioSource, sound.audioSource2, sound.audioSource3, sound.music) = (source(sound), source(sound), source(sound), source(sound));

        var ui = node("Canvas", null).AddComponent<UIManager>();
        ui.Logo = node("Logo", ui.transform).AddComponent<Image>();
        ui.pressPlayBTN = node("Play", ui.transform);
        ui.txtTapToPlay = text(ui.transform, "Tap to play", true);
        ui.score = text(ui.transform, "0", false);
        ui.gameOverUI = node("Game Over", ui.transform);
        ui.gameOverUI.SetActive(false);
        ui.currentScoreGameOverText = text(ui.gameOverUI.transform, "Score", true);
        ui.bestScoreText = text(ui.gameOverUI.transform, "Best", true);
        ui.flashOverlay = node("Flash", ui.transform).AddComponent<Image>();
        ui.flashOverlay.color = new Color(1, 1, 1, 0.8f);
        ui.flashOverlay.gameObject.SetActive(false);
        ui.headShot = text(ui.transform, "HEADSHOT", false);
        // The headshot text is active but fully transparent until its alpha is raised.
        ui.headShot.color = new Color(1, 0.2f, 0.2f, 0);

        var stair = node("Stair", prefabs.transform).AddComponent<Stair>();
        stair.stairBack = node("Back", stair.transform).AddComponent<SpriteRenderer>();
        var step = node("Step", stair.transform, -1.1f, 0, "Step").AddComponent<Step>();
        // The 0.4 by 0.8 box, offset by (-0.2, 0.4), covers x -0.4 to 0 and y 0 to 0.8, the
        // rectangle marked by the top left, top right and bottom right points.
        box(step.gameObject, 0.4f, 0.8f).offset = new Vector2(-0.2f, 0.4f);
        step.stepSprites.Add(node("Sprite", step.transform, -0.2f, 0.4f).AddComponent<SpriteRenderer>());
        step.topLeft = node("Top Left", step.transform, -0.4f, 0.8f).transform;
        step.topRight = node("Top Right", step.transform, 0, 0.8f).transform;
        step.bottomRight = node("Bottom Right", step.transform).transform;
        step.topMiddle = node("Top Middle", step.transform, -0.2f, 0.8f).transform;
        step.standingPoint = node("Standing Point", step.transform, -0.2f, 0.8f).transform;
        step.sceneryObjectPoint = node("Scenery Point", step.transform, -0.35f, 0.8f).transform;
        step.enemyStandingPoint = node("Enemy Standing Point", step.transform, -0.15f, 0.8f).transform;
        stair.baseStep = step;
        stair.sceneryPrefabs = new[] { scenery(prefabs, "Plant"), scenery(prefabs, "Lamp") };

        var game = node("GameManager", null).AddComponent<GameManager>();
        (game.stairTemplate, game.enemyPrefab, game.player, game.uiMngr) = (stair.gameObject, enemy.gameObject, player, ui);
        game.firstStairSpawnPoint = node("First Stair Spawn Point", null, 0, -4).transform;
        game.heightNode = node("Height Node", null, 0, -5).transform;
        game.beginningBottomImage = node("Bottom", null, 0, -4.5f).AddComponent<SpriteRenderer>();
        game.colorsToCycle = new[] { new Color(1, 0.6f, 0.4f), new Color(0.5f, 0.8f, 0.6f), new Color(0.5f, 0.6f, 1), new Color(1, 0.8f, 0.5f), new Color(0.8f, 0.5f, 0.8f) };
        game.UNITY_ADS_ID = "0000000";
    }

    static GameObject node(string name, Transform parent, float x = 0, float y = 0, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        // The parent is set before the local position, so x and y are relative to the parent, or
        // are world coordinates when the parent is null.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static BoxCollider2D box(GameObject g, float width, float height)
    {
        var collider = g.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        return collider;
    }

    static T character<T>(string name, Transform parent, float x, float y, GameObject bulletPrefab) where T : Character
    {
        var character = node(name, parent, x, y).AddComponent<T>();
        // The weapon manager sits 0.5 above the origin and holds one gun; its weapon point is 0.2
        // ahead and carries the hidden muzzle flare.
        character.weaponMngr = node("Weapon Manager", character.transform, 0, 0.5f).AddComponent<WeaponManager>();
        var weapon = node("Gun", character.weaponMngr.transform).AddComponent<Weapon>();
        weapon.weaponPoint = node("Weapon Point", weapon.transform, 0.2f, 0).transform;
        weapon.sight = node("Sight", weapon.transform, 1, 0);
        weapon.sight.SetActive(false);
        weapon.myMuzzleFlare = node("Muzzle Flare", weapon.weaponPoint).AddComponent<SpriteRenderer>();
        weapon.myMuzzleFlare.gameObject.SetActive(false);
        weapon.bulletPrefab = bulletPrefab;
        var body = weapon.gameObject.AddComponent<Rigidbody2D>();
        (body.isKinematic, body.simulated) = (true, false);
        character.weaponMngr.weapons = new[] { weapon };
        return character;
    }

    static GameObject bullet(GameObject prefabs, bool fromPlayer)
    {
        var projectile = node("Bullet", prefabs.transform).AddComponent<Projectile>();
        (projectile.isPlayerProjectile, projectile.speed) = (fromPlayer, 300);
        // With zero gravity the bullet keeps a straight line; enemy bullets get no collider here.
        projectile.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        if (fromPlayer)
        {
            box(projectile.gameObject, 0.1f, 0.1f);
        }
        return projectile.gameObject;
    }

    static GameObject scenery(GameObject prefabs, string name)
    {
        var scenery = node(name, prefabs.transform);
        node("Sprite", scenery.transform).AddComponent<SpriteRenderer>();
        return scenery;
    }

    static Text text(Transform parent, string value, bool active)
    {
        var text = node(value, parent).AddComponent<Text>();
        text.text = value;
        text.gameObject.SetActive(active);
        return text;
    }

    static AudioClip clip(string name) => new AudioClip { name = name };

    static AudioSource source(SoundManager sound) => sound.gameObject.AddComponent<AudioSource>();
}
