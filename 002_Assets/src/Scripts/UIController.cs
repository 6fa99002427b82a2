/*
 * Declares a delegate type for methods taking no arguments and returning nothing.
 */
using UnityEngine;

public delegate void finishDelegate();
