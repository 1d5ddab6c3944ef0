/*
 * Singleton subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GPGSMng : Singleton<GPGSMng>
{
}
