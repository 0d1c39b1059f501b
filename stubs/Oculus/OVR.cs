// Stand-in for the Oculus Touch device SDK (OVRInput, OVRPlayerController) and the Oculus Platform
// leaderboard service. The host sets the triggers and button One.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Axis1D { PrimaryIndexTrigger, SecondaryIndexTrigger }

    public enum Button { One }

    public enum Controller { Active, All, LTouch, RTouch }

    /// <summary>
    /// The index triggers, 0 to 1: primary is the left controller, secondary the right.
    /// </summary>
    public static float primaryIndexTrigger;
    public static float secondaryIndexTrigger;

    /// <summary>
    /// Button One pressed or released, true for the next frame only.
    /// </summary>
    public static bool oneDown;
    public static bool oneUp;

    /// <summary>
    /// The last frequency and amplitude set for each controller.
    /// </summary>
    public static Dictionary<Controller, Vector3> vibration = new Dictionary<Controller, Vector3>();

    public static float Get(Axis1D axis)
    {
        return axis == Axis1D.PrimaryIndexTrigger ? primaryIndexTrigger : secondaryIndexTrigger;
    }

    public static bool GetDown(Button button, Controller controller)
    {
        return oneDown;
    }

    public static bool GetUp(Button button, Controller controller)
    {
        return oneUp;
    }

    public static void SetControllerVibration(float frequency, float amplitude, Controller controller)
    {
        vibration[controller] = new Vector3(frequency, amplitude, 0);
    }

    internal static void EndFrame()
    {
        oneDown = false;
        oneUp = false;
    }

    internal static void Reset()
    {
        EndFrame();
        primaryIndexTrigger = 0;
        secondaryIndexTrigger = 0;
        vibration.Clear();
    }
}

public class OVRPlayerController : MonoBehaviour
{
}

namespace Oculus.Platform
{
    /// <summary>
    /// A plain stand-in of the online service: it records each entry and logs it.
    /// </summary>
    public static class Leaderboards
    {
        public static List<KeyValuePair<string, long>> entries = new List<KeyValuePair<string, long>>();

        public static void WriteEntry(string leaderboardName, long score, byte[] extraData, bool forceUpdate)
        {
            entries.Add(new KeyValuePair<string, long>(leaderboardName, score));
            Debug.Log("Leaderboards.WriteEntry " + leaderboardName + " " + score);
        }
    }
}

namespace Oculus.Platform.Models
{
    /// <summary>
    /// Only so that the scripts' using of this namespace compiles; they call nothing in it.
    /// </summary>
    public class LeaderboardEntry
    {
    }
}
