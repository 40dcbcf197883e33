/*
 * Drives a stereo camera rig found under a root transform. It looks up the Anchor, LeftEye and
 * RightEye children and points their cameras at per-eye textures supplied by IVRStruct. Each frame
 * it rotates and places the eyes from the head pose reported by the native plugin. The constructor
 * must run before Start and Update; Update refreshes the textures and camera settings first, then
 * the pose. The x, y, z, w and fov fields are filled by the left-eye pose query and reused by the
 * right eye and by the next frame's camera setup.
 */
using UnityEngine;

namespace IVR
{
    public class IVRCameraConfig
    {
        private Transform mRootTransform;

        private Transform mAnchorTransform;

        private Transform mLeftEyeTransform;

        private Transform mRightEyeTransform;

        private Camera mLeftCamera;

        private Camera mRightCamera;

        /// <summary>
        /// x, y, z and w hold the last head orientation from the plugin; only a left-eye request in
        /// GetPoseByEye refreshes them.
        /// </summary>
        private float x;

        private float y;

        private float z;

        private float w;

        /// <summary>
        /// The field of view the plugin wrote during the last left-eye pose query.
        /// </summary>
        private float fov;

        /// <summary>
        /// Static, so it is shared by every instance; it is written by the same plugin call.
        /// </summary>
        internal static int m_ViewNumber;

        public IVRCameraConfig(Transform root)
        {
            this.mRootTransform = root;
            // Textures are prepared before init so that Start and Update can assign them as camera
            // targets.
            IVRStruct.Instance.ConfigTexture();
            this.init();
        }

        public void Start()
        {
            this.ConfigCamera(this.mLeftCamera, EyeType.LEFT_EYE);
            this.ConfigCamera(this.mRightCamera, EyeType.RIGHT_EYE);
        }

        private void init()
        {
            // Find with a plain name only matches direct children of the root, so these children
            // must sit right under it with exactly these names.
            this.mAnchorTransform = this.mRootTransform.Find("Anchor");
            this.mLeftEyeTransform = this.mRootTransform.Find("LeftEye");
            this.mRightEyeTransform = this.mRootTransform.Find("RightEye");
            this.mLeftCamera= this.mLeftEyeTransform.GetComponent<Camera>();
            this.mRightCamera= this.mRightEyeTransform.GetComponent<Camera>();
            // A missing Camera component is logged and the application is asked to quit.
            if (this.mLeftCamera == null)
            {
                Debug.Log("fatal:左眼未添加摄像机组件");
                Application.Quit();
            }
            if (this.mRightCamera == null)
            {
                Debug.Log("fatal:右未添加摄像机组件");
                Application.Quit();
            }

        }


        public Quaternion GetCurrentHeadRotation()
        {
            // Returns the world rotation, so it includes the root's rotation on top of the local
            // rotation set by UpdatePose.
            return this.mLeftEyeTransform.rotation;
        }

        /// <summary>
        /// When local is true this returns the local position, otherwise the world position. Any eye
        /// type other than left or right gives Vector3.zero.
        /// </summary>
        public Vector3 GetEyePosition(EyeType type, bool local)
        {
            if (type != EyeType.LEFT_EYE)
            {
                if (type != EyeType.RIGHT_EYE)
                {
                    return Vector3.zero;
                }
                if (local)
                {
                    return this.mRightEyeTransform.localPosition;
                }
                return this.mRightEyeTransform.position;
            }
            else
            {
                if (local)
                {
                    return this.mLeftEyeTransform.localPosition;
                }
                return this.mLeftEyeTransform.position;
            }
        }

        public Vector3 GetAnchorPosition()
        {
            return this.mAnchorTransform.position;
        }

        public Vector3 GetAnchorForward()
        {
            return this.mAnchorTransform.forward;
        }

