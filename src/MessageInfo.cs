using System;
using System.Collections.Generic;

/// <summary>
/// One mailbox message; a gift carries its reward in Data.
/// </summary>
[Serializable]
public class MessageInfo
{
    public string ID;
    public string Title;
    public string Time;
    public string Description;
    public bool IsClaim;
    public MailType Type;
    public GiftReward Data = new GiftReward();
}

/// <summary>
/// A list of messages, as the server sends them and as the mailbox saves them.
/// </summary>
[Serializable]
public class ServerMessageData
{
    public List<MessageInfo> Data = new List<MessageInfo>();

    /// <summary>
    /// Marks the message with the same ID as claimed.
    /// </summary>
    public void Claim(MessageInfo message)
    {
        if (message == null || Data == null)
        {
            return;
        }
        var item = Data.Find(m => m.ID == message.ID);
        if (item != null)
        {
            item.IsClaim = true;
        }
    }
}
