/*
 * Exposes a single SteamManager component and its initialised flag; reading Initialized goes
 * through Instance, which creates a new GameObject with this component whenever no stored instance
 * exists.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static bool s_EverInitialized = false;

    private static SteamManager s_instance;
    private static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                return new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            else
            {
                return s_instance;
            }
        }
    }

    private bool m_bInitialized = false;
    public static bool Initialized
    {
        get
        {
            return Instance.m_bInitialized;
        }
    }
}
