/*
 * MonoBehaviour state base whose Enter, Execute and Exit hooks receive the owner.
 */
using System;

[Serializable]
public abstract class State<T> : UnityEngine.MonoBehaviour where T : class, new ()
{
    public abstract void Enter(T arg);
	public abstract void Execute(T arg);
	public abstract void Exit(T arg);
}
