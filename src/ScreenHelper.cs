/*
 * Measures the world-space area each scene camera shows and converts positions between cameras.
 * Start publishes the component as the static Instance and resolves the main camera, falling back
 * to Camera.main. It caches view info for the main, GUI and 3D cameras, and the GUI camera reuses
 * the main camera and its info when none is assigned. GetScreenValues returns the cached main info
 * when a request matches it and otherwise builds a new CameraInfo. CameraInfo holds the corners,
 * center, size and Bounds of a view plane at a given depth. MaximizeSizeInsideCameraView reads
 * Instance, so it depends on Start having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenHelper : MonoBase
{
    /// <summary>
    /// Stays null until Start runs.
    /// </summary>
    static ScreenHelper _instance;
    public Canvas CanvasFront;
    public Camera CameraMain;
    public Camera CameraGUI;
    public Camera Camera3D;
    /// <summary>
    /// Stays null when no camera was assigned and Camera.main is null.
    /// </summary>
    CameraInfo _cameraInfoMain;
    CameraInfo _cameraInfoGUI;
    CameraInfo _cameraInfo3D;


    public static ScreenHelper Instance
    {
        get
        {
            return _instance;
        }
    }

    public CameraInfo CameraInfoMain
    {
        get { return _cameraInfoMain; }
    }
    public CameraInfo CameraInfoGUI
    {
        get { return _cameraInfoGUI; }
    }
    public CameraInfo CameraInfo3D
    {
        get { return _cameraInfo3D; }
    }

    new public void Start()
    {
        _instance = this;

        // The main camera must be resolved first, because the GUI fallback below copies both the
        // main camera and its info.
        if (CameraMain == null)
            CameraMain = Camera.main;

        if (CameraMain != null)
            _cameraInfoMain = GetScreenValues(CameraMain);

        if (CameraGUI != null)
            _cameraInfoGUI = GetScreenValues(CameraGUI);
        else
        {
            // If the main camera is also missing, the GUI camera and its info both stay null.
            _cameraInfoGUI = CameraInfoMain;
            CameraGUI = CameraMain;
        }

        // Without a 3D camera its info stays null.
        if (Camera3D != null)
            _cameraInfo3D = GetScreenValues(Camera3D);
    }

    /// <summary>
    /// The depth only matters for perspective cameras, and orthographic ones are always measured at
    /// the default depth of 1.
    /// </summary>
    public CameraInfo GetScreenValues(Camera cam, float distanceInZ = 1)
    {
        if (cam.orthographic)
            return GetScreenValues2D(cam);

        return GetScreenValues3D(cam, distanceInZ);
    }
    public CameraInfo GetScreenValues2D(Camera cam)
    {
        //Find if it matches one of our known cameras
        if (CameraInfoMain != null && cam == CameraInfoMain.Camera)
            return CameraInfoMain;

        // A camera other than the main one gets a freshly built CameraInfo on every call, with
        // nothing cached.
        return new CameraInfo(cam);
    }
    /// <summary>
    /// A request for the main camera at the depth of its cached info returns that info.
    /// </summary>
    public CameraInfo GetScreenValues3D(Camera camera, float distanceInZ)
    {
        //Find if it matches one of our known cameras
        if (CameraInfoMain != null && camera == CameraInfoMain.Camera && distanceInZ == CameraInfoMain.DistanceInZ)
            return CameraInfoMain;

        // The depth is compared with exact float equality, so any other distance builds a new
        // CameraInfo.
        return new CameraInfo(camera, distanceInZ);
    }

    public Vector3 ConvertPositionFromCamera3DToGui(Vector3 position)
    {
        return ConvertPositionBetweenCameras(position, Camera3D, CameraGUI);
    }
    public Vector3 ConvertPositionFromGuiToCamera3D(Vector3 position)
    {
        return ConvertPositionBetweenCameras(position, CameraGUI, Camera3D);
    }
    public static void MaximizeSizeInsideCameraView(Renderer renderer, Camera camera, float percentageWidth = 1, float percentageHeight = 1, Transform transToScale = null)
    {        
        //set rotations to zero or it doesn't work
        Transform transRenderer = renderer.transform;
        Quaternion rendererRotationInitial = transRenderer.rotation;
        transRenderer.rotation = Quaternion.identity;

        Transform transCam = camera.transform;
        Quaternion camRotationInitial = transCam.rotation;
        // With both rotations zeroed, the measured view bounds line up with the world axes. The
        // distance is the straight-line distance between the two positions.
        transCam.rotation = Quaternion.identity;

        //The Distance between them
        float distance = Vector3.Distance(transRenderer.position, transCam.position);

        //The Camera we'll measure size methods on
        CameraInfo info = ScreenHelper.Instance.GetScreenValues3D(camera, distance);

        //Have a boundary min with taking percentages into account
        Vector3 size = info.Bounds.size;
        // For example, a 10 by 6 view with percentages 0.8 and 0.5 gives 8 by 3 bounds around the
        // same center.
        size.x *= percentageWidth;
        size.y *= percentageHeight;
        Vector3 center = info.Bounds.center;
        Bounds boundsToUse = new Bounds(center, size);

        //scale to fit camera
        Helper.MaximizeSizeInsideBounds(renderer, boundsToUse, renderer.material.mainTexture, transToScale);

        //reset old rotations
        transRenderer.rotation = rendererRotationInitial;
        // Restores both rotations after scaling, so the caller's orientations are unchanged.
        transCam.rotation = camRotationInitial;
    }

    /// <summary>
    /// The viewport z is the distance from the start camera, and it is reused as the depth in the
    /// end camera. For example, a point at the center of the 3D view becomes (0.5, 0.5, z) and
    /// lands at the center of the GUI view at that depth.
    /// </summary>
    public static Vector3 ConvertPositionBetweenCameras(Vector3 position, Camera startCamera, Camera endCamera)
    {
        //Determine the ViewPort ration for the pos on one camera
        Vector3 viewPortPercentage = startCamera.WorldToViewportPoint(position);

        //Determine the worldPos on other camera
        return endCamera.ViewportToWorldPoint(viewPortPercentage);
    }
}

public class CameraInfo
{
    public Vector3 BottomLeft;
    public Vector3 TopRight;
    public Vector3 BottomRight;
    public Vector3 TopLeft;
    public Vector3 Center;
    public float ScreenWidthWorld;
    public float ScreenHeightWorld;
    public Camera Camera;
    public Bounds Bounds;
    public float DistanceInZ;

    /// <summary>
    /// The corners come from viewport (0,0) and (1,1) at the given depth. The derived corners and
    /// the center take that depth as their z instead of a world z.
    /// </summary>
    public CameraInfo(Camera camera, float distanceInZ = 1)
    {
        DistanceInZ = distanceInZ;
        Camera = camera;
        BottomLeft = camera.ViewportToWorldPoint(new Vector3(0, 0, DistanceInZ));    //must set z passed camera to get proper scale and pos (distance from camera to sprite)
        TopRight = camera.ViewportToWorldPoint(new Vector3(1, 1, DistanceInZ));
        BottomRight = new Vector3(TopRight.x, BottomLeft.y, DistanceInZ);
        TopLeft = new Vector3(BottomLeft.x, TopRight.y, DistanceInZ);

        // For example, a bottom-left corner of (-4,-3) and a top-right corner of (4,3) give a
        // width of 8, a height of 6 and a center of (0,0). The Bounds always have a depth of 1.
        ScreenWidthWorld = Mathf.Abs(TopRight.x - BottomLeft.x);
        ScreenHeightWorld = Mathf.Abs(TopRight.y - BottomLeft.y);

        Center = new Vector3(TopRight.x - ScreenWidthWorld * .5f, TopRight.y - ScreenHeightWorld * .5f, DistanceInZ);

        Bounds = new Bounds(Center, new Vector3(ScreenWidthWorld, ScreenHeightWorld, 1));
    }

    public bool IsInBounds(Transform transform, float percentageWidth = 1, float percentageHeight = 1)
    {
        return IsInBounds(transform.position, percentageWidth, percentageHeight);
    }

    /// <summary>
    /// A percentage trims an equal border from each side. For example, a width of 8 and a
    /// percentage of 0.5 give a border of 2, so x must lie strictly between -2 and 2. Points on an
    /// edge count as outside.
    /// </summary>
    public bool IsInBounds(Vector3 pos, float percentageWidth = 1, float percentageHeight = 1)
    {
        float border = (1 - percentageWidth) * .5f * ScreenWidthWorld;
        float left = BottomLeft.x + border;
        float right = TopRight.x - border;

        float height = (1 - percentageHeight) * .5f * ScreenHeightWorld;
        float bottom = BottomLeft.y + height;
        float top = TopRight.y - height;

        if (pos.x > left && pos.x < right && pos.y > bottom && pos.y < top)
            return true;

        return false;
    }
}
