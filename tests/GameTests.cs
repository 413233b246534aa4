/*
 * Plays the example game end to end as xUnit facts, driving it only through what a player or the
 * host could do. Each fact starts from Boot or Play, then alternates Host commands (clicks, held
 * keys, pad input) with Run calls that advance whole frames, and reads results back through
 * Host.Find, Engine.Objects and Manager.instance. Play builds on Boot, and Merge builds on Play,
 * so a fact that needs the merged body calls both in that order. The saved PlayerPrefs file is
 * shared between facts and is wiped by Boot unless a fact asks to keep it.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using EvviTro.Example;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvviTro.Tests
{
    /// <summary>
    /// Each test boots the example's scenes and plays them as a player would: clicks, held keys,
    /// gamepads and frames. Enemies are put where the spawner would put them.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// PlayerPrefs.txt must be gone before Engine.Boot because the prefs are read at boot, so a
        /// highscore from an earlier fact would otherwise show; keepPrefs is for the fact that
        /// checks that carry-over. The one frame after boot is run before any caller looks at the
        /// scene.
        /// </summary>
        private static void Boot(bool keepPrefs = false)
        {
            Host.Setup();
            if (!keepPrefs)
            {
                File.Delete("PlayerPrefs.txt");
            }
            Engine.Boot();
            Engine.Frame();
        }

        // Into the game with the spawner off, so that only the test's enemies are there.
        private static void Play()
        {
            Boot();
            Host.Click("Start");
            // A frame is run after Start before the spawner is looked up by name.
            Run(1);
            Get<EnemySpawner>("Enemy Spawner").enabled = false;
            Run(1);
        }

        // Four big enemies meet the threshold, then both players walk into the zone.
        private static void Merge()
        {
            // One big enemy at (0, 2.2) scores 5 points of 20 in the capture fact (500 score,
            // popup 5/20), so four of them make 20 and 2000 score.
            for (int i = 0; i < 4; i++)
            {
                Spawn(Host.bigEnemy, 0, 2.2f);
            }
            // Player 1 walks in on D alone and, after 60 quiet frames, the body must still be
            // hidden; only once Player 2 walks in on LeftArrow does it show.
            Keys("D");
            Run(40);
            Keys();
            Run(60);
            Assert.False(Get<SpriteRenderer>("Amalgamation").enabled);
            Keys("LeftArrow");
            Run(40);
            Keys();
            Assert.True(Get<SpriteRenderer>("Amalgamation").enabled);
        }

        /// <summary>
        /// Keys names the whole set to hold, so Keys() with no names lets go of every key; the host
        /// must accept the command.
        /// </summary>
        private static void Run(int frames) => Host.Command("run", frames.ToString());
        private static void Keys(params string[] keys) => Assert.True(Host.Command(keys.Prepend("keys").ToArray()));
        private static T Get<T>(string name) where T : class => Host.Find(name).GetComponent<T>();
        private static Vector2 At(string name) => Host.Find(name).transform.position;
        private static float Score => Manager.instance.score;
        private static int Count(string name) => Engine.Objects.Count(o => o.name == name);
        /// <summary>
        /// Reads the text of the last popup clone that Engine.Objects lists, which after two
        /// captures is the second one.
        /// </summary>
        private static string Popup() => Engine.Objects.Last(o => o.name == "Score Popup(Clone)").GetComponentInChildren<TMP_Text>().text;
        /// <summary>
        /// Volumes of the normal layer and the merged layer, as a pair.
        /// </summary>
        private static (float, float) Music() => (Get<AudioSource>("Normal Music").volume, Get<AudioSource>("Amalgamation Music").volume);

        private static GameObject Spawn(GameObject prefab, float x, float y)
        {
            return Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
        }

        [Fact]
        public void MenuOverlaysOpenAndCloseAndStartBeginsAtScoreZero()
        {
            Boot();
            CanvasGroup credits = Get<CanvasGroup>("Credits"), controls = Get<CanvasGroup>("Controls");
            Assert.Equal((0f, false, 0f), (credits.alpha, credits.interactable, controls.alpha));
            Host.Click("Credits");
            Assert.Equal((1f, true), (credits.alpha, credits.interactable));
            Host.Click("Back");
            Host.Click("Controls");
            Assert.Equal((0f, 1f), (credits.alpha, controls.alpha));
            Host.Click("Back");
            Assert.Equal(0f, controls.alpha);
            // Score is set to 300 before Start so that the score text reading 0 afterwards shows
            // Start puts it back to zero.
            Manager.instance.score = 300;
            Host.Click("Start");
            Run(2);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal("0", Get<TMP_Text>("Score").text);
            Boot();
            Host.Click("Quit");
            Assert.True(Engine.Quit);
        }

        [Fact]
        public void HeldKeysMoveOnlyTheirPlayerWhoGlidesToAStop()
        {
            Play();
            // Player 1 starts at (-5, 0) and Player 2 at (5, 0); D moves only Player 1 and only
            // along x.
            Keys("D");
            Run(30);
            Vector2 moved = At("Player 1");
            Assert.True(moved.x > -4.5f && moved.y == 0);
            Assert.Equal(new Vector2(5, 0), At("Player 2"));
            // After release the player slides more than half a unit, then settles: 30 more frames
            // change x by less than two decimal places.
            Keys();
            Run(120);
            Vector2 stopped = At("Player 1");
            Assert.True(stopped.x > moved.x + 0.5f);
            Run(30);
            Assert.Equal(stopped.x, At("Player 1").x, 2);
        }

        [Fact]
        public void DistractionLocksMovementAndCoolsDownOnTheBar()
        {
            Play();
            // Space is held alone for two frames, then D joins it; the lure lands where Player 1
            // started and belongs to it.
            Keys("Space");
            Run(2);
            Keys("Space", "D");
            GameObject lure = Host.Find("Distraction(Clone)");
            Assert.Equal(new Vector2(-5, 0), (Vector2)lure.transform.position);
            Assert.Equal(Host.Find("Player 1"), lure.GetComponent<Distraction>().owner);
            // For 100 frames D does not move the player and the bar reads empty; by 130 frames the
            // lock is over and D moves it again.
            Run(100);
            Assert.Equal(-5f, At("Player 1").x);
            Assert.Equal(0f, Get<Image>("Charging Bar 1").fillAmount);
            Run(30);
            Assert.True(At("Player 1").x > -5f);
            // Space is released and pressed afresh while the bar is still recharging: one lure is
            // counted, and it is gone 60 frames later, so that press made none.
            Keys();
            Run(1);
            Keys("Space");
            Run(1);
            Assert.Equal(1, Count("Distraction(Clone)"));
            Run(60);
            Assert.Equal(0, Count("Distraction(Clone)"));
            // After 150 more frames the bar is about half full, and another fresh press still
            // gives no lure.
            Run(150);
            Assert.InRange(Get<Image>("Charging Bar 1").fillAmount, 0.5f, 0.6f);
            Keys();
            Run(1);
            Keys("Space");
            Run(1);
            Assert.Equal(0, Count("Distraction(Clone)"));
        }

        [Fact]
        public void SpawnerKeepsInsideItsRadiusUnderTheCapAndCounts()
        {
            Boot();
            Host.Click("Start");
            // Spawner left on for 3600 frames; the manager's count must match the tagged enemies,
            // between 10 and 13, each within 1.5 of (0, 4).
            Run(3600);
            var enemies = Engine.Objects.Where(o => o.CompareTag("Enemy")).ToList();
            Assert.Equal(Manager.instance.currentEnemyCount, enemies.Count);
            Assert.InRange(enemies.Count, 10, 13);
            Assert.All(enemies, e => Assert.InRange(((Vector2)e.transform.position - new Vector2(0, 4)).magnitude, 0f, 1.5f));
        }

        [Fact]
        public void EnemySleepsUntilLuredFollowsTheLatestLureAndIsCaptured()
        {
            Play();
            // The arrows move Player 2; it walks left for 55 frames and glides to rest before the
            // enemy appears.
            Keys("LeftArrow");
            Run(55);
            Keys();
            Run(120);
            GameObject enemy = Spawn(Host.enemy, -3.7f, 1.4f);
            SpriteAnimator look = enemy.GetComponent<SpriteAnimator>();
            Run(60);
            Assert.Equal(new Vector2(-3.7f, 1.4f), (Vector2)enemy.transform.position);
            Assert.Equal(AnimationState.NPCSleep, look.state);
            // Player 1's lure (Space) wakes the enemy and draws it left; Enter then drops Player
            // 2's lure, and the enemy turns right to follow that later one.
            Keys("Space");
            Run(10);
            Assert.Equal(AnimationState.NPCChase, look.state);
            Assert.True(enemy.transform.position.x < -3.7f);
            Assert.Equal(1, Count("Attract Effect(Clone)"));
            float x = enemy.transform.position.x;
            Keys("Enter");
            Run(60);
            Assert.True(enemy.transform.position.x > x);
            // Player 2 walks right and the enemy follows into the zone: one small enemy is worth
            // 100, its effect is gone, and it ends at the origin asleep.
            Keys("RightArrow");
            Run(90);
            Keys();
            Run(600);
            Assert.Equal(100f, Score);
            Assert.Equal(0, Count("Attract Effect(Clone)"));
            Assert.Equal(Vector2.zero, (Vector2)enemy.transform.position);
            Assert.Equal(AnimationState.NPCSleep, look.state);
        }

        [Fact]
        public void CaptureScoresAHundredAPointWithAPopupThatRisesAndGoes()
        {
            Play();
            // A big enemy at (0, 2.2) gives 500 and 5/20; a small one at (1.8, 0) adds 100, making
            // 600, 6/20, and a zone score of 6.
            Spawn(Host.bigEnemy, 0, 2.2f);
            Run(2);
            Assert.Equal(500f, Score);
            Assert.Equal("5/20", Popup());
            GameObject popup = Host.Find("Score Popup(Clone)");
            Spawn(Host.enemy, 1.8f, 0);
            Run(2);
            Assert.Equal((600f, "6/20", 6), (Score, Popup(), Get<CaptureZone>("Capture Zone").score));
            // The popup rises 0.5 in 30 frames and is destroyed after 30 more, which Unity-style
            // truthiness reports as false.
            float y = popup.transform.position.y;
            Run(30);
            Assert.Equal(y + 0.5f, popup.transform.position.y, 2);
            Run(30);
            Assert.False(popup);
        }

        [Fact]
        public void MergedBodyNeedsBothSticksEatsAndEndsOnItsTimer()
        {
            Play();
            Merge();
            Transform body = Host.Find("Amalgamation").transform;
            // Merging hides Player 1 and clears all tagged enemies.
            Assert.False(Get<SpriteRenderer>("Player 1").enabled);
            Assert.Equal(0, Engine.Objects.Count(o => o.CompareTag("Enemy")));
            // The body's scale is still above 0.71 after 36 frames and has settled at 0.7 after
            // 80.
            Run(36);
            Assert.True(body.localScale.x > 0.71f);
            Run(44);
            Assert.Equal(0.7f, body.localScale.x, 3);
            // D alone for 30 frames, then D with LeftArrow pulling the other way: the body stays
            // at the origin, reads Stuck, and its stretch strength is 0.25 to 0.3.
            Keys("D");
            Run(30);
            Keys("D", "LeftArrow");
            Run(30);
            Assert.Equal(Vector2.zero, At("Amalgamation"));
            Assert.Equal(AnimationState.Stuck, body.GetComponent<SpriteAnimator>().state);
            Material stretch = Get<SpriteRenderer>("Amalgamation").material;
            Assert.InRange(stretch.GetFloat("_Strength"), 0.25f, 0.3f);
            // D with RightArrow pull the same way: the body moves past x 2.5, the stretch drops to
            // 0, and Player 2 sits on the body.
            Keys("D", "RightArrow");
            Run(120);
            Keys();
            Assert.Equal(0f, stretch.GetFloat("_Strength"));
            Assert.True(At("Amalgamation").x > 2.5f);
            Assert.Equal(At("Amalgamation"), At("Player 2"));
            // An enemy put on the body is eaten for 100: 2000 from the merge plus 100 gives 2100
            // and a +100 popup.
            Spawn(Host.enemy, At("Amalgamation").x, 0);
            Run(2);
            Assert.Equal((2100f, "+100"), (Score, Popup()));
            Assert.Equal(0, Engine.Objects.Count(o => o.CompareTag("Enemy")));
            // 622 frames after Merge the body has ended, Player 1 shows again and one death effect
            // is left.
            Run(360);
            Assert.False(Get<SpriteRenderer>("Amalgamation").enabled);
            Assert.True(Get<SpriteRenderer>("Player 1").enabled);
            Assert.Equal(1, Count("Death Effect(Clone)"));
        }

        [Fact]
        public void ReturningToTheZoneWithTheThresholdMetRefreshesTheTimer()
        {
            Play();
            Merge();
            // The body leaves the zone, four big enemies are put back, and it returns on A with
            // LeftArrow.
            Keys("D", "RightArrow");
            Run(120);
            Keys();
            Run(60);
            for (int i = 0; i < 4; i++)
            {
                Spawn(Host.bigEnemy, 0, 2.2f);
            }
            Keys("A", "LeftArrow");
            Run(120);
            Keys();
            // 660 frames after Merge the body still shows, past the 622 after which it had ended
            // in the merged-body fact, so the timer was refreshed; the zone score is 0 again.
            Run(360);
            Assert.True(Get<SpriteRenderer>("Amalgamation").enabled);
            Assert.Equal(0, Get<CaptureZone>("Capture Zone").score);
        }

        [Fact]
        public void MusicMovesToTheMergedLayerAndBack()
        {
            Play();
            // Before merging, only the normal layer is heard; 30 frames after merging, only the
            // merged layer, with the stinger playing; 600 frames later, back to normal.
            Run(30);
            Assert.Equal((1f, 0f), Music());
            Merge();
            Run(30);
            Assert.Equal((0f, 1f), Music());
            Assert.True(Get<AudioSource>("Amalgamation Stinger").isPlaying);
            Run(600);
            Assert.Equal((1f, 0f), Music());
        }

        [Fact]
        public void BothPlayersCaughtEndsTheGameAndRetryOrMenuLeaveIt()
        {
            Play();
            // An enemy beside Player 1 catches it: D then moves nothing, but time runs on while
            // Player 2 is free.
            Spawn(Host.enemy, -5, 0.5f);
            Run(10);
            Keys("D");
            Run(20);
            Assert.Equal(-5f, At("Player 1").x);
            Assert.Equal(1f, Time.timeScale);
            // Score is set to 700 so the final score text can be checked; catching Player 2 stops
            // time.
            Manager.instance.score = 700;
            Spawn(Host.enemy, 5, 0.5f);
            Run(10);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("700", Get<TMP_Text>("Final Score").text);
            Run(10);
            // The Game Over panel reaches full alpha while timeScale is 0.
            Assert.Equal(1f, Get<CanvasGroup>("Game Over").alpha);
            // Retry opens the game scene again with time running, score 0 and the panel hidden.
            Host.Click("Retry");
            Run(2);
            Assert.Equal((1, 1f, 0f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale, Score));
            Assert.Equal(0f, Get<CanvasGroup>("Game Over").alpha);
            Spawn(Host.enemy, -5, 0.5f);
            Spawn(Host.enemy, 5, 0.5f);
            Run(10);
            // Both players are caught again so Menu can be clicked; it returns to scene 0 with
            // time running.
            Host.Click("Menu");
            Run(1);
            Assert.Equal((0, 1f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale));
        }

        [Fact]
        public void HighscoreIsKeptAcrossARestartAndNeverLowered()
        {
            // 500 is earned, then a reboot keeps the prefs file; a later game of 100 leaves the
            // highscore at 500.
            Play();
            Spawn(Host.bigEnemy, 0, 2.2f);
            Run(2);
            Boot(keepPrefs: true);
            Assert.Equal("500", Get<TMP_Text>("Highscore").text);
            Host.Click("Start");
            Run(1);
            Spawn(Host.enemy, 1.8f, 0);
            Run(2);
            Assert.Equal(("100", "500"), (Get<TMP_Text>("Score").text, Get<TMP_Text>("Highscore").text));
        }

        [Fact]
        public void CameraFramesBothPlayersInsideTheBoundary()
        {
            Play();
            // At rest the camera frames both players at size 5 on the origin.
            Run(300);
            Camera camera = Get<Camera>("Main Camera");
            Assert.Equal(5f, camera.orthographicSize, 2);
            Assert.Equal(Vector2.zero, (Vector2)camera.transform.position);
            // Both players walk up past y 10, but the camera's top edge stays at 6, so its y is 6
            // minus its size, at z -10.
            Keys("W", "UpArrow");
            Run(120);
            Keys();
            Run(300);
            Assert.True(At("Player 1").y > 10f);
            Assert.Equal(6f - camera.orthographicSize, camera.transform.position.y, 3);
            Assert.Equal(-10f, camera.transform.position.z);
        }

        [Fact]
        public void SpritesStepThroughTheFramesOfTheirState()
        {
            Play();
            SpriteRenderer look = Get<SpriteRenderer>("Player 1");
            // Sprite names show state and frame: the idle frame changes within 15 frames, and
            // walking switches to walk frames.
            string first = look.sprite.name;
            Assert.StartsWith("Player 1 idleSprites", first);
            Run(15);
            Assert.NotEqual(first, look.sprite.name);
            Keys("D");
            Run(15);
            Assert.StartsWith("Player 1 walkSprites", look.sprite.name);
        }

        [Fact]
        public void GamepadsJoinInOrderAndSteerTheirPlayers()
        {
            Play();
            // pad takes the pad number, stick x and y, and optionally south; pad 1 steers Player 1
            // right and pad 2 Player 2 left.
            Host.Command("pad", "1", "1", "0");
            Run(30);
            Assert.True(At("Player 1").x > -5f);
            Host.Command("pad", "2", "-1", "0");
            Run(30);
            Assert.True(At("Player 2").x < 5f);
            // A third pad makes a third controller, but only the first two, in joining order,
            // belong to the players.
            Host.Command("pad", "3", "0", "1");
            var controllers = Engine.Objects.Where(o => o.name == "Controller(Clone)").Select(o => o.GetComponent<ControllerInput>()).ToList();
            Assert.Equal(3, controllers.Count);
            Assert.Equal(controllers.Take(2), new[] { Get<InputHandler>("Player 1").controller, Get<InputHandler>("Player 2").controller });
            // South on pad 1 drops a lure owned by Player 1.
            Host.Command("pad", "1", "0", "0", "south");
            Run(2);
            Assert.Equal(Host.Find("Player 1"), Host.Find("Distraction(Clone)").GetComponent<Distraction>().owner);
        }

        [Fact]
        public void F2SavesAScreenshotScaledByShiftOrAlt()
        {
            Play();
            // F2 alone gives 1920 wide, with Shift 3840 and with Alt 7680; the folder is cleared
            // each time so exactly one file is read.
            foreach ((string[] keys, int width) in new[] { (new[] { "F2" }, 1920), (new[] { "LeftShift", "F2" }, 3840), (new[] { "RightAlt", "F2" }, 7680) })
            {
                if (Directory.Exists("Screenshots"))
                {
                    Directory.Delete("Screenshots", true);
                }
                Keys(keys);
                Run(2);
                Keys();
                byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles("Screenshots")));
                // Width sits at byte 16: 8 signature bytes, then the IHDR chunk's 4-byte length
                // and 4-byte type.
                Assert.Equal(width, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
            }
        }

        [Fact]
        public void BootForcesFullScreen1080p()
        {
            // Windowed 800 by 600 first, so boot must change every value.
            Screen.SetResolution(800, 600, false);
            Boot();
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        }
    }
}
