/*
 * Base for receivers that Subject.RegisterImpressions notifies of impressions.
 */
using UnityEngine;

public abstract class Observer : MonoBehaviour
{
    public abstract void OnImpressions(ImpVal value, NotificationType notificationType);
}
