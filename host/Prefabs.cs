using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The prefabs the game spawns, built in code (no art): each an Engine.Prefab with the component
    /// the code expects, its fields filled as the prefab file would hold them.
    /// </summary>
    public static class Prefabs
    {
        public static PrefabCache MakePrefabCache()
        {
            var cache = ScriptableObject.CreateInstance<PrefabCache>();
            cache.name = "PrefabCache";
            SceneBuild.Fill(cache, 1);
            var intro = SceneBuild.Prefab<CanvasIntro>("CanvasIntro");
            intro.gameObject.AddComponent<Canvas>();
            SceneBuild.Set(intro, "images", SceneBuild.Many<UnityEngine.UI.Image>(intro.transform, "Slide", 3));
            cache.CanvasIntro = intro.gameObject;
            cache.OpenChestPopup = SceneBuild.Prefab<OpenChestPopup>("OpenChestPopup").gameObject;
            cache.GiftCodeRewardPopup = SceneBuild.Prefab<GiftCodeRewardPopup>("GiftCodeRewardPopup").gameObject;
            cache.GrayMaterial = new Material(Shader.Find("Sprites/Gray")) { name = "GrayMaterial" };
            cache.NotificationText = SceneBuild.Prefab<NotificationText>("NotificationText").gameObject;

            // One hero skin prefab per hero and skin of the data (named as PrefabCache looks them up).
            var ingame = new List<GameObject>();
            var ui = new List<GameObject>();
            var heroes = Resources.Load<GCharacterData>("Data/CharacterData");
            if (heroes != null && heroes.ListData != null)
                foreach (var hero in heroes.ListData.Datas)
                    foreach (var skin in hero.ListSkin)
                    {
                        ingame.Add(CharacterIngame($"CharacterIngame{hero.ID}_{skin.Id}"));
                        ui.Add(SkeletonUI($"CharacterUI{hero.ID}_{skin.Id}"));
                    }
            cache.CharacterIngame = ingame.ToArray();
            cache.CharacterUI = ui.ToArray();

            var petIngame = new List<GameObject>();
            var petUI = new List<GameObject>();
            var pets = Resources.Load<GPetData>("Data/PetData");
            if (pets != null && pets.ListData != null)
                foreach (var pet in pets.ListData.Datas)
                    foreach (var skin in pet.ListSkin)
                    {
                        petIngame.Add(SkeletonIngame($"PetIngame{pet.ID}_{skin.ID}"));
                        petUI.Add(SkeletonUI($"PetUI{pet.ID}_{skin.ID}"));
                    }
            cache.PetInGame = petIngame.ToArray();
            cache.PetUI = petUI.ToArray();
            return cache;
        }

        // The hero skeletons' skin that holds the weapon attachments' templates.
        public const string TemplateSkin = "template";

        // The player's pet (PlayerController.PetPrefab).
        public static PetBase Pet()
        {
            return SceneBuild.Prefab<PetBase>("Pet");
        }

        static GameObject SkeletonIngame(string name)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SkeletonAnimation>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            return go;
        }

        // A hero in a level: its skeleton, the weapon attachments and the hit boxes PlayerController finds.
        static GameObject CharacterIngame(string name)
        {
            var go = SkeletonIngame(name);
            var weapons = go.AddComponent<WeaponAttachmentController>();
            weapons.skeletonAnimation = go.GetComponent<SkeletonAnimation>();
            weapons.skeletonDataAsset = weapons.skeletonAnimation.skeletonDataAsset;
            weapons.templateSkinName = TemplateSkin;
            new GameObject("R_Hand_Sword_Box").transform.SetParent(go.transform, false);
            new GameObject("Push_Box").transform.SetParent(go.transform, false);
            return go;
        }

        static GameObject SkeletonUI(string name)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<SkeletonGraphic>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            return go;
        }
    }
}
