// The scene registry and the parts that scenes share. A scene is a method that builds GameObjects
// and sets their components' public fields, as Unity's inspector would.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void RegisterAll(string game)
	{
		Host.RegisterScene("Startup", () => Startup(game));
	}

	static void Startup(string game)
	{
		MainCamera();
		Add<StartupManager>(Make("Startup Manager")).m_SceneToLoad = game;
	}

	public static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static Camera MainCamera()
	{
		var go = Make("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Add<GUILayer>(go);
		return Add<Camera>(go);
	}
}
