/*
 * Frame that exposes its mail content panel to other code.
 */
using Sydelio;
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;
using UnityEngine.Networking;

public class MailBoxPanel : MonoFrame
{
    [SerializeField] public MailContentPanel mailContent;
}
