/*
 * Exposes three public static string constants; the component defines no behavior.
 */
using UnityEngine;


public class JSONHelper : MonoBehaviour
{
    public static string OK = "OK";
    public static string EMPTY_LIST = "EMPTY LIST";
    public static string NOT_EXISTS = "NOT EXISTS";
}
