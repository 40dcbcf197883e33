/*
 * Runs a pause panel for video playback. The panel is shown by placing it in front of the camera
 * and hidden by parking it at FAR_AWAY, and IsPaused is read from that position. InputWrapper
 * cursor events move focus through a three-row layout of back, play and scrubber. Select either
 * raises BackMenuEvent or hides the panel, and hiding raises ResumeEvent. While the scrubber has
 * focus, Update turns the horizontal axis into seeking, raising ScrubberEvent while the value
 * changes and ScrubberReleasedEvent when it stops. SetVideoDuration should come before
 * SetProgress, because SetProgress divides by the duration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class VideoPause : MonoBehaviour {

    public delegate void BackMenuEventHandler();
    public event BackMenuEventHandler BackMenuEvent;

    public delegate void ScrubberEventHandler(float normalized, float time);
    public event ScrubberEventHandler ScrubberEvent;

    public delegate void ScrubberReleasedEventHandler(float normalized, float time);
    public event ScrubberReleasedEventHandler ScrubberReleasedEvent;

    public delegate void ResumeEventHandler(float normalized, float time);
    public event ResumeEventHandler ResumeEvent;

    /// <summary>
    /// Set in Awake, so it refers to whichever VideoPause ran Awake last.
    /// </summary>
    public static VideoPause instance;

    public GameObject pauseElements;

    public TextMeshProUGUI title;
    public TextMeshProUGUI author;
    public TextMeshProUGUI time;
    public TextMeshProUGUI duration;

    public VideoScrubber scrubber;

    public CircleButton back;
    public CircleButton controller;
    public CircleButton psmove;
    public CircleButton play;
    public CircleButton rewind;
    public CircleButton forward;
    public Camera mainCam; 

    float videoDuration;
    float videoTime;
    float videoProgress;
    float loadProgress;


    /// <summary>
    /// Change in progress per frame at full axis deflection; at 0.01, sweeping the whole video
    /// takes 100 frames.
    /// </summary>
    float REACTION_SPEED = 0.01f;
    float FAR_AWAY = -1000.0f;

    TabbedLayout layout;

    float progress;
    bool scrubbing;

    /// <summary>
    /// Minutes are not wrapped at 60; for example 125.7 s becomes "2:05".
    /// </summary>
    string FormatTime( float t ) {
        TimeSpan ts = new TimeSpan( 0, 0, (int)t );
        return string.Format ("{0}:{1:00}", (int)ts.TotalMinutes, ts.Seconds);
    }

    void Awake() {
        instance = this;
        title.color = UIConfig.whiteColor.getFade( 1 );
        author.color = UIConfig.bridavikColor.getFade( 1 );

        // These static event subscriptions are removed in OnDestroy, so a destroyed panel gets no
        // further input.
        InputWrapper.ActionEvent += OnAction;
        InputWrapper.CursorEvent += OnCursor;

        // Zero columns turns off the column bound, and all three items sit in column 0 on rows 0
        // to 2.
        layout = new TabbedLayout( 3, 0, 0, 0 );
        layout.AddFocusable( back, 0, 0 );
        layout.AddFocusable( play, 1, 0 );
        layout.AddFocusable( scrubber, 2, 0 );

        // The panel starts hidden, so IsPaused is false until Show is called.
        pauseElements.transform.position = new Vector3( FAR_AWAY, FAR_AWAY, FAR_AWAY );

        if ( mainCam == null ) {
           mainCam = Camera.main;
        }
    }

    void OnAction( InputWrapperActions action ) {
        if( action == InputWrapperActions.select ) {
            if ( !IsPaused ) return;

            // If back has focus but no handler is attached, select falls through and hides the
            // panel.
            if ( layout.Focused == back && BackMenuEvent != null ) {
                BackMenuEvent();
            } else {
                StartCoroutine( Hide() );
            }
        }

        if( action == InputWrapperActions.back && IsPaused )
            StartCoroutine( Hide() );
    }

    void OnCursor( string direction ) {
        int dy = 0;
        int dx = 0;

        // An unknown direction leaves dx and dy at 0, so Move(0, 0) only refocuses the current
        // cell.
        if(direction == "left") dx = -1;
        if(direction == "right") dx = 1;
        if(direction == "up") dy = -1;
        if(direction == "down") dy = 1;

        // The move sound plays only when focus actually changed to another item.
        if( layout.Move( dy, dx ) ) UISounds.Instance.OnMove( transform.position, 0, 0 );
    }


    void OnDestroy() {
        InputWrapper.ActionEvent -= OnAction;
        InputWrapper.CursorEvent -= OnCursor;
    }

    public void SetData( VideoData data ) {
        title.text = data.Title;
        author.text = data.Author;
    }

    public void Show() {
        Ray ray = new Ray();
        ray.direction = mainCam.transform.forward;
        ray.origin = mainCam.transform.position;

        // Point 1.5 units in front of the camera; its height is then set to camera height so the
        // panel stays level.
        Vector3 pointPosition = ray.GetPoint( 1.5f );

        Debug.DrawRay( mainCam.transform.position, ray.direction, Color.red, 4f );

        pointPosition.y = mainCam.transform.position.y;

        pauseElements.transform.position = pointPosition;
        // LookAt turns the panel's forward axis toward the camera, and the 180° turn makes its
        // front face the viewer.
        pauseElements.transform.LookAt( mainCam.transform );
        pauseElements.transform.Rotate(0, 180, 0);

        UISounds.Instance.OnPause();
    }

    /// <summary>
    /// ResumeEvent fires first, and the panel leaves 0.1 s later, so IsPaused stays true during
    /// that wait.
    /// </summary>
    IEnumerator Hide() {
        if ( ResumeEvent != null )
            ResumeEvent( videoProgress, videoTime );

        UISounds.Instance.OnPause();
        yield return new WaitForSeconds( 0.1f );
        pauseElements.transform.position = new Vector3( FAR_AWAY, FAR_AWAY, FAR_AWAY );
    }

    /*** time and progress stuff ***/
    public void SetVideoDuration( float t ) {
        videoDuration = t;
        duration.text = FormatTime( videoDuration );
        time.text = FormatTime( 0 );
    }

    public void SetProgress( float t ) {
        videoTime = t;
        // Normalised position from 0 to 1; a duration of zero makes this division give infinity or
        // NaN.
        videoProgress = t / videoDuration; 
        time.text = FormatTime( videoTime );
        scrubber.SetProgress( videoProgress );
    }

    public void SetLoadProgress( float t ) {
        loadProgress = t;
        scrubber.SetLoadProgress( loadProgress );
    }

    public bool IsPaused {
        get {
            if ( pauseElements == null ) return false;
            // Only the x coordinate is checked, so any x other than FAR_AWAY counts as paused.
            return pauseElements.transform.position.x != FAR_AWAY; 
        }
    }

    public void Update() {
        if( IsPaused && layout.Focused == scrubber ) {
            float lastProgress = videoProgress;
            // For example, progress 0.5 with the axis fully right gives 0.51; the clamp keeps the
            // value within 0 to 1.
            float newProgress = videoProgress + InputWrapper.HorizontalAxis * REACTION_SPEED;
            newProgress = Mathf.Clamp01( newProgress );

            // Going through SetProgress recomputes videoProgress and updates both the time text
            // and the scrubber.
            SetProgress( newProgress * videoDuration );

            // The release event fires on the first frame without change after one or more frames
            // with change.
            if( lastProgress != videoProgress ) {
                if ( ScrubberEvent != null )
                    ScrubberEvent( videoProgress, videoTime );
                scrubbing = true;
            } else if ( scrubbing ) {
                scrubbing = false;

                if ( ScrubberReleasedEvent != null )
                    ScrubberReleasedEvent( videoProgress, videoTime );
            }
        }
    }
        
}
