// Carries out the player's script commands against the engine stand-in, at 30 frames a second.
using System;
using System.Globalization;
using UnityEngine;

public class Runner
{
	public bool Quitted { get; private set; }

	/// <summary>Registers the scenes and loads "Startup", whose StartupManager loads game.</summary>
	public Runner(string game)
	{
		Host.QuitRequested = false;
		Scenes.RegisterAll(game);
		Host.LoadScene("Startup");
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !Quitted; i++)
		{
			Host.Step();
			if (Host.QuitRequested) Quit();
		}
	}

	public void Wait(float seconds) { Frames((int)Math.Round(seconds / Host.FrameTime)); }

	void Quit()
	{
		Host.Quit();
		Quitted = true;
	}

	public void Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		if (Quitted) return;
		switch (words[0])
		{
		case "": break;
		case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
		case "key":
			Host.KeyDown(rest);
			Frames(1);
			Host.KeyUp(rest);
			break;
		case "hold": Host.KeyDown(rest); break;
		case "release": Host.KeyUp(rest); break;
		case "type":
			Host.Type(rest);
			Frames(1);
			break;
		case "mouse":
			string[] xy = rest.Split(' ');
			Host.MouseMove(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
			break;
		case "down": Host.MouseButton(int.Parse(rest), true); break;
		case "up": Host.MouseButton(int.Parse(rest), false); break;
		case "click": Click(rest); break;
		case "hover": Hover(rest); break;
		case "show":
			foreach (string shown in Host.ScreenLines()) Host.Out.WriteLine(shown);
			Host.Out.Flush();
			break;
		case "quit":
			Application.Quit();
			Quit();
			break;
		default: Console.Error.WriteLine("unknown command: " + line); break;
		}
		if (Host.QuitRequested && !Quitted) Quit();
	}

	GameObject hovered;

	/// <summary>The pointer rests on the Nth active object named NAME: the one it leaves gets OnMouseExit, this one OnMouseEnter; no name leaves only.</summary>
	public void Hover(string nameAndNumber)
	{
		if (hovered != null) Host.MouseEvent(hovered, "OnMouseExit");
		hovered = nameAndNumber == "" ? null : Find(nameAndNumber);
		if (hovered != null) Host.MouseEvent(hovered, "OnMouseEnter");
	}

	/// <summary>The pointer moves to the Nth active object of that name, which gets a whole click, the left button down for one frame.</summary>
	public void Click(string nameAndNumber)
	{
		GameObject target = Find(nameAndNumber);
		if (target == null) return;
		Vector3 place = Host.ScreenPlace(target);
		Host.MouseMove(place.x, place.y);
		Host.MouseEvent(target, "OnMouseEnter");
		Host.MouseButton(0, true);
		Host.MouseEvent(target, "OnMouseDown");
		Frames(1);
		Host.MouseButton(0, false);
		Host.MouseEvent(target, "OnMouseUp");
		Host.MouseEvent(target, "OnMouseExit");
	}

	static GameObject Find(string nameAndNumber)
	{
		string[] words = nameAndNumber.Split(' ');
		int nth = 1;
		string name = nameAndNumber;
		if (words.Length > 1 && int.TryParse(words[^1], out nth)) name = string.Join(" ", words[..^1]);
		else nth = 1;
		GameObject target = Host.FindActive(name, nth);
		if (target == null) Console.Error.WriteLine("no active object " + nameAndNumber);
		return target;
	}
}
