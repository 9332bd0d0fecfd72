/*
 * Lets animation events reach code through fixed method names. Init stores a list of delegates and
 * copies their method names into _methods for viewing in the Inspector, and MethodN invokes the
 * Nth delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class AnimationEventRef : MonoBehaviour
{
    private List<Action> MethodsToCall;

 
    [Header("Names of referred methods")]
    public string[] _methods;

    public void Init(Action[] methods)
    {
        MethodsToCall = new List<Action>();
        MethodsToCall.AddRange(methods);
        _methods = new string[methods.Length];

        for (int i = 0; i < methods.Length; i++) {
            _methods[i] = methods[i].Method.Name;
        }
    }

    // ================================================
    // Called from events by different names 
    // To type less - another realization of methods : 
    // function to function realization 
    public void Method1() { if (MethodsToCall.Count >= 1) MethodsToCall[0](); }
    /// <summary>
    /// Like Method1, each checks that the list holds that many delegates, so an event for an
    /// unfilled slot does nothing.
    /// </summary>
    public void Method2() { if (MethodsToCall.Count >= 2) MethodsToCall[1](); }
    public void Method3() { if (MethodsToCall.Count >= 3) MethodsToCall[2](); }
    public void Method4() { if (MethodsToCall.Count >= 4) MethodsToCall[3](); }
    public void Method5() { if (MethodsToCall.Count >= 5) MethodsToCall[4](); }
    public void Method6() { if (MethodsToCall.Count >= 6) MethodsToCall[5](); }
    // ================================================

}
