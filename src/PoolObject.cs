/*
 * Tracks whether a pooled object is in use and destroys it once it has stayed inactive for
 * timeToLive seconds. Setting IsActive to true records the time, cancels pending destruction and
 * sends Init. Setting it to false sends Reset and schedules destruction. On destroy the object
 * removes itself from _poolList.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
	public delegate void PoolDelegate();

	public List<PoolObject> _poolList;
	public bool _isActive = true;
	public float timeToLive = 15f;

	private float _lastActivationTime;

	public bool IsActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			_isActive = value;
			if(value)
			{
				// refresh time
				_lastActivationTime = Time.time;
				// cancel destroy
				CancelInvoke("Destroy");

				// call init
				SendMessage("Init", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// reset
				SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

				// destroy
				Invoke("Destroy", timeToLive);
			}
		}
	}

	public float LastActivationTime
	{
		get
		{
			return _lastActivationTime;
		}
	}

	public void SetInactiveInTime(float timeSeconds)
	{
		Invoke("SetInactive", timeSeconds);
	}

	// Use this for initialization
	void Awake()
	{
		// Still scheduled while active; Destroy checks _isActive when it fires, so an object in
		// use survives this call.
		Invoke("Destroy", timeToLive);
	}

	void Start()
	{
	}

	private void Destroy()
	{
		// prevent from destroying active object
		if (_isActive == false)
		{
			Destroy(gameObject);
		}
	}

	private void SetInactive()
	{
		IsActive = false;
	}

	void OnDestroy()
	{
		_poolList.Remove(this);
	}
}
