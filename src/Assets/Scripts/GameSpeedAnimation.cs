/*
 * Keeps the named clip's playback speed matched to the game time scale, or to the unconstrained
 * scale when PlayerAnimation is set. Speed is written only when the scale has moved by more than
 * 0.01.
 */
using System;
using UnityEngine;
using aldetor;

public class GameSpeedAnimation : MonoBehaviour
{
    public string Animation;
    public bool PlayerAnimation;
    //----------
    // Internal Fields
    //----------
    private Animation anim;
    private float lastScale = -1;

    void Awake()
    {
        anim = GetComponentInChildren<Animation>();
        anim.cullingType = AnimationCullingType.BasedOnRenderers;
    }

    // Use this for initialization
    void OnEnable()
    {
        // -1 can't match any valid scale, so the first Update after enabling always writes the
        // speed.
        lastScale = -1;
    }

    // Update is called once per frame
    void Update()
    {
        float gameSpeed = TimeManager.TimeScale;
        if (PlayerAnimation)
        {
            gameSpeed = TimeManager.UnconstrainedTimeScale;
        }

        if (Math.Abs(lastScale - gameSpeed) > 0.01f)
        {
            anim[Animation].speed = gameSpeed;
            lastScale = gameSpeed;
        }
    }

}
