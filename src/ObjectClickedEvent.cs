/*
 * Inspector-serializable event carrying the clicked GameObject and its ObjectParent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class ObjectClickedEvent : UnityEvent<GameObject, ObjectParent> { }