        private void ConfigCamera(Camera camera, EyeType type)
        {
            // Reuses an existing IVREye if there is one, so calling this every frame never stacks
            // extra components.
            IVREye eye = camera.GetComponent<IVREye>();
            if (eye == null)
            {
                eye = camera.gameObject.AddComponent<IVREye>();
            }
            eye.m_EyeType = type;
            camera.fieldOfView = this.fov;
            // A square aspect and a full viewport: each eye renders its whole view into its own
            // target texture.
            camera.aspect = 1f;
            camera.hdr = IVRStruct.Instance.Ishdr;
            camera.targetTexture = IVRStruct.Instance.GetTexture(type);
            camera.rect = new Rect(0f, 0f, 1f, 1f);
            if (type == EyeType.RIGHT_EYE)
            {
                // Checked again on every call, so switching IsoneCamera at runtime enables or
                // disables the right camera on the next Update.
                camera.enabled = !IVRStruct.Instance.IsoneCamera;
            }
        }

        public void Update()
        {
            // The camera setup runs before UpdatePose, so it applies the fov from the previous
            // frame's query.
            this.UpdateCameraConfig();
            this.UpdatePose();
        }

        public void OnDestroy()
        {
            RenderTexture.active = null;
        }

        private void UpdateCameraConfig()
        {
            IVRStruct.Instance.UpdateTexutre();
            this.ConfigCamera(this.mLeftCamera, EyeType.LEFT_EYE);
            this.ConfigCamera(this.mRightCamera, EyeType.RIGHT_EYE);
        }

        private void UpdatePose()
        {
            bool isoneCamera = IVRStruct.Instance.IsoneCamera;
            // The left eye must be fetched first, because only its call queries the plugin. The
            // right eye then reuses the same orientation with the offset mirrored, for example
            // +0.032 for an ipd of 0.064.
            IVRPose leftPose = this.GetPoseByEye(EyeType.LEFT_EYE);
            IVRPose rightPose = this.GetPoseByEye(EyeType.RIGHT_EYE);
            // In one-camera mode both eyes copy the anchor's rotation and its localPosition. This
            // method never changes that position, so both eyes sit at the same point.
            this.mAnchorTransform.localRotation = leftPose.orientation;
            this.mLeftEyeTransform.localRotation = (isoneCamera ? this.mAnchorTransform.localRotation : leftPose.orientation);
            this.mRightEyeTransform.localRotation = (isoneCamera ? this.mAnchorTransform.localRotation : rightPose.orientation);
            this.mLeftEyeTransform.localPosition = (isoneCamera ? this.mAnchorTransform.localPosition : leftPose.position);
            this.mRightEyeTransform.localPosition = (isoneCamera ? this.mAnchorTransform.localPosition : rightPose.position);
        }

        public IVRPose GetPoseByEye(EyeType eye)
        {
            if (eye == EyeType.LEFT_EYE)
            {
                // The ref arguments are filled in this order: w, x, y, z, then fov, then the view
                // number.
                UnityPluginSender.IVR_GetHMDPose(IVRStruct.Instance.IsoneCamera, ref this.w, ref this.x, ref this.y, ref this.z, ref this.fov, ref IVRCameraConfig.m_ViewNumber);
            }
            // x and y are negated, while z and w are used as returned.
            Quaternion orientation = new Quaternion(-this.x, -this.y, this.z, this.w);
            float eyeX = 0.5f * IVRStruct.Instance.m_EyeInfo.ipd;
            eyeX = ((eye == EyeType.LEFT_EYE) ? (-eyeX) : eyeX);
            // For example, an eyeHeight of 0.15 and a neckHeight of 0.075 give an eyeAboveNeck of
            // 0.075.
            float eyeAboveNeck = IVRStruct.Instance.m_EyeInfo.eyeHeight - IVRStruct.Instance.m_EyeInfo.neckHeight;
            Vector3 neckToEyes = new Vector3(0f, eyeAboveNeck, IVRStruct.Instance.m_EyeInfo.eyeDepth);
            // Neck model: the eye offset from the neck pivot is rotated, then the pivot offset
            // neckToEyes is removed. At identity rotation the result is (±ipd/2, 0, 0). For
            // example, ipd 0.064 gives -0.032 for the left eye.
            Vector3 eyePosition = orientation * (new Vector3(eyeX, 0f, 0f) + neckToEyes) - neckToEyes;
            IVRPose result = default(IVRPose);
            result.position = eyePosition;
            result.orientation = orientation;
            return result;
        }
    }
}
