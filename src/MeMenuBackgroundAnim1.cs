/*
 * Draws an animated main-menu background in which clusters of particles drift outward from the
 * screen centre and leave fading trails. MeMenuBackgroundAnim1 drives the frame loop. When
 * accumulation is on, it points the shared camera at a render texture shown on a tagged plane. On
 * each fixed step it draws a full-screen, low-alpha black point over that texture before updating
 * the shapes. Each MeMenuBackgroundAnimShape owns an array of MeMenuBackgroundPointsInsideShape
 * particles, cycles their colours and widths, and feeds positions, widths and colours into one
 * VectorPoints set drawn around a screen-centred, rotating transform. Drag gestures set a decaying
 * spin speed that rotates the shapes and slows and widens their particles.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Owns the child shapes found in Start, and decides which shapes are drawn from
/// currentSelectableChapter. Most work is skipped unless the visual is active and the menu is the
/// main menu.
/// </summary>
public class MeMenuBackgroundAnim1 : MeVisualBase {

	/// <summary>
	/// Upper and lower bound for curRotationRevsPerSecond, which is clamped to [-1, 1] after each
	/// drag sample.
	/// </summary>
	static readonly float MAX_REVS_PER_SECOND = 1f;
    
    // Principle points
    [HideInInspector]
    public List<MeMenuBackgroundAnimShape> animShapes;
    /// <summary>
    /// Camera target while running. The plane material shows it, so frames pile up in it and are
    /// faded by the black fade point.
    /// </summary>
    public RenderTexture renderTexture;
    /// <summary>
    /// Camera target while paused, so paused frames do not pile up in the visible texture.
    /// </summary>
    public RenderTexture renderTextureOffscreen;
    public Texture clearTexture;
    public Material planeMaterial;
    /// <summary>
    /// Start turns this off when no plane tagged "FlatPlane" exists.
    /// </summary>
    public bool accumulateInTexture = true;
    protected GameObject flatPlane;
    public Color backgroundColor = Color.black;
    /// <summary>
    /// Alpha of the per-step fade in 0-255 units, divided by 255 in ResetInternals; the default 2
    /// gives about 0.0078 per step.
    /// </summary>
    public float textureAlphaPerRender = 2f;
    /// <summary>
    /// Carries leftover time between DoUpdate calls so the animation advances in steps of
    /// MeUtils.ONE_FRAME.
    /// </summary>
    float accumulatedTimeDelta;

    // Fade Points
    [HideInInspector]
    public VectorPoints textureFadePoints;
    [HideInInspector]
    public Color textureFadeColor;
    [HideInInspector]
    public Color textureFadeColorFaster;
    [HideInInspector]
    public Color textureFadeColorInstant;
    [HideInInspector]
    public Color textureCurrentFadeColor;
    /// <summary>
    /// Seconds since the last ResetInternals; the fade point draws solid black during the first
    /// three ONE_FRAME periods.
    /// </summary>
    [HideInInspector]
    float howLongActive;
    [HideInInspector]
    public GameObject textureFadeTransform;
    public Material textureFadeMaterial;

    // Center Points
    Vector2[] textureCenterPoint;

    /// <summary>
    /// Set by FadeOutParticles; once fadeOutTimeRemaining runs out, the faster fade colour is used
    /// until the next reset.
    /// </summary>
    bool isFadingOut;
    float fadeOutTimeRemaining;

    // Drag Stuff
    public float maxAngleChangePerFrame = 1f;
    /// <summary>
    /// Spin speed built from drags. DoUpdate decays it toward zero on every step and zeroes it on
    /// reset.
    /// </summary>
    float curRotationRevsPerSecond;
    public bool isDragInProgress;
    protected Vector3 lastDragLocation;
    protected Vector3 startDragLocation;
    protected Vector3 newDragLocation;
    protected Vector3 rotCenterPoint;
    float lastDragRotation;
    /// <summary>
    /// Set by ContinueDrag and cleared when DoUpdate uses the sample, so several moves between
    /// steps become one sample from lastDragLocation to the newest point.
    /// </summary>
    bool dragNeedsToBeProcessed;

    // Chapter Selection Stuff
    public MeMainGUI.UI_BTN_TYPE currentSelectableChapter = MeMainGUI.UI_BTN_TYPE.DEFAULT;
    

    /// <summary>
    /// Starts a drag only when none is active; a second call during a drag is ignored.
    /// lastDragRotation starts at 0, and Mathf.Sign(0) is 1, so the first positive angle is blended
    /// into the spin right away.
    /// </summary>
    public virtual void BeginDrag(Vector3 newPoint, Vector3 rotationCenterPoint)
    {
        if (!isDragInProgress)
        {
            isDragInProgress = true;
            lastDragLocation = newPoint;
            startDragLocation = newPoint;
            rotCenterPoint = rotationCenterPoint;
            lastDragRotation = 0f;
            dragNeedsToBeProcessed = false;
        }
    }

    /// <summary>
    /// Only records the newest point. The angle is worked out on the next fixed step in DoUpdate,
    /// and calls made without BeginDrag are ignored.
    /// </summary>
    public virtual void ContinueDrag(Vector3 newPoint)
    {
        if (isDragInProgress)
        {
            dragNeedsToBeProcessed = true;
            newDragLocation = newPoint;
        }
    }


    /// <summary>
    /// Ends the drag but keeps curRotationRevsPerSecond, so the spin keeps going and decays in
    /// DoUpdate.
    /// </summary>
    public virtual void EndDrag()
    {
        if (isDragInProgress)
        {
            isDragInProgress = false;
        }
    }

    /// <summary>
    /// Re-fetches the camera and reapplies the render target that matches the paused state, since a
    /// new camera would otherwise draw straight to the screen.
    /// </summary>
    public override void HandleResolutionChange()
    {
        Vector.SetCamera();
        Camera myCam = Vector.GetCamera();
        if (accumulateInTexture && isActive && myCam != null)
        {
            if (isPaused)
                myCam.targetTexture = renderTextureOffscreen;
            else
                myCam.targetTexture = renderTexture;
        }
    }

    public override void ResetEverything()
    {
        base.ResetEverything();
        ResetInternals();
    }

    /// <summary>
    /// Rebuilds every shape's particles, then sets up the plane, the camera target and the fade
    /// point, but only when active on the main menu. Shape names are 1-based, e.g. index 0 becomes
    /// "MeAnimShapes1_1".
    /// </summary>
    void ResetInternals()
    {

        isFadingOut = false;
        fadeOutTimeRemaining = 0f;
        // Redistribute chapter selection stuff
        for (int i = 0; i < animShapes.Count; i++)
        {
            animShapes[i].RestartLine("MeAnimShapes1_" + (i + 1).ToString(), this.visualIntensity);
        }

        // When inactive or off the main menu, the shapes are rebuilt but the texture, camera and
        // fade point are left as they are.
        if (!isActive || !MeditationManager.GetInstance().IsCurrentlyMainMenu())
        {
            
            return;
        }


        // Make sure to restart/cleanup the texture on the background quad
        if (accumulateInTexture && flatPlane != null)
        {
            planeMaterial.mainTexture = renderTexture;
            flatPlane.renderer.material = planeMaterial;
            flatPlane.renderer.enabled = true;

            if (renderTexture != null)
                Graphics.Blit(clearTexture, renderTexture);
        }
        else if (flatPlane != null)
        {
            // Without accumulation the plane is hidden and the particles draw straight to the
            // screen.
            flatPlane.renderer.enabled = false;
        }

        // SetCamera is used as a fallback when no camera is set yet.
        if (accumulateInTexture && renderTexture != null)
        {
            Camera theCam = Vector.GetCamera();
            if (theCam == null)
                theCam = Vector.SetCamera();
            theCam.targetTexture = renderTexture;
        }

        // Fading point shape
        accumulatedTimeDelta = 0f;
        // Destroys any earlier fade line before making a new one, so repeated resets do not leave
        // old lines behind.
        if(textureFadePoints != null)
            Vector.DestroyLine(ref textureFadePoints);
        howLongActive = 0f;
        // Three fade colours: the normal trail fade, a faster one of 6.25/255 alpha for fade-out,
        // and opaque black for the first frames.
        float tempAlphaValue = (textureAlphaPerRender / 255f);
        textureFadeColor = new Color(0f, 0f, 0f, tempAlphaValue);
        textureFadeColorFaster = new Color(0f, 0f, 0f, (5 * 1.25f) / 255f);
        textureFadeColorInstant = Color.black;
        // One point at the origin, twice as wide as the longer screen side, drawn around a
        // transform at the screen centre so it covers the whole screen.
        float length = 2.0f * Mathf.Max(Screen.height, Screen.width); 
        textureCenterPoint = new Vector2[1];
        textureFadePoints = new VectorPoints("Background_Fade_Point", textureCenterPoint, textureFadeMaterial, length);

        Vector.SetColor(textureFadePoints, textureFadeColor);
        if (textureFadeTransform != null)
            GameObject.Destroy(textureFadeTransform);
        // The old transform object is destroyed first, so each reset keeps one fade transform.
        textureFadeTransform = new GameObject();
        Vector3 centerScreen = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        textureFadeTransform.transform.position = centerScreen;

        curRotationRevsPerSecond = 0f;

    }

    /// <summary>
    /// Reacts only when base.SetActive really changed isActive. Turning on rebuilds everything, and
    /// turning off tears down shapes, the fade line and the camera target.
    /// </summary>
    public override void SetActive(bool newValue, float timeOffset)
    {
        bool oldValue = isActive;
        base.SetActive(newValue, timeOffset);

        if (isActive == oldValue)
            return;

        if (newValue)
        {
            ResetInternals();
        }
        else
        {
            // Cleanup
            for (int i = 0; i < animShapes.Count; i++)
            {
                animShapes[i].CleanUpAndDelete();
            }

            // The shared plane is left alone once another visual has put its own material on it.
            if (flatPlane != null && flatPlane.renderer.material == planeMaterial)
            {
                flatPlane.renderer.enabled = false;
                flatPlane.renderer.material = null;
            }

            Camera theCam = Vector.GetCamera();
            if (theCam != null)
                theCam.targetTexture = null;

            if (textureFadePoints != null)
                Vector.DestroyLine(ref textureFadePoints);

            textureCenterPoint = null;
            textureFadePoints = null;

            if (textureFadeTransform != null)
                GameObject.Destroy(textureFadeTransform);
            
        }
    }

    
    /// <summary>
    /// Swaps the camera target only when the paused state really changed and the visual is active
    /// on the main menu.
    /// </summary>
    protected override void SetPaused(bool newValue)
    {
        bool wasPaused = isPaused;
        base.SetPaused(newValue);

        if (!isActive || !MeditationManager.GetInstance().IsCurrentlyMainMenu())
        {
            return;
        }

        Camera theCam = Vector.GetCamera();

        if (accumulateInTexture && isActive && wasPaused != isPaused && theCam != null)
        {
            if (isPaused)
                theCam.targetTexture = renderTextureOffscreen;
            else
                theCam.targetTexture = renderTexture;
        }

    }
    
	/// <summary>
	/// Collects shape components from the first level of children, finds the shared plane, and
	/// scales the shapes' inspector values per device. It runs before the shapes are rebuilt in
	/// ResetInternals, so the scaled values are used.
	/// </summary>
	private void Start()
	{
		MeMenuBackgroundAnimShape[] childShapes = MeUtils.FindFirstChildComponents<MeMenuBackgroundAnimShape>(this.gameObject);
		animShapes = new List<MeMenuBackgroundAnimShape>();
		foreach(MeMenuBackgroundAnimShape shape in childShapes)
		{
			animShapes.Add(shape);
		}
        // Without a tagged plane the render texture can't be shown, so accumulation is turned off.
        flatPlane = GameObject.FindGameObjectWithTag("FlatPlane");
        if (flatPlane == null)
        {
            Debug.Log("ERROR - No flat plane was found for rendering in visual: " + nameDisplay);
            // Nothing would show the texture, so the particles are drawn as lines.
            accumulateInTexture = false;
        }
        else
        {
            flatPlane.renderer.enabled = false;
        }

        // Scale the particle settings for the current device
        if (MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_OLD)
        {
            // Old iPhones get fewer, smaller, faster-sleeping particles. Casts truncate, e.g.
            // numPointsInsideCircle 50 becomes 12 and pointWidthMax 12 becomes 6.
            for (int i = 0; i < animShapes.Count; i++)
            {
                MeMenuBackgroundAnimShape shape = animShapes[i];
                shape.minSleepTimeOnParticles *= 0.4f;
                shape.maxSleepTimeOnParticles *= 0.4f;
                shape.pointWidthMax = (int)(0.5f * shape.pointWidthMax);
                shape.pointWidthMin = (int)(0.5f * shape.pointWidthMin);
                shape.numPointsInsideCircle = (int)(0.25f * shape.numPointsInsideCircle);
                shape.minOutVelOfParticles = 0.9f * shape.minOutVelOfParticles;
                shape.maxOutVelOfParticles = 0.9f * shape.maxOutVelOfParticles;
                shape.minMoveOutTimeOfParticles = (int)(0.5f * shape.minMoveOutTimeOfParticles);
                shape.maxMoveOutTimeOfParticles = (int)(0.5f * shape.maxMoveOutTimeOfParticles);
            }
        }
        else if (MeUtils.currentDeviceType == MeUtils.DeviceType.IPHONE_NEW)
        {
            // Newer iPhones keep 65% of the particles and widen each point by 2.
            for (int i = 0; i < animShapes.Count; i++)
            {
                MeMenuBackgroundAnimShape shape = animShapes[i];
                shape.minSleepTimeOnParticles *= 0.6f;
                shape.maxSleepTimeOnParticles *= 0.6f;
                shape.pointWidthMax += 2;
                shape.pointWidthMin += 2;
                shape.numPointsInsideCircle = (int)(0.65f * shape.numPointsInsideCircle);
            }
        }
        else if (MeUtils.currentDeviceType == MeUtils.DeviceType.IPAD3)
        {
            for (int i = 0; i < animShapes.Count; i++)
            {
                MeMenuBackgroundAnimShape shape = animShapes[i];
                // iPad 3 doubles widths and speeds, e.g. widths 6..12 become 12..24, and move-out
                // times grow by 30%.
                shape.pointWidthMax = (int)(2f * shape.pointWidthMax);
                shape.pointWidthMin = (int)(2f * shape.pointWidthMin);
                shape.minMoveOutTimeOfParticles = (int)(1.3f * shape.minMoveOutTimeOfParticles);
                shape.maxMoveOutTimeOfParticles = (int)(1.3f * shape.maxMoveOutTimeOfParticles);
                shape.minOutVelOfParticles = 2f * shape.minOutVelOfParticles;
                shape.maxOutVelOfParticles = 2f * shape.maxOutVelOfParticles;
            }
        }
	}
    

    /// <summary>
    /// Sends the base class's maxDesiredLength to every shape after the base call updates it.
    /// </summary>
    public override void SetDesiredLength(float newValue)
    {
        base.SetDesiredLength(newValue);
        for (int i = 0; i < animShapes.Count; i++)
        {
            animShapes[i].SetMaxVisDuration(maxDesiredLength);
        }
    }

    /// <summary>
    /// Gives every particle in every shape the same countdown, which CalculateAlpha turns into a
    /// fade to zero. The background then switches to the faster fade colour once fadeOutTime has
    /// passed.
    /// </summary>
    public void FadeOutParticles(float fadeOutTime)
    {
        for (int i = 0; i < animShapes.Count; i++)
        {
            for (int j = 0; j < animShapes[i].insidePointsCircles.Length; j++)
            {
                MeMenuBackgroundPointsInsideShape pointShape = animShapes[i].insidePointsCircles[j];
                pointShape.mySpecialFadeOutCountdown = fadeOutTime;
                pointShape.mySpecialFadeOutMax = fadeOutTime;
            }
        }
        isFadingOut = true;
        fadeOutTimeRemaining = fadeOutTime;
    }

    /// <summary>
    /// Runs at most one fixed step per call. Leftover time is carried over, and a call that doesn't
    /// finish a step only hides the shapes, so they are drawn only on step calls.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (!isActive || !MeditationManager.GetInstance().IsCurrentlyMainMenu())
        {
            return;
        }

        // realTimeDelta keeps the raw delta for colour cycling, while particles move by the fixed
        // step.
        accumulatedTimeDelta += timeDelta;
        float realTimeDelta = timeDelta;
        float frameDelta = 0f;
        bool isJustStarting = false;

        // Setup the background fading
        if (howLongActive <= MeUtils.ONE_FRAME * 3f)
        {
            // The first frames draw opaque black, which wipes the accumulated texture clean.
            isJustStarting = true;
            Vector.SetColor(textureFadePoints, textureFadeColorInstant);
        }
        else if (isFadingOut)
        {
            // While the fade-out countdown runs, the colour set earlier stays in place; after it,
            // the faster colour clears trails more quickly.
            if (fadeOutTimeRemaining > 0f)
                fadeOutTimeRemaining -= timeDelta;
            else
                Vector.SetColor(textureFadePoints, textureFadeColorFaster);
        }
        else
        {
            Vector.SetColor(textureFadePoints, textureFadeColor);
        }
        howLongActive += timeDelta;

        // Only one ONE_FRAME is taken off, so a long gap spreads over later calls instead of
        // running several steps at once.
        if (accumulatedTimeDelta > MeUtils.ONE_FRAME)
        {
            accumulatedTimeDelta -= MeUtils.ONE_FRAME;
            frameDelta = MeUtils.ONE_FRAME;

            // Draw the backwards fade
            Vector.Active(textureFadePoints, true);
            // The low-alpha black point is drawn over the accumulated texture on each step; older
            // particle positions fade into trails.
            Vector.DrawPoints(textureFadePoints, textureFadeTransform.transform);

            // Handle the drag gestures
            if (dragNeedsToBeProcessed)
            {
                dragNeedsToBeProcessed = false;

                // Calculate the new rotation
                Vector3 direction1 = lastDragLocation - rotCenterPoint;
                // Both vectors are measured from the rotation centre given to BeginDrag. The Atan2
                // difference is the angle swept since the last sample, turned into degrees.
                Vector3 direction2 = newDragLocation - rotCenterPoint;

                float angle = Mathf.Atan2(direction2.y, direction2.x)
                    - Mathf.Atan2(direction1.y, direction1.x);
                angle *= Mathf.Rad2Deg;

                // A sample is blended in only when it turns the same way as the previous one. On a
                // reversal only the new angle is stored, so one jitter can't flip the spin.
                if (Mathf.Sign(angle) == Mathf.Sign(lastDragRotation))
                {
                    // The lerp factor is frameDelta/1.3 and the result is clamped to
                    // ±MAX_REVS_PER_SECOND. For example, with a speed of 0, an angle of 10 and
                    // frameDelta 0.02, newRevValue is 0.2 and the speed becomes 0.2 × 0.02/1.3 ≈
                    // 0.003.
                    float newRevValue = angle * frameDelta;

                    // Smooth existing rotation with last touch gesture
                    curRotationRevsPerSecond = Mathf.Lerp(curRotationRevsPerSecond, newRevValue,
                                                          Mathf.Clamp(frameDelta / 1.3f, 0f, 1f));
                    curRotationRevsPerSecond = Mathf.Clamp(curRotationRevsPerSecond,
                                                           -MAX_REVS_PER_SECOND, MAX_REVS_PER_SECOND);
                }
                lastDragRotation = angle;
                lastDragLocation = newDragLocation;
            }

            // Amortize the rotation change over a period
            curRotationRevsPerSecond = Mathf.Lerp(curRotationRevsPerSecond, 0f, frameDelta / 3f);

            // Figure out this time deltas rotation value
            float curRotation = curRotationRevsPerSecond / frameDelta;

            // The decay lerps the speed toward 0 by frameDelta/3 per step. curRotation is that
            // speed divided by frameDelta, given to each shape as degrees to turn this step; e.g.
            // 0.1 at frameDelta 0.02 gives 5. Only shapes for the current chapter are updated and
            // shown; the others are hidden and keep their state.
            for (int i = 0; i < animShapes.Count; i++)
            {
                if (animShapes[i].whichChapterItAppliesTo == currentSelectableChapter)
                {
                    Vector.Active(animShapes[i].theInsidePoints, true);
                    animShapes[i].DoUpdate(frameDelta, realTimeDelta, curRotation);
                }
                else
                {
                    Vector.Active(animShapes[i].theInsidePoints, false);
                }
            }
        }
        else
        {
            // Between steps the fade point is still drawn during the first frames, so the black
            // clear is not missed.
            if (isJustStarting)
            {
                Vector.Active(textureFadePoints, true);
                Vector.DrawPoints(textureFadePoints, textureFadeTransform.transform);
            }
            else
            {
                Vector.Active(textureFadePoints, false);
            }

            for (int i = 0; i < animShapes.Count; i++)
            {
                Vector.Active(animShapes[i].theInsidePoints, false);
            }
        }
    }

    public void HandleRotationAdjusted(float previousValue, float deltaValue)
    {
    }

}

/// <summary>
/// One particle's life cycle. A negative activityTime counts down its sleep. From 0 up to myMaxLife
/// it moves outward at a fixed velocity, fading in at the start and out near the end.
/// </summary>
[System.Serializable]
public class MeMenuBackgroundPointsInsideShape
{           
    public Vector2 targetOffset;
    public Vector2 currentPos;
    Vector2 spawnPoint;
    Vector2 currentOutVel;
    /// <summary>
    /// Below zero the particle sleeps; it restarts its life when this reaches myMaxLife.
    /// </summary>
    public float activityTime;
    public float myMaxLife;
    public float mySleepTime;
    public float myMoveOutwardTime;
    public float myOutSpeed;
    public float myAlphaValue;
    public float myWidth;
    public float myBaseWidth;
    public float myCurModifiedBaseWidth;
    /// <summary>
    /// Set to 90% of the move-out time, so the last 10% of each life fades alpha down to zero.
    /// </summary>
    public float beginFadeOutTime;
    public float endFadeInTime;
    public Color myColor;
    public float myChanceForAltColor;
    public float myGrowthRate;
    public float activityStartTime;
    public float activityEndFadeInTime;

    public MeVisualBase.meIntensity myIntensity;
    /// <summary>
    /// Set by FadeOutParticles. While it is above zero it overrides the normal alpha curve, and
    /// ResetPointValues zeroes it.
    /// </summary>
    public float mySpecialFadeOutCountdown;
    public float mySpecialFadeOutMax;

    /// <summary>
    /// Picks the alternate colour with probability myChanceForAltColor; a chance of 0 always picks
    /// color1.
    /// </summary>
    public void PickRandomColor(Color color1, Color color2)
    {
        float rndValue = UnityEngine.Random.value;
        if (myChanceForAltColor > 0f && rndValue <= myChanceForAltColor)
        {
            myColor = color2;
        }
        else
        {
            myColor = color1;
        }
    }

    /// <summary>
    /// Picks a random angle and a target on the circle at that angle. At HIGH intensity there is no
    /// offset; otherwise a random offset within ±radius/10 on each axis skews the direction.
    /// Velocity is (target − offset) × myOutSpeed from the origin.
    /// </summary>
    public void PickRandomPos(float circleRadius)
    {
        float rndPointSpawn = UnityEngine.Random.Range(0.0f, 1.0f) * MeUtils.TWOPI;
        Vector2 targetPoint;
        targetPoint = new Vector2();
        MeUtils.CalcPointOnCircle(ref targetPoint, rndPointSpawn, circleRadius);
        if (this.myIntensity == MeVisualBase.meIntensity.HIGH)
        {
            MeUtils.CalcPointOnCircle(ref spawnPoint, rndPointSpawn, circleRadius / 10f);
        }
        else
        {
            spawnPoint.x = targetPoint.x;
            spawnPoint.y = targetPoint.y;
        }

        if (this.myIntensity == MeVisualBase.meIntensity.HIGH)
        {
            targetOffset = new Vector2(0f, 0f);
        }
        else 
        {
            float offsetRadius = circleRadius / 10f;
            targetOffset.x = UnityEngine.Random.Range(-offsetRadius, offsetRadius);
            targetOffset.y = UnityEngine.Random.Range(-offsetRadius, offsetRadius);
        }
        currentOutVel = (targetPoint - targetOffset) * myOutSpeed;
        // A particle picked while already active is placed as if it had flown for activityTime,
        // and its fade-in starts now. A sleeping one starts at the origin and fades in over the
        // first 5% of its move-out time.
        if (activityTime >= 0f)
        {
            activityStartTime = activityTime;
            activityEndFadeInTime = activityTime + (this.myMoveOutwardTime * 0.05f);
            currentPos = currentOutVel * activityTime;
        }
        else
        {
            activityStartTime = 0f;
            activityEndFadeInTime = this.myMoveOutwardTime * 0.05f;
            currentPos = new Vector2(0f, 0f);
        }

    }

    /// <summary>
    /// Times and speed are kept at or above their minimums (0.25 s and 0.1), so the alpha and width
    /// divisions never use zero move-out times. myMaxLife equals the move-out time;
    /// pointMoveInwardTime is not stored.
    /// </summary>
    public void ResetPointValues(float circleRadius, float startingWidth, float pointSleepTime,
    float pointMoveInwardTime, float pointMoveOutwardTime, float pointOutSpeed,
    Color curColor, Color curColorAlternate, float chanceForAltColor, MeVisualBase.meIntensity intensity, float particleGrowthRate,
    float initialWidthModifier)
    {
        this.myIntensity = intensity;
        this.myChanceForAltColor = chanceForAltColor;
        this.myGrowthRate = particleGrowthRate;

        this.myMoveOutwardTime = Mathf.Max(pointMoveOutwardTime, 0.25f);
        this.mySleepTime = Mathf.Max(pointSleepTime, 0.25f);
        this.myOutSpeed = Mathf.Max(0.1f, pointOutSpeed);
        this.myMaxLife = this.myMoveOutwardTime;
        this.myWidth = startingWidth / 2f;
        this.myBaseWidth = startingWidth;
        // The starting width uses initialWidthModifier, e.g. 8 × 3 = 24. Later lives use the
        // shape's widthMultiplier in UpdatePoint.
        myCurModifiedBaseWidth = myBaseWidth * initialWidthModifier;
        this.mySpecialFadeOutCountdown = 0f;
        this.mySpecialFadeOutMax = 0f;

        // Special - test condition for an inverted inward movement (shrinking)
        float rndActivityTime = UnityEngine.Random.Range(-0.6f, 0.3f) * 
            this.myMoveOutwardTime;
        // Random start in [-0.6, 0.3] × move-out time, e.g. [-2.4, 1.2] for 4 s. Particles start
        // staggered: some asleep, some partway through a life.
        activityTime = rndActivityTime;

        PickRandomPos(circleRadius);

        PickRandomColor(curColor, curColorAlternate);
        
        endFadeInTime = 0f;
        beginFadeOutTime = this.myMoveOutwardTime * 0.9f;

        CalculateAlpha();


    }


    /// <summary>
    /// Branches are checked in order. A special fade maps countdown/max(1, max) to alpha, so a 0.5
    /// s fade starts at alpha 0.5. Past beginFadeOutTime alpha falls linearly, e.g. move-out 4,
    /// begin 3.6, time 3.8 gives 0.5. Next comes the fade-in ramp, then 0 while asleep, else 1.
    /// </summary>
    public void CalculateAlpha()
    {
        if (this.mySpecialFadeOutMax > 0f)
        {
            float highestBound = Mathf.Max(1f, mySpecialFadeOutMax);
            this.myAlphaValue = Mathf.Lerp(0f, 1f, mySpecialFadeOutCountdown / highestBound);
        }
        else if (this.activityTime > beginFadeOutTime)
            this.myAlphaValue = 1f - ((this.activityTime - beginFadeOutTime) / (this.myMaxLife - beginFadeOutTime));
        else if(this.activityTime >= activityStartTime && activityTime < activityEndFadeInTime)
            this.myAlphaValue = (this.activityTime - activityStartTime) / (activityEndFadeInTime - activityStartTime);
        else if(this.activityTime <= 0f)
            this.myAlphaValue = 0f;
        else
            this.myAlphaValue = 1f;


    }

    /// <summary>
    /// Grows from the modified base width to base × myGrowthRate across the move-out time. With
    /// base 24, growth 1.5 and time 2 of 4, the width is 30; while asleep it stays at the base.
    /// </summary>
    public void CalculateWidth()
    {
        if (this.activityTime <= 0f)
            this.myWidth = myCurModifiedBaseWidth;
        else
        {
            float percentTime = this.activityTime / this.myMoveOutwardTime;
            this.myWidth = Mathf.Lerp(myCurModifiedBaseWidth, myCurModifiedBaseWidth * this.myGrowthRate,
                percentTime);
        }
    }

    public bool IsAsleep()
    {
        return (this.activityTime < 0f);
    }

    /// <summary>
    /// Advances time by deltaTime. At end of life the particle goes to sleep for mySleepTime, picks
    /// a new direction and colour, and takes the shape's current width multiplier. It moves only
    /// while awake. The target argument is not read here.
    /// </summary>
    public void UpdatePoint(Vector2 target, float deltaTime, float circleRadius,
        Color curColor, Color curColorAlternate, float widthMultiplier)
    {
        
        this.activityTime += deltaTime;
        
        // activityTime is negative when PickRandomPos runs, so the new life starts at the origin
        // with a fade-in from 0.
        if (this.activityTime >= this.myMaxLife)
        {
            activityTime = -mySleepTime;
            PickRandomPos(circleRadius);
            PickRandomColor(curColor, curColorAlternate);
            myCurModifiedBaseWidth = this.myBaseWidth * widthMultiplier;
        }
        else if (this.activityTime >= 0f)
        {
            this.currentPos = this.currentPos + (currentOutVel * deltaTime);
        }
            

        // The special countdown uses Unity's frame time, not the slowed deltaTime passed in, and
        // stops at zero.
        if (this.mySpecialFadeOutCountdown > 0f)
        {
            this.mySpecialFadeOutCountdown -= Time.deltaTime;
            this.mySpecialFadeOutCountdown = Mathf.Max(0f, this.mySpecialFadeOutCountdown);
        }

        
        CalculateAlpha();
        CalculateWidth();
        
   }

}

/// <summary>
/// A single cluster of particles with its own colour cycle and size. RestartLine must run before
/// DoUpdate, because it allocates the arrays that SetupShapes and DoUpdate fill.
/// </summary>
public class MeMenuBackgroundAnimShape : MonoBehaviour {

    // Details on the sub-particle points
    protected float[] insidePointsWidths;
    /// <summary>
    /// Same length as insidePointsPoints, insidePointsWidths and insidePointsColors; index i in
    /// each belongs to the same particle.
    /// </summary>
    public MeMenuBackgroundPointsInsideShape[] insidePointsCircles;
    [HideInInspector]
    public Vector2 targetCurrent;
    [HideInInspector]
    public float targetRotation;
    [HideInInspector]
    public Vector2 centerStart;
    [HideInInspector]
    public Vector2 centerCurrent;
    [HideInInspector]
    public Vector2 centerEnd;
    [HideInInspector]
    public int colorEndIndex;
    [HideInInspector]
    public Color colorStart;
    [HideInInspector]
    public Color colorEnd;
    [HideInInspector]
    public Color colorCurrent;
    [HideInInspector]
    public Color colorCurrentAlternate;
    [HideInInspector]
    public float curTime;
    [HideInInspector]
    public VectorPoints theInsidePoints;
    protected Vector2[] insidePointsPoints;
    protected Color[] insidePointsColors;
    /// <summary>
    /// Colours cycled over colorLoopTime. alternateColors is matched by index and is replaced by
    /// colors when shorter.
    /// </summary>
    public Color[] colors;
    public Color[] alternateColors;

    // Variables
    public int numPointsInsideCircle = 50;
    /// <summary>
    /// Integer range for the cluster diameter; Random.Range with ints leaves out the max, so
    /// 100..299 by default.
    /// </summary>
    public int screenSizeMin = 100;
    public int screenSizeMax = 300;
    [HideInInspector]
    public int screenSizeCurrent = 200;
    [HideInInspector]
    public float currentWidth = 10f;
    public int pointWidthMin = 6;
    public int pointWidthMax = 12;
    public Material mat;
    public float minSleepTimeOnParticles = 2.0f;
    public float maxSleepTimeOnParticles = 2.0f;

    public float minMoveInTimeOfParticles = 1.0f;
    public float maxMoveInTimeOfParticles = 2.0f;

    public float minMoveOutTimeOfParticles = 4.0f;
    public float maxMoveOutTimeOfParticles = 6.0f;

    public float minOutVelOfParticles = 3.0f;
    public float maxOutVelOfParticles = 6.0f;

    public float chanceForAltColor = 0.25f;
    public float particleGrowthRate = 1.5f;
    /// <summary>
    /// Controls the starting width multiplier of 3 in SetupShapes and the per-colour width changes
    /// in ComputeCurrentColor.
    /// </summary>
    public bool useVariableWidth = true;

    protected float avgLifeTimeOfParts;
	protected float testTime;
    protected float maxVisDuration;
    protected MeVisualBase.meIntensity curIntensity;

    public float colorLoopTime = 30f;
    protected GameObject myTransform;
    /// <summary>
    /// Width multiplier that particles take when they start a new life; it changes with the colour
    /// index.
    /// </summary>
    protected float widthMultiplier;
    public MeMainGUI.UI_BTN_TYPE whichChapterItAppliesTo = MeMainGUI.UI_BTN_TYPE.DEFAULT;
    /// <summary>
    /// Colour index for the last random width pick, so middle colours choose a new multiplier only
    /// once per colour.
    /// </summary>
    protected int lastColorIndexWidthChange = 0;

    public void SetMaxVisDuration(float newValue)
    {
        this.maxVisDuration = newValue;
    }

    /// <summary>
    /// Destroys any earlier line and transform, then reallocates arrays for numPointsInsideCircle
    /// particles and rebuilds them. Because the int overload of Random.Range leaves out the max,
    /// currentWidth is in pointWidthMin..pointWidthMax−1.
    /// </summary>
    public void RestartLine(string lineName, MeVisualBase.meIntensity intensity)
    {
        this.curIntensity = intensity;
        
        if (this.theInsidePoints != null)
            Vector.DestroyLine(ref this.theInsidePoints);
        currentWidth = UnityEngine.Random.Range(pointWidthMin, pointWidthMax);

        insidePointsPoints = new Vector2[numPointsInsideCircle];
        insidePointsWidths = new float[numPointsInsideCircle];
        insidePointsColors = new Color[numPointsInsideCircle];
        theInsidePoints = new VectorPoints(lineName + "InnerPoints", insidePointsPoints, this.mat, currentWidth);
        
        if (myTransform != null)
            GameObject.Destroy(myTransform);
        myTransform = new GameObject();

        // With no colours set, white and green are used and alternate colours are turned off.
        if (colors.Length == 0)
        {
            Debug.Log("No colors defined. Using 2 defaults.");
            colors = new Color[2];
            colors[0] = Color.white;
            colors[1] = Color.green;
            this.chanceForAltColor = 0f;
        }

		colorStart = colors[0];
		// The modulo keeps a one-colour array in range.
		colorEnd = colors[1 % colors.Length];
		colorCurrent = colors[0];
        // Without an alternate for each colour, the colours stand in as their own alternates.
        if (alternateColors.Length < colors.Length)
            alternateColors = colors;
        colorCurrentAlternate = alternateColors[0];
		colorEndIndex = 1;
		
		// Sums of the max and min phase times, e.g. 6+2+2 and 4+1+2 give (7+10)/1.5 ≈ 11.3.
		float lifeTimeA = maxMoveOutTimeOfParticles + maxMoveInTimeOfParticles + maxSleepTimeOnParticles;
		float lifeTimeB = minMoveOutTimeOfParticles + minMoveInTimeOfParticles + minSleepTimeOnParticles;
		avgLifeTimeOfParts = (lifeTimeB + lifeTimeA) / 1.5f;
		
		SetupShapes();
		curTime = 0f;
        this.testTime = 0f;
        widthMultiplier = 1f;
        lastColorIndexWidthChange = 0;
	
	}

    /// <summary>
    /// Releases the line, arrays and transform. RestartLine must run before the next DoUpdate.
    /// </summary>
    public void CleanUpAndDelete()
    {
        if (this.theInsidePoints != null)
            Vector.DestroyLine(ref this.theInsidePoints);
        this.insidePointsWidths = null;
        this.insidePointsCircles = null;
        this.insidePointsColors = null;
        GameObject.Destroy(myTransform);
        myTransform = null;
        this.curTime = 0f;
    }

    /// <summary>
    /// Picks a new cluster size and builds every particle from random values in the shape's ranges.
    /// It relies on insidePointsColors already being sized by RestartLine.
    /// </summary>
    public void SetupShapes()
    {
        // Recalc target point for the circle group
        screenSizeCurrent = UnityEngine.Random.Range(screenSizeMin, screenSizeMax);
        float circleRadius = screenSizeCurrent / 2f;
        targetRotation = UnityEngine.Random.Range(0.0f, 36f) * MeUtils.TWOPI;
        MeUtils.CalcPointOnCircle(ref targetCurrent, targetRotation, circleRadius);

        insidePointsWidths = new float[numPointsInsideCircle];
        insidePointsCircles = new MeMenuBackgroundPointsInsideShape[numPointsInsideCircle];

        for (int i = 0; i < numPointsInsideCircle; i++)
        {
            // Colours start at alpha 0, so nothing shows until the first update sets each
            // particle's alpha.
            insidePointsColors[i] = new Color(
                colorCurrent.r, colorCurrent.g, colorCurrent.b, 0f);

            // Int overload, so widths run from pointWidthMin to pointWidthMax−1.
            float curWidth = UnityEngine.Random.Range(pointWidthMin, pointWidthMax);
            float curSleepTime = UnityEngine.Random.Range(minSleepTimeOnParticles, maxSleepTimeOnParticles);
            float curMoveInTime = UnityEngine.Random.Range(minMoveInTimeOfParticles, maxMoveInTimeOfParticles);
            float curMoveOutTime = UnityEngine.Random.Range(minMoveOutTimeOfParticles, maxMoveOutTimeOfParticles);
            float curOutVel = UnityEngine.Random.Range(minOutVelOfParticles, maxOutVelOfParticles);
            float widthModifier = (this.useVariableWidth) ? 3f : 1f;
            insidePointsCircles[i] = new MeMenuBackgroundPointsInsideShape();
            insidePointsCircles[i].ResetPointValues(circleRadius, curWidth, curSleepTime,
            curMoveInTime, curMoveOutTime, curOutVel, this.colorCurrent, this.colorCurrentAlternate, 
                this.chanceForAltColor, this.curIntensity, this.particleGrowthRate, widthModifier);
            insidePointsWidths[i] = curWidth;
                           
        }
    }

    /// <summary>
    /// Splits colorLoopTime into colors.Length+1 slots, and the last slot wraps to colour 0. With 3
    /// colours and 30 s, slots are 7.5 s and curTime 25 gives index 3 % 3 = 0. The width multiplier
    /// is 2 for the first colour, 4.75 for the last, and random 1–1.7 for others.
    /// </summary>
    public void ComputeCurrentColor()
    {
		float timePerColor = this.colorLoopTime / (colors.Length+1);
        int colorIndex = (int)((curTime % this.colorLoopTime) / timePerColor);
        colorIndex = colorIndex % colors.Length;

        this.colorCurrent = this.colors[colorIndex];
        this.colorCurrentAlternate = this.alternateColors[colorIndex];
		
		if (!this.useVariableWidth)
		{
			this.widthMultiplier = 1f;
		}
		else if(colorIndex == 0)
		{
			this.widthMultiplier = 2f;
            lastColorIndexWidthChange = colorIndex;
		}
		else if (colorIndex >= colors.Length - 1)
		{
			this.widthMultiplier = 4.75f;
            lastColorIndexWidthChange = colorIndex;
		}
		else
		{
            if (lastColorIndexWidthChange != colorIndex)
            {
                lastColorIndexWidthChange = colorIndex; 
                this.widthMultiplier = UnityEngine.Random.Range(1f, 1.7f);
            }
		}
    }

    /// <summary>
    /// Advances the colour cycle on real time and moves particles on the fixed step, slowed by
    /// spin. It then writes positions, colours and widths to the line and draws it around a
    /// screen-centred transform turned by newRotation degrees.
    /// </summary>
    public void DoUpdate(float clampedTimeDelta, float realTimeDelta, float newRotation)
    {
		this.curTime += realTimeDelta;
		ComputeCurrentColor();

        // Handle Position over timeDeltaA
        targetRotation -= (clampedTimeDelta / 6f) * MeUtils.TWOPI;
        // The target turns one full circle per 6 seconds of step time on a radius of an eighth of
        // the cluster size.
        float rotationRadius = this.screenSizeCurrent / 8f;
        MeUtils.CalcPointOnCircle(ref targetCurrent, this.targetRotation, rotationRadius);


        // Perturb the points inside the circle
        float radius = this.screenSizeCurrent / 2f;
		
        float rotationDelta = Mathf.Abs(newRotation);
        // Faster spin widens points by half the spin per unit and slows particle time. At spin 0
        // time runs normally, at 0.5 it runs at 1 − 0.85 × 0.6 = 0.49, and from about 0.83 up it
        // runs at 0.15.
        float widthScale = 1f + (rotationDelta * 0.5f);
		
        float shrinkingValue = Mathf.Lerp(1f, 0.15f, Mathf.Clamp(rotationDelta * 1.2f, 0f, 1f));

        for (int i = 0; i < numPointsInsideCircle; i++)
		{
            insidePointsCircles[i].UpdatePoint(this.targetCurrent, clampedTimeDelta * shrinkingValue, 
                radius, this.colorCurrent, this.colorCurrentAlternate, widthMultiplier);
            insidePointsPoints[i] = insidePointsCircles[i].currentPos;
            // RGB is copied only while the particle sleeps, so a colour picked for a new life
            // shows without changing mid-flight; alpha is updated on each step.
            if(insidePointsCircles[i].IsAsleep())
                insidePointsColors[i] = insidePointsCircles[i].myColor;
            insidePointsColors[i].a = insidePointsCircles[i].myAlphaValue;
            insidePointsWidths[i] = insidePointsCircles[i].myWidth * widthScale;
		}

        Vector3 centerScreen = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        myTransform.transform.position = centerScreen;

        // Rotate is relative, so the turns add up from step to step on the same transform.
        myTransform.transform.Rotate(0f, 0f, newRotation);
        Vector.SetWidths(theInsidePoints, insidePointsWidths);
        Vector.SetColors(theInsidePoints, insidePointsColors);
        Vector.DrawPoints(theInsidePoints, myTransform.transform);

    }

}
