/*
 * Opens the mail composer with an empty recipient and body, attaching the given path.
 */
using UnityEngine;

public static class ShareHelper 
{
    public static void EmailFile(string subject, string path, string attachmentName)
    {
        EtceteraHelper.ShowMailComposer(string.Empty, subject, string.Empty, true, path, attachmentName);
    }
}
