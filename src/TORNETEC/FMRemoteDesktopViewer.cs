/*
 * Shows the remote desktop image on a centred one-unit quad that it builds itself, and draws the
 * remote cursor by feeding shader properties. CreateQuad runs once, from Awake or Reset, and sets
 * up renderer, filter, collider and material; SetTexture swaps the image in.
 * SetViewerRaycastPointUV stores a UV hit through RaycastPoint, whose setter pushes frame size,
 * monitor scaling and cursor position into the material when the Manager has a desktop control.
 * Settings and that setter both dereference Manager, so it must be assigned first.
 */
using UnityEngine;
using static TORNETEC.FMRemoteDesktopControl;

namespace TORNETEC
{
    /// <summary>
    /// Display the remote desktop capture texture onto a Unity Quad, and position/scale the cursor graphic. This represents the X,Y position of the remote cursor/mouse.
    /// </summary>
    [ExecuteInEditMode]
    public class FMRemoteDesktopViewer : MonoBehaviour
    {
        [HideInInspector]
        public FMRemoteDesktopManager Manager;

        /// <summary>
        /// [Optional] Custom cursor graphic to display on your display Quad
        /// </summary>
        public Texture2D CursorTexture;

        /// <summary>
        /// Guards InitWithQuad so Reset and Awake together build the quad only once per component
        /// instance.
        /// </summary>
        private bool initialised = false;

        private MeshRenderer meshRenderer;
        private MeshFilter meshFilter;
        private Mesh mesh;

        private MeshCollider meshCollider;

        /// <summary>
        /// Material used to display the remote desktop texture and cursor
        /// </summary>
        public Material ViewerMaterial;
        /// <summary>
        /// Cursor UV with y already flipped by SetViewerRaycastPointUV; write it through
        /// RaycastPoint, since assigning the field directly skips the material update.
        /// </summary>
        private Vector2 raycastPoint = new Vector2(0f, 0f);
        private Vector2 raycastPointLastClicked = new Vector2(0f, 0f);

        public bool ShowCursorTexture = true;

#pragma warning disable 0414
        public FMRemoteDesktopControlComponent LastRemoteDesktopControl;
#pragma warning restore 0414

        /// <summary>
        /// Reference to the remote desktop control settings
        /// </summary>
        [HideInInspector]
        public FMRemoteDesktopControlSettings Settings { 
            get { 
                return Manager.DesktopControlSettings; 
            } 
        }

        /// <summary>
        /// With no material, for instance when both shader lookups in CreateQuad failed, the
        /// texture is dropped.
        /// </summary>
        public void SetTexture(Texture inputTexture)
        {
            if (ViewerMaterial == null) { return; }
            ViewerMaterial.mainTexture = inputTexture;
        }

        private void Reset()
        {
            InitWithQuad();
        }

        void Awake()
        {
            InitWithQuad();
        }

        void InitWithQuad()
        {
            if (initialised) { return; }
            initialised = true;

            CreateQuad();
        }

        /// <summary>
        /// With no CursorTexture only the cursor flag and texture slot are written, so earlier size
        /// and position values stay in the material.
        /// </summary>
        void UpdateDesktopViewerMaterial(Rect inputRemoteDesktopInfo, float inputScaling)
        {
            if (ViewerMaterial == null) { return; }
            ViewerMaterial.SetFloat("_ShowCursor", ShowCursorTexture ? 1f : 0f);
            ViewerMaterial.SetTexture("_CursorTex", CursorTexture);
            if(CursorTexture)
            {
                ViewerMaterial.SetFloat("_FrameWidth", inputRemoteDesktopInfo.width);
                ViewerMaterial.SetFloat("_FrameHeight", inputRemoteDesktopInfo.height);

                float cursorTextureRatio = (float)CursorTexture.width / (float)CursorTexture.height;
                // Width is the larger frame side times scaling over 80, and height divides that by
                // the texture's width/height ratio. Example: a 1920x1080 frame at scaling 1.5
                // gives a ratio of 53.33 and a width of 36. A 64x32 cursor (ratio 2) then gets a
                // height of 18.
                float cursorScalingRatio = 80f/inputScaling;
                bool widthIsBigger = inputRemoteDesktopInfo.width > inputRemoteDesktopInfo.height;
                
                ViewerMaterial.SetFloat("_CursorWidth", (float)(widthIsBigger ? inputRemoteDesktopInfo.width : inputRemoteDesktopInfo.height) / cursorScalingRatio);
                ViewerMaterial.SetFloat("_CursorHeight", ((float)(widthIsBigger ? inputRemoteDesktopInfo.width : inputRemoteDesktopInfo.height) / cursorScalingRatio) / cursorTextureRatio);
                ViewerMaterial.SetFloat("_MonitorScaling", inputScaling);
                ViewerMaterial.SetFloat("_CursorPointUVX", raycastPoint.x);
                // Undoes the flip made in SetViewerRaycastPointUV: an input y of 0.8 is stored as
                // 0.2 and sent here as 0.8.
                ViewerMaterial.SetFloat("_CursorPointUVY", 1f-raycastPoint.y);
                ViewerMaterial.SetTexture("_CursorTex", CursorTexture);
            }
        }

