// The console, the stand-in for the screen and touch: one command a line (README). Time only runs in
// "wait"; the other commands act between frames. Each command is echoed, so the output reads as a log.
//   list [text]                  what is on screen: the active objects by path (those whose path holds
//                                the text), with their label texts and sprite names; then the device's
//                                scheduled notifications ("LocalNotification/<id>", title, text, time)
//   click <path>[:handler]       a tap on the object
//   type <path>[:handler] <text> selects the input and types the text; "\n" in it presses Enter
//   wait <seconds> [path]        runs the player loop that long, or until the object at path is on
//                                screen (and one frame more, so that it has started)
//   drop                         the network drops the room server connection (its socket is shut
//                                down under the game, which finds the connection closed)
//   quit
// A path is the object's full path or the end of one ("Popup_InputName/m_inputText"); the last one
// listed wins, or with "#n" at its end the n-th (from 0). A path with spaces is written in double quotes. A handler names the method that the
// button's onClick or the input's onChange calls, the wiring the missing prefab data would hold: it
// is found on the object or the nearest object above that has it; one that takes a game object is
// given the tapped one. Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Start
{
	public static class Commands
	{
		public static int Run(TextReader input, TextWriter output)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				output.WriteLine("> " + line);
				string rest;
				string command = Next(line, out rest);
				try
				{
					switch (command)
					{
						case "list": List(rest, output); break;
						case "click": Click(rest, output); break;
						case "type": Type(rest, output); break;
						case "wait": Wait(rest, output); break;
						case "drop": Drop(output); break;
						case "quit": return 0;
						default: output.WriteLine("unknown command: " + command); break;
					}
				}
				catch (Exception e)
				{
					output.WriteLine(command + " failed: " + e.Message);
				}
				output.Flush();
				if (UnityHost.QuitRequested)
				{
					output.WriteLine("the game quit");
					return 0;
				}
			}
			return 0;
		}

		static void List(string filter, TextWriter output)
		{
			foreach (KeyValuePair<string, GameObject> p in OnScreen())
			{
				if (filter.Length > 0 && p.Key.IndexOf(filter, StringComparison.Ordinal) < 0) continue;
				StringBuilder sb = new StringBuilder(p.Key);
				foreach (UILabel label in p.Value.GetComponents<UILabel>())
					sb.Append("  label \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
				foreach (UISprite sprite in p.Value.GetComponents<UISprite>())
					sb.Append("  sprite \"").Append(sprite.spriteName).Append('"');
				output.WriteLine(sb.ToString());
			}
			foreach (LocalNotification.Notification n in LocalNotification.Scheduled)
			{
				string line = "LocalNotification/" + n.id + "  label \"" + n.title + "\"  label \"" + n.message + "\"  at " + n.fireTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
				if (line.IndexOf(filter, StringComparison.Ordinal) >= 0) output.WriteLine(line);
			}
		}

		static void Click(string args, TextWriter output)
		{
			string rest, handler;
			GameObject go = Find(Next(args, out rest), out handler);
			if (go == null) { output.WriteLine("not on screen"); return; }
			if (handler.Length > 0)
			{
				UIButton[] buttons = go.GetComponents<UIButton>();
				if (!Wire(go, handler, (buttons.Length > 0 ? buttons[0] : go.AddComponent<UIButton>()).onClick, output)) return;
			}
			output.WriteLine("click " + PathOf(go));
			UICamera.Click(go);
		}

		// Adds to the event a call of handler on the nearest component (the object's or an
		// ancestor's) that has it, as the prefab would; false if there is none.
		static bool Wire(GameObject go, string handler, List<EventDelegate> onEvent, TextWriter output)
		{
			MonoBehaviour target = null;
			for (Transform t = go.transform; t != null && target == null; t = t.parent)
				foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
					if (HasMethod(mb.GetType(), handler)) { target = mb; break; }
			if (target == null)
			{
				output.WriteLine("no " + handler + " on " + PathOf(go) + " or above");
				return false;
			}
			foreach (EventDelegate d in onEvent)
				if (d.target == target && d.methodName == handler) return true;
			EventDelegate call = new EventDelegate(target, handler);
			// A handler that takes a game object is given the tapped one, as the prefab's wiring does.
			if (call.parameters.Length == 1 && call.parameters[0].expectedType == typeof(GameObject)) call.parameters[0].obj = go;
			onEvent.Add(call);
			return true;
		}

		static bool HasMethod(System.Type type, string name)
		{
			for (System.Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) return true;
			return false;
		}

		static void Type(string args, TextWriter output)
		{
			string text, handler;
			GameObject go = Find(Next(args, out text), out handler);
			if (go == null) { output.WriteLine("not on screen"); return; }
			UIInput[] inputs = go.GetComponents<UIInput>();
			if (inputs.Length == 0) { output.WriteLine(PathOf(go) + " is no input"); return; }
			if (handler.Length > 0 && !Wire(go, handler, inputs[0].onChange, output)) return;
			inputs[0].isSelected = true;
			inputs[0].Insert(text.Replace("\\n", "\n"));
			output.WriteLine(PathOf(go) + " holds \"" + inputs[0].value + "\"");
		}

		static void Wait(string args, TextWriter output)
		{
			string path;
			float seconds = float.Parse(Next(args, out path), CultureInfo.InvariantCulture);
			path = path.Trim().Trim('"');
			float start = Time.unscaledTime;
			if (path.Length == 0)
			{
				UnityHost.RunUntil(() => UnityHost.QuitRequested || Time.unscaledTime - start >= seconds);
				return;
			}
			bool found = UnityHost.RunUntil(() => Find(path) != null || UnityHost.QuitRequested || Time.unscaledTime - start >= seconds)
				&& Find(path) != null;
			if (found) UnityHost.RunFrame();
			output.WriteLine((found ? "on screen after " : "not on screen after ")
				+ (Time.unscaledTime - start).ToString("0.0", CultureInfo.InvariantCulture) + " s");
		}

		static void Drop(TextWriter output)
		{
			System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)typeof(MBNetworkTcpManager)
				.GetField("socket", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MBNetworkTcpManager.Instance());
			if (socket == null || !socket.Connected) { output.WriteLine("no connection"); return; }
			socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
			output.WriteLine("connection dropped");
		}

		// ---- the screen ----

		// The active objects by path, roots in creation order, each before its children.
		static List<KeyValuePair<string, GameObject>> OnScreen()
		{
			List<KeyValuePair<string, GameObject>> l = new List<KeyValuePair<string, GameObject>>();
			foreach (GameObject root in UnityHost.RootObjects())
				Walk(root.transform, root.name, l);
			return l;
		}

		static void Walk(Transform t, string path, List<KeyValuePair<string, GameObject>> l)
		{
			if (!t.gameObject.activeSelf) return;
			l.Add(new KeyValuePair<string, GameObject>(path, t.gameObject));
			foreach (Transform c in t)
				Walk(c, path + "/" + c.name, l);
		}

		// As Find; a ":handler" at the end of the path is split off.
		static GameObject Find(string path, out string handler)
		{
			int colon = path.LastIndexOf(':');
			handler = colon < 0 ? "" : path.Substring(colon + 1);
			return Find(colon < 0 ? path : path.Substring(0, colon));
		}

		// The last object on screen (the newest popup comes last) whose path is the given one or ends with it;
		// "path#n" is the n-th of them (from 0): one row of a list whose rows have one name.
		static GameObject Find(string path)
		{
			int hash = path.LastIndexOf('#'), nth = -1;
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
			path = path.Trim('/');
			if (path.Length == 0) return null;
			GameObject found = null;
			int seen = 0;
			foreach (KeyValuePair<string, GameObject> p in OnScreen())
			{
				if (p.Key != path && !p.Key.EndsWith("/" + path, StringComparison.Ordinal)) continue;
				found = p.Value;
				if (seen++ == nth) return found;
			}
			return nth < 0 ? found : null;
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		// The first word of s (or a "quoted" part); rest is what follows it.
		static string Next(string s, out string rest)
		{
			s = s.TrimStart();
			int end;
			string word;
			if (s.StartsWith("\""))
			{
				end = s.IndexOf('"', 1);
				if (end < 0) end = s.Length;
				word = s.Substring(1, Math.Max(0, end - 1));
				end = Math.Min(s.Length, end + 1);
			}
			else
			{
				end = s.IndexOf(' ');
				if (end < 0) end = s.Length;
				word = s.Substring(0, end);
			}
			rest = s.Substring(end);
			if (rest.StartsWith(" ")) rest = rest.Substring(1);
			return word;
		}
	}
}
