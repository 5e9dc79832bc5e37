/*
 * Base of the game's managers: one live component per type, found in the scene or made on first use on
 * a GameObject of its own that survives scene loads. Subclasses hook their own Awake work into OnAwake.
 */
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	public static T instance
	{
		get { return Instance; }
	}

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this as T;
		DontDestroyOnLoad(gameObject);
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
