/*
 * Base for objects tracked by xClass._make: isAlive starts true and kill clears it. Dispose runs
 * the optional _onDispose callback, then suppresses finalization.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class xClassBase: IDisposable  {
    public System.Action _onDispose = null;
    private bool _isAlive = true;
    public xClassBase() {
    }
    public bool isAlive {
        get { return _isAlive; }
        set { _isAlive = value; }
    }
    public void kill() {
        isAlive = false;
    }
    public virtual void Dispose() {
        if (_onDispose != null) {
            _onDispose();
        }
        GC.SuppressFinalize(this);
    }
}
