/*
 * Static fields shared across scripts; BestRecord is nullable, so it can hold no value.
 */
using UnityEngine;

public class GlobalValue : MonoBehaviour
{
    public static string ID;
    public static int? BestRecord;

}
