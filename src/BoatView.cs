/*
 * Keeps one callback and runs it when a collider tagged Player enters this object's trigger. The
 * two collider methods switch the box between a tall trigger and a short solid shape.
 */
using System;
using Survival.Components;
using UnityEngine;
using Zenject;

public class BoatView : MonoBehaviour
{
    private Action _action;

    public void Listen(Action action)
    {
        _action = action;
    }

    public void Unlisten()
    {
        _action = null;
    }

    public void CreateBigCollider()
    {
        var box = GetComponent<BoxCollider>();
        box.size = new Vector3(1, 1.5f, 1);
        box.isTrigger = true;
    }

    public void CreateSmallCollider()
    {
        var box = GetComponent<BoxCollider>();
        box.size = new Vector3(1, 0.3f, 1);
        box.isTrigger = false;
        // Dropping the callback keeps later entries from reaching the old listener.
        Unlisten();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if(_action!=null) _action();
        }
    }
}
