// Stand-in for Unity's engine API (Object, GameObject, components and coroutines): a plain
// replacement so the game runs outside Unity; not the real engine.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
	}

	public class Component : Object
	{
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(routine);
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal int startFrame;
	}

	public class GameObject : Object
	{
		public GameObject(string name) {
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.name = name;
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null) {
				Engine.Add(behaviour);
			}
			return component;
		}
	}

	public static class Debug
	{
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}
}
