// The host's part: load the plug-in, spawn Irelia and an enemy for each skill, use it.
using System;
using IreliaMod;
using IreliaMod.Modules;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using Object = UnityEngine.Object;

// The plug-in is created first so that whatever it registers is in place when LoadContentPacks
// gathers the content packs.
new GameObject().AddComponent<IreliaPlugin>();
ContentManager.LoadContentPacks();
GameObject prefab = BodyCatalog.FindBodyPrefab("IreliaBody");
CharacterBody irelia = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<CharacterBody>();
SkillLocator skills = irelia.skillLocator;
Console.WriteLine("Survivor: " + Language.GetString(irelia.baseNameToken));

foreach (var (slot, skill) in new[] { ("primary", skills.primary), ("secondary", skills.secondary), ("utility", skills.utility) })
{
    // Each skill gets its own fresh target, and it is destroyed at the end of its pass so that the
    // next skill starts against a full-health enemy.
    GameObject enemy = Object.Instantiate(prefab, irelia.corePosition + Vector3.forward * 5, Quaternion.identity);
    enemy.GetComponent<TeamComponent>().teamIndex = TeamIndex.Monster;
    HealthComponent health = enemy.GetComponent<HealthComponent>();
    // The secondary button is held during every skill's pass, not only the secondary's: 89 fixed
    // steps (about 1.5 s at 1/60 s a step), then it is released for 120 more steps.
    irelia.GetComponent<InputBankTest>().skill2.down = true;
    skill.ExecuteIfReady();
    World.Step(89);
    irelia.GetComponent<InputBankTest>().skill2.down = false;
    World.Step(120);
    Console.WriteLine($"{slot}: {Language.GetString(skill.skillDef.skillNameToken)}: enemy health {health.fullHealth} -> {health.health:0.#}, fervor {irelia.GetBuffCount(Buffs.ionianFervor)}, stock {skill.stock}");
    Object.Destroy(enemy);
}
Console.WriteLine("Sounds played: " + string.Join(", ", Util.playedSounds));
