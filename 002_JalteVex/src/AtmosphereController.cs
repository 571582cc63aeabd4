using UnityEngine;



/// <summary>
/// This class takes care of main Background mesh
/// Because this mesh uses the planet sun scattering shader it needs to be scaled depending on distance to sun.
/// </summary>
public class AtmosphereController : MonoBehaviour
{
    [SerializeField]
    private bool selfUpdate;

    // the planet/earth transform
    [SerializeField]
    Transform earth;

    [SerializeField]
    float hoverPlaneDistOffset;

    [SerializeField]
    Transform spaceParentTransform;

    [SerializeField]
    Transform spaceMeshTransform;
   
    Transform camTransform;

    float camFOV;

    /// <summary>
    /// the max pitch of the plane
    /// </summary>
    [SerializeField]
    float cameraMaxPitch = 35;

    [SerializeField]
    float maxPitchScaleZ = 158;

    [SerializeField]
    public float spacePlaneScaleMultiply = 0.95f;

    public float scalingfactor = 0.5f;

  // min z scale for plane, this is the fixed value for going straight forward/not pitching
    float minPitchScaleZ = 230;

    public AtmosphereController()
    {


    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        // With selfUpdate on, the plane also updates every frame on top of the camera callback.
        if (selfUpdate)
        {
            UpdateSpacePlane();
        }
    }

    [ContextMenu("Do Update SpacePlane")]
    void doUpdateSpacePlane()
    {
        // Init is called again so the context menu works outside play mode, and each call adds
        // another handler.
        Init();
        UpdateSpacePlane();
    }

    void Init()
    {
        camTransform = Camera.main.transform;
        camFOV = Camera.main.fieldOfView;
        AMCore.Instance.controllers.worldCamera.AfterCamUpdate += OnUpdate;
    }

    void OnDestroy()
    {
        if (AMCore.Instance.controllers.worldCamera != null)
        {
            AMCore.Instance.controllers.worldCamera.AfterCamUpdate -= OnUpdate;
        }
    }


    void OnUpdate(object sender)
    {
        // The backdrop updates only while the world layer is shown.
        if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world)
        {
            return;
        }

        UpdateSpacePlane();
    }

    /// <summary>
    /// Updates the overall background plane so it fits perfectly withing the camera frustum
    /// scales it by distance to earth center(0,0,0)
    /// 
    /// Because the plane is relaatively close to the camera(tinier then the earth) the scalling works inversed.
    /// Taking into consideration that looking straight down will make the zscalling scalefactor = min scale factor
    /// Taking into consideration that looking straight forward (0-orientation) the scaling factor will be =maxScale factor
    /// </summary>
    public void UpdateSpacePlane()
    {
        //retrieve current camera transform		
        Vector3 camPos = camTransform.position;
        Vector3 forward = camTransform.forward;
        Vector3 up = camTransform.up;

        var earthPos = earth.position;

        //calculate distance between planet and the camera
        var earthVec = earthPos - camPos;
        var distance = earthVec.magnitude;

        // only scalle by bit so our plane does ot get directly in our face
        var scalePlanedist = distance * spacePlaneScaleMultiply;

        // The parent faces the camera's view direction, so the plane always lies across the
        // frustum.
        spaceParentTransform.rotation = Quaternion.LookRotation(forward, up);

        // scale background mesh so it will always fit the camera frustumgg
        spaceParentTransform.localScale = Vector3.one * scalingfactor / (1 - scalePlanedist);

        // Angle between the view and the direction to the world origin: 0 when looking straight at
        // the earth centre.
        var pitchAngle = Vector3.Angle(camTransform.forward, -camTransform.position);

        //the smaller our pitch the smaller our z scaling needs to be
        var pergain = Mathf.Clamp01(pitchAngle / cameraMaxPitch);

        spaceMeshTransform.localScale = new Vector3(minPitchScaleZ, minPitchScaleZ, Mathf.Lerp(minPitchScaleZ, maxPitchScaleZ, pergain));
    }
}
