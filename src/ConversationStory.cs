/*
 * Asset data holding a list of conversations; each names two characters, carries a HighDialog
 * count and groups its talk lines into SingleATalk string lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[CreateAssetMenu (fileName = "ConversationStory", menuName = "MapData/ConversationStory")]
public class ConversationStory : ScriptableObject
{
	public List<SingleConversation> Conversations;
}

[Serializable]
public class SingleConversation
{
	public string Character1 = "Character";
	public string Character2;

	public int HighDialog = 3;

	public List<SingleATalk> Contents;
}

[Serializable]
public class SingleATalk
{
	public List<string> Talks;
}
