public class HotspotActionPopUp : HotspotAction
{
    #region Constructors

    public HotspotActionPopUp() { }
    public HotspotActionPopUp(HotspotPopUp data)
    {
        Data = data;
    }


    #endregion // Constructors

    #region Properties

    public HotspotPopUp Data { get; private set; }

    public string Title { get { return Data.Title; } }
    public string Message { get { return Data.Message; } }

    #endregion // Properties

    public override void RunEvent()
    {
        UnityEngine.Vector3 point = Data.WorldspacePosition();
        // Convert our 3D position from the world space in the viewer to a 2D screen space for showing the popup
        UnityEngine.Vector3 screenPos = ScreenHelper.Instance.Camera3D.WorldToViewportPoint(point);

        // Style via our data set preferences
        BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings(Title, Message)
        {
            ShowModal = false
        }; 
        
        // X is fixed at 0; only the hotspot's viewport height drives the popup.
        settings.SetPosition(0, ( screenPos.y ));

        PopUpManager.Instance.ShowTextPopUp(settings);
    }
}
