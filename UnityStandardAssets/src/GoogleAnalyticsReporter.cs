/*
 * Sends analytics events through a GoogleAnalyticsV3 component on the same object, wrapping each
 * event in an EventHitBuilder with a category, an action, a label and usually a value. Start keeps
 * the first instance, removes later copies, keeps the object across scene loads, creates the delay
 * queue and opens a session. The static event methods need Start to have run before they can reach
 * the tracker. Every event method passes its builder to LogEvent, which sends it at once or, while
 * DelayEvents is true, queues it until FireDelayedCalls drains the queue. Percent-played events
 * share the static LastPercentPlayed, which seek, exit, forced exit and finish reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GoogleAnalyticsReporter : MonoBehaviour {

	/// <summary>
	/// Members are sent as labels through ToString in EventHeadsetActive, so renaming one changes
	/// the reported label.
	/// </summary>
	public enum HEADSETS{Oculus, Vive, GearVR, Cardboard, Daydream, Lormevan};
	/// <summary>
	/// EventControllerActive sends these names as labels, so renaming a member changes the reported
	/// text.
	/// </summary>
	public enum CONTROLLERS{Oculus_TouchLeft, Oculus_TouchRight, Oculus_Remote, Vive_ControllerLeft, Vive_ControllerRight, Daydream_Controller};

	private static GoogleAnalyticsV3 gAnalytics;
	/// <summary>
	/// Holds held-back events in arrival order; it is created in Start, and before that LogEvent
	/// logs a message instead of queuing.
	/// </summary>
	private static List<EventHitBuilder> EventBuilderDelayedQueue;

	private static GoogleAnalyticsReporter instance = null;
	private static bool _DelayEvents;
	/// <summary>
	/// The setter acts only on a change. Turning delay off starts a drain on the kept instance, so
	/// Start must have run. Turning it on makes later events queue, and a running drain stops at
	/// its next loop check.
	/// </summary>
	public static bool DelayEvents{
		get { return _DelayEvents;}
		set { 
			if(value != _DelayEvents){
				_DelayEvents = value;
				if(!value) instance.StartCoroutine(instance.FireDelayedCalls() );
			}
		}
	}
	/// <summary>
	/// Set while a drain runs, so a second drain started meanwhile returns at once.
	/// </summary>
	private static bool _FiringEvents;
	/// <summary>
	/// Last ten-percent bucket sent, where 0 means none yet.
	/// </summary>
	public static int LastPercentPlayed;

	/// <summary>
	/// Waits one second, then sends queued events oldest first with two end-of-frame waits between
	/// sends. Items added during the drain are still sent because Count is checked on each pass. If
	/// delay is turned back on, the loop stops and the rest stay queued for the next drain.
	/// </summary>
	public IEnumerator FireDelayedCalls(){
		if(_FiringEvents) yield break;
		_FiringEvents = true;
		yield return new WaitForSeconds(1);
		while(EventBuilderDelayedQueue.Count > 0 && !_DelayEvents){
			gAnalytics.LogEvent(EventBuilderDelayedQueue[0]);
			EventBuilderDelayedQueue.RemoveAt(0);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
		_FiringEvents = false;
	}

	void Start(){
		// The check comes before DontDestroyOnLoad, so a copy in a reloaded scene removes itself.
		// The return keeps that copy from replacing the static queue, which would lose queued
		// events, and from replacing the tracker.
		if (instance == null){
			instance = this;
		}else{
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);

		EventBuilderDelayedQueue = new List<EventHitBuilder>();

		// A GoogleAnalyticsV3 component must be on this GameObject; otherwise GetComponent yields
		// null and StartSession throws.
		gAnalytics = GetComponent<GoogleAnalyticsV3>();
		gAnalytics.StartSession();
	}

	/// <summary>
	/// The single route for every event method: queue while delayed, else send, else log that the
	/// tracker is missing.
	/// </summary>
	private static void LogEvent(EventHitBuilder builder){
		if(DelayEvents){
			if(EventBuilderDelayedQueue != null) EventBuilderDelayedQueue.Add(builder);
			else Debug.Log("EVENTBUILDERQUEUE NULL");
		}
		else if(gAnalytics != null)	gAnalytics.LogEvent(builder);
		else Debug.Log("gAnalytics NULL");
	}

	//Events
	public static void EventPlay(string filmID, string filmTitle, long time){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("play");
		// The label joins id and title, so "12" and "Sea" give "12 - Sea"; the value carries the
		// time passed in.
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(time) ;
		LogEvent(builder);
	}

	public static void EventPause(string filmID, string filmTitle, long time){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("pause");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(time); 
		LogEvent(builder);
	}

	public static void EventSeek(string filmID, string filmTitle, long time){
		// Clears the bucket so progress after a jump is reported again: after 50 was sent, a seek
		// back to 20% lets 30 fire again.
		LastPercentPlayed = 0;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("seek");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(time); 
		LogEvent(builder);
	}

	public static void EventExit(string filmID, string filmTitle, long time){
		// Leaving or finishing a film ends its viewing, so the next film's buckets are reported
		// from the start.
		LastPercentPlayed = 0;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("exit");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(time); 
		LogEvent(builder);
	}
	public static void EventForcedExit(string filmID, string filmTitle, long time){
		LastPercentPlayed = 0;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("forced_exit");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(time); 
		LogEvent(builder);
	}
	public static void EventFinish(string filmID, string filmTitle, long time){
		LastPercentPlayed = 0;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("finish");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(time); 
		LogEvent(builder);
	}
	public static void EventStartStream(long filmID, string filmTitle){
		Debug.Log("EVENTSTARTSTREAM " + filmID + " : " + filmTitle);
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("start_stream");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		// A fixed value of 1 counts the event rather than measuring it.
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventStartDLC(long filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("start_dlc");
		// No separator here, so id 7 and title "Sea" give the label "7Sea".
		builder.SetEventLabel(filmID + filmTitle);
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventCategorySelected(string Category){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("category_select");
		builder.SetEventLabel(Category);
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventIconSelected(long filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("icon_select");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventContentSelected(long filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("content_select");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventCategoryChange(string Category){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("category_view");
		builder.SetEventLabel(Category);
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventIconHighlight(long filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("icon_view");
		builder.SetEventLabel(filmID + " - " + filmTitle);
		builder.SetEventValue(1);
		LogEvent(builder);
	}
	public static void EventStoreOpen(string Category, long filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("store_open");
		// The label carries the category and the value carries the numeric film id.
		builder.SetEventLabel(Category);
		builder.SetEventValue(filmID);
		LogEvent(builder);
	}
	public static void EventStoreDownloading(string Category, long filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("store_downloading");
		builder.SetEventLabel(Category);
		builder.SetEventValue(filmID);
		LogEvent(builder);
	}
	public static void EventError404(string filmID, string filmTitle){
		EventHitBuilder builder = new EventHitBuilder();
		// The Error category keeps these apart from Content events, and no value is set.
		builder.SetEventCategory("Error");
		builder.SetEventAction("404");
		builder.SetEventLabel(filmID);
		LogEvent(builder);
	}

	public static void EventScreenRotate(int filmID, Quaternion rot, int time){
		// Integer division turns milliseconds into whole seconds, truncating, so 2500 becomes 2.
		time /= 1000;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("lookat_screen");
		// The label joins id, seconds and the Euler angles in radians with underscores: film 3 at
		// 2 s with a y angle of 90° gives about "3_2_0_1.5708_0".
		builder.SetEventLabel(filmID.ToString() + "_" + time.ToString() + "_" + rot.eulerAngles.x*Mathf.Deg2Rad + "_" + rot.eulerAngles.y*Mathf.Deg2Rad + "_" + rot.eulerAngles.z*Mathf.Deg2Rad);
		LogEvent(builder);
	}

	public static void EventHeadsetRotate(int filmID, Quaternion rot, int time){
		time /= 1000;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("lookat_headset");
		builder.SetEventLabel(filmID.ToString() + "_" + time.ToString() + "_" + rot.eulerAngles.x*Mathf.Deg2Rad + "_" + rot.eulerAngles.y*Mathf.Deg2Rad + "_" + rot.eulerAngles.z*Mathf.Deg2Rad);

		LogEvent(builder);
	}

	public static void EventHeadsetPosition(int filmID, Vector3 pos, int time){
		time /= 1000;
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("movement_headset");
		// Position components go into the label as they are, after the id and whole seconds.
		builder.SetEventLabel(filmID.ToString() + "_" + time.ToString() + "_" + pos.x + "_" + pos.y + "_" + pos.z);
		LogEvent(builder);
	}
	public static void EventControllerActive(CONTROLLERS controller){
		EventHitBuilder builder = new EventHitBuilder();
		// Controller events use the App category, while headset events use Content.
		builder.SetEventCategory("App");
		builder.SetEventAction("Controller_Active");
		builder.SetEventLabel(controller.ToString());
		builder.SetEventValue(1);

		LogEvent(builder);
	}
	public static void EventHeadsetActive(HEADSETS headset){
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Content");
		builder.SetEventAction("Headset_Active");
		builder.SetEventLabel(headset.ToString());
		builder.SetEventValue(1);
		LogEvent(builder);
	}

	public static void EventPercentPlayed(string filmID, string filmTitle, long time, long length){
		// Lengths below 1 are skipped, which also avoids dividing by zero.
		if(length < 1) return;
		// Floors the fraction to a multiple of ten: time 37 of length 100 gives 3.7, then 3, then
		// 30, and time equal to length gives 100.
		int percent = (int)(time / (float)length * 10) * 10;
		// Only a higher bucket than the last one sent fires, so each step is reported once per
		// viewing; a jump from 10 to 40 reports 40 alone. LastPercentPlayed is shared across all
		// films and cleared when a viewing ends or seeks.
		if(percent > LastPercentPlayed){
			EventHitBuilder builder = new EventHitBuilder();
			builder.SetEventCategory("Content");
			builder.SetEventAction( "percent_played_" + percent);
			builder.SetEventLabel(filmID + " - " + filmTitle);
			builder.SetEventValue(1) ;
			LogEvent(builder);
			// Updated only after the event is handed on, so a bucket that did not fire can fire on
			// a later call.
			LastPercentPlayed = percent;
		}
	}
}

public class GoogleAnalyticsiOSV3{}
