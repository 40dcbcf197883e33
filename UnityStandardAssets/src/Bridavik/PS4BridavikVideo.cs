namespace Bridavik
{
		using UnityEngine;
		using UnityEngine.VR;
		using System;
		using System.Runtime.InteropServices;
		
	public class PS4BridavikVideo
	{
		[AttributeUsage(AttributeTargets.Method)]
		public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
      public MonoPInvokeCallbackAttribute(Type t) { }
		}

		// Import native dll functions
		#region PS4
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Init(bool loadFromMem, string path);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Init_Http(bool loadFromMem, bool http, string path);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_SetVideo(string videoFile);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Play();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Start();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Pause();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Resume();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Stop();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Close();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern int PrxBridavikPS4Video_GetDuration();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern int PrxBridavikPS4Video_GetTime();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_JumpTo(int time);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_SetSpeed(int speed);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern bool PrxBridavikPS4Video_Update(out PS4VideoData result);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_UpdateMorpheus(float y);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_SetupCallbacks(OnVideoLoadedDelegate theVideoLoaded,
			OnPlayerReadyDelegate thePlayerReady,
			OnPlayerInitializedDelegate thePlayerInitialized,
			OnVideoEndDelegate theVideoEnded,
			OnVideoBufferingDelegate theVideoBuffering,
			OnVideoStateDelegate theVideoState,
			OnNetworkStatus theNetworkStatus,
			OnNetworkError theNetworkError,
			OnAvError theAvError,
			OnGenericError theGenericError,
			OnSystemEvent theSystemEvent);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern int PrxBridavikPS4Video_ConnectionState();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_Init_BandwidthTest();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern int PrxBridavikPS4Video_Poll_BandwidthTest();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_WriteBytesDownload0 (string path, byte[] data, int size);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PrxBridavikPS4Video_WriteBytesTemp0 (string path, byte[] data, int size);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern byte[] PrxBridavikPS4Video_ReadBytesDownload0 (string path);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern bool PrxBridavikPS4Video_HMDMounted();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern bool PrxBridavikPS4Video_HMDPresent();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern bool PRXBridavikPS4Video_SystemEventPoll();
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern IntPtr PRXBridavikPS4Video_DecodeM4aAudio(IntPtr data, int size, ref int sampleSize, ref int sampleCount, ref int error);
		[DllImport ("Bridavik_PS4_Video_Plugin")]
		private static extern void PRXBridavikPS4Video_DisableVideoRecording ();

		private static string SCE_AVPLAYER_PRX_PATH = "/app0/Media/StreamingAssets/MVP_PRX/libSceAvPlayerORBIS.prx";

		#endregion

		#region Delegates

		public delegate void EventHandler();

		public delegate void OnVideoLoadedDelegate();
		public delegate void OnPlayerReadyDelegate();
		public delegate void OnPlayerInitializedDelegate();
		public delegate void OnVideoEndDelegate();
		public delegate void OnVideoBufferingDelegate();
		public delegate void OnVideoStateDelegate(int state);
		public delegate void OnNetworkStatus ();
		public delegate void OnNetworkError ();
		public delegate void OnAvError ();
		public delegate void OnGenericError (int error);
		public delegate void OnSystemEvent (int e);

		#endregion

		#region Events

		public static event OnVideoLoadedDelegate VideoLoaded;
		public static event OnPlayerReadyDelegate PlayerReady;
		public static event OnPlayerInitializedDelegate PlayerInitialized;
		public static event OnVideoEndDelegate VideoEnd;
		public static event OnVideoBufferingDelegate VideoBuffering;
		public static event OnVideoStateDelegate VideoState;
		public static event OnNetworkStatus NetworkStatus;
		public static event OnNetworkError NetworkError;
		public static event OnAvError AvError;
		public static event OnGenericError GenericError;
		public static event OnSystemEvent SystemEvent;

		#endregion

		#region Callback 
		
		[MonoPInvokeCallback(typeof(OnVideoLoadedDelegate))]
		public static void _videoLoaded()
		{
			VideoLoaded();
		}

		[MonoPInvokeCallback(typeof(OnPlayerReadyDelegate))]
		public static void _playerReady()
		{
			PlayerReady();
		}

		[MonoPInvokeCallback(typeof(OnPlayerInitializedDelegate))]
		public static void _playerInitialized()
		{
			PlayerInitialized();
		}

		[MonoPInvokeCallback(typeof(OnVideoEndDelegate))]
		public static void _videoEnd()
		{
			VideoEnd ();
		}

		[MonoPInvokeCallback(typeof(OnVideoBufferingDelegate))]
		public static void _videoBuffering()
		{
			VideoBuffering();
		}

		[MonoPInvokeCallback(typeof(OnVideoStateDelegate))]
		public static void _videoState(int state)
		{
			VideoState(state);
		}

		[MonoPInvokeCallback(typeof(OnNetworkStatus))]
		public static void _networkStatus()
		{
			NetworkStatus();
		}

		[MonoPInvokeCallback(typeof(OnNetworkError))]
		public static void _networkError()
		{
			NetworkError();
		}

		[MonoPInvokeCallback(typeof(OnAvError))]
		public static void _avError()
		{
			AvError();
		}

		[MonoPInvokeCallback(typeof(OnGenericError))]
		public static void _genericError(int e)
		{
			GenericError(e);
		}
		[MonoPInvokeCallback(typeof(OnSystemEvent))]
		public static void _systemEvent(int e)
		{
			SystemEvent(e);
		}

		#endregion

		#region Global functions

		// Callback setup for native events
		public static void InitCallbacks() {
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_SetupCallbacks(_videoLoaded,
																		_playerReady,
																		_playerInitialized,
																		_videoEnd,
																		_videoBuffering,
																		_videoState,
																		_networkStatus,
																		_networkError,
																		_avError,
																		_genericError,
																		_systemEvent);
			#endif
		}

		// Init
		public static void Init(bool loadFromMem = false, bool http = false)
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			if (http)
			{
				PrxBridavikPS4Video_Init_Http(loadFromMem, http, SCE_AVPLAYER_PRX_PATH);
			}
			else
			{
				PrxBridavikPS4Video_Init(loadFromMem, SCE_AVPLAYER_PRX_PATH);
			}
			#endif
		}

		// Set video file path
		public static void SetVideo(string videoFile)
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_SetVideo(videoFile);
			#endif
		}

		// Play
		public static void Play()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Play();
			#endif
		}

		public static void Start()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Start ();
			#endif
		}

		// Pause
		public static void Pause()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Pause();
			#endif
		}

		// Resume
		public static void Resume()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Resume();
			#endif
		}

		// Stop
		public static void Stop()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Stop();
			#endif
		}

		// Close
		public static void Close()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Close();
			#endif
		}

		// Get duration
		public static int GetDuration()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			return PrxBridavikPS4Video_GetDuration();
			#endif
			
			return 0;
		}

		// Get time
		public static int GetTime()
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			return PrxBridavikPS4Video_GetTime();
			#endif
			
			return 0;
		}

		// Jump to
		public static void JumpToTime(int time)
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_JumpTo (time);
			#endif
		}

		public static void SetSpeed(int speed)
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_SetSpeed (speed);
			#endif
		}

		// Update
		public static bool Update(out PS4VideoData result)
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			return PrxBridavikPS4Video_Update(out result);
			#endif

			result = new PS4VideoData();
			return false;
		}

		// Update morpheus
		public static void UpdateMorpheus(float y)
		{
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_UpdateMorpheus(y);
			#endif
		}		
		
		public static bool ConnectionUp() {
			#if UNITY_PS4 && !UNITY_EDITOR
			switch (PrxBridavikPS4Video_ConnectionState()) {
			case -1:
			case 0:
			case 1:
			case 2:
				return false;
			case 3:
				return true;
			default :
				break;
			}
			#endif
			return false;
		}
		public static void initBandwidthTest () {
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_Init_BandwidthTest();
			#else
			LOG.Log("Native Bandwidth test function inaccessible"); 
			#endif
		}

		public static int pollBandwidthTest () {
			#if UNITY_PS4 && !UNITY_EDITOR
			return PrxBridavikPS4Video_Poll_BandwidthTest();
			#else
			LOG.Log("Native Bandwidth test function inaccessible"); 
			return 1;
			#endif
		}
		
		public static void writeDownload0 (string path, byte[] data, int size) {
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_WriteBytesDownload0(path, data, size);
			#else
			LOG.Log("Native fileIO Write0 function inaccessible"); 
			#endif
		}	

		public static void writeTemp0 (string path, byte[] data, int size) {
			#if UNITY_PS4 && !UNITY_EDITOR
			PrxBridavikPS4Video_WriteBytesTemp0(path, data, size);
			#else
			LOG.Log("Native fileIO Write0 function inaccessible"); 
			#endif
		}

		public static byte[] readDownload0 (string path) {
			#if UNITY_PS4 && !UNITY_EDITOR
			return PrxBridavikPS4Video_ReadBytesDownload0(path);
			#else
			LOG.Log("Native fileIO Read0 function inaccessible"); 
			return null;
			#endif
		}

		public static bool HMDMounted() {
			return VRDevice.isPresent;
		}

		public static bool HMDPresent() {
			return true;
		}
		
		public static void SystemEventPoll() {
		#if UNITY_PS4 && !UNITY_EDITOR
			PRXBridavikPS4Video_SystemEventPoll();
		#endif
		
		}

		public static bool DecodeMP3AudioFileAtPath(byte[] data, out AudioClip clip) {
			Debug.Log("Starting audio decode");
			clip = null;
			#if !UNITY_PS4 || UNITY_EDITOR
			return false;
			#endif

			int SampleRate = 0;
			int Samples = 0;
			IntPtr result = IntPtr.Zero;
			int error = 0;

			int targetChunkSize = 16384;

			GCHandle pinnedArray = GCHandle.Alloc (data, GCHandleType.Pinned);
			IntPtr pointer = pinnedArray.AddrOfPinnedObject ();

			result = PRXBridavikPS4Video_DecodeM4aAudio(pointer, data.Length, ref Samples, ref SampleRate, ref error);


			pinnedArray.Free();




			Debug.Log("INTPTR FOR DOUBLE ARRAY : " + result);

			Debug.Log("AUDIO SAMPLE RATE : " + SampleRate);

			Debug.Log("AUDIO SAMPLE LENGTH : " + Samples);

			if (error < 0) {
				Debug.Log("FAILLLL BOATT  TOOOTOTTT");
				return false;
			}

			float[] dataArray = new float[targetChunkSize * Samples/4];

			Marshal.Copy(result, dataArray, 0, dataArray.Length);

			Debug.Log("Making audio clip");
			clip = AudioClip.Create("Clip", Samples, 2, SampleRate, false);

			Debug.Log("SAMPLE COUNT IS : " + clip.samples);

			clip.SetData(dataArray, 0);

			Debug.Log("I AM A GOLDEN GOD!!!!");
			return true;
		}

		public static void DisableVideoRecording () {
#if UNITY_PS4 && !UNITY_EDITOR
			PRXBridavikPS4Video_DisableVideoRecording ();
#else
			LOG.Log("VIDEO CANNOT BE DISABLED ON NON PS4 DEVICE");
#endif
		}
		
		#endregion
	}
}
