using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay in game time. The coroutine lives on the given object, so the
/// action is dropped if that object is destroyed first.
/// </summary>
public class RunAfter : MonoBehaviour
{
    public static void runAfter(GameObject obj, Action action, float delay)
    {
        RunAfter runner = obj.GetComponent<RunAfter>();
        if (runner == null)
        {
            runner = obj.AddComponent<RunAfter>();
        }
        runner.StartCoroutine(Run(action, delay));
    }

    static IEnumerator Run(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
