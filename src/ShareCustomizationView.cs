/*
 * Share menu for the customized entity shown in FormViewer3D. One action captures a screenshot to
 * a file and emails it. The other saves a screenshot to the device gallery, then shows a
 * confirmation pop-up. Both hide the menu first and name the screenshot "Customized_" plus the
 * shown entity's title.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ShareCustomizationView : ToggleMenuView
{
    private const string ScreenshotNamePrefix = "Customized_";

    protected override void Awake()
    {
        base.Awake();

        HideMenu();
    }

    public void GuiEmailCustomization()
    {
        HideMenu();
		
        // The saved file's path is handed to OnSavedScreenshotToDisk, which emails it under its
        // own file name.
        ScreenshotHelper.CaptureScreenshotToPath(GetScreenshotNamePrefix(), OnSavedScreenshotToDisk);
    }

    public void GuiExportCustomization()
    {
        StartCoroutine(IEExportCustomization());
    }

    private IEnumerator IEExportCustomization()
    {
        HideMenu();
        
        yield return null;
        
        // Give devices chance to show/hide the action before the screenshot is taken
        ScreenshotHelper.CaptureScreenshotToGallery(GetScreenshotNamePrefix());

        // Give iOS chance to request permission to save the image and then to save the image
        yield return null;
        yield return null;
        yield return null;

        var message = "An image capture of this customization has been added to your device's photo roll.";
        var popupSettings = new BaseFormPopUpText.Settings("Customization Exported", message);
        popupSettings.InitConfirmation(null);

        PopUpManager.Instance.ShowTextPopUp(popupSettings);
    }

    private void OnSavedScreenshotToDisk(string path)
    {
        string subject = string.Format("Check out this custom {0} I created with {1}.", FormViewer3D.Instance.ShownEntity.Title, Application.productName);
        string file = Path.GetFileName(path);
        ShareHelper.EmailFile(subject, path, file);
    }

    private string GetScreenshotNamePrefix()
    {
        // ShownEntity must be non-null here and in OnSavedScreenshotToDisk, because its Title is
        // read without a check.
        return ScreenshotNamePrefix + FormViewer3D.Instance.ShownEntity.Title;
    }
}
