/*
 * Runs target as a coroutine on owner from construction, re-yielding each value and storing the
 * latest in result for callers that wait on coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class CoroutineWithData {
    public object result;
    private IEnumerator target;
    public Coroutine coroutine { get; private set; }

    public CoroutineWithData(MonoBehaviour owner, IEnumerator target) {
        this.target = target;
        this.coroutine = owner.StartCoroutine(Run());
    }

    private IEnumerator Run() {
        while (target.MoveNext()) {
            result = target.Current;
            yield return result;
        }
    }
}
