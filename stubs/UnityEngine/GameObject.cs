// Stand-in for the Unity engine: objects, their hierarchy, copies and destruction.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Copies the object with its components' field values and its children, at the same
		/// world position, at the scene root and named with "(Clone)".
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			return original.copy(original.name + "(Clone)");
		}

		/// <summary>
		/// Removes the object and its children from the scene, calling OnDestroy on their behaviours.
		/// </summary>
		public static void Destroy(GameObject obj)
		{
			obj.transform.parent = null;
			obj.destroy();
		}
	}

	public class GameObject : Object
	{
		public string name;
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.add(this);
		}

		public Transform transform { get; }

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(components.OfType<T>());
				foreach (Transform child in transform.children)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return found.ToArray();
		}

		internal GameObject copy(string copyName)
		{
			GameObject go = new GameObject(copyName) { active = active };
			go.transform.position = transform.position;
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				go.components.Add(c.copyTo(go));
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.copy(child.gameObject.name).transform.parent = go.transform;
			}
			return go;
		}

		internal void destroy()
		{
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.destroy();
			}
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
			{
				b.call("OnDestroy");
			}
			Engine.remove(this);
		}
	}
}