        /// <summary>
        /// Existing MeshRenderer, MeshFilter and MeshCollider are reused and missing ones added;
        /// all three are hidden in the Inspector.
        /// </summary>
        void CreateQuad()
        {
            float width = 1f;
            float height = 1f;

            if (meshRenderer == null) { meshRenderer = gameObject.GetComponent<MeshRenderer>(); }
            if (meshRenderer == null) { meshRenderer = gameObject.AddComponent<MeshRenderer>(); }

            meshRenderer.hideFlags = HideFlags.HideInInspector;

            if(ViewerMaterial == null)
            {
                // Shader.Find returns null when a shader is missing; any exception building the
                // material is only logged, so the Unlit/Texture fallback still runs.
                try { ViewerMaterial = new Material(Shader.Find("Unlit/FMDesktopViewer")); }catch (System.Exception e) { Debug.LogWarning(e); }
            }
            if(ViewerMaterial == null)
            {
                try { ViewerMaterial = new Material(Shader.Find("Unlit/Texture")); }catch(System.Exception e) { Debug.LogWarning(e); }
            }
            if (ViewerMaterial != null) { ViewerMaterial.hideFlags = HideFlags.None; }

            // Loads a default cursor from a Resources folder only when none is assigned; if that
            // asset is absent the field stays null.
            if (CursorTexture == null) { CursorTexture = Resources.Load<Texture2D>("Textures/Texture_FMCursorCircle"); }

            meshRenderer.sharedMaterial = ViewerMaterial;

            if (meshFilter == null) { meshFilter = gameObject.GetComponent<MeshFilter>(); }
            if (meshFilter == null) { meshFilter = gameObject.AddComponent<MeshFilter>(); }

            meshFilter.hideFlags = HideFlags.HideInInspector;
            mesh = new Mesh();

            Vector3[] vertices = new Vector3[4] {
			new Vector3(0, 0, 0),
			new Vector3(width, 0, 0),
			new Vector3(0, height, 0),
			new Vector3(width, height, 0)
            };

            // Shifting each corner by half the size centres the quad, with corners from
            // (-0.5,-0.5) to (0.5,0.5).
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].x -= width/2f;
                vertices[i].y -= height/2f;
            }

            mesh.vertices = vertices;

            // Winding 0-2-1 and 2-3-1 is clockwise seen from -Z, which Unity treats as the front
            // face, matching the -forward normals.
            int[] tri = new int[6] {
            0, 2, 1,
		    2, 3, 1
            };
            mesh.triangles = tri;

            Vector3[] normals = new Vector3[4] {
                -Vector3.forward,
                -Vector3.forward,
                -Vector3.forward,
                -Vector3.forward
            };
            mesh.normals = normals;
            Vector2[] uv = new Vector2[4] {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(0, 1),
                new Vector2(1, 1)
            };
            mesh.uv = uv;

            meshFilter.mesh = mesh;

            if (meshCollider == null) { meshCollider = gameObject.GetComponent<MeshCollider>(); }
            if (meshCollider == null) { meshCollider = gameObject.AddComponent<MeshCollider>(); }
            // The collider shares the render mesh, so a physics raycast hit reports texture
            // coordinates from these UVs in the 0..1 range SetViewerRaycastPointUV takes.
            meshCollider.sharedMesh = mesh;
            meshCollider.hideFlags = HideFlags.HideInInspector;
        }


        /// <summary>
        /// The viewer cursor graphic position. This graphic represents the remote cursor/mouse position
        /// </summary>
        public Vector2 RaycastPoint
        {
            get
            {
                return raycastPoint;
            }
            set
            {
                raycastPoint = value;

                // Without a desktop control the point is stored but the material keeps its old
                // cursor position until a later set.
                if(Manager.GetFMRemoteDesktopControl()!=null) { UpdateDesktopViewerMaterial(Manager.GetFMRemoteDesktopControl().GetRemoteDesktopInfo, Manager.GetFMRemoteDesktopControl().GetRemoteDesktopMonitorScaling); }
            }
        }
        /// <summary>
        /// The last clicked raycast point graphic position. This graphic represents the remote cursor/mouse position
        /// </summary>
        public Vector2 RaycastPointLastClicked
        {
            get
            {
                return raycastPointLastClicked;
            }
            set
            {
                raycastPointLastClicked = value;
            }
        }

        /// <summary>
        /// Pass the UV MousePosition to set the cursor graphic. This is then compressed in a custom protocol structure then sent across the network, decoded remotely to display the remote cursor/mouse position.
        /// </summary>
        public Vector2 SetViewerRaycastPointUV(Vector2 _inputPosition, bool _clicked)
        {
            // Only the three raycast pointer types move the cursor; for any other type nothing
            // changes and the previous point is returned.
            if (Settings.RemotePointerType == FMRemoteDesktopInputType.AnyRaycast ||
                Settings.RemotePointerType == FMRemoteDesktopInputType.ScreenRaycastOnly ||
                Settings.RemotePointerType == FMRemoteDesktopInputType.JoystickRaycastOnly)
            {
                RaycastPoint = new Vector2(_inputPosition.x, 1f - _inputPosition.y);

                if (_clicked)
                {
                    raycastPointLastClicked = RaycastPoint;
                }
            }
            return RaycastPoint;
        }
    }
}
