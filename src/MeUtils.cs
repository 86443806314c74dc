/*
 * Shared constants and static helpers: a base layout size, a frame time, key-name strings and file
 * prefixes. The helpers cover rounding to text, circle and vector math, on-demand material
 * creation, analytics event logging and a direct-child component search. Every member is static,
 * so no instance is needed. The only state is the assignable static fields, such as
 * currentDeviceType, which starts as UNKNOWN.
 */
using System.Collections;
using System;
using UnityEngine;

public class MeUtils : MonoBehaviour
{
    public enum DeviceType
    {
        UNKNOWN,
        IPHONE_OLD,
        IPHONE_NEW,
        IPAD1_OR_BETTER,
        IPAD3,       
    }
    public static readonly float BASE_SCREEN_WIDTH = 1024.0f;
    public static readonly float BASE_SCREEN_HEIGHT = 768.0f;
    public static readonly float ONE_FRAME = 1.0f/60.0f;  // appx one frame at 60 fps
    public static readonly float TWOPI = Mathf.PI * 2.0f;
    public static DeviceType currentDeviceType = DeviceType.UNKNOWN;   
    public static readonly float ENDCLIPBUFFER = 0.3f; // some amount of silence at the end of each voice track
    public static string RESOURCE_SAVE_FOLDER = "/lby_ep2_v2"; // will be prepended with app name later on
    public static string AUDIO_VIEW_FILE_PREFIX = "zAudioView_";
    public static string PARTICLE_FILE_PREFIX = "pParticle_";


    public static readonly string PLAYER_PREF_PART1_DONE = "Part1_Done";
    public static readonly string PLAYER_PREF_PART2_DONE = "Part2_Done";
    public static readonly string PLAYER_PREF_PART3_DONE = "Part3_Done";
    public static readonly string PLAYER_PREF_PART4_DONE = "Part4_Done";
    public static readonly string PLAYER_PREF_CREDITS_DONE = "Credits_Done";
    public static readonly string PLAYER_PREF_BONUS1_DONE = "Bonus1_Done";
    public static readonly string PLAYER_PREF_BONUS2_DONE = "Bonus2_Done";
    public static readonly string PLAYER_PREF_BONUS3_DONE = "Bonus3_Done";
    public static readonly string PLAYER_PREF_BONUS4_DONE = "Bonus4_Done";
    public static readonly string PLAYER_PREF_BONUS5_DONE = "Bonus5_Done";
    public static readonly string PLAYER_PREF_BONUS6_DONE = "Bonus6_Done";
    public static readonly string PLAYER_PREF_BONUS7_DONE = "Bonus7_Done";
    public static readonly string PLAYER_PREF_YAY_PURCHASEDBONUS = "Yay_PurchasedBonus";
    public static readonly string PLAYER_PREF_YAY_REVIEW = "Yay_Review";
    public static readonly string PLAYER_PREF_YAY_MORE = "Yay_More";
    public static readonly string PLAYER_PREF_FIRSTTIME_STARTEDAPP_DONE = "FirstTime_StartedApp_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_PART1_DONE = "FirstTime_Part1_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_PART2_DONE = "FirstTime_Part2_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_PART3_DONE = "FirstTime_Part3_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_PART4_DONE = "FirstTime_Part4_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS1_DONE = "FirstTime_Bonus1_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS2_DONE = "FirstTime_Bonus2_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS3_DONE = "FirstTime_Bonus3_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS4_DONE = "FirstTime_Bonus4_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS5_DONE = "FirstTime_Bonus5_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS6_DONE = "FirstTime_Bonus6_Done";
    public static readonly string PLAYER_PREF_FIRSTTIME_BONUS7_DONE = "FirstTime_Bonus7_Done";
    public static readonly string PLAYER_PREF_LAST_VERSION_RUN = "LastVersionExecuted";
    public static readonly string PLAYER_PREF_HEADPHONES_DONE = "Headphones_Suggestion_Done";

    public static readonly string PLAYER_PREF_MEDITATION_PREFIX = "Meditation";
    // add this suffix to meditation name to get a unique id for player prefs that is based on meditation
    public static readonly string PLAYER_PREF_VOICE_VOLUME_SUFFIX = "VoiceVolume";
    public static readonly string PLAYER_PREF_MUSIC_VOLUME_SUFFIX = "MusicVolume";
    public static readonly string PLAYER_PREF_USER_VISUAL_CHOICE_SUFFIX = "UserVisual";
    public static readonly string PLAYER_PREF_USER_MUSIC_CHOICE_SUFFIX = "UserMusic";
    public static readonly string EMAIL_FEEDBACK = "meditations_feedback";
    public static readonly string EMAIL_SERVER = "feedback.example";

    //-- static User-Defined-HelperFunctions ------------------------------------------------------

