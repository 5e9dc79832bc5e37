/*
 * Base of work that runs on a background thread so the frame loop doesn't wait for it (a web page
 * download, a geo-IP lookup). Start runs ThreadFunction on a new thread; IsDone turns true when it
 * returns. Update, polled on the main thread, calls OnFinished once the job is done, so OnFinished
 * may touch game objects; WaitFor is a coroutine that polls Update every frame until then.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

public abstract class ThreadedJob
{
	private readonly object _lock = new object();
	private bool _isDone;
	private Thread _thread;

	public bool IsDone
	{
		get
		{
			lock (_lock)
			{
				return _isDone;
			}
		}
		private set
		{
			lock (_lock)
			{
				_isDone = value;
			}
		}
	}

	public virtual void Start()
	{
		IsDone = false;
		_thread = new Thread(Run);
		_thread.IsBackground = true;
		_thread.Start();
	}

	/// <summary>
	/// The work itself, on the background thread.
	/// </summary>
	protected abstract void ThreadFunction();

	/// <summary>
	/// Runs on the main thread, from Update, once ThreadFunction has returned.
	/// </summary>
	protected virtual void OnFinished()
	{
	}

	/// <summary>
	/// True, after calling OnFinished, once the job is done; false while it still runs.
	/// </summary>
	public virtual bool Update()
	{
		if (IsDone)
		{
			OnFinished();
			return true;
		}
		return false;
	}

	public IEnumerator WaitFor()
	{
		while (!Update())
		{
			yield return null;
		}
	}

	/// <summary>
	/// An exception thrown by the job is logged, as Unity logs exceptions of its threads, and the
	/// job still counts as done.
	/// </summary>
	private void Run()
	{
		try
		{
			ThreadFunction();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		finally
		{
			IsDone = true;
		}
	}
}
