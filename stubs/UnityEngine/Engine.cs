// Stand-in for the Unity engine: the scene's objects and the frame step that Unity runs itself.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

		public static IReadOnlyList<GameObject> Objects => objects;

		internal static void add(GameObject go) => objects.Add(go);

		internal static void remove(GameObject go)
		{
			objects.Remove(go);
			coroutines.RemoveAll(c => c.owner.gameObject == go);
		}

		internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				coroutines.Add((owner, routine));
			}
		}

		/// <summary>
		/// One frame: Start once and then Update on each behaviour whose object is active in
		/// hierarchy, then one step of each running coroutine.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (GameObject go in objects.Where(o => o.activeInHierarchy).ToArray())
			{
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (!b.started)
					{
						b.started = true;
						b.call("Start");
					}
					b.call("Update");
				}
			}
			foreach (var c in coroutines.ToArray())
			{
				if (coroutines.Contains(c) && !c.routine.MoveNext())
				{
					coroutines.Remove(c);
				}
			}
		}

		/// <summary>
		/// Unloads the scene, as loading another one does: every object is destroyed.
		/// </summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray())
			{
				Object.Destroy(go);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}
}
