// Stand-in for Unity's engine loop and Time: a plain replacement so the game runs outside Unity;
// not the real engine. The host calls Engine.Frame once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Engine
	{
		private class Entry
		{
			public MonoBehaviour behaviour;
			public MethodInfo start;
			public MethodInfo update;
			public bool started;
		}

		private static List<Entry> _entries = new List<Entry>();
		private static List<Coroutine> _coroutines = new List<Coroutine>();
		private static int _frame;

		internal static void Add(MonoBehaviour behaviour) {
			Entry entry = new Entry();
			entry.behaviour = behaviour;
			entry.start = FindMethod(behaviour.GetType(), "Start");
			entry.update = FindMethod(behaviour.GetType(), "Update");
			_entries.Add(entry);
		}

		internal static Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine();
			coroutine.routine = routine;
			coroutine.startFrame = _frame;
			if (routine.MoveNext()) {
				_coroutines.Add(coroutine);
			}
			return coroutine;
		}

		public static void Frame(float deltaTime) {
			_frame++;
			Time.deltaTime = deltaTime;
			// Unity keeps fixedDeltaTime as a fixed step of its own; this stub sets it to each
			// frame's delta.
			Time.fixedDeltaTime = deltaTime;
			Time.time += deltaTime;
			Time.timeSinceLevelLoad += deltaTime;

			int count = _entries.Count;
			for (int i = 0; i < count; i++) {
				Entry entry = _entries[i];
				if (!entry.started) {
					entry.started = true;
					Call(entry.start, entry.behaviour);
				}
			}
			for (int i = 0; i < count; i++) {
				Call(_entries[i].update, _entries[i].behaviour);
			}

			foreach (Coroutine coroutine in _coroutines.ToArray()) {
				// Unlike Unity, which honours yielded waits such as WaitForSeconds, this stub
				// ignores what a coroutine yields and resumes it once every frame.
				if (coroutine.startFrame != _frame && !coroutine.routine.MoveNext()) {
					_coroutines.Remove(coroutine);
				}
			}

			Input.Clear();
		}

		private static MethodInfo FindMethod(Type type, string name) {
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType) {
				MethodInfo method = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (method != null) {
					return method;
				}
			}
			return null;
		}

		private static void Call(MethodInfo method, MonoBehaviour behaviour) {
			if (method != null) {
				method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}
}
