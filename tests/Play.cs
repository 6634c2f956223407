using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh engine with the example's scene builders, drives the game with
/// the example's own commands, and fails a test in which a script threw.
/// </summary>
public abstract class Play : IDisposable
{
	protected Play()
	{
		Engine.Reset();
		Engine.SceneBuilder = Scenes.Build;
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
	}

	protected static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Engine.Step(0);
	}

	// Builds the scene and runs its first frames.
	protected static void Enter(string scene)
	{
		Load(scene);
		Run("wait 0.1");
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	protected static T Find<T>() where T : Component
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	protected static GameObject Tagged(string tag)
	{
		return GameObject.FindGameObjectWithTag(tag);
	}

	// Each visible UI element, as show prints it.
	protected static string Shown()
	{
		var lines = new List<string>();
		foreach (GameObject go in Engine.Objects)
			if (go.GetComponent<UIToolkit>() != null)
				foreach (UIObject element in go.GetComponent<UIToolkit>().elements)
					if (!element.hidden) lines.Add(element.ToString());
		return string.Join("\n", lines);
	}

	// A click on the centre of the first visible button with that sprite.
	protected static void Click(string sprite)
	{
		foreach (GameObject go in Engine.Objects)
			if (go.GetComponent<UIToolkit>() != null)
				foreach (UIObject element in go.GetComponent<UIToolkit>().elements)
					if (element is UIButton && !element.hidden && ((UIButton)element).spriteName == sprite)
					{
						Run("click " + (int)(element.position.x + element.width / 2) + " " + (int)(element.position.y + element.height / 2));
						return;
					}
		throw new InvalidOperationException("no button " + sprite);
	}

	// A private field of a script, read or set.
	protected static T Get<T>(object owner, string field)
	{
		return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
	}

	protected static void Set(object owner, string field, object value)
	{
		owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
	}
}
