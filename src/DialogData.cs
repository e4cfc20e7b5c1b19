/*
 * Asset holding an editable list of dialog strings, creatable from the GameData menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DialogData", menuName = "GameData/DialogData", order = 1)]
public class DialogData : ScriptableObject {
    public List<string> ListDialog = new List<string>();
}
