/*
 * Compares today's date with a fixed expiration date. Once it has passed, the object and its
 * children are activated; otherwise scene index 1 loads.
 */
using UnityEngine;
using System;

[AddComponentMenu("Devices/Utils/VersionExpiration")]
public class VersionExpiration : MonoBehaviour
{
    public static readonly DateTime k_ExpirationDate = new DateTime(2011, 01, 15);

    void Awake()
    {
        Debug.Log("Checking validity of Game Version...");
        if (DateTime.Now.Date > k_ExpirationDate)
        {
            Debug.LogWarning("Game Version is expired!");
            gameObject.SetActiveRecursively(true);
        }
        else
        {
            Application.LoadLevel(1);
        }
    }
}
