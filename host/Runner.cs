// The frame loop at 30 simulated frames a second and the input commands of the start program
// (wait, send, add, click, tap, swipe, key, show, quit). Tests drive the game through it as well.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class Runner
	{
		public const float Frame = 1f / 30f;
		public static TextWriter Out = Console.Out;

		// What only the store's "paid" answer, a watched video, the game's own rules or a shown button grant: `send` does not call these.
		static readonly string[] Granted = {
			"unlockAll", "unlockFreeCharacter", "iapCharacterPurchased", "purchaseSuccessfull",
			"addCoins", "useCoins", "resultAddCoins", "resultAddCoins2", "giftInfoDone", "showResults",
			"loadBoard", "gameOver", "gameOverOnline", "secretEggRegisterEvent", "onlineSettingsSetCharacter",
			"characterPurchasedOrRewarded", "isCharacterPurchased", "isTryCharacterReadyToUse", "resultsFromVideoRewards",
			"giveVideoRewardToUser", "canGameBeRestartedWithSameCharacters", "canGameBeRestartedWithSameCharactersYes",
			"showResults2", "purchaseCharacterRequester", "startGame", "restartGameAnswer", "playerSettingsStartButton", "showPauseMenu",
			"pauseMenuAction", "buttonUse100Coins", "disableAds", "startLudoGame", "loadLocalGame", "loadSavedGameAnswer", "startOnlineGame" };

		/// <summary>Runs every line of input until it ends, "quit" or Application.Quit.</summary>
		public static void Run(TextReader input)
		{
			Engine.Step(Frame);
			string line;
			while (!Application.quitRequested && (line = input.ReadLine()) != null)
				if (!Execute(line)) break;
		}

		/// <summary>One command, followed by a frame so replies arrive; false on "quit".</summary>
		public static bool Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return true;
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = w.Length > 1 ? line.Substring(w[0].Length).Trim() : "";
			switch (w[0])
			{
				case "quit": return false;
				case "wait": Wait(Number(w[1])); return true;
				case "send":
					{
						if (w.Length > 2 && Array.IndexOf(Granted, w[2]) >= 0) { Out.WriteLine("? send " + w[2] + " refused: only the store, a watched video, the game or a shown button grants that"); return true; }
						GameObject go = Find(w[1]);
						if (go == null) break;
						if (w.Length > 2 && w[2] != "open" && Closed(go)) { Out.WriteLine("? send " + w[2] + " refused: the dialog " + w[1] + " is closed and takes no answer, only open"); return true; }
						if (w.Length > 3) go.SendMessage(w[2], Arg(line.Substring(line.IndexOf(w[2], line.IndexOf(w[1]) + w[1].Length) + w[2].Length).Trim()));
						else go.SendMessage(w[2]);
						break;
					}
				case "click": { GameObject go = Find(rest); if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break; }
				case "tap":
					{
						GameObject go = Find(rest);
						if (go != null) EasyTouch.RaiseTouchStart(new Gesture { pickObject = go });
						break;
					}
				case "swipe": EasyTouch.RaiseSwipe(new Gesture { deltaPosition = new Vector2(Number(w[1]), Number(w[2])), deltaTime = Frame }); break;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
				case "show": Out.WriteLine(Show(rest)); break;
				case "add":
					{
						// the game's script put on OBJECT, or on a new object named after it; Start runs before the next Update
						Type t = typeof(LudoGame).Assembly.GetType(w[1]);
						string on = rest.Substring(w[1].Length).Trim();
						if (t == null || !t.IsSubclassOf(typeof(MonoBehaviour))) { Out.WriteLine("? no script " + w[1]); break; }
						GameObject go = on.Length > 0 ? Find(on) : new GameObject(w[1]);
						if (go != null) go.AddComponent(t);
						break;
					}
				default: Out.WriteLine("? unknown command: " + line); return true;
			}
			Engine.Step(Frame);
			return true;
		}

		/// <summary>Lets S seconds of simulated time pass, frame by frame.</summary>
		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
			for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Step(Frame);
		}

		/// <summary>Active state, position and label/input text of an object and its direct children.</summary>
		public static string Show(string name)
		{
			GameObject go = Find(name);
			if (go == null) return "show " + name + ": not found (or inactive)";
			StringBuilder sb = new StringBuilder();
			sb.Append(name).Append(": active=").Append(go.activeInHierarchy).Append(" pos=").Append(go.transform.position).Append(Text(go));
			for (int i = 0; i < go.transform.childCount; i++)
			{
				GameObject c = go.transform.GetChild(i).gameObject;
				sb.Append("\n  ").Append(c.name).Append(": active=").Append(c.activeSelf).Append(Text(c));
			}
			return sb.ToString();
		}

		static string Text(GameObject go)
		{
			UIInput input = go.GetComponent<UIInput>();
			if (input != null) return " input=\"" + input.value + "\"";
			UnityEngine.UI.InputField field = go.GetComponent<UnityEngine.UI.InputField>();
			if (field != null) return " input=\"" + field.text + "\"";
			UILabel label = go.GetComponent<UILabel>();
			return (label != null ? " text=\"" + label.text + "\"" : "") + Look(go);
		}

		// What the screen effects drive: a uGUI text, a Renderer's colour and texture offset, Animator values, particles.
		static string Look(GameObject go)
		{
			StringBuilder sb = new StringBuilder();
			UnityEngine.UI.Text t = go.GetComponent<UnityEngine.UI.Text>();
			if (t != null) sb.Append(" text=\"").Append(t.text).Append('"');
			Renderer r = go.GetComponent<Renderer>();
			Material m = r == null ? null : r.sharedMaterial;
			if (m != null) sb.Append(" colour=").Append(m.color);
			if (r != null && !r.enabled) sb.Append(" (hidden)");
			if (m != null && m.mainTextureOffset != Vector2.zero) sb.Append(" offset=").Append(m.mainTextureOffset);
			if (m != null && m.GetFloat("_AllPower") != 0f) sb.Append(" _AllPower=").Append(m.GetFloat("_AllPower").ToString("F2", CultureInfo.InvariantCulture));
			Animator a = go.GetComponent<Animator>();
			if (a != null) foreach (var kv in new System.Collections.Generic.SortedDictionary<string, object>(a.parameters)) sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			if (ps != null) sb.Append(" emitted=").Append(ps.emitted);
			ParticleEmitter pe = go.GetComponent<ParticleEmitter>();
			if (pe != null) sb.Append(" emit=").Append(pe.emit);
			return sb.ToString();
		}

		// A dialog's shown part (its script's requesterGO) is not active: the dialog is closed.
		static bool Closed(GameObject go)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				System.Reflection.FieldInfo f = mb.GetType().GetField("requesterGO");
				GameObject shown = f == null ? null : f.GetValue(mb) as GameObject;
				if (shown != null && !shown.activeInHierarchy) return true;
			}
			return false;
		}

		static GameObject Find(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) Out.WriteLine("? no active object " + name);
			return go;
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// A number (int if integral, else float), true/false, or text.
		static object Arg(string s)
		{
			int i;
			float f;
			if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
			if (s == "true" || s == "false") return s == "true";
			return s;
		}
	}
}
