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

        private float x;

        private float y;

        private float z;

        private float w;

        private float fov;

        internal static int m_ViewNumber;

        public IVRCameraConfig(Transform root)
        {
            this.mRootTransform = root;
            // Render textures must exist before cameras are configured to use them.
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
            this.mAnchorTransform = this.mRootTransform.Find("Anchor");
            this.mLeftEyeTransform = this.mRootTransform.Find("LeftEye");
            this.mRightEyeTransform = this.mRootTransform.Find("RightEye");
            this.mLeftCamera= this.mLeftEyeTransform.GetComponent<Camera>();
            this.mRightCamera= this.mRightEyeTransform.GetComponent<Camera>();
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
            return this.mLeftEyeTransform.rotation;
        }

        /// <summary>
        /// When self is true this returns the local position, otherwise the world position. Any eye
        /// type other than left or right gives Vector3.zero.
        /// </summary>
        public Vector3 GetEyePosition(EyeType type, bool self)
        {
            EyeType eyeType = type;
            if (eyeType != EyeType.LEFT_EYE)
            {
                if (eyeType != EyeType.RIGHT_EYE)
                {
                    return Vector3.zero;
                }
                if (self)
                {
                    return this.mRightEyeTransform.localPosition;
                }
                return this.mRightEyeTransform.position;
            }
            else
            {
                if (self)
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
            IVREye iVREye = camera.GetComponent<IVREye>();
            if (iVREye == null)
            {
                iVREye = camera.gameObject.AddComponent<IVREye>();
            }
            iVREye.m_EyeType = type;
            // fov holds whatever the last plugin poll wrote. At Start, before any Update, it is
            // still 0.
            camera.fieldOfView = this.fov;
            camera.aspect = 1f;
            camera.hdr = IVRStruct.Instance.Ishdr;
            camera.targetTexture = IVRStruct.Instance.GetTexture(type);
            camera.rect = new Rect(0f, 0f, 1f, 1f);
            if (type == EyeType.RIGHT_EYE)
            {
                // In single-camera mode only the left camera renders. The right camera is disabled
                // again on every reconfigure.
                camera.enabled = !IVRStruct.Instance.IsoneCamera;
            }
        }

        public void Update()
        {
            this.UpdateCameraConfig();
            this.UpdatePose();
        }

        public void OnDestroy()
        {
            RenderTexture.active = null;
        }

        private void UpdateCameraConfig()
        {
            // Textures are refreshed before reconfiguring, so each camera picks up the current
            // render target from GetTexture.
            IVRStruct.Instance.UpdateTexutre();
            this.ConfigCamera(this.mLeftCamera, EyeType.LEFT_EYE);
            this.ConfigCamera(this.mRightCamera, EyeType.RIGHT_EYE);
        }

        private void UpdatePose()
        {
            bool isoneCamera = IVRStruct.Instance.IsoneCamera;
            IVRPose poseByEye = this.GetPoseByEye(EyeType.LEFT_EYE);
            IVRPose poseByEye2 = this.GetPoseByEye(EyeType.RIGHT_EYE);
            // The anchor follows only the left eye's orientation. In single-camera mode both eyes
            // copy the anchor's rotation and its unchanged local position.
            this.mAnchorTransform.localRotation = poseByEye.orientation;
            this.mLeftEyeTransform.localRotation = (isoneCamera ? this.mAnchorTransform.localRotation : poseByEye.orientation);
            this.mRightEyeTransform.localRotation = (isoneCamera ? this.mAnchorTransform.localRotation : poseByEye2.orientation);
            this.mLeftEyeTransform.localPosition = (isoneCamera ? this.mAnchorTransform.localPosition : poseByEye.position);
            this.mRightEyeTransform.localPosition = (isoneCamera ? this.mAnchorTransform.localPosition : poseByEye2.position);
        }

        public IVRPose GetPoseByEye(EyeType eye)
        {
            if (eye == EyeType.LEFT_EYE)
            {
                // The plugin is polled only for the left eye, so GetPoseByEye must be called for
                // LEFT_EYE before RIGHT_EYE in each frame. Otherwise the right eye reuses the
                // previous frame's pose.
                UnityPluginSender.IVR_GetHMDPose(IVRStruct.Instance.IsoneCamera, ref this.w, ref this.x, ref this.y, ref this.z, ref this.fov, ref IVRCameraConfig.m_ViewNumber);
            }
            // Only the x and y components are negated, which converts the plugin's quaternion into
            // Unity's handedness. The left-eye call has already refreshed x, y, z, w and fov.
            Quaternion quaternion = new Quaternion(-this.x, -this.y, this.z, this.w);
            float num = 0.5f * IVRStruct.Instance.m_EyeInfo.ipd;
            // The left eye sits at negative x and the right eye at positive x, each half the eye
            // spacing from centre.
            num = ((eye == EyeType.LEFT_EYE) ? (-num) : num);
            float num2 = IVRStruct.Instance.m_EyeInfo.eyeHeight - IVRStruct.Instance.m_EyeInfo.neckHeight;
            Vector3 b = new Vector3(0f, num2, IVRStruct.Instance.m_EyeInfo.eyeDepth);
            // Neck model: the eye offset from the neck pivot is rotated, then the pivot offset b
            // is removed. At identity rotation the result is (±ipd/2, 0, 0). For example, ipd
            // 0.064 gives -0.032 for the left eye.
            Vector3 v = quaternion * (new Vector3(num, 0f, 0f) + b) - b;
            IVRPose result = default(IVRPose);
            result.position = v;
            result.orientation = quaternion;
            return result;
        }
    }
}
