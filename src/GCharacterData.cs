using UnityEngine;

/// <summary>
/// Hero catalogue, loaded from Resources "Data/CharacterData".
/// </summary>
public class GCharacterData : ScriptableObject
{
    public GListCharacterData ListData = new GListCharacterData();
    public PlayerInfo _playerInfo = new PlayerInfo();

    public CharacterInfor GetCharacter(int id)
    {
        return ListData.GetCharacter(id);
    }
}
