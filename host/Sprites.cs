/*
 * Builds a SpriteCache at run time and fills each of its sprite array fields by name.
 * MakeSpriteCache collects sprite names from the weapon, hero, pet, chest, enemy and material data
 * assets, plus fixed common names. Named turns each name list into sprites loaded from Resources
 * under "Sprites/". Each array is written into its field with SceneBuild.Set, keyed by field name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The SpriteCache asset, built in code: no art, one blank sprite for each name the game looks
    /// up, named after the heroes, weapons, pets, chests, enemies and materials of the data assets.
    /// </summary>
    public static class Sprites
    {
        public static SpriteCache MakeSpriteCache()
        {
            var cache = ScriptableObject.CreateInstance<SpriteCache>();
            cache.name = "SpriteCache";
            SceneBuild.Fill(cache, 1);

            var swords = new List<string>();
            var weapons = Resources.Load<GWeaponData>("Data/WeaponData");
            // A missing data asset leaves its list empty, so that field gets an empty array
            // instead of failing.
            if (weapons != null)
                foreach (var w in weapons.Datas)
                {
                    // Each weapon gets its base name plus one per skin. For example, weapon 3 with
                    // skins 2 and 5 gives S3_1, S3_2 and S3_5; a skin with Id 1 repeats S3_1, and
                    // Named drops the repeat.
                    swords.Add($"S{w.n_Id}_1");
                    foreach (var skin in w.ListWeaponSkin) swords.Add($"S{w.n_Id}_{skin.Id}");
                }
            SceneBuild.Set(cache, "swordSprites", Named(swords));

            var heroes = new List<string>();
            var heroData = Resources.Load<GCharacterData>("Data/CharacterData");
            if (heroData != null && heroData.ListData != null)
                foreach (var h in heroData.ListData.Datas)
                    foreach (var skin in h.ListSkin)
                    {
                        // Hero 4 with skin 2 adds "c4_2", and the skin's ImageName too when it is
                        // set.
                        heroes.Add($"c{h.ID}_{skin.Id}");
                        if (!string.IsNullOrEmpty(skin.ImageName)) heroes.Add(skin.ImageName);
                    }
            SceneBuild.Set(cache, "characterIconSprites", Named(heroes));

            var pets = new List<string>();
            var petData = Resources.Load<GPetData>("Data/PetData");
            if (petData != null && petData.ListData != null)
                foreach (var p in petData.ListData.Datas)
                    foreach (var skin in p.ListSkin) pets.Add(skin.ImageName);
            SceneBuild.Set(cache, "petUISprites", Named(pets));

            var shop = new List<string>();
            var chests = SceneBuild.Asset<SMChestData>();
            if (chests != null) foreach (var c in chests.ListChest) shop.Add(c.ImageName);
            SceneBuild.Set(cache, "shopUISprites", Named(shop));

            var enemies = new List<string>();
            var enemyData = SceneBuild.Asset<GEnemyData>();
            // Names are lower-cased, so an enemy SID of "Orc" looks up "avatar_orc".
            if (enemyData != null) foreach (var e in enemyData.Datas) enemies.Add("avatar_" + e.SID.ToLower());
            SceneBuild.Set(cache, "cacheEnemyIcons", Named(enemies));

            var drops = new List<string>();
            var materials = SceneBuild.Asset<GMaterialData>();
            if (materials != null) foreach (var m in materials.Datas) drops.Add(m.Id.ToLower());
            SceneBuild.Set(cache, "cacheDropItemIcons", Named(drops));

            SceneBuild.Set(cache, "commonUISprites", Named(new List<string> {
                SpriteCache.CommonSprite.Coin, SpriteCache.CommonSprite.Gem, SpriteCache.CommonSprite.WSpells,
                SpriteCache.CommonSprite.CSpells, SpriteCache.CommonSprite.PSpells,
                SpriteCache.CommonSprite.StarActive, SpriteCache.CommonSprite.StarInActive }));
            // There is one stage sprite per EnemyMode value, so adding an enum value lengthens
            // this array.
            SceneBuild.Set(cache, "enemyModeStageSprites", SceneBuild.Sprites("stage_mode_", Enum.GetValues(typeof(EnemyMode)).Length));
            SceneBuild.Set(cache, "bossSprites", SceneBuild.Sprites("boss_", 4));
            SceneBuild.Set(cache, "achievementIcons", SceneBuild.Sprites("achievement_", 1));
            return cache;
        }

        static Sprite[] Named(List<string> names)
        {
            var r = new List<Sprite>();
            var seen = new HashSet<string>();
            // Names are loaded in first-seen order. Empty names and repeats are skipped, so each
            // sprite is loaded once per field.
            foreach (var n in names)
                if (!string.IsNullOrEmpty(n) && seen.Add(n)) r.Add(Resources.Load<Sprite>("Sprites/" + n));
            return r.ToArray();
        }
    }
}
