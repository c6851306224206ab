using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// Scripts the engine tests drive.
public class EngineProbe : MonoBehaviour
{
	public string trace = "";
	public Transform inner;
	public GameObject outside;
	void Awake() { trace += "A"; }
	void OnEnable() { trace += "E"; }
	void Start() { trace += "S"; }
	void Update() { trace += "U"; }
	void OnDisable() { trace += "D"; }
	void OnDestroy() { trace += "X"; }
	void ping() { trace += "p"; }
	IEnumerator walk(int steps)
	{
		trace += "w" + steps;
		yield return null;
		trace += "n";
		yield return inner_(); // a nested enumerator runs to its end before the outer one goes on
		trace += "o";
		yield return new WaitForSeconds(1f);
		trace += "s";
	}
	IEnumerator inner_() { trace += "i"; yield return null; trace += "j"; }
	void tick() { trace += "t"; }
	void boom() { throw new InvalidOperationException("bad"); }
}

public class EnginePawn : MonoBehaviour
{
	public int entered;
	public string lastField;
	IEnumerator OnTriggerEnter(Collider other) { entered++; lastField = other.name; yield return null; }
}

[Collection("Engine")]
public class EngineTests
{
	public EngineTests()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "enginetests-" + Guid.NewGuid().ToString("N"));
		Engine.Echo = false;
		Engine.Reset();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	// A field on the board with its decal (child 0: Renderer + decalFlash) flashing in colour c.
	static FieldStatus Field(string name, fieldTypeEnum type, fieldColorEnum c, GameObject occupant, Material[] mats)
	{
		GameObject f = new GameObject(name);
		GameObject decal = Child(f, "decal");
		decal.AddComponent<Renderer>();
		decalFlash d = decal.AddComponent<decalFlash>();
		d.decalMaterials = mats;
		d.setColorAndFlash(c);
		FieldStatus fs = f.AddComponent<FieldStatus>();
		fs.fieldType = type;
		fs.fieldColor = c;
		fs.objectOnField = occupant;
		return fs;
	}

	[Fact]
	public void RestartFreesBoardFieldsAndKeepsHomeFields()
	{
		Material[] mats = new Material[4];
		for (int i = 0; i < 4; i++) { mats[i] = new Material(); mats[i].color = new Color(0.2f * (i + 1), 0.5f, 0.5f); }
		GameObject pawnA = new GameObject("pawnA"), pawnB = new GameObject("pawnB");
		FieldStatus board = Field("010", fieldTypeEnum.Normal, fieldColorEnum.Red, pawnA, mats);
		FieldStatus home = Field("H1", fieldTypeEnum.Home, fieldColorEnum.Blue, pawnB, mats);
		Renderer boardDecal = board.transform.GetChild(0).GetComponent<Renderer>();
		Renderer homeDecal = home.transform.GetChild(0).GetComponent<Renderer>();
		Assert.True(boardDecal.enabled);

		Engine.Step(); // FieldStatus.Start calls restart
		Assert.Equal(fieldColorEnum.Neutral, board.fieldColor);
		Assert.True(board.objectOnField == null);
		Assert.False(boardDecal.enabled);
		Assert.Equal(fieldColorEnum.Blue, home.fieldColor);
		Assert.Same(pawnB, home.objectOnField);
		Assert.True(homeDecal.enabled);

		// the board decal no longer pulses; the home one does
		Color b = boardDecal.material.color, h = homeDecal.material.color;
		Engine.Run(0.5f);
		Assert.Equal(b, boardDecal.material.color);
		Assert.NotEqual(h, homeDecal.material.color);

		board.fieldColor = fieldColorEnum.Green;
		board.objectOnField = pawnB;
		board.SendMessage("restart");
		Assert.Equal(fieldColorEnum.Neutral, board.fieldColor);
		Assert.True(board.objectOnField == null);
	}

	[Fact]
	public void LifecycleRunsInUnityOrder()
	{
		GameObject g = new GameObject("g");
		EngineProbe p = g.AddComponent<EngineProbe>();
		Assert.Equal("AE", p.trace); // Awake and OnEnable at once
		Engine.Step();
		Engine.Step();
		Assert.Equal("AESUU", p.trace);
		g.SetActive(false);
		Engine.Step();
		g.SetActive(true);
		Assert.Equal("AESUUDE", p.trace);
		Object.Destroy(g);
		Assert.False(g == null); // Destroy waits for the end of the frame
		Engine.Step();
		Assert.True(g == null);
		Assert.False(p);
		Assert.Equal("AESUUDEUDX", p.trace);
	}

	[Fact]
	public void SendMessageReachesPrivateMethodsAndStartsCoroutines()
	{
		GameObject g = new GameObject("g");
		EngineProbe p = g.AddComponent<EngineProbe>();
		p.trace = "";
		g.SendMessage("ping", 5); // no parameter: still called
		g.SendMessage("walk", 3); // IEnumerator: runs at once up to its first yield
		Assert.Equal("pw3", p.trace);
		Engine.Step(); // Start, Update, then the coroutine resumes and enters the nested one
		Assert.Equal("pw3SUni", p.trace);
		Engine.Step();
		Assert.Equal("pw3SUniUjo", p.trace);
		Engine.Run(0.9f);
		Assert.DoesNotContain("s", p.trace);
		Engine.Run(0.2f);
		Assert.EndsWith("s", p.trace.Replace("U", ""));

		g.SendMessage("nobody");
		Assert.Contains(Engine.Log, l => l.StartsWith("ERROR: SendMessage nobody has no receiver"));
		int n = Engine.Log.Count;
		g.SendMessage("nobody", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(n, Engine.Log.Count);
	}

	[Fact]
	public void ExceptionInCallbackIsLoggedAndFrameGoesOn()
	{
		GameObject g = new GameObject("g");
		EngineProbe p = g.AddComponent<EngineProbe>();
		g.SendMessage("boom");
		Assert.Contains(Engine.Log, l => l.StartsWith("ERROR: InvalidOperationException: bad"));
		g.SendMessage("walk", "not an int"); // wrong argument type: logged, nothing called
		Assert.DoesNotContain("w", p.trace);
		Engine.Step();
		Assert.EndsWith("SU", p.trace);
	}

	[Fact]
	public void CoroutinesStopAndInvokesRepeat()
	{
		GameObject g = new GameObject("g");
		EngineProbe p = g.AddComponent<EngineProbe>();
		p.trace = "";
		Coroutine c = p.StartCoroutine("walk", 1);
		p.StopCoroutine(c);
		p.InvokeRepeating("tick", 0.5f, 1f);
		Engine.Run(2.6f);
		Assert.Equal(3, p.trace.Split('t').Length - 1); // at 0.5, 1.5 and 2.5
		Assert.DoesNotContain("n", p.trace);
		Assert.True(p.IsInvoking("tick"));
		p.CancelInvoke("tick");
		Assert.False(p.IsInvoking("tick"));
	}

	[Fact]
	public void InstantiateClonesHierarchyAndRemapsInnerReferences()
	{
		GameObject other = new GameObject("other");
		GameObject prefab = Engine.Prefab("Pawn");
		GameObject body = Child(prefab, "0");
		Child(prefab, "Arrow");
		EngineProbe p = prefab.AddComponent<EngineProbe>();
		p.inner = body.transform;
		p.outside = other;
		Assert.Equal("", p.trace); // a prefab never runs
		Assert.Null(GameObject.Find("Pawn"));

		GameObject clone = (GameObject)Object.Instantiate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
		EngineProbe cp = clone.GetComponent<EngineProbe>();
		Assert.NotSame(p, cp);
		Assert.Equal("AE", cp.trace);
		Assert.Equal(2, clone.transform.childCount);
		Assert.Same(clone.transform.GetChild(0), cp.inner);
		Assert.Same(other, cp.outside);
		Assert.Equal(new Vector3(1, 2, 3), clone.transform.position);
		Assert.Same(clone, GameObject.Find("Pawn(Clone)"));
	}

	[Fact]
	public void FindSeesActiveObjectsAndPaths()
	{
		GameObject a = new GameObject("A");
		GameObject b = Child(a, "B");
		GameObject c = Child(b, "C");
		Child(a, "C");
		Assert.Same(c, GameObject.Find("A/B/C"));
		Assert.Same(c, GameObject.Find("B/C"));
		Assert.Null(GameObject.Find("/B/C"));
		Assert.Same(a.transform.GetChild(1).gameObject, GameObject.Find("A/C"));
		b.SetActive(false);
		Assert.Null(GameObject.Find("A/B/C"));
		Assert.False(c.activeInHierarchy);
		Assert.True(c.activeSelf);
		Assert.Same(c.transform, a.transform.Find("B/C"));
	}

	[Fact]
	public void TransformFollowsParentAndUnityEulerOrder()
	{
		Vector3 e = Quaternion.Euler(30, 45, 60).eulerAngles;
		Assert.Equal(30f, e.x, 3); Assert.Equal(45f, e.y, 3); Assert.Equal(60f, e.z, 3);
		GameObject a = new GameObject("a"), b = Child(a, "b");
		a.transform.position = new Vector3(1, 0, 0);
		a.transform.eulerAngles = new Vector3(0, -90, 0);
		Assert.Equal(270f, a.transform.eulerAngles.y, 3);
		b.transform.localPosition = new Vector3(0, 0, 2);
		Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), b.transform.position) < 1e-4f);
		Assert.True(Vector3.Distance(Vector3.left, b.transform.forward) < 1e-4f);
		b.transform.parent = null; // keeps its world place
		Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), b.transform.localPosition) < 1e-4f);
	}

	[Fact]
	public void PawnGetsOneTriggerPerFieldEntered()
	{
		GameObject f1 = new GameObject("001"), f2 = new GameObject("002");
		f1.AddComponent<BoxCollider>(); f2.AddComponent<BoxCollider>();
		f2.transform.position = new Vector3(1, 0, 0);
		GameObject pawn = new GameObject("pawn");
		Child(pawn, "0").AddComponent<BoxCollider>();
		EnginePawn pw = pawn.AddComponent<EnginePawn>();
		pawn.transform.position = new Vector3(0, 0.12f, 0);
		Engine.Run(0.2f);
		Assert.Equal(1, pw.entered);
		Assert.Equal("001", pw.lastField);
		for (int i = 0; i <= 10; i++) { pawn.transform.position = new Vector3(i * 0.1f, 0.12f, 0); Engine.Step(); }
		Assert.Equal(2, pw.entered);
		Assert.Equal("002", pw.lastField);
	}

	[Fact]
	public void PlayerPrefsPersistInTheDataFolder()
	{
		PlayerPrefs.SetInt("coins", 12);
		PlayerPrefs.SetFloat("vol", 0.5f);
		PlayerPrefs.SetString("name", "Ann");
		PlayerPrefs.Save();
		PlayerPrefs.SetInt("unsaved", 1);
		Engine.Reset();
		Assert.Equal(12, PlayerPrefs.GetInt("coins"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("vol"));
		Assert.Equal("Ann", PlayerPrefs.GetString("name"));
		Assert.False(PlayerPrefs.HasKey("unsaved"));
		Assert.Equal("", PlayerPrefs.GetString("coins")); // wrong type reads as default
		PlayerPrefs.DeleteKey("coins");
		Assert.False(PlayerPrefs.HasKey("coins"));
	}

	[Fact]
	public void AdditiveSceneLoadsNextFrameAndUnloadDestroysItsObjects()
	{
		string loaded = null;
		SceneManager.Register(2, "Board2", s => new GameObject("start_square_red"));
		SceneManager.sceneLoaded += (s, m) => loaded = s.name + ":" + (GameObject.Find("start_square_red") != null);
		GameObject main = new GameObject("main");
		SceneManager.LoadScene(2, LoadSceneMode.Additive);
		Assert.Equal(2, SceneManager.sceneCount);
		Assert.Null(loaded);
		Engine.Step();
		Assert.Equal("Board2:True", loaded);
		GameObject sq = GameObject.Find("start_square_red");
		Assert.Equal(2, sq.scene.buildIndex);
		Assert.Equal("LudoGame", main.scene.name);
		SceneManager.UnloadSceneAsync(2);
		Assert.Equal(1, SceneManager.sceneCount);
		Engine.Step();
		Assert.True(sq == null);
		Assert.False(main == null);
	}
}
