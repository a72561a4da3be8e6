/*
 * Runs an xClassBase object's lifetime on a coroutine. make lazily creates one shared xClass
 * instance to own the iterator. _make builds a T, attaches onDispose and passes the object to the
 * caller's callback. It then waits while isAlive stays true. After kill, the loop ends and the
 * finally block disposes the object, which runs onDispose.
 */
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;


public class xClass
{
    public xClass() { }
    
    public static void test()
    {
        make<x_i>((new_data) =>
        {
            xTimer.setTimer(3f, () => {
                new_data.kill();
                xTimer.setTimer(5f, () => {
                });
            });
        }, () =>
        {
            
        });

        xTimer.setTimer(3f, () => {
        });

        xTimer.setTimer(4f, () => {
        });
        xTimer.setTimer(5f, () => {
        });
        xTimer.setTimer(6f, () => {
        });
    }

    private static xClass me = null;
    public static void make <T> (System.Action<T> value,System.Action onDispose = null) where T : xClassBase, new() {
        if (me == null) {
            me = new xClass();
        }
        xCoroutine._start( me._make(value, onDispose));
    }
    IEnumerator _make<T> (System.Action<T> value,System.Action onDispose = null) where T : xClassBase, new() {
        T data = new T();
        try {
            data._onDispose = onDispose;
            value(data);
            // Checked once per second, so disposal follows kill by up to about one second.
            while (data.isAlive){
                yield return new WaitForSeconds(1f);   
            }
        }
        finally {
            if (data != null) {
                // Dispose calls the finish callback, which is cleared after it.
                data.Dispose();
                data._onDispose = null;
            }
        }
    }
}