    public static string StringOfNum( float number, int places )
    {
        // Rounds to the requested places with Mathf.Round, then formats with that many fixed
        // decimals; e.g. 3.14159 with places 2: 314.159 rounds to 314, dividing gives 3.14, and it
        // prints "3.14". Any other places value falls back to default float formatting. Every
        // branch uses the current culture's decimal separator.
        if( places == 1 )
        {
            return (Mathf.Round( number * 10.0f ) / 10.0f).ToString( "f1" ); // "f1" means 1 digit precision
        }
        else if( places == 2 )
        {
            return (Mathf.Round( number * 100.0f ) / 100.0f).ToString( "f2" ); // "f2" means 2 digit precision
        }
        else if( places == 3 )
        {
            return (Mathf.Round( number * 1000.0f ) / 1000.0f).ToString( "f3" ); // "f3" means 3 digit precision
        }
        else if( places == 4 )
        {
            return (Mathf.Round( number * 10000.0f ) / 10000.0f).ToString( "f4" ); // "f4" means 4 digit precision
        }
        else
        {
            return number.ToString();
        }
        // Note: The "f1" explicitly specifies the format (floating-point) & number of decimal places.
        // SEE: http://msdn.microsoft.com/en-us/library/fht3e683%28v=VS.71%29.aspx
    } // end StringOfNum()

    public static void CalcPointOnCircle( ref Vector2 inOutPoint, float angleInRadians, float circleRadius )
    {
        // Places the point on a circle centered at the origin, with the angle measured from +x;
        // e.g. angle π/2 and radius 2 give about (0, 2). Only the passed-in vector is written.
        inOutPoint.x = circleRadius * Mathf.Cos( angleInRadians );
        inOutPoint.y = circleRadius * Mathf.Sin( angleInRadians );
    }

    public static float DotProduct( Vector3 vector1, Vector3 vector2 )
    {
        // Sum of componentwise products; e.g. (1, 2, 3) and (4, 5, 6) give 4 + 10 + 18 = 32.
        return (vector1.x * vector2.x) + (vector1.y * vector2.y) + (vector1.z * vector2.z);
    }

    public static Material CheckShaderAndCreateMaterial( Shader s, Material m2Create, string objName )
    {
        // A material that already uses the requested shader is reused as is, so repeated calls
        // allocate nothing. The argument is passed by value, so callers must store the returned
        // material themselves.
        if( m2Create && (m2Create.shader == s) )
        {
            return m2Create;
        }
        // A missing or unsupported shader yields null after logging, so callers must handle a null
        // result.
        if( !s )
        {
            Debug.Log( "Missing shader in " + objName );
            return null;
        }
        if( !s.isSupported )
        {
 
            Debug.LogError( "The shader " + s.ToString() + " on effect " + objName + " is not supported on this platform!" );
            return null;

        }
        m2Create = new Material( s );
        // HideAndDontSave keeps the material out of the hierarchy and out of saved scenes, and
        // Unity will not unload it on its own, so whoever holds it is responsible for destroying
        // it.
        m2Create.hideFlags = HideFlags.HideAndDontSave;
        if( m2Create )
        {
            return m2Create;
        }
        return null;
    }

    public static void AnalyticsLog( string eventName )
    {
        // In the editor the event is also echoed to the console; it is sent either way.
        if( Application.isEditor )
        {
            Debug.Log( "      flurry Log - " + eventName );
        }
        // Devices whose model string contains Kindle or Amazon get an "Amazon:" prefix and all
        // others get "2.0:"; e.g. "Part1" becomes "Amazon:Part1" or "2.0:Part1".
        if(SystemInfo.deviceModel.Contains("Kindle") || SystemInfo.deviceModel.Contains("Amazon")) {
            GA.API.Design.NewEvent("Amazon:" + eventName);
        } else {
            GA.API.Design.NewEvent("2.0:" + eventName);
        }
    }

    /// <summary>
    /// Looks for children components.
    /// </summary>
    /// <returns>The first child components that matches the generic type.</returns>
    /// <param name="theObject">The parent object in which to search.</param>
    public static T[] FindFirstChildComponents<T>(GameObject theObject) where T : MonoBehaviour
    {
        // GetComponentsInChildren also returns matches on theObject itself and on deeper
        // descendants, and by default it skips inactive objects.
        T[] children = theObject.GetComponentsInChildren<T>();
        System.Collections.ArrayList goodChildren = new System.Collections.ArrayList();
        for( int i = 0; i < children.Length; i++ )
        {
            // Keeping only components whose parent transform is theObject restricts the result to
            // direct children. theObject's own component and any grandchildren drop out, and no
            // match gives an empty array.
            if( theObject.transform == children[ i ].gameObject.transform.parent ) 
            {
                goodChildren.Add( children[ i ] );       
            }
        }
        return goodChildren.ToArray( typeof( T ) ) as T[];
    }
}
