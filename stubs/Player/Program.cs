// Stands in for the Unity player: loads the first scene, runs frames, and takes typed commands for the touch screen and the display.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads the Init scene, runs 300 frames, then reads one command per line until input ends or quit,
/// running 60 frames after a tap or type that takes effect. show prints the active hierarchy as
/// slash paths, with "#n" marking the n-th same-named sibling, and find resolves the same paths. A
/// tap is refused on a non-interactable Button, on an object drawn before the last active
/// DialogBackground, or under an enabled CanvasGroup that is not interactable or blocks no
/// raycasts, including one held in a _canvasGroup field.
/// </summary>
public static class Program
{
	private const int startFrames = 300;
	private const int actionFrames = 60;

	public static void Main()
	{
		SceneManager.LoadScene("Init");
		PlayerLoop.run(startFrames);
		while (true)
		{
			if (!Console.IsInputRedirected) Console.Write("> ");
			string line = Console.ReadLine();
			if (line == null) break;
			line = line.Trim();
			if (line.Length == 0) continue;
			string[] words = line.Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "show":
					foreach (var root in activeRoots()) show(root, "", 0);
					break;
				case "tap":
				{
					int last = rest.LastIndexOf(' ');
					if (last < 0) { Console.WriteLine("usage: tap PATH METHOD"); break; }
					if (tap(find(rest.Substring(0, last)), rest.Substring(last + 1))) PlayerLoop.run(actionFrames);
					break;
				}
				case "type":
				{
					string[] args = rest.Split(' ', 2);
					if (type(find(args[0]), args.Length > 1 ? args[1] : "")) PlayerLoop.run(actionFrames);
					break;
				}
				case "wait":
				{
					int frames;
					PlayerLoop.run(int.TryParse(rest, out frames) ? frames : actionFrames);
					break;
				}
				case "quit":
					PlayerLoop.quit();
					return;
				default:
					Console.WriteLine("commands: show | tap PATH METHOD | type PATH TEXT | wait [N] | quit");
					break;
			}
		}
		PlayerLoop.quit();
	}

	//----- Display.

	private static void show(GameObject go, string parentPath, int depth)
	{
		string path = parentPath + segment(go);
		var line = new System.Text.StringBuilder(new string(' ', depth * 2)).Append(path);
		foreach (var text in go.GetComponents<Text>()) line.Append(" \"").Append(escape(text.text)).Append('"');
		foreach (var field in go.GetComponents<InputField>()) line.Append(" input \"").Append(escape(field.text)).Append('"');
		foreach (var button in go.GetComponents<Button>()) line.Append(" [button ").Append(onOff(button.interactable && button.enabled)).Append(']');
		foreach (var group in go.GetComponents<CanvasGroup>())
		{
			line.Append(" [group raycasts:").Append(onOff(group.blocksRaycasts)).Append(" interactable:").Append(onOff(group.interactable)).Append(']');
		}
		Console.WriteLine(line.ToString());
		foreach (var child in activeChildren(go)) show(child, path + "/", depth + 1);
	}

	// The name, and "#n" for the n-th of same-named active siblings.
	private static string segment(GameObject go)
	{
		var siblings = ReferenceEquals(go.transform.parent, null) ? activeRoots() : activeChildren(go.transform.parent.gameObject);
		int index = 0;
		foreach (var sibling in siblings)
		{
			if (sibling.name == go.name) index++;
			if (ReferenceEquals(sibling, go)) break;
		}
		return index > 1 ? go.name + "#" + index : go.name;
	}

	private static string escape(string text) { return text.Replace("\n", "\\n"); }

	private static string onOff(bool value) { return value ? "on" : "off"; }

	private static List<GameObject> activeRoots()
	{
		return new List<GameObject>(PlayerLoop.rootObjects).FindAll(go => go.activeInHierarchy);
	}

	private static List<GameObject> activeChildren(GameObject go)
	{
		var children = new List<GameObject>();
		foreach (Transform child in go.transform)
		{
			if (child.gameObject.activeInHierarchy) children.Add(child.gameObject);
		}
		return children;
	}

	//----- Input.

	private static GameObject find(string path)
	{
		GameObject found = null;
		var candidates = activeRoots();
		foreach (string part in path.Split('/'))
		{
			string name = part;
			int index = 1;
			int mark = part.LastIndexOf('#');
			if (mark >= 0 && int.TryParse(part.Substring(mark + 1), out index)) name = part.Substring(0, mark);
			else index = 1;
			found = candidates.FindAll(go => go.name == name).Find(go => --index == 0);
			if (found == null)
			{
				Console.WriteLine("no active object at " + path);
				return null;
			}
			candidates = activeChildren(found);
		}
		return found;
	}

	private static bool tap(GameObject go, string methodName)
	{
		if (go == null) return false;
		string refused = refusal(go);
		if (refused != null)
		{
			Console.WriteLine("tap refused: " + refused);
			return false;
		}
		foreach (var component in go.GetComponents<Component>())
		{
			var method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (method == null) continue;
			try
			{
				// Unity sends a tap through the EventSystem raycast to a Button's onClick; here
				// the first component with a public parameterless method of that name is called
				// directly, and any exception it throws is printed.
				method.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}
		Console.WriteLine("no component of " + go.name + " has a public method " + methodName + "()");
		return false;
	}

	// A finger reaches only what takes input: an interactable Button, under CanvasGroups that are interactable and block raycasts.
	private static string refusal(GameObject go)
	{
		foreach (var button in go.GetComponents<Button>())
		{
			if (!button.interactable || !button.enabled) return "the button of " + go.name + " is not interactable";
		}
		var cover = topBackground();
		if (cover != null && !drawnAfter(go, cover)) return "the dialog over it takes the tap";
		var groups = new List<CanvasGroup>(heldGroups(go));
		for (var t = go.transform; !ReferenceEquals(t, null); t = t.parent) groups.AddRange(t.GetComponents<CanvasGroup>());
		foreach (var group in groups)
		{
			if (group.enabled && (!group.interactable || !group.blocksRaycasts)) return group.name + " does not take input";
		}
		return null;
	}

	// The last active DialogBackground in drawing order: it covers all drawn before it.
	private static GameObject topBackground()
	{
		GameObject top = null;
		var pending = new Stack<GameObject>(Enumerable.Reverse(activeRoots()));
		while (pending.Count > 0)
		{
			var go = pending.Pop();
			if (go.GetComponents<DialogBackground>().Length > 0) top = go;
			foreach (var child in Enumerable.Reverse(activeChildren(go))) pending.Push(child);
		}
		return top;
	}

	// Whether the object is in a sibling drawn after the cover (the dialog it backs).
	private static bool drawnAfter(GameObject go, GameObject cover)
	{
		for (var t = go.transform; !ReferenceEquals(t, null); t = t.parent)
		{
			if (!ReferenceEquals(t.parent, cover.transform.parent)) continue;
			var order = siblings(t);
			return order.IndexOf(t) > order.IndexOf(cover.transform);
		}
		return false;
	}

	private static List<Transform> siblings(Transform t)
	{
		if (ReferenceEquals(t.parent, null)) return PlayerLoop.rootObjects.Select(go => go.transform).ToList();
		return t.parent.Cast<Transform>().ToList();
	}

	// The group the object's own components name `_canvasGroup`: the one its prefab put around it (a blank child here).
	private static IEnumerable<CanvasGroup> heldGroups(GameObject go)
	{
		foreach (var component in go.GetComponents<Component>())
		{
			for (var type = component.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				var field = type.GetField("_canvasGroup", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				var group = field == null ? null : field.GetValue(component) as CanvasGroup;
				if (group != null) yield return group;
			}
		}
	}

	private static bool type(GameObject go, string text)
	{
		if (go == null) return false;
		// GetComponents: a blank object would add the field it is asked for.
		var field = go.GetComponents<InputField>().FirstOrDefault();
		if (field == null)
		{
			Console.WriteLine(go.name + " has no InputField");
			return false;
		}
		field.text = text;
		field.onEndEdit.Invoke(field.text);
		return true;
	}
}
