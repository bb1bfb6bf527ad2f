/*
 * Keeps a list of observers and calls OnImpressions on each, in registration order, with the same
 * ImpVal instance.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Subject : MonoBehaviour
{
    private List<Observer> _observers = new List<Observer>();

    public void RegisterObserver(Observer observer)
    {
        // Registering one observer twice makes it notified twice.
        _observers.Add(observer);
    }
    public void RegisterImpressions(ImpVal value, NotificationType notificationType)
    {
        foreach(Observer o in _observers)
        {
            o.OnImpressions(value, notificationType);
        }
    }
}
