/*
 * Common base, so any level can be halted through one Stop call.
 */
using UnityEngine;

public abstract class Level : MonoBehaviour
{
    public abstract void Stop();
}
