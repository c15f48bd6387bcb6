/*
 * Tests for the Irelia mod that load its plugin and content packs once, spawn bodies from the
 * registered body prefab, advance with World.Step, and assert on skills, buffs, health and stats.
 * The static constructor does the shared setup, and every test instance takes its own x position
 * so its bodies stay apart from other tests' bodies. The assembly attribute turns off parallel
 * runs because all tests share the static prefab and the position counter.
 */
using System;
using System.Linq;
using EntityStates;
using IreliaMod;
using IreliaMod.Modules;
using IreliaMod.SkillStates;
using IreliaMod.SkillStates.Irelia;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class IreliaTests
{
    private static readonly GameObject prefab;
    private static float lastPlace;
    /// <summary>
    /// xUnit builds a new instance for each test, so the first gets x = 1000, the next 2000, and so
    /// on.
    /// </summary>
    private readonly float place = lastPlace += 1000; // a spot for each test

    /// <summary>
    /// Order matters: the plugin component is added first so its content exists, then the content
    /// packs load, and only after that can the prefab be found.
    /// </summary>
    static IreliaTests()
    {
        new GameObject().AddComponent<IreliaPlugin>();
        ContentManager.LoadContentPacks();
        prefab = BodyCatalog.FindBodyPrefab("IreliaBody");
    }

    /// <summary>
    /// Only z varies within a test, so the enemy's z is its distance from an Irelia spawned at z =
    /// 0.
    /// </summary>
    private CharacterBody Spawn(float z, TeamIndex team = TeamIndex.Player)
    {
        GameObject body = Object.Instantiate(prefab, new Vector3(place, 0, z), Quaternion.identity);
        body.GetComponent<TeamComponent>().teamIndex = team;
        return body.GetComponent<CharacterBody>();
    }

    [Fact]
    public void LoadRegistersIrelia()
    {
        SkillLocator skills = prefab.GetComponent<SkillLocator>();
        // The activation state types are compared in the order primary, secondary, utility.
        Assert.Equal(new[] { typeof(IonianWhirl), typeof(DefiantDance), typeof(BladeSurge) }, new[] { skills.primary, skills.secondary, skills.utility }.Select(s => s.skillDef.activationState.stateType));
        // Each buff must resolve through BuffCatalog to the same instance.
        Assert.All(new[] { Buffs.armorBuff, Buffs.ionianFervor, Buffs.mark }, b => Assert.Same(b, BuffCatalog.GetBuffDef(b.buffIndex)));
        Assert.Equal("Irelia", Language.GetString(prefab.GetComponent<CharacterBody>().baseNameToken));
        Assert.NotNull(prefab.GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet);
    }

    [Fact]
    public void ArmorBuffAndFervorRaiseStats()
    {
        CharacterBody irelia = Spawn(0);
        irelia.AddTimedBuff(Buffs.armorBuff, 1);
        Assert.Equal(50, irelia.armor);
        for (int i = 0; i < 4; i++) IonianFervor.addStack(irelia);
        Assert.Equal(1.2f, irelia.attackSpeed, 4);
        irelia.healthComponent.health /= 2;
        // The expected rise from 1.2 to 1.375 comes from this one stack after health is halved.
        IonianFervor.addStack(irelia);
        Assert.Equal(1.375f, irelia.attackSpeed, 4);
    }

    [Fact]
    public void AddingOrRefreshingFervorRestartsEveryTimer()
    {
        CharacterBody irelia = Spawn(0);
        IonianFervor.addStack(irelia);
        World.Step(60);
        IonianFervor.addStack(irelia);
        Assert.All(irelia.timedBuffs, b => Assert.Equal(Buffs.ionianFervorDuration, b.timer));
        World.Step(60);
        IonianFervor.refreshStacks(irelia);
        Assert.Equal(2, irelia.GetBuffCount(Buffs.ionianFervor));
        Assert.All(irelia.timedBuffs, b => Assert.Equal(Buffs.ionianFervorDuration, b.timer));
    }

    [Theory]
    [InlineData(5, 14, 5)]
    [InlineData(50, 0, 4)]
    public void IonianWhirlHitsByAttackSpeed(float enemyDistance, int hits, int stacks)
    {
        CharacterBody irelia = Spawn(0), enemy = Spawn(enemyDistance, TeamIndex.Monster);
        for (int i = 0; i < 4; i++) IonianFervor.addStack(irelia);
        irelia.skillLocator.primary.ExecuteIfReady();
        World.Step(200);
        // Each hit takes 0.5 × 12 = 6 health, so 14 hits leave 110 − 84 = 26, while at distance 50
        // no hits land and 110 remains.
        Assert.Equal(110 - hits * 0.5f * 12, enemy.healthComponent.health, 3);
        Assert.Equal(stacks, irelia.GetBuffCount(Buffs.ionianFervor));
    }

    [Theory]
    [InlineData(10, 1, 1, 1)]
    [InlineData(10, 110, 0, 1)]
    [InlineData(100, 110, 0, 0)]
    public void BladesurgeDashesToTheEnemyAndAKillResetsIt(float enemyDistance, float enemyHealth, int stock, int stacks)
    {
        CharacterBody irelia = Spawn(0), enemy = Spawn(enemyDistance, TeamIndex.Monster);
        enemy.healthComponent.health = enemyHealth;
        irelia.skillLocator.utility.ExecuteIfReady();
        World.Step(40);
        // Each hit deals 36: with health 1 the enemy dies and stock returns to 1, with 110 it
        // keeps 74, and at distance 100 nothing is hit.
        Assert.Equal(Math.Max(0, enemyHealth - 36 * stacks), enemy.healthComponent.health, 3);
        Assert.Equal(stacks, irelia.GetBuffCount(Buffs.ionianFervor));
        Assert.Equal(stock, irelia.skillLocator.utility.stock);
        Assert.InRange(irelia.corePosition.z, 7, 45);
        Assert.IsType<Idle>(irelia.GetComponent<EntityStateMachine>().state);
        Assert.True(irelia.GetComponent<CharacterMotor>().useGravity);
    }

    [Theory]
    [InlineData(89, 110)]
    [InlineData(300, 110)]
    [InlineData(300, 1)]
    public void DefiantDanceScalesByChargeAndMarksSurvivors(int heldSteps, float enemyHealth)
    {
        CharacterBody irelia = Spawn(0), enemy = Spawn(4, TeamIndex.Monster);
        enemy.healthComponent.health = enemyHealth;
        InputBankTest input = irelia.GetComponent<InputBankTest>();
        // The button is held before the skill runs so the state starts out charging.
        input.skill2.down = true;
        irelia.skillLocator.secondary.ExecuteIfReady();
        World.Step(2);
        Assert.Equal(50, irelia.armor);
        // The state is captured now because it ends after release, and its fixedAge is still
        // needed below.
        var dance = (DefiantDance)irelia.GetComponent<EntityStateMachine>().state;
        World.Step(heldSteps);
        input.skill2.down = false;
        World.Step(2);
        // Damage is 48 times the charge fraction, capped at 1, so a full charge takes 110 down to
        // 62.
        Assert.Equal(Math.Max(0, enemyHealth - 48 * Math.Min(1, dance.fixedAge / dance.baseDuration)), enemy.healthComponent.health, 3);
        // The mark is expected exactly when the enemy survives.
        Assert.Equal(enemy.healthComponent.alive, enemy.HasBuff(Buffs.mark));
        Assert.Equal(0, irelia.armor);
    }
}
