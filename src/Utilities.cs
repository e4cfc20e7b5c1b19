using Firebase.Database;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Utilities : MonoBehaviour
{
    public Utilities()
    {
    }

    //Clipboard
    public static void CopyToClipboard(string s)
    {
        TextEditor te = new TextEditor()
        {
            text = s
        };
        te.SelectAll();
        te.Copy();
    }

    public static string FromClipboard()
    {
        TextEditor te = new TextEditor();
        te.SelectAll();
        te.Paste();
        return te.text;
    }

    #region Load data from local resource
    public static void SaveJsonDataToStreamingAssets(string jsonContent, string filename)
    {
    }

    public static void SaveUserDataToLocal(string jsonContent, string folder, string filename)
    {
    }

    /// <summary>
    /// Reads assets data from StreamingAssets folder. Sync method.
    /// </summary>
    public static string LoadStreamingAsset(string assetPath)
    {
        string result = null;

        try
        {
            string fullPath = Application.streamingAssetsPath + "/" + assetPath;
            WWW fileWWW = new WWW(fullPath);

            while (!fileWWW.isDone)
            {
            }

            result = fileWWW.text;
        }
        catch (Exception ex)
        {
            Log(ex.Message);
        }

        return result;
    }

    #endregion

    #region Get Asset

    public static GameObject GetEnemyPrefab(EnemyTypeID id, bool isSeed = false)
    {
        return isSeed ? Global.Instance.PrefabCache.EnemySeed : Global.Instance.PrefabCache.GetPrefab(Global.Instance.PrefabCache.Enemies, id.ToString());
    }

    public static GameObject GetEnemyPrefab(string SID, bool isSeed = false)
    {
        return isSeed ? Global.Instance.PrefabCache.EnemySeed : Global.Instance.PrefabCache.GetPrefab(Global.Instance.PrefabCache.Enemies, SID);
    }

    public static string GetSwordSkin(SwordSkin skin)
    {
        switch (skin)
        {
            case SwordSkin.SWORD_S1_BASIC: return "GamePlay";

            default: return String.Empty;
        }
    }

    public static string GetSwordSkin(int skinIndex)
    {
        switch (skinIndex)
        {
            case 1: return "Sword_S1_Basic";
            case 2: return "Sword_S2_Rusty";
            case 3: return "Sword_S3_Rapier";
            case 4: return "Sword_S4_Broad";
            case 5: return "Sword_S5_Assassin";
            case 6: return "Sword_S6_Bumerang";
            case 7: return "Sword_S7_Fire";
            case 8: return "Sword_S8_Thirsting";
            case 9: return "Sword_S9_Thirsting";
            case 10: return "Sword_S10_Ice";
            case 11: return "Sword_S11_Lightbane";
            case 12: return "Sword_S12_Draughtbane";
            case 13: return "Sword_S13_Storm_Breaker";
            case 14: return "Sword_S14_Katana";
            case 15: return "Sword_S15_Blinkstrike";
            case 16: return "Sword_S16_Dragonfang";
            case 17: return "Sword_S17_Gold_Reaver";
            case 18: return "Sword_HL1_Soul_Hunger";
            case 19: return "Sword_HL2_Vampire_Rapier";
            default: return String.Empty;
        }
    }

    public static float[] GetDamageArray(WeaponInfor weapon)
    {
        float[] damages = null;

        if (weapon.n_Id == 2 && PlayerController.Instance.CurrentComboState >= 3)
        {
            damages = new float[] { weapon.GetDamage(true) };
        }
        else if (weapon.n_Id == 3)
        {
            damages = new float[] { weapon.GetDamage(false), weapon.GetDamage(false), weapon.GetDamage(true) };
        }
        else if (weapon.n_Id == 19)
        {
            damages = new float[] { weapon.GetDamage(false), weapon.GetDamage(true) };
        }
        else if (weapon.n_Id == 4)
        {
            damages = new float[] { weapon.GetDamage(true) };
        }
        else if (weapon.n_Id == 5)
        {
            damages = new float[] { weapon.GetDamage(false), weapon.GetDamage(false) };
        }
        else
        {
            damages = new float[] { weapon.GetDamage(false) };
        }

        return damages;
    }

    public static DamageTextType[] GetCriticalArray(WeaponInfor weapon)
    {
        DamageTextType[] critical = null;

        if (weapon.n_Id == 2)
            if (PlayerController.Instance.CurrentComboState >= 3)
                critical = new DamageTextType[] { DamageTextType.Crit };

        if (weapon.n_Id == 3)
            critical = new DamageTextType[] { DamageTextType.Normal, DamageTextType.Normal, DamageTextType.Crit };

        if (weapon.n_Id == 19)
            critical = new DamageTextType[] { DamageTextType.Normal, DamageTextType.Crit };


        if (weapon.n_Id == 4)
            critical = new DamageTextType[] { DamageTextType.Crit };

        if (weapon.n_Id == 5)
            critical = new DamageTextType[2];

        if (critical == null)
            critical = new DamageTextType[1];

        return critical;
    }

    public static void SetMaterialType(TMPro.TMP_Text txtType, MaterialInfor information)
    {
        if (information.MatType == MaterialType.A || information.Type.ToLower().Equals("a") || information.Type.ToLower().Equals("2"))
        {
            txtType.color = new Color(((float)0x27 / 255.0f), ((float)0x57 / 255.0f), ((float)0xEF / 255.0f), 1.0f);
            txtType.text = "A";
        }
        else if (information.MatType == MaterialType.B || information.Type.ToLower().Equals("b") || information.Type.ToLower().Equals("3"))
        {
            txtType.color = new Color(((float)0xAE / 255.0f), ((float)0x6A / 255.0f), ((float)0x72 / 255.0f), 1.0f);
            txtType.text = "B";
        }
        else if (information.MatType == MaterialType.S || information.Type.ToLower().Equals("s") || information.Type.ToLower().Equals("1"))
        {
            txtType.color = new Color(((float)0xEC / 255.0f), ((float)0xBA / 255.0f), ((float)0x26 / 255.0f), 1.0f);
            txtType.text = "S";
        }
        else if (information.MatType == MaterialType.P || information.Type.ToLower().Equals("p") || information.Type.ToLower().Equals("4"))
        {
            txtType.color = new Color(((float)0x5B / 255.0f), ((float)0xD6 / 255.0f), ((float)0x1E / 255.0f), 1.0f);
            txtType.text = "P";
        }
    }

    public static void SetType(Text txtType, MaterialInfor information)
    {
        if (information.MatType == MaterialType.A || information.Type.ToLower().Equals("a") || information.Type.ToLower().Equals("2"))
        {
            txtType.color = new Color(((float)0x27 / 255.0f), ((float)0x57 / 255.0f), ((float)0xEF / 255.0f), 1.0f);
            txtType.text = "A";
        }
        else if (information.MatType == MaterialType.B || information.Type.ToLower().Equals("b") || information.Type.ToLower().Equals("3"))
        {
            txtType.color = new Color(((float)0xAE / 255.0f), ((float)0x6A / 255.0f), ((float)0x72 / 255.0f), 1.0f);
            txtType.text = "B";
        }
        else if (information.MatType == MaterialType.S || information.Type.ToLower().Equals("s") || information.Type.ToLower().Equals("1"))
        {
            txtType.color = new Color(((float)0xEC / 255.0f), ((float)0xBA / 255.0f), ((float)0x26 / 255.0f), 1.0f);
            txtType.text = "S";
        }
        else if (information.MatType == MaterialType.P || information.Type.ToLower().Equals("p") || information.Type.ToLower().Equals("4"))
        {
            txtType.color = new Color(((float)0xEC / 255.0f), ((float)0xBA / 255.0f), ((float)0x26 / 255.0f), 1.0f);
            txtType.text = "P";
        }
    }
    #endregion

    #region Log

    public static void Log(string message)
    {
#if UNITY_EDITOR
        MonoBehaviour.print(message);
#endif
    }

    public static void Log(string message, GameObject go)
    {
#if UNITY_EDITOR
        MonoBehaviour.print(string.Format("{0}: {1}", go.name, message));
#endif
    }

    public static void Log(int value)
    {
#if UNITY_EDITOR
        MonoBehaviour.print(value);
#endif
    }

    public static void Log(float value)
    {
#if UNITY_EDITOR
        MonoBehaviour.print(value);
#endif
    }

    public static void Log(DateTime value)
    {
    }

    public static void Log(Vector3 vector)
    {
#if UNITY_EDITOR
        MonoBehaviour.print(string.Format("x={0}, y={1}, z={2}", vector.x, vector.y, vector.z));
#endif
    }

    public static void LogError(string message)
    {
#if UNITY_EDITOR
        MonoBehaviour.print(message);
#endif
    }

    public static void LogWarning(string message, GameObject go = null)
    {
#if UNITY_EDITOR
        if (go == null)
            UnityEngine.Debug.LogWarning(message);
        else
            UnityEngine.Debug.LogWarning(string.Format("{0}: {1}", go.name, message), go);
#endif
    }
    #endregion

    #region Common Methods

    public static int GetPercent(decimal value, decimal origin)
    {
        return Mathf.CeilToInt(100 * (float)value / (float)origin);
    }

    /// <summary>
    /// Gets a random drop result.
    /// </summary>
    /// <param name="rate">Should between 0.001f to 100.00f</param>
    /// <returns>True if get rate succeed, otherwise false.</returns>
    public static bool GetDecision(float rate)
    {
        return UnityEngine.Random.Range(0f, 10000f) <= rate * 100f;
    }

    public static int RandomInt(int fromInt, int toInt, List<int> excludeList)
    {
        var excludeHashList = new HashSet<int>(excludeList);
        int limitRanNumb = toInt - fromInt + 1;

        var candidateNumbs = Enumerable
                              .Range(fromInt, limitRanNumb)
                              .Where(i => !excludeHashList.Contains(i));

        System.Random rnd = new System.Random();
        int index = rnd.Next(0, candidateNumbs.Count());

        return candidateNumbs.ElementAt(index);
    }

    public static bool IsClosest(Vector3 a, Vector3 b)
    {
        return Mathf.Abs(a.x - b.x) <= 0.01f && Mathf.Abs(a.y - b.y) <= 0.01f;
    }

    /// <summary>
    /// Swap two value.
    /// </summary>
    /// <param name="a">The first value to assign to b.</param>
    /// <param name="b">The second value to assign to a.</param>
    public static void Swap(ref int a, ref int b)
    {
        int temp = a;
        a = b;
        b = temp;
    }
    #endregion

    public static bool IsNetworkAvailable()
    {
        return !(Application.internetReachability == NetworkReachability.NotReachable);
    }

    public static void ShowAppInStore()
    {
        Application.OpenURL(string.Format("market://details?id={0}", StaticParam.AppAndroidId));
    }

    public static string GetGameVersion(bool onlyVersion = false)
    {
        return onlyVersion ? Application.version : string.Format("version: {0}", Application.version);
    }

    /// <summary>
    /// Convert seconds to a format like 1H2m3s, only showing values > 0
    /// </summary>
    public static string ConvertToTimeFormat(double timeSeconds)
    {
        int seconds = Convert.ToInt32(timeSeconds);

        int hour = seconds / 3600;
        seconds = seconds % 3600;

        int minute = seconds / 60;
        seconds = seconds % 60;

        string result = string.Empty;

        if (hour > 0)
            result += hour + "H";

        if (minute > 0)
            result += minute + "m";

        if (seconds > 0)
            result += seconds + "s";

        return result;
    }

    public static string ConvertToTimeFormat2(double timeSeconds)
    {
        int seconds = Convert.ToInt32(timeSeconds);

        int hour = seconds / 3600;
        seconds = seconds % 3600;

        int minute = seconds / 60;
        seconds = seconds % 60;

        string result = string.Empty;

        if (hour > 0)
            result += hour + "H ";

        if (minute > 0)
            result += minute + "min ";

        if (seconds > 0)
            result += seconds + "sec";

        return result;
    }

    public static string ConvertToTimeFormat3(double timeSeconds)
    {
        int seconds = Convert.ToInt32(timeSeconds);

        int day = seconds / 86400;
        seconds %= 86400;

        int hour = seconds / 3600;
        seconds = seconds % 3600;

        int minute = seconds / 60;
        seconds = seconds % 60;

        string result = string.Empty;

        if (day > 0)
            result += day + "Day(s)";

        if (hour > 0 || day > 0)
        {
            string hourText = hour.ToString();

            if (hour < 10)
                hourText = hourText.Insert(0, "0");

            result += hourText + ":";
        }

        if (minute > 0 || hour > 0 || day > 0)
        {
            string minuteText = minute.ToString();

            if (minute < 10)
                minuteText = minuteText.Insert(0, "0");

            result += minuteText + ":";
        }

        string secondsText = seconds.ToString();

        if (seconds < 10)
            secondsText = secondsText.Insert(0, "0");

        result += secondsText;

        return result;
    }

    public static string ConvertToShortTimeString(double timeSeconds)
    {
        int seconds = Convert.ToInt32(timeSeconds);

        int hour = seconds / 3600;
        seconds = seconds % 3600;

        int minute = seconds / 60;
        seconds = seconds % 60;

        string result = string.Empty;

        if (hour > 0)
            result += hour + " : ";

        if (minute > 0 || hour > 0)
            result += minute + " : ";

        if (seconds > 0 || minute > 0 || hour > 0)
            result += seconds;

        return result;
    }

    public static int GetCurrentUnixTime()
    {
        return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
    }

    public static string GetCurrentDateTime(string format = "MM/dd/yyyy HH:mm:ss")
    {
        return DateTime.Now.ToString(format);
    }

    public static System.DateTime GetCurrentDateTime()
    {
        return System.DateTime.Now;
    }

    public static int GetOpenNowGem(float totalSecond)
    {
        //30s / gem.
        return (int)(totalSecond / 30f) + 1;
    }

    public static void ClearServerUserData()
    {
        FirebaseDatabase.DefaultInstance.RootReference.Child(GameCenter.Instance.GetUserId()).RemoveValueAsync();
    }

    public static void RestartApplication()
    {
        string[] extensions = new string[] { "exe", "x86", "x86_64", "app" };

        string path = Application.dataPath + "/..";
        string[] files = Directory.GetFiles(path);
        foreach (string filename in files)
        {
            foreach (string ext in extensions)
            {
                if (filename.ToLower().EndsWith("." + ext))
                {
                    System.Diagnostics.Process.Start(filename);
                    Application.Quit();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Waits for the given number of seconds.
    /// </summary>
    public static IEnumerator WaitFor(float time)
    {
        yield return new WaitForSeconds(time);
    }

    public static RaycastHit2D DrawBox(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layer_mask)
    {
        float angle = 0;

        RaycastHit2D hit = Physics2D.BoxCast(origin, size, angle, direction, distance, layer_mask);

        // One side of the box:
        float halfWidth = size.x / 2;
        float halfHeight = size.y / 2;
        Vector2 p1 = new Vector2(origin.x - halfWidth, origin.y + halfHeight);
        Vector2 p2 = new Vector2(origin.x + halfWidth, origin.y + halfHeight);
        Vector2 p3 = new Vector2(origin.x - halfWidth, origin.y - halfHeight);
        Vector2 p4 = new Vector2(origin.x + halfWidth, origin.y - halfHeight);

        // Opposite side:
        Vector2 intersect = origin + (distance * direction);
        Vector2 p1_ = new Vector2(intersect.x - halfWidth, intersect.y + halfHeight);
        Vector2 p2_ = new Vector2(intersect.x + halfWidth, intersect.y + halfHeight);
        Vector2 p3_ = new Vector2(intersect.x - halfWidth, intersect.y - halfHeight);
        Vector2 p4_ = new Vector2(intersect.x + halfWidth, intersect.y - halfHeight);

        Color castColor = hit ? Color.green : Color.blue;

        Debug.DrawLine(p1, p2, castColor);
        Debug.DrawLine(p2, p4, castColor);
        Debug.DrawLine(p4, p3, castColor);
        Debug.DrawLine(p3, p1, castColor);

        Debug.DrawLine(p1_, p2_, castColor);
        Debug.DrawLine(p2_, p4_, castColor);
        Debug.DrawLine(p4_, p3_, castColor);
        Debug.DrawLine(p3_, p1_, castColor);

        Debug.DrawLine(p1, p1_, castColor);
        Debug.DrawLine(p2, p2_, castColor);
        Debug.DrawLine(p3, p3_, castColor);
        Debug.DrawLine(p4, p4_, castColor);

        return hit;

    }

    public Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPos)
    {
        // Convert the world for screen point so that it can be used with ScreenPointToLocalPointInRectangle function
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 movePos;

        // Convert the screenpoint to ui rectangle local point
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);

        // Convert the local point to world point
        return parentCanvas.transform.TransformPoint(movePos);
    }

    public static Vector3 GetCanvasSpace(GameObject worldObject, Canvas canvas, Camera cam)
    {
        RectTransform CanvasRect = canvas.GetComponent<RectTransform>();
        Vector2 ViewportPosition = cam.WorldToViewportPoint(worldObject.transform.position);
        Vector2 WorldObject_ScreenPosition = new Vector2(((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)), ((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));
        return WorldObject_ScreenPosition;
    }

    public static string colorToHex(Color32 color)
    {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }

    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    public static ScreenRatio GetRatio()
    {
        float screenHeight = (float)Screen.width / (float)Screen.height;

        if (screenHeight <= 1.4f)
        {
            return ScreenRatio.Ratio4x3;
        }
        else if (screenHeight <= 1.8f)
        {
            return ScreenRatio.Ratio16x9;
        }
        else if (screenHeight <= 2f)
        {
            return ScreenRatio.Ratio18x9;
        }
        else if (screenHeight <= 2.4f)
        {
            return ScreenRatio.Ratio19x9;
        }
        else
        {
            return ScreenRatio.Ratio16x9;
        }
    }

    public static bool ShowDebugLogPanel = false;
}
