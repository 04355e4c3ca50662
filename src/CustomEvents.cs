/*
 * A parameterless UnityEvent subclass marked serializable so inspector fields can hold it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CustomEvents : UnityEvent {}
