// The host's part: builds MainGameScene as the Unity scene holds it, its fields wired as in the editor.
using System;
using System.Collections.Generic;
using System.Linq;
using Rooster;
using UnityEngine;
using UnityEngine.UI;

public static class MainGameScene
{
    // The Rooster server that HTTPClientMain is pointed at.
    public static string host;

    public static void Start()
    {
        // Registering Build under this name is what lets the frame loop build the scene when it
        // applies the load, since LoadLevel itself only records the name as pending.
        Application.scenes["MainGameScene"] = Build;
        Application.LoadLevel("MainGameScene");
        // The first frame ends by applying the pending load, which builds the objects and runs
        // their Awake and OnEnable; the second frame runs every script's Start and then its first
        // Update.
        Application.Frame(2);
    }

    /// <summary>
    /// Converts seconds into whole frames at Application.step: with step 0.02, Wait(1.5) runs 75
    /// frames, and Wait(0.005) rounds 0.25 down to zero frames. Time.timeScale only scales
    /// deltaTime, so at timeScale 0 the frames still run but no game time passes.
    /// </summary>
    public static void Wait(float seconds) => Application.Frame((int)MathF.Round(seconds / Application.step));

    /// <summary>
    /// With prefab true the GameObject is kept out of Application.objects, so it is never found,
    /// updated or woken; only the copies that Instantiate makes of it take part in the scene.
    /// </summary>
    static T Add<T>(string name, bool prefab = false) where T : Component, new() => new GameObject(name, prefab).AddComponent<T>();

    // A tile prefab whose world size is one unit: scale 2, collider 0.5.
    static GameObject Tile(string name)
    {
        var tile = Add<BoxCollider2D>(name, true);
        tile.size = new Vector2(0.5f, 0.5f);
        tile.transform.localScale = new Vector3(2, 2, 1);
        return tile.gameObject;
    }

    /// <summary>
    /// An enemy prefab carries only its tag and the Transform that every GameObject gets; it has no
    /// scripts of its own.
    /// </summary>
    static GameObject Enemy(string name) => new GameObject(name, true) { tag = "Enemy" };

    static void Build()
    {
        var game = Add<GameManager>("GameManager");
        game.cameraMain = Add<tk2dCamera>("Camera");
        game.cameraMain.gameObject.AddComponent<CameraController>();
        game.cameraMain.transform.position = new Vector3(0, 0, -10);
        game.txtTimer = Add<tk2dTextMesh>("txtTimer");
        game.txtLife = Add<tk2dTextMesh>("txtLife");
        game.txtEnemy = Add<tk2dTextMesh>("txtEnemy");
        game.buttonPause = Add<tk2dButton>("buttonPause");
        // UiRoot starts inactive, so the scene lookups, which only see active objects, skip it
        // until something activates it.
        game.UiRoot = new GameObject("UiRoot");
        game.UiRoot.SetActive(false);

        // The player, its bomb and its explosion are prefabs, so none of them is in the scene
        // until cloned; a clone copies the fields set here, including speed, timeBomb, bomb and
        // explosion.
        var player = Add<PlayerController>("Player", true);
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<tk2dSpriteAnimator>();
        player.speed = 2;
        player.timeBomb = 2;
        // The bomb prefab carries a tk2dSpriteAnimator, so each spawned bomb is listed by
        // Program's Print, which lists every animator in the scene.
        player.bomb = Add<tk2dSpriteAnimator>("Bomb", true).transform;
        var explosion = Add<Platform.Explosion>("Explosion", true);
        explosion.gameObject.AddComponent<tk2dSpriteAnimator>();
        explosion.timeDestroy = 0.5f;
        player.explosion = explosion.transform;

        var map = Add<MapGenerator>("MapGenerator");
        map.thickTiles = new[] { Tile("thickTile1"), Tile("thickTile2") };
        map.crackedTile = Tile("crackedTile");
        map.grassTiles = new[] { Tile("grassTile1"), Tile("grassTile2") };
        map.player = player.gameObject;
        map.enemies = new List<GameObject> { Enemy("Enemy") };
        map.bossList = new List<GameObject> { Enemy("Boss") };

        var controller = Add<ControllerManager>("ControllerManager");
        controller.buttonLeft = Add<tk2dButton>("buttonLeft");
        controller.buttonRight = Add<tk2dButton>("buttonRight");
        controller.buttonUp = Add<tk2dButton>("buttonUp");
        controller.buttonDown = Add<tk2dButton>("buttonDown");
        controller.buttonBomb = Add<tk2dButton>("buttonBomb");

        var pause = Add<PauseManager>("PauseManager");
        // The panels are parked far from the origin; RoosterPopupUpdate.Show moves its panel to
        // Vector3.zero, and Print reports a panel as shown only when it sits exactly there.
        pause.transform.position = Vector3.one * 5000;
        pause.txtSound = Add<UILabel>("PauseManager.txtSound");
        pause.txtMusic = Add<UILabel>("PauseManager.txtMusic");
        var win = Add<PopupWin>("PopupWin");
        win.transform.position = Vector3.one * 1000;
        win.txtTimer = Add<UILabel>("PopupWin.txtTimer");
        win.txtLife = Add<UILabel>("PopupWin.txtLife");
        Add<PopupLose>("PopupLose").transform.position = Vector3.one * 1000;
        var update = Add<RoosterPopupUpdate>("RoosterPopupUpdate");
        update.transform.position = Vector3.one * 1000;
        update.txtVersion = Add<Text>("RoosterPopupUpdate.txtVersion");

        var sound = Add<SoundManager>("SoundManager");
        sound.music = Add<AudioSource>("Music");
        sound.sound = Add<AudioSource>("Sound");
        // SoundManager looks clips up by these names with First, so playing a name missing from
        // this list throws.
        sound.clips = "world1 world2 world3 world4 click win lose".Split(' ').Select(name => new AudioClip { name = name }).ToArray();

        var ads = Add<RoosterAdManager>("RoosterAdManager");
        ads.userId = "player1";
        ads.gameId = "bomber";
        ads.gameVersion = 1;
        // urlAdBg is built from host while the scene is being built, so host has to be set before
        // Start; Program sets it from RoosterServer.Start first.
        ads.urlAdBg = host + "/adBackground/";
        ads.autoLoadAd = true;
        // HTTPClientMain.GET puts this host in front of every request path.
        Add<HTTPClientMain>("HTTPClientMain").host = host;
        for (int i = 0; i < 2; i++)
        {
            // This makes two slots, with index 0 and 1; each slot's LoadAd reads
            // RoosterAdManager.Instance.gameList at its own index.
            var slot = Add<ItemAd>("ItemAd" + i);
            slot.index = i;
            slot.txtName = Add<Text>("ItemAd" + i + ".txtName");
        }
    }
}
