/*
 * Builds and animates a visual link between two airports on a globe centred at the world origin: a
 * tilted square platform beside each airport, and a strip mesh that arcs over the surface from one
 * platform to the other. Init runs once, either from Start or earlier from a caller. It looks the
 * airports up by key in AMCore's world data, builds the platform mesh on this object, then the
 * line mesh on a child named "lineRenderer", and finally reads the starting colours from the
 * materials. Each frame, Update turns both renderers off when all test points lie far from the
 * point under the camera. It also fades the selection colour and drives a counted pulse through
 * shader properties on every material. LockActivity and UnlockActivity swap the line material,
 * show or hide a lazily built ring mesh, and flag both directed connections, which are themselves
 * fetched lazily.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassengerBridge : MonoBehaviour
{
    /// <summary>
    /// When set, CreateLineRenderer draws each line point's normal, tangent and side direction as
    /// debug rays lasting 100 seconds.
    /// </summary>
    public bool DrawDebugLines;
    /// <summary>
    /// When true, Init skips reading colours from the materials, and SetMainColor, SetPulseColor
    /// and SetPulseLerp write nothing.
    /// </summary>
    public bool hasFallbackMaterials;
    /// <summary>
    /// Matched against AirportWO.Key in Init and passed to GetConnectionsByKeys, so both keys must
    /// be set before Init runs.
    /// </summary>
    public string airportKeyA;
    public string airportKeyB;


    /// <summary>
    /// Width and depth of each platform quad in world units, centred on its platform position.
    /// </summary>
    private Vector2 platformSize = new Vector2(0.85f, 0.85f);
    /// <summary>
    /// Distance the platform is pushed from its airport along the route;
    /// CreatePlatformsFromConnection picks one of these three by the route's distance class.
    /// </summary>
    private float platformForwardOfsetLong = 0.1f;
    private float platformForwardOfsetMedium = 0.1f;
    private float platformForwardOfsetShort = 0.1f;
    /// <summary>
    /// Upward tilt of the platform offset above the flat route direction, in degrees; at 0 the
    /// offset lies fully along the flat forward.
    /// </summary>
    private float platformAimUpAngle;

    /// <summary>
    /// Lift of each platform above its airport along the radial up.
    /// </summary>
    private float placementOfsetY = 0.1f;



    /// <summary>
    /// How far ahead of each platform, along its aimed forward, the line's end point starts before
    /// being projected radially.
    /// </summary>
    private float lineForwardOfset = 0.25f;
    /// <summary>
    /// Arch height for airports 180 degrees apart; CreateConnectionSpline scales it linearly by the
    /// angle, so 90 degrees gives 5.
    /// </summary>
    private float lineHeight180 = 10.0f;
    /// <summary>
    /// Smallest height above the raycast ground that any line point may have.
    /// </summary>
    private float lineMinimumAboveGround = 0.4f;
    /// <summary>
    /// Ground distance each line segment should roughly cover; the segment count is the game
    /// distance divided by this, rounded up, with a floor of three.
    /// </summary>
    private float lineSegmentTargetSize = 2.0f;
    private float lineThickness = .5f;
    /// <summary>
    /// UV v units per world unit of line length; a 2-unit segment advances v by 0.35.
    /// </summary>
    private float lineDistanceUV = .175f;
    /// <summary>
    /// Seconds a full selection fade takes, from 0 to 1 of selectedLerp.
    /// </summary>
    private float fadeDuration = .15f;


    private float lockdownPlaneSize = 1.75f;
    /// <summary>
    /// Step in line points between lockdown ring quads.
    /// </summary>
    private int lockdownPlaneInterval= 2;




    //Gameobject references
    public Material platformMaterial;
    public Material lineMaterial;
    public Material lockdownRingsMaterial;
    public Material lockdownLineMaterial;
    public Material backupMaterial;

    LayerMask lineEarthLayerMask;

    /// <summary>
    /// Selection fade amount between 0 and 1, advanced in Update and used to blend from the base
    /// colour to isSelectedColor.
    /// </summary>
    private float selectedLerp = 0f;


    /// <summary>
    /// Copied in CreatePlatformsFromConnection; with the globe centre at the origin, these
    /// positions normalized give the local up.
    /// </summary>
    [HideInInspector]
    public Vector3 airportPosA;
    [HideInInspector]
    public Vector3 airportPosB;
    [HideInInspector]
    public Vector3 platformPosA;
    [HideInInspector]
    public Vector3 platformPosB;

    [HideInInspector]
    public Vector3 upA; //cache for performance
    [HideInInspector]
    public Vector3 upB; //cache for performance 
    /// <summary>
    /// Unit direction along the surface from each airport toward the other, with no upward
    /// component.
    /// </summary>
    [HideInInspector]
    public Vector3 flatForwardA;
    [HideInInspector]
    public Vector3 flatForwardB;
    /// <summary>
    /// Direction from airport to platform; it includes the upward lift, so it is tilted. It orients
    /// the platform quad and sets where the line starts.
    /// </summary>
    Vector3 aimedForwardA;
    Vector3 aimedForwardB;


    /// <summary>
    /// Filled together by the connectionAB and connectionBA getters and cleared when isConnected is
    /// set to false.
    /// </summary>
    ConnectionData _connectionAB;
    ConnectionData _connectionBA;





    [HideInInspector]
    public float maxedInputAngle;
 
    /// <summary>
    /// Colour Update blends toward while selected; Init resets it to defaultIsSelectedColor.
    /// </summary>
    public Color isSelectedColor = Color.white;
    /// <summary>
    /// Static and shared by every bridge; Init overwrites defaultMainColor and defaultPulseColor
    /// with colours read from its own materials unless hasFallbackMaterials is set.
    /// </summary>
    public static Color defaultMainColor = Color.white;
    public static Color defaultPulseColor = new Color(0.80f, 0.38f, 0.17f, 1f);
    public static Color defaultIsSelectedColor = Color.white;
    public static Color defaultIsSelectedColorNewRoute = new Color(.36f, .79f, 0f, 1f);



    /// <summary>
    /// Creates an empty object under the given parent and adds this component, whose Awake runs at
    /// once when the object is active. The caller then sets keys and materials before Start calls
    /// Init.
    /// </summary>
    public static PassengerBridge FromObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);

        //Position, rotation and parent
        go.transform.position = Vector3.zero;
        go.transform.rotation = Quaternion.identity;
        // Assigning the parent keeps the world position and rotation, so at creation local space
        // equals world space and the world-space vertices built later land where they were
        // computed.
        go.transform.parent = parent;

        return go.AddComponent<PassengerBridge>();
    }





    private MeshRenderer platformMeshRenderer;
    private MeshFilter platformsMeshFilter;
    private MeshRenderer customLineRenderer;
    /// <summary>
    /// Renderer of the child line object; it is null until CreateConnectionSpline runs.
    /// </summary>
    public MeshRenderer lineRenderer
    {
        get
        {
            return customLineRenderer;
        }
    }
    /// <summary>
    /// World-space line path: the two surface end points with the arched points between them. The
    /// lockdown rings are built from this array.
    /// </summary>
    [HideInInspector]
    public Vector3[] linePoints;
    MeshFilter customLineFilter;

    private MeshRenderer lockdownMeshRenderer;
    private MeshFilter lockdownMeshFilter;

    [HideInInspector]
    public bool isSelected = false;
    private GameObject myGameObject;

    /// <summary>
    /// True while a pulse sequence runs; Update then drives pulseLerp from real time.
    /// </summary>
    private bool isPulsing = false;

    [HideInInspector]
    public bool isVisible = true;
    /// <summary>
    /// Whether Update last left the platform and line renderers enabled, so it toggles them only
    /// when the visibility test result changes.
    /// </summary>
    private bool renderersActive = true;

    [HideInInspector]
    public bool isPreview = false;

    /// <summary>
    /// Pulses counted so far, and the count at which Update stops pulsing; a target of zero means
    /// pulsing continues until StopPulsing.
    /// </summary>
    private int pulseCounter = 0;
    private int pulsesNeeded = 0;

    private bool _isConnected;
    /// <summary>
    /// Setting this to false drops both cached connections, so the next connectionAB or
    /// connectionBA read fetches them again from the world data.
    /// </summary>
    public bool isConnected
    {
        get
        {
            return _isConnected;
        }
        set
        {
            _isConnected = value;

            if (!_isConnected)
            {
                _connectionAB = null;
                _connectionBA = null;
            }
        }
    }

    private Color _pulseColor = Color.red;
    private Color _mainColor = Color.white;
    /// <summary>
    /// Base colour of the line and platform; a new value is stored and written to every material,
    /// while an equal value does nothing.
    /// </summary>
    public Color mainColor
    {
        get
        {
            return _mainColor;
        }
        set
        {
            if(value == _mainColor)
            {
                return;
            }
            _mainColor = value;
            SetMainColor(value);

        }
    }
    /// <summary>
    /// Pulse tint; a different value is stored and written to all materials. StartPulsing writes
    /// its colour directly without updating this field.
    /// </summary>
    public Color pulseColor
    {
        get
        {
            return _pulseColor;
        }
        set
        {
            if(value == _pulseColor)
            {
                return;
            }
            _pulseColor = value;
            SetPulseColor(value);
        }

    }

    /// <summary>
    /// Every material found on this object and its children during Init; while it is null, the Set
    /// methods do nothing.
    /// </summary>
    private Material[] allMaterials;

    /// <summary>
    /// Adds the platform's mesh components here so they exist before Init assigns the material and
    /// mesh to them.
    /// </summary>
    private void Awake()
    {
        myGameObject = gameObject;

        //Platform StartMeshCore
        platformsMeshFilter = myGameObject.AddComponent<MeshFilter>();
        platformMeshRenderer = myGameObject.AddComponent<MeshRenderer>();

        // A random start between 0 and 9 staggers the camera test in Update, so bridges do not all
        // run it on the same frame.
        frameCount = Random.Range(0, 10);
    }

    // Use this for initialization
    void Start()
    {

        Init();
    }

    /// <summary>
    /// Set only at the end of a successful Init; a failed airport lookup leaves it false.
    /// </summary>
    bool isInited = false;

    public void Init()
    {
        // Repeated calls, such as Start after a caller has already run Init, return at once.
        if (isInited)
        {
            return;
        }

        isSelectedColor = defaultIsSelectedColor;

        // Must be set before CreateConnectionSpline, because GetPointOnEarth raycasts only against
        // this layer.
        lineEarthLayerMask = PhysicsHelper.NameToLayerMask("Earth");

        platformMeshRenderer.material = platformMaterial;




        AirportWO airportA = AMCore.Instance.worldData.airports.Find(delegate (AirportWO item) { return item.Key == airportKeyA; });
        AirportWO airportB = AMCore.Instance.worldData.airports.Find(delegate (AirportWO item) { return item.Key == airportKeyB; });

        // Missing airports remove only this component, leaving the mesh components added in Awake
        // on the object.
        if (airportA == null || airportB == null)
        {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.Subsystem, "Error when trying to create bridge between " + airportKeyA + " & " + airportKeyB);
            Destroy(this);
            return;
        }

        // The platform step must come first: it sets airportPos, platformPos and aimedForward,
        // which CreateConnectionSpline reads.
        platformsMeshFilter.mesh = CreatePlatformsFromConnection(airportA, airportB);
        CreateConnectionSpline();


        //try to get the default colors from the line and platform
        allMaterials = MaterialHelper.GetAllMaterials(myGameObject, null, false, true, true);
        if (allMaterials != null)
        {
            if (allMaterials.Length > 0)
            {
                if (!hasFallbackMaterials)
                {
                    // Finds the child created by CreateConnectionSpline above, so this depends on
                    // that order. The base colour comes from the line material and the pulse
                    // colour from the first material found.
                    _mainColor = transform.FindChild("lineRenderer").GetComponent<Renderer>().material.GetColor("_MainColor");
                    _pulseColor = allMaterials[0].GetColor("_PulseColor");
                    defaultMainColor = _mainColor;
                    defaultPulseColor = _pulseColor;
                }
            }
        }

        isInited = true;
    }


    /// <summary>
    /// Place a platform at both the airports.
    /// </summary>
    /// <param name="airportA">Airport a.</param>
    /// <param name="airportB">Airport b.</param>
    /// <returns>The platforms mesh.</returns>
    Mesh CreatePlatformsFromConnection(AirportWO airportA, AirportWO airportB)
    {

        airportPosA = airportA.WorldPosition;
        airportPosB = airportB.WorldPosition;

        upA = airportPosA.normalized;
        upB = airportPosB.normalized;

        //flatten forward
        flatForwardA = Vector3.Cross(Vector3.Cross(airportPosA, airportPosB), airportPosA).normalized;
        // Crossing A with B gives the normal of the great-circle plane through both airports.
        // Crossing that normal with A again gives the in-plane direction perpendicular to A,
        // pointing toward B. Swapping the arguments does the same at B. If the airports coincide
        // or are exactly opposite, the first cross is zero and so is the result.
        flatForwardB = Vector3.Cross(Vector3.Cross(airportPosB, airportPosA), airportPosB).normalized;

        Quaternion flatRotA = Quaternion.LookRotation(flatForwardA, upA);
        Quaternion flatRotB = Quaternion.LookRotation(flatForwardB, upB);

        DistanceClassification distClass = GlobeHelper.CalcDistanceClassification(airportA, airportB);

        // Short haul is the default; medium and long haul replace it, and any other classification
        // keeps the short offset.
        float offsetFromAirport = platformForwardOfsetShort;
        if (distClass == DistanceClassification.mediumHaul)
        {
            offsetFromAirport = platformForwardOfsetMedium;
        }
        if (distClass == DistanceClassification.longHaul)
        {
            offsetFromAirport = platformForwardOfsetLong;
        }

        float upAngleRad = platformAimUpAngle * Mathf.Deg2Rad;
        // Offset in the flat frame, where z is forward and y is up, so the angle tilts it upward;
        // with angle 0 and offset 0.1 it is (0, 0, 0.1).
        Vector3 platformAimOffset = new Vector3(0, Mathf.Sin(upAngleRad) * offsetFromAirport, Mathf.Cos(upAngleRad) * offsetFromAirport); //rotates on x


        // With the default values, each platform sits 0.1 up and 0.1 toward the other airport.
        platformPosA = airportPosA + (upA * placementOfsetY) + (flatRotA * platformAimOffset);
        platformPosB = airportPosB + (upB * placementOfsetY) + (flatRotB * platformAimOffset);


        // Because the platform is also lifted, this leans upward: with 0.1 forward and 0.1 up, it
        // points 45 degrees between the flat forward and the radial up.
        aimedForwardA = (platformPosA - airportPosA).normalized; //this one is not-flat
        aimedForwardB = (platformPosB - airportPosB).normalized;

        Quaternion lookatA = Quaternion.LookRotation(aimedForwardA, upA);
        Quaternion lookatB = Quaternion.LookRotation(aimedForwardB, upB);

        // Each quad lies in the local XZ plane of its aimed rotation, so the platform tilts along
        // that leaning direction.
        Vector3[] verticesA = CalcPlatformVertices(lookatA, platformPosA, platformSize);
        Vector3[] verticesB = CalcPlatformVertices(lookatB, platformPosB, platformSize);


        // Both platforms go into one mesh, so the single renderer on this object draws them.
        return CreateMeshOutOfQuads(verticesA, verticesB);
    }

    /// <summary>
    /// Calculates quad vertices which can be used for the platform.
    /// </summary>
    /// <returns>The platform vertices.</returns>
    /// <param name="lookat">Lookat.</param>
    /// <param name="center">Center.</param>
    /// <param name="platformSize">Platform size.</param>
    Vector3[] CalcPlatformVertices(Quaternion lookat, Vector3 center, Vector2 platformSize)
    {
        // With a size of 0.85, each corner sits 0.425 from the centre on both local axes.
        Vector2 platformHalf = platformSize / 2;

        // Corners run around the quad: back-left, back-right, front-right, front-left.
        // CreateMeshOutOfQuads relies on this order for its UVs and triangles.
        return new Vector3[]
        {
            center + (lookat * new Vector3(-platformHalf.x, 0, -platformHalf.y)),
            center + (lookat * new Vector3(platformHalf.x, 0, -platformHalf.y)),
            center + (lookat * new Vector3(platformHalf.x, 0, platformHalf.y)),
            center + (lookat * new Vector3(-platformHalf.x, 0, platformHalf.y))
        };
    }

    /// <summary>
    /// Creates a mesh out of given quads.
    /// </summary>
    /// <returns>The mesh out of quads.</returns>
    /// <param name="quads">Quads.</param>
    Mesh CreateMeshOutOfQuads(params Vector3[][] quads)
    {
        List<Vector3> allVertices = new List<Vector3>();
        List<Vector3> allNormals = new List<Vector3>();
        List<Vector4> allTangents = new List<Vector4>();

        List<Vector2> allUvs = new List<Vector2>();
        List<int> allTriangleIndices = new List<int>();

        // Running vertex offset of the current quad, so its indices point into the combined lists;
        // two quads give 8 vertices and 12 indices.
        int count = 0;

        foreach (Vector3[] quad in quads)
        {
            // One flat normal per quad, taken from its first three corners.
            Vector3 normal = Vector3.Cross(quad[1] - quad[0], quad[2] - quad[0]).normalized;
            Vector4 tangent = new Vector4(0, 1, 0, 1);

            Vector2[] uvs = new Vector2[]
            {
                new Vector2(0,1),
                new Vector2(0,0),
                new Vector2(1,0),
                new Vector2(1,1),
            };
            // Two triangles share the 0-2 diagonal, (3,2,0) and (2,1,0), shifted by count.
            int[] indices = new int[]
            {
                 count + 3,
                 count + 2,
                 count + 0,

                 count + 2,
                 count + 1,
                 count + 0
            };

            allVertices.AddRange(quad);
            allUvs.AddRange(uvs);
            allTriangleIndices.AddRange(indices);

            allNormals.AddRange(new Vector3[] { normal, normal, normal, normal });
            allTangents.AddRange(new Vector4[] { tangent, tangent, tangent, tangent });

            count += 4;
        }

        Mesh newMesh = new Mesh();
        newMesh.vertices = allVertices.ToArray();
        newMesh.uv = allUvs.ToArray();
        newMesh.triangles = allTriangleIndices.ToArray();
        newMesh.normals = allNormals.ToArray();
        newMesh.tangents = allTangents.ToArray();

        return newMesh;
    }


    /// <summary>
    /// Creates a named MeshRenderer childobject with a mesh containing a general line.
    /// </summary>
    /// <returns>The line renderer.</returns>
    /// <param name="path">Path of points</param>
    /// <param name="thickness">Line thickness</param>
    /// <param name="aimTowards">Is the direction in which the entire line needs to aim towards.</param>
    /// <param name="lineLengthUVDistance">Is how the length of the line get's translated to UV distance, where 0 is no distance and 1 is equal to 1 meter.</param>
    Mesh CreateLineRenderer(Vector3[] path, float thickness, Vector3 aimTowards, float lineLengthUVDistance)
    {
        // Fewer than two points cannot form a strip, so null is returned and the filter receives
        // no mesh.
        if (path == null || path.Length < 2)
        {
            return null;
        }

        aimTowards.Normalize();


        // The width direction is fixed for the whole strip, perpendicular to both the
        // first-to-last chord and aimTowards, so the strip does not twist along its length.
        Vector3 start = path[path.Length - 1] - path[0];
        Vector3 forward = start.normalized;
        Vector3 rightVector = Vector3.Cross(forward, aimTowards);
        Vector3 rightDir = rightVector.normalized;

        // Each path point becomes two vertices, one per side. n points give 2n vertices and n - 1
        // quads of six indices each, so 3 points give 6 vertices and 12 indices.
        Vector3[] vertices = new Vector3[path.Length * 2];
        Vector3[] normals = new Vector3[path.Length * 2];
        Vector4[] tangents = new Vector4[path.Length * 2];

        Vector2[] uvs = new Vector2[path.Length * 2];
        int[] indices = new int[(path.Length - 1) * 2 * 3];

        //Triangles
        int index = 0;

        // prev10 and prev11 hold the left and right vertex of the point just written; before they
        // are overwritten, their old values move into prev00 and prev01 as the previous pair.
        int prev00 = 0;
        int prev01 = 0;
        int prev10 = 0;
        int prev11 = 0;

        int triangleIndex = 0;

        float uvProgression = 0;
        for (int i = 0; i < path.Length; i++)
        {
            // Half the thickness along rightDir, so the two vertices end up thickness apart; 0.5
            // gives 0.25 on each side.
            Vector3 thicknessOfsetLeft = rightDir * thickness / 2f;

            Vector3 current = path[i];
            // At the ends, the neighbour index is clamped to the point itself, so one of the two
            // difference vectors is zero.
            Vector3 prev = path[Mathf.Max(0, i - 1)];
            Vector3 next = path[Mathf.Min(path.Length - 1, i + 1)];


            //calculate normal

            Vector3 normalBackwards = Vector3.Cross(prev - current, rightDir);
            Vector3 normalForwards = Vector3.Cross(next - current, rightDir);
            Vector3 normalAverage = (normalBackwards + normalForwards) / 2;
            Vector3 normal = normalAverage.normalized;


            //Calculate tangent

            Vector3 tangentV = Vector3.Cross(normal, rightDir);
            Vector4 tangent = tangentV.normalized;
            tangent.w = 1;

            if (DrawDebugLines)
            {
                Debug.DrawRay(current, normal, Color.green, 100);
                Debug.DrawRay(current, tangent, Color.red, 100);
                Debug.DrawRay(current, rightDir, Color.blue, 100);
            }

            if (i > 0)
            {
                uvProgression += (path[i] - path[i - 1]).magnitude;
            }

            // v follows the running arc length, so texture scale stays constant over uneven
            // segments; after two 2-unit segments with a factor of 0.175, v is 0, 0.35 and 0.7.
            float uvY = uvProgression * lineLengthUVDistance;

            // The left vertex gets u = 0 and the right vertex u = 1, so u runs across the width.
            vertices[index] = path[i] + thicknessOfsetLeft;
            normals[index] = normal;
            uvs[index] = new Vector2(0f, uvY);
            tangents[index] = tangent;
            prev00 = prev10;
            prev10 = index;
            index++;

            vertices[index] = path[i] - thicknessOfsetLeft;
            normals[index] = normal;
            uvs[index] = new Vector2(1f, uvY);
            tangents[index] = tangent;
            prev01 = prev11;
            prev11 = index;
            index++;

            // From the second point on, the previous and current pairs form a quad, split along
            // the diagonal from the previous right vertex to the current left vertex.
            if (i > 0)
            {
                indices[triangleIndex++] = prev00;
                indices[triangleIndex++] = prev01;
                indices[triangleIndex++] = prev10;

                indices[triangleIndex++] = prev01;
                indices[triangleIndex++] = prev11;
                indices[triangleIndex++] = prev10;
            }
        }

        Mesh newMesh = new Mesh();

        newMesh.vertices = vertices;
        newMesh.uv = uvs;
        newMesh.normals = normals;
        newMesh.tangents = tangents;
        newMesh.triangles = indices;

        return newMesh;
    }



    


    /// <summary>
    /// Returns false without changes when either direction's connection cannot be found. Otherwise
    /// it applies the lockdown look, sets activityLocked on both connections and empties the
    /// passengers waiting at each gate.
    /// </summary>
    public bool LockActivity()
    {
        //make sure we have connections to lock
        if (connectionAB == null || connectionBA == null)
        {
            return false;
        }


        StopPulsing();
        isSelected = false;

        //backup material
        backupMaterial = lineRenderer.material;
        // The current material is kept in backupMaterial so UnlockActivity can put it back.
        lineRenderer.material = lockdownLineMaterial;

        ShowLockdownRings();
        // Writes white to the materials directly, leaving the stored base colour as it was.
        SetMainColor(Color.white);

        connectionAB.activityLocked = true;
        connectionBA.activityLocked = true;

        //clear all current passengers
        if (connectionAB.Gate != null)
        {
            // Gate may be null, in which case that side has nothing to clear.
            connectionAB.Gate.gatePassengers.Clear(true);
        }
        if (connectionBA.Gate != null)
        {
            connectionBA.Gate.gatePassengers.Clear(true);
        }

        return true;
    }
    /// <summary>
    /// Reverses LockActivity. Returns false when a connection is missing; otherwise restores the
    /// saved line material if there is one, hides the rings, applies defaultMainColor and clears
    /// activityLocked on both directions.
    /// </summary>
    public bool UnlockActivity()
    {
        //make sure we have connections to unlock
        if (connectionAB == null || connectionBA == null)
        {
            return false;
        }

        //restore material
        if (backupMaterial != null)
        {
            lineRenderer.material = backupMaterial;
        }

        HideLockdownRings();
        SetMainColor(defaultMainColor);

        connectionAB.activityLocked = false;
        connectionBA.activityLocked = false;

        return true;
    }

    /// <summary>
    /// The ring object and mesh are made only on the first call, from linePoints as they are at
    /// that moment; later calls just re-enable the renderer.
    /// </summary>
    public void ShowLockdownRings()
    {
        if (lockdownMeshRenderer == null)
        {
            GameObject lockDownRingGo = new GameObject("lockdownRings");
            lockDownRingGo.transform.parent = transform;
            lockDownRingGo.transform.position = Vector3.zero;
            lockDownRingGo.transform.rotation = Quaternion.identity;

            lockdownMeshRenderer = lockDownRingGo.AddComponent<MeshRenderer>();
            lockdownMeshRenderer.material = lockdownRingsMaterial;

            lockdownMeshFilter = lockDownRingGo.AddComponent<MeshFilter>();
            lockdownMeshFilter.mesh = CreateLockdownRingsMesh(linePoints, lockdownPlaneInterval, lockdownPlaneSize);
        }
        else
        {
            lockdownMeshRenderer.enabled = true;
        }
    }
    /// <summary>
    /// Disables the renderer rather than destroying it, so a later ShowLockdownRings reuses the
    /// mesh.
    /// </summary>
    public void HideLockdownRings()
    {
        if (lockdownMeshRenderer != null)
        {
            lockdownMeshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Builds flat quads standing across the path; each sits at the midpoint between a sampled
    /// point and the point before it, facing along the path.
    /// </summary>
    private Mesh CreateLockdownRingsMesh(Vector3[] path, int placeRingInterval = 5, float size = 5)
    {
        if (path == null || path.Length < 2)
        {
            return null;
        }

        // Quad slots: path length divided by the interval, at least 1; a 12-point path with
        // interval 2 gives 6 slots.
        int meshCount = Mathf.Max(1, path.Length / placeRingInterval);

        int[] indices = new int[meshCount * 6];
        Vector3[] vertices = new Vector3[meshCount * 4];
        Vector3[] normals = new Vector3[meshCount * 4];
        Vector4[] tangents = new Vector4[meshCount * 4];
        Vector2[] uvs = new Vector2[meshCount * 4]; 

        int indicesIndex = 0;
        int verticesIndex = 0;

        int count = meshCount;

        float halfSize = size / 2f;

        // The pre-decrement test runs the body meshCount - 1 times, as count goes from meshCount -
        // 1 down to 1. For 6 slots this samples indices 10, 8, 6, 4 and 2; entries past the filled
        // quads keep their default zero values.
        while ( (count -= 1) > 0)
        {
            indices[indicesIndex++] = verticesIndex;
            indices[indicesIndex++] = verticesIndex + 1;
            indices[indicesIndex++] = verticesIndex + 3;

            indices[indicesIndex++] = verticesIndex + 1;
            indices[indicesIndex++] = verticesIndex + 2;
            indices[indicesIndex++] = verticesIndex + 3;

            // Clamped so the sample never passes the last point; since count is at least 1,
            // arrayIndex - 1 stays in range for any interval of 1 or more.
            int arrayIndex = Mathf.Min(count * placeRingInterval, path.Length - 1);
            Vector3 center = path[arrayIndex];
            Vector3 prev = path[arrayIndex - 1];
            // The midpoint position between the two path points. Its direction from the origin
            // serves as the ring's local up.
            Vector3 centerInbetween = (center + prev) / 2f;
            Vector3 tangent = centerInbetween.normalized;
            // Unit direction back along the path, used as the normal of all four corners.
            Vector3 tangentRotatedDir = (prev - center).normalized;
            // Perpendicular to both the radial up and the path direction, so it spans the quad
            // sideways while the up vector spans it vertically.
            Vector3 tangentRotated = Vector3.Cross(tangent, tangentRotatedDir);

            // Corners go up-minus-side, up-plus-side, down-plus-side, down-minus-side around the
            // midpoint, each half the size along both axes, which is 0.875 for a size of 1.75.
            vertices[verticesIndex] = centerInbetween + (tangent + -tangentRotated) * halfSize;
            uvs[verticesIndex] = new Vector2(0, 0);
            normals[verticesIndex] = tangentRotatedDir;
            tangents[verticesIndex] = Vector4.one;
            ++verticesIndex;


            vertices[verticesIndex] = centerInbetween + (tangent + tangentRotated) * halfSize;
            uvs[verticesIndex] = new Vector2(1, 0);
            normals[verticesIndex] = tangentRotatedDir;
            tangents[verticesIndex] = Vector4.one;
            ++verticesIndex;


            vertices[verticesIndex] = centerInbetween + (-tangent + tangentRotated) * halfSize;
            uvs[verticesIndex] = new Vector2(1, 1);
            normals[verticesIndex] = tangentRotatedDir;
            tangents[verticesIndex] = Vector4.one;
            ++verticesIndex;

            vertices[verticesIndex] = centerInbetween + (-tangent + -tangentRotated) * halfSize;
            uvs[verticesIndex] = new Vector2(0, 1);
            normals[verticesIndex] = tangentRotatedDir;
            tangents[verticesIndex] = Vector4.one;
            ++verticesIndex;
        }



        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.triangles = indices;
        return mesh;
    }






    /// <summary>
    /// A single GetConnectionsByKeys call fills both cached directions, so reading either getter
    /// first also caches the other.
    /// </summary>
    public ConnectionData connectionAB
    {
        get
        {
            if(_connectionAB == null)
            {
                AMCore.Instance.worldData.GetConnectionsByKeys(airportKeyA, airportKeyB, out _connectionAB, out _connectionBA);
            }
            return _connectionAB;
        }
    }
    public ConnectionData connectionBA
    {
        get
        {
            // While the cache is null, every read searches the world data again.
            if (_connectionBA == null)
            {
                AMCore.Instance.worldData.GetConnectionsByKeys(airportKeyA, airportKeyB, out _connectionAB, out _connectionBA);
            }
            return _connectionBA;
        }
    }


    /*
     * 
     * Connection spline Calculations
     * 
     */

    void CreateConnectionSpline()
    {

        //Dist to center right below
        float distA = platformPosA.magnitude;
        // Platform radii from the globe centre, used as the base height of the line at each end.
        float distB = platformPosB.magnitude;

        // ggDist sets the segment count; vectorDistance is the angle in degrees between the
        // platforms and sets the arch height.
        float ggDist = GlobeHelper.CalcGameGlobeDistance(platformPosA, platformPosB);
        float vectorDistance = Vector3.Angle(platformPosA, platformPosB);

        // Linear in the angle: at 90 degrees with the default 10, the arch rises 5 above the base
        // radius at mid-route.
        float maxedHeight = lineHeight180 * (vectorDistance / 180);

        //Project points on earth
        Vector3 bridgeInplaneA = GetPointOnEarth(platformPosA + (aimedForwardA * lineForwardOfset), distA, lineMinimumAboveGround);
        // Each end point starts a short step ahead of its platform and is moved radially to the
        // platform's radius or to 0.4 above the ground, whichever is higher.
        Vector3 bridgeInplaneB = GetPointOnEarth(platformPosB + (aimedForwardB * lineForwardOfset), distB, lineMinimumAboveGround);

        //Calc amount of segments
        int segmentCount = Mathf.Max(3, Mathf.RoundToInt(Mathf.Ceil(ggDist / lineSegmentTargetSize)));
        // The count is max(3, ceil(ggDist / 2)): a distance of 9 gives 5 arched points, and short
        // routes still get 3.
        Vector3[] planeSegmentPoints = new Vector3[segmentCount];
        float stepSize = 1f / segmentCount;

        //Create slerp on earth
        Vector3 sharedCross = Vector3.Cross(bridgeInplaneA, bridgeInplaneB);
        // Both rotations look at their end point and share the great-circle normal as up, so
        // slerping between them sweeps the forward direction along the great circle from A to B.
        Quaternion rotationStart = Quaternion.LookRotation(bridgeInplaneA, sharedCross);
        Quaternion rotationEnd = Quaternion.LookRotation(bridgeInplaneB, sharedCross);

        for (int i = 0; i < segmentCount; i++)
        {
            float lerpA = (float)i / (float)(segmentCount - 1); //0 -> 1
            // The slerp factor sits half a step in, so sampled directions never coincide with the
            // end points; for 5 points, the factors are 0.1, 0.3, 0.5, 0.7 and 0.9.
            float slerpPercentageMiddle = stepSize * i;
            slerpPercentageMiddle += stepSize * 0.5f;    //because we are at the middle of the line segment

            Quaternion middleRotationSlerp = Quaternion.Slerp(rotationStart, rotationEnd, slerpPercentageMiddle);
            Vector3 middlePointOnEarth = middleRotationSlerp * Vector3.forward;

            float heightLerpOffsetPercentage = 0f;

            // Tent shape peaking at mid-route: for 5 points, lerpA values of 0, 0.25, 0.5, 0.75
            // and 1 give 0, 0.5, 1, 0.5 and 0.
            if (lerpA < 0.5f)
            {
                heightLerpOffsetPercentage = Mathf.Clamp01(lerpA * 2);
            }
            else
            {
                heightLerpOffsetPercentage = 1 - Mathf.Clamp01((lerpA - 0.5f) * 2);
            }

            // The base radius blends from distA to distB, with lerpA passed through
            // MathHelper.EaseOutCubic.
            float distance = Mathf.LerpAngle(distA, distB, MathHelper.EaseOutCubic(lerpA, 0, 1, 1));

            // Arch height is added on top of the base radius, and GetPointOnEarth then lifts the
            // point further if the ground is within 0.4 of it.
            Vector3 pointA = GetPointOnEarth(middlePointOnEarth, distance + maxedHeight * MathHelper.EaseOutCubic(heightLerpOffsetPercentage, 0, 1, 1), lineMinimumAboveGround);
            Vector3 pointB = GetPointOnEarth(middlePointOnEarth, distance + maxedHeight * MathHelper.EaseOutCubic(heightLerpOffsetPercentage, 0, 1, 1), lineMinimumAboveGround);
            Vector3 result = Vector3.Lerp(pointA, pointB, MathHelper.EaseOutCubic(heightLerpOffsetPercentage, 0, 1, 1));

            planeSegmentPoints[i] = result;
        }
        // Final path is end point A, then the arched points, then end point B: segmentCount + 2
        // points in all.
        linePoints = new Vector3[planeSegmentPoints.Length + 2];
        linePoints[0] = bridgeInplaneA;
        planeSegmentPoints.CopyTo(linePoints, 1);
        linePoints[linePoints.Length - 1] = bridgeInplaneB;


        // The line lives on its own child so it can carry its own material; Init later finds it by
        // this name.
        GameObject lineRendererGo = new GameObject("lineRenderer");
        lineRendererGo.transform.parent = transform;
        lineRendererGo.transform.position = Vector3.zero;
        lineRendererGo.transform.rotation = Quaternion.identity;

        customLineRenderer = lineRendererGo.AddComponent<MeshRenderer>();
        customLineRenderer.material = lineMaterial;

        customLineFilter = lineRendererGo.AddComponent<MeshFilter>();
        // aimTowards points from the end points' midpoint toward the globe centre, so the strip's
        // width lies across the route, level with the surface.
        customLineFilter.mesh = CreateLineRenderer(linePoints, lineThickness, -((bridgeInplaneA + bridgeInplaneB) / 2f).normalized, lineDistanceUV);

        customLineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        customLineRenderer.receiveShadows = false;
    }

    /// <summary>
    /// Returns a point on worldPos's radial line at the larger of two radii: ground radius plus
    /// minDistanceAboveGround, or targetDistance. With ground at 50, a target of 50.2 gives 50.4
    /// and a target of 52 gives 52.
    /// </summary>
    Vector3 GetPointOnEarth(Vector3 worldPos, float targetDistance, float minDistanceAboveGround)
    {
        float rayMax = 200;

        Vector3 dir = -worldPos.normalized;


        RaycastHit hit;
        Vector3 hitPoint = Vector3.zero;

        // The cast starts 200 units out along worldPos's direction and points at the centre, so
        // only ground within that radius is found.
        if (Physics.Raycast(-dir * rayMax, dir, out hit, rayMax, lineEarthLayerMask.value))
        {
            hitPoint = hit.point;
        }



        float hitdist = hitPoint.magnitude + minDistanceAboveGround;

        if (hitdist < targetDistance)
        {
            hitdist = targetDistance;
        }

        // If nothing on the Earth layer is hit, hitPoint stays zero, its normalized value is zero,
        // and the returned point is the origin whatever targetDistance is.
        return hitPoint = hitPoint.normalized * hitdist;
    }

    int frameCount = 0;
   

    // Update is called once per frame
    void Update()
    {

        if (!isVisible)
        {
            return;
        }

        // With the globe at the origin, the normalized camera position is the up direction beneath
        // the camera.
        Vector3 cameraDir = Camera.main.transform.position.normalized;

        // Runs once every 11 frames, since the counter must pass 10 and then restarts at 0.
        if (frameCount > 10)
        {

            frameCount = 0;

            // Renderers turn off only when both platforms and the chord midpoint all fail TestDot;
            // any one of them near the camera keeps them on. The lockdown ring renderer is not
            // toggled here.
            if (TestDot(cameraDir, platformPosA) && TestDot(cameraDir, platformPosB) && TestDot(cameraDir, (platformPosA + platformPosB) / 2))
            {
                if (renderersActive)
                {
                    renderersActive = false;

                    if (platformMeshRenderer != null)
                    {
                        platformMeshRenderer.enabled = false;
                    }

                    if (customLineRenderer != null)
                    {
                        customLineRenderer.enabled = false;
                    }
                }
            }
            else
            {
                if (!renderersActive)
                {
                    renderersActive = true;

                    if (platformMeshRenderer != null)
                    {
                        platformMeshRenderer.enabled = true;
                    }

                    if (customLineRenderer != null)
                    {
                        customLineRenderer.enabled = true;
                    }
                }
            }
        }




        frameCount++;

        #region Lerps
        //selected lerp



        float prevSelectedLerp = selectedLerp;

        // Moves by deltaTime / fadeDuration, clamped to 0..1; at 60 frames per second with 0.15 s
        // this is about 0.11 per frame, so a full fade takes about 9 frames.
        if (isSelected)
        {
            selectedLerp = Mathf.Clamp01(selectedLerp + Time.deltaTime / fadeDuration);
        }
        else
        {
            selectedLerp = Mathf.Clamp01(selectedLerp - Time.deltaTime / fadeDuration);
        }

        if (prevSelectedLerp != selectedLerp)
        {
            // Blends from the stored base colour, so selection never changes the base itself;
            // materials are written only while the fade is moving.
            SetMainColor(Color.Lerp(_mainColor, isSelectedColor, selectedLerp));
        }

        //pulse lerp
        float prevPulseLerp = pulseLerp;

        if (isPulsing)
        {
            // |sin(4t)| gives one pulse about every 0.79 seconds of real time, unaffected by time
            // scale.
            pulseLerp = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 4));

            //check if we are beginning an other pulse
            if (pulseLerp < prevPulseLerp && pulseIncreasing && pulsesNeeded != 0)
            {
                // A drop after a rise marks a peak, counted once per pulse. When pulsesNeeded is 0
                // this branch never runs, pulseIncreasing stays true, and pulsing continues until
                // StopPulsing.
                pulseCounter++;
                pulseIncreasing = false;
            }
            else if (pulseLerp > prevPulseLerp && !pulseIncreasing)
            {
                pulseIncreasing = true;

                //stop pulse after we have reached our needed amount
                if (pulseCounter >= pulsesNeeded)
                {
                    // Stops at the rise after the last counted peak: StartPulsing(2) counts two
                    // peaks and ends as the third rise begins, after which pulseLerp drops to 0 on
                    // the next frame.
                    isPulsing = false;
                    pulseCounter = 0;
                    pulsesNeeded = 0;
                }
            }
        }
        else
        {
            pulseLerp = 0f;
        }

        // Writes to the materials only when the value changed, so an idle bridge sets nothing.
        if (prevPulseLerp != pulseLerp)
        {
            SetPulseLerp(pulseLerp);
        }

        #endregion
    }


    /// <summary>
    /// True when pos lies more than about 41.4 degrees from camDir as seen from the centre, since
    /// the cosine of that angle is 0.75.
    /// </summary>
    private bool TestDot(Vector3 camDir, Vector3 pos)
    {
        return Vector3.Dot(camDir, pos.normalized) < 0.75f;
    }

    /// <summary>
    /// Whether pulseLerp was last rising; Update uses it to detect each peak and trough.
    /// </summary>
    bool pulseIncreasing = true;
    float pulseLerp = 0f;

    /// <summary>
    /// Resets the count and writes the colour straight to the materials without updating the
    /// pulseColor field; a pulseCount of 0 pulses without end.
    /// </summary>
    public void StartPulsing(int pulseCount, Color pulseColor)
    {
        isPulsing = true;
        pulseCounter = 0;
        pulsesNeeded = pulseCount;

        SetPulseColor(pulseColor);
    }
    /// <summary>
    /// Update resets pulseLerp to 0 on its next run, which also clears the shader value.
    /// </summary>
    public void StopPulsing()
    {
        isPulsing = false;
    }




    /// <summary>
    /// Deactivating the object stops Update and hides every child renderer, including the line and
    /// rings.
    /// </summary>
    public void Hide()
    {
        if (!isVisible)
        {
            return;
        }

        isVisible = false;
        myGameObject.SetActive(false);
    }
    public void Show()
    {
        if (isVisible)
        {
            return;
        }

        isVisible = true;
        myGameObject.SetActive(true);
    }

    /// <summary>
    /// Each of the three Set methods writes one shader property to every material found in Init,
    /// and does nothing before Init or when hasFallbackMaterials is set.
    /// </summary>
    void SetPulseLerp(float value)
    {
        if (allMaterials != null)
        {
            if (!hasFallbackMaterials)
            {
                foreach (Material renderer in allMaterials)
                {
                    renderer.SetFloat("_PulseLerp", value);
                }
            }
        }
    }
    void SetMainColor(Color value)
    {
        if (allMaterials != null)
        {
            if (!hasFallbackMaterials)
            {
                foreach (Material renderer in allMaterials)
                {
                    renderer.SetColor("_MainColor", value);
                }
            }
        }
    }
    void SetPulseColor(Color value)
    {
        if (allMaterials != null)
        {
            if (!hasFallbackMaterials)
            {
                foreach (Material renderer in allMaterials)
                {
                    renderer.SetColor("_PulseColor", value);
                }
            }
        }
    }
}
