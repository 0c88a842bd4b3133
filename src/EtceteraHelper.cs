/*
 * Opens the device web view, email composer or SMS composer through EtceteraAndroid, adding an
 * https scheme to web addresses that lack one.
 */
using System;
using Prime31;
using UnityEngine;

public static class EtceteraHelper
{
    public static void ShowWebPage(string url)
    {
        if (!url.Contains(@"https://") && !url.Contains(@"http://"))
            url = @"https://" + url;

        EtceteraAndroid.showWebView(url);
    }
    public static void ShowMailComposer(string toEmail, string subject, string body, bool isHTML, string attachementPath, string attachmentName)
    {
        EtceteraAndroid.showEmailComposer(toEmail, subject, body, isHTML, attachementPath);
    }

    public static void ShowSMSComposer(string sBody)
    {
        EtceteraAndroid.showSMSComposer(sBody);
    }

}
