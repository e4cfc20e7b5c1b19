/*
 * Names the game's scenes: an index enum for Logo, Splash and Game, and a full asset path for each
 * one, built on the shared ScenePath prefix.
 */
using Sydelio.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneDefined
{
    public enum Index
    {
        Logo,
        Splash,
        Game
    }

    public class Name
    {
        public const string ScenePath = "_SwordManNewStyle/Scenes/";

        public const string Splash = "_SwordManNewStyle/Scenes/Splash";

        public const string Logo = "_SwordManNewStyle/Scenes/Logo";

        public const string Game = "_SwordManNewStyle/Scenes/NewGameScene";
    }
}
