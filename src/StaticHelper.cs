/*
 * Static slot for the PlayerStats instance, set in PlayerStats.Start.
 */
using UnityEngine;

public class StaticHelper : MonoBehaviour
{
    public static PlayerStats PlayerData;

}
