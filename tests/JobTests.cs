/*
 * Plays the game's jobs end to end: each test loads a scene, feeds input lines through
 * Example.Play and then checks scene objects, UI texts, GameSession values and the console log.
 * Load resets the shared static state, points the console at a fresh StringWriter and plays the
 * first lines; Play then continues from wherever the scene stands. Shown searches everything
 * logged since the last Load. The static writer, the console redirect and Engine's static flags
 * are process-wide, so tests run one at a time.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job is played through the example's scenes and input lines, as a player would play it.
public class JobTests
{
    /// <summary>
    /// Shared by every test and replaced on each Load, so Shown only sees the log of the current
    /// test's scene.
    /// </summary>
    static StringWriter output;

    /// <summary>
    /// Clears what earlier tests leave behind before loading. The quit test sets Engine.quit and
    /// the death test sets Time.timeScale to 0, so both must be put back first.
    /// </summary>
    static void Load(int scene, params string[] lines)
    {
        Example.Register();
        Engine.quit = false;
        Time.timeScale = 1;
        output = new StringWriter();
        System.Console.SetOut(output);
        Engine.Load(scene);
        Play(lines);
    }

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Example.Play(line);
        }
    }

    /// <summary>
    /// Matches text anywhere in the accumulated log, so a line logged earlier in the same test
    /// still counts unless the builder is cleared.
    /// </summary>
    static bool Shown(string text) => output.ToString().Contains(text);
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Throws if the object or its TextMeshProUGUI component is missing, rather than returning an
    /// empty text.
    /// </summary>
    static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    static string Scene => SceneManager.GetActiveScene().name;
    static Transform Aim => Find("Aim").transform;

    /// <summary>
    /// Moves the session to an exact count by adding the difference. For example, with 3 souls and
    /// a target of 9 it adds 6. A target below the current count adds a negative amount.
    /// </summary>
    static GameSession SetSouls(int count)
    {
        GameSession session = Object.FindObjectOfType<GameSession>();
        session.addSouls(count - session.getSoul());
        return session;
    }

    [Fact]
    public void MenuTogglesTheControlsStartsTheGameAndQuits()
    {
        // Each showCredits message toggles the Controls panel, so the first shows it and the
        // second hides it.
        Load(0, "2", "1 send=SceneLoader.showCredits");
        Assert.NotNull(Find("Controls"));
        Play("1 send=SceneLoader.showCredits");
        Assert.Null(Find("Controls"));
        Play("2 send=SceneLoader.startGame");
        Assert.Equal("Level1", Scene);
        Play("1 send=SceneLoader.quitGame", "5");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MenuSetsTheSoftwareCursor()
    {
        Load(0, "1");
        Assert.True(Shown("cursor cursorArrow ForceSoftware"));
    }

    [Fact]
    public void FadesShowTheBlackImageLoadTheEndingsAndFadeIn()
    {
        // BlackImage is absent before the fade starts and is gone again once Ending1 has faded in,
        // so only the "show BlackImage" log proves it appeared.
        Load(1, "2");
        Assert.Null(Find("BlackImage"));
        // After 140 more lines of waiting the scene is still Level1. Only the next 20 complete the
        // load.
        Play("1 send=SceneLoader.FadeToEnding1", "140");
        Assert.Equal("Level1", Scene);
        Play("20");
        Assert.Equal("Ending1", Scene);
        Assert.True(Shown("show BlackImage"));
        Assert.Null(Find("BlackImage"));
        Play("1 send=SceneLoader.FadeToEnding2", "160");
        Assert.Equal("Ending2", Scene);
    }

    [Fact]
    public void WasdMovesAtMoveSpeedAndDiagonalsAreNotFaster()
    {
        Load(1, "51 W D");
        Vector3 position = Find("Player").transform.position;
        // Moving up and right for 51 lines ends 5 units from the origin with equal x and y. This
        // shows the diagonal is not faster than a straight move.
        Assert.Equal(5, Vector2.Distance(position, Vector2.zero), 3);
        Assert.Equal(position.x, position.y, 3);
        Assert.True(Shown("Player isRunning True"));
        Play("2");
        Assert.True(Shown("Player isRunning False"));
    }

    [Fact]
    public void AimTurnsToTheMouseAndTheBodyAndGunFaceItsSide()
    {
        Load(1, "2 mouse=960,648");
        Assert.Equal(270, Aim.eulerAngles.z, 3);
        Play("1 mouse=1500,540");
        Assert.Equal(-1, Find("Body").transform.localScale.x);
        Assert.Equal(-1, Aim.GetChild(0).localScale.y);
        Play("1 mouse=400,540");
        Assert.Equal(1, Find("Body").transform.localScale.x);
        Assert.Equal(1, Aim.GetChild(0).localScale.y);
    }

    [Fact]
    public void SpaceWhileMovingDashesThenWaitsFortyPhysicsSteps()
    {
        // The dash line ends at x = 0.5.
        Load(1, "1 D", "1 D space");
        Assert.Equal(0.5, Find("Player").transform.position.x, 3);
        Assert.True(Shown("Player trigger isRolling"));
        // After these 38 lines, a space press moves only 0.1, like a walking step, because the
        // dash is still waiting. Two lines later a dash works again, for a total of 0.7.
        Play("38 D");
        float x = Find("Player").transform.position.x;
        Play("1 D space");
        Assert.Equal(x + 0.1, Find("Player").transform.position.x, 3);
        Play("1 D", "1 D space");
        Assert.Equal(x + 0.7, Find("Player").transform.position.x, 3);
    }

    [Fact]
    public void DamageHurtsAndKillsAtZeroAddHealthHealsAndTryAgainReloads()
    {
        Load(1, "1", "1 send=Player.damagePlayer");
        Assert.Equal("4", Text("HealthText"));
        Assert.True(Shown("Player trigger playerHurt"));
        Assert.True(Shown("spawn BloodVFX(Clone)"));
        Play("1 send=Player.addHealth");
        Assert.Equal("5", Text("HealthText"));
        // Four more hits take health from 5 down to 1 with no death screen. The fifth hit reaches
        // zero.
        Play("1 send=Player.damagePlayer", "1 send=Player.damagePlayer", "1 send=Player.damagePlayer", "1 send=Player.damagePlayer");
        Assert.Null(Find("DeathScreen"));
        Play("1 send=Player.damagePlayer");
        Assert.NotNull(Find("DeathScreen"));
        Assert.Equal(0, Time.timeScale);
        Play("1 send=Player.TryAgain", "1");
        Assert.Equal("5", Text("HealthText"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ClickFiresTheSelectedGunAndTheBulletRemovesTheEnemy()
    {
        Load(1, "2 mouse=1608,540", "1 fire");
        Assert.Equal("9", Text("AmmoText"));
        Assert.True(Shown("spawn Bullet(Clone) at (0.70, 0.00)"));
        Assert.True(Shown("sound PistolShot"));
        Assert.True(Shown("camera shake 2.5"));
        Play("20");
        Assert.True(Shown("destroy Enemy(Clone)"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
    }

    [Fact]
    public void NoShotWithinFireRateNorAtZeroAmmo()
    {
        // The second fire comes too soon after the first, so ammo stays at 9. Nine more shots,
        // each 13 lines apart, then use the rest.
        Load(1, "2", "1 fire", "1", "1 fire");
        Assert.Equal("9", Text("AmmoText"));
        for (int i = 0; i < 9; i++)
        {
            Play("13", "1 fire");
        }
        Assert.Equal("0", Text("AmmoText"));
        // Clears the log so the check below cannot match the bullets spawned earlier.
        output.GetStringBuilder().Clear();
        Play("13", "1 fire");
        Assert.False(Shown("spawn Bullet"));
    }

    [Fact]
    public void ScrollSwitchesGunsAndTheIconAndSoundFollow()
    {
        // Walking left for 30 lines picks up the shotgun into slot 1, so there is a second gun to
        // scroll to.
        Load(1, "30 A", "1 scroll=+1");
        Assert.True(Aim.GetChild(1).gameObject.activeInHierarchy);
        Assert.False(Aim.GetChild(0).gameObject.activeInHierarchy);
        Play("1 fire");
        Assert.True(Shown("WeaponIcon sprite Shotgun"));
        Assert.True(Shown("sound ShotgunShot"));
    }

    [Fact]
    public void ScrollWrapsBothWaysAndNumberKeysPickOnlySlotsThatExist()
    {
        // Pressing 2 before the shotgun is held leaves slot 0 selected.
        Load(1, "2", "1 2");
        Assert.Equal(0, Aim.GetComponent<WeaponSwitching>().getSelectedWeapon());
        // Two scrolls up from slot 0 pass slot 1 and wrap back to 0. The next scroll down wraps to
        // 1.
        Play("30 A", "1 scroll=+1", "1 scroll=+1");
        Assert.Equal(0, Aim.GetComponent<WeaponSwitching>().getSelectedWeapon());
        Play("1 scroll=-1");
        Assert.Equal(1, Aim.GetComponent<WeaponSwitching>().getSelectedWeapon());
        // Key 1 selects slot 0, and key 3 changes nothing because only two slots exist.
        Play("1 1", "1 3");
        Assert.Equal(0, Aim.GetComponent<WeaponSwitching>().getSelectedWeapon());
        Play("1 2");
        Assert.Equal(1, Aim.GetComponent<WeaponSwitching>().getSelectedWeapon());
    }

    [Fact]
    public void WalkingOntoANewGunPicksItUpAndOntoADuplicateGivesAmmo()
    {
        Load(1, "30 A");
        Assert.Equal("Shotgun", Aim.GetChild(1).gameObject.name);
        Assert.False(Aim.GetChild(1).gameObject.activeInHierarchy);
        Assert.True(Shown("sound pickup"));
        // A second Load starts a fresh scene and log. Walking down reaches a duplicate pistol,
        // which is destroyed and adds ammo instead of a new slot.
        Load(1, "35 S");
        Assert.Equal("15", Text("AmmoText"));
        Assert.True(Shown("destroy Pistol at (0.00, -3.00)"));
    }

    [Fact]
    public void PlayGunPowerUpPlaysItsClip()
    {
        Load(1, "1", "1 send=SoundManager.playGunPowerUp");
        Assert.True(Shown("sound powerUp"));
    }

    [Fact]
    public void ClearedWavesBringTheNextAndTheLastLeadsToTheBossFight()
    {
        // The first wave holds two enemies. Two shots, each followed by 15 lines, clear it and
        // bring "Wave 2".
        Load(1, "55 mouse=1608,540");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Play("1 fire", "15", "1 fire", "15");
        Assert.Equal("Wave 2", Text("WaveName"));
        Play("30");
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        Play("1 fire", "15", "140");
        Assert.Equal("Level1", Scene);
        Play("20");
        Assert.Equal("BossFight", Scene);
        // The fade-out must be triggered exactly once, even though the last wave stays cleared for
        // many lines.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.ToString(), "trigger fadeOut"));
    }

    [Fact]
    public void SoulsWanderInTheirBoxAndTouchingOneAddsItToTheSession()
    {
        Load(1, "20");
        Vector3 soul = Find("Soul").transform.position;
        // After 20 lines the soul has left its start at (0, 3) but stays within 0.2 of it on each
        // axis.
        Assert.NotEqual(new Vector3(0, 3, 0), soul);
        Assert.InRange(soul.x, -0.2f, 0.2f);
        Assert.InRange(soul.y, 2.8f, 3.2f);
        int souls = Object.FindObjectOfType<GameSession>().getSoul();
        Play("40 W");
        Assert.Equal(souls + 5, Object.FindObjectOfType<GameSession>().getSoul());
        Assert.True(Shown("spawn SoulTakenVFX(Clone)"));
        Assert.Null(Find("Soul"));
    }

    [Fact]
    public void SoulShotCostsSoulsAndDamagesTheBossUntilItIsDestroyed()
    {
        Load(3, "2 mouse=960,972");
        GameSession session = SetSouls(9);
        // Fixes the boss's health so the damage is predictable: one soul shot costs 4 souls (9 to
        // 5) and takes 12 health (20 to 8). The second shot destroys the boss.
        Object.FindObjectOfType<Boss>().health = 20;
        Play("1 soul");
        Assert.Equal(5, session.getSoul());
        Assert.Equal("5", Text("SoulText"));
        Assert.True(Shown("camera shake 2.5"));
        Play("30");
        Assert.True(Shown("spawn SoulHitVFX(Clone)"));
        Assert.Equal(8, Object.FindObjectOfType<Boss>().health);
        Play("1 soul", "30");
        Assert.Null(Find("Boss"));
    }

    [Fact]
    public void NoSoulShotAtTheCostNorWithinSoulFireRateNorOutsideTheBossFight()
    {
        Load(3, "2 mouse=960,972");
        GameSession session = SetSouls(8);
        // With 8 souls the first shot leaves 4, and the quick second shot is refused by the soul
        // fire rate. After 30 lines, 4 souls equal the cost and the shot is still refused.
        Play("1 soul", "1", "1 soul");
        Assert.Equal(4, session.getSoul());
        Play("30", "1 soul");
        Assert.Equal(4, session.getSoul());
        // In Level1 no soul shot is taken, even with 8 souls.
        Load(1, "2");
        session = SetSouls(8);
        Play("1 soul");
        Assert.Equal(8, session.getSoul());
    }
}
