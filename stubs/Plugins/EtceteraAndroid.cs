// Stand-in for Prime31's Etcetera plug-in for Android (web view, mail and SMS composers): each call
// prints what the device would show via Device.Show and does nothing more.
using UnityEngine.Headless;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public static void showWebView(string url)
        {
            Device.Show("web view " + url);
        }

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
        {
            string line = "mail composer to '" + toAddress + "', subject '" + subject + "', " + (isHTML ? "html " : "") + "body '" + text + "'";
            if (!string.IsNullOrEmpty(attachmentFilePath))
            {
                line += ", attachment " + DeviceFile.Describe(attachmentFilePath);
            }
            Device.Show(line);
        }

        public static void showSMSComposer(string body)
        {
            Device.Show("sms composer body '" + body + "'");
        }

        public static bool saveImageToGallery(string pathToPhoto, string title)
        {
            Device.Show("saved to gallery " + DeviceFile.Describe(pathToPhoto) + " titled '" + title + "'");
            return true;
        }
    }
}
