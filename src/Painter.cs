/*
 * Lets the player draw straight lines or freehand curves under the main camera, then runs a
 * two-player game on them. Each stroke is a LineRenderer child of the camera. On mouse release it
 * gets trigger colliders and end dots, and its ends snap to the nearest end of the object
 * `mouseHelper.helper` holds. StartGame tags the strokes by colour and builds a graph of their
 * endpoints. It finds each endpoint's hop count from the nearest root and removes strokes touching
 * endpoints with no route to one. Two coroutines then poll every 0.1 s: one rebuilds and prunes
 * the graph when the child count changes, the other ends the game. The lists `lines`, `points`,
 * `roots`, `matrix` and `paths` are index-aligned with the camera's child order, so they must be
 * rebuilt after any child is added or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// The `state` string selects which mouse branch Update runs. Strokes live only as camera children;
/// the graph lists are derived from them.
/// </summary>
public class Painter : MonoBehaviour {
	/// <summary>
	/// Endpoint pair of one camera child; `lines[i]` always describes
	/// `cameraLink.transform.GetChild(i)`.
	/// </summary>
	private class Line
	{
		public Vector2 start;
		public Vector2 end;
		public Color color = Color.white;

		public Line(Vector2 start, Vector2 end) 
		{
			this.start = start;
			this.end = end;
		}
	}

	public GameObject curvePrefab;
	public GameObject dotPrefab;
	
	/// <summary>
	/// Compared literally: "Рисуем линию" builds 2-point strokes, "Рисуем кривую" appends a point
	/// each frame, and "Ход красного" and "Ход синего" drive the turn text and win check. Any other
	/// value disables drawing.
	/// </summary>
	public string state = "Рисуем линию";

	private GameObject cameraLink;
	private GameObject bodyLink;

	private PanelController panelController;
	private SamplePanelController samplePanelController;
	private GameOverController gameOverController;
	private RulesPanelController rulesPanelController;
	private MouseHelper mouseHelper;

	private GameObject checker;
	private Text gameOverText;
	private Text turnText;
	

	/// <summary>
	/// Rebuilt from the camera children, never edited in place.
	/// </summary>
	private List<Line> lines;
	/// <summary>
	/// Distinct stroke endpoints; a point's index here is its graph vertex number.
	/// </summary>
	List<Vector2> points;
	/// <summary>
	/// Pairs (vertex, neighbour) packed into Vector2 floats and cast back to int when filling
	/// `matrix`.
	/// </summary>
	List<Vector2> connections;
	List<Vector2> roots;
	/// <summary>
	/// Adjacency list indexed by vertex.
	/// </summary>
	List<List<int>> matrix;
	/// <summary>
	/// Per vertex, the fewest strokes to reach any root, or 10^9 when none is reachable.
	/// </summary>
	List<int> paths;

	private LineRenderer lr;

	/// <summary>
	/// True from the press that creates a stroke until the release that finalises it.
	/// </summary>
	private bool start;
	private bool redWin;

	private Coroutine checkGameStatusCoroutine;
	private Coroutine fixingCoroutine;


	/// <summary>
	/// Also called by Restart, so it must fully reset. ClearCamera runs before anything else so
	/// stroke names and child indices restart from zero.
	/// </summary>
	private void Start()
	{
		cameraLink = GameObject.Find("Main Camera");
		ClearCamera();
		mouseHelper = GameObject.Find("MouseHelper").GetComponent<MouseHelper>();
		panelController = GameObject.Find("InstrumentPanel").GetComponent<PanelController>();
		samplePanelController = GameObject.Find("SamplePanel").GetComponent<SamplePanelController>();
		gameOverController = GameObject.Find("GameOverPanel").GetComponent<GameOverController>();
		gameOverText = GameObject.Find("GameOverPanel").transform.GetChild(0).GetComponent<Text>();
		rulesPanelController = GameObject.Find("RulesPanel").GetComponent<RulesPanelController>();
		turnText = GameObject.Find("TurnText").GetComponent<Text>();
		turnText.text = "";

		// Parks the turn text at x = Screen.width, off to the side, until StartGame centres it.
		turnText.gameObject.GetComponent<RectTransform>().localPosition = 
			new Vector3(Screen.width, 0, 0);
		

		gameOverController.HidePanel();
		rulesPanelController.HidePanel();
		samplePanelController.ReturnPanel();
		panelController.ReturnPanel();

		bodyLink = null;
		checker = null;

		lines = new List<Line>();
		points = new List<Vector2>();
		connections = new List<Vector2>();
		roots = new List<Vector2>();
		matrix = new List<List<int>>();
		paths = new List<int>();

		lr = null;

		state = "Рисуем линию";

		start = false;
		redWin = false;
	}

	private void Update()
	{
		// GetMouseButton is true on every held frame, so the first frame creates the stroke and
		// later frames extend it.
		if (Input.GetMouseButton(0))
		{
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			if (state == "Рисуем линию")
			{
				// When `mouseHelper.helper` is set, the new stroke starts at that object's nearer
				// end instead of at the cursor.
				checker = mouseHelper.helper;
				// Начало рисования
				if (!start && mousePosition.x < 6 && mousePosition.x > -6)
				{
					if (checker != null) {
						LineRenderer CheckLr = checker.GetComponent<LineRenderer>();
						float startDistance = Mathf.Sqrt(
							Mathf.Pow(mousePosition.x - CheckLr.GetPosition(0).x, 2) +
							Mathf.Pow(mousePosition.y - CheckLr.GetPosition(0).y, 2)
						);
						float endDistance = Mathf.Sqrt(
							Mathf.Pow(mousePosition.x - CheckLr.GetPosition(CheckLr.positionCount - 1).x, 2) +
							Mathf.Pow(mousePosition.y - CheckLr.GetPosition(CheckLr.positionCount - 1).y, 2)
						);
						// Ties choose the last point. Example: cursor (0,0), ends (1,0) and (0,3)
						// give distances 1 and 3, so the stroke starts at (1,0). Copying the
						// stored position exactly lets FixLines match shared endpoints.
						Vector3 checkerPosition = (
							startDistance < endDistance 
						? 
							CheckLr.GetPosition(0) 
						: 
							CheckLr.GetPosition(CheckLr.positionCount - 1)
						);
						// Both positions start equal; later frames move only index 1.
						bodyLink = Instantiate(curvePrefab, checkerPosition, Quaternion.identity);
						lr = bodyLink.GetComponent<LineRenderer>();
						lr.positionCount = 2;
						lr.SetPosition(0, checkerPosition);
						lr.SetPosition(1, checkerPosition);

						checker = null;
					} else {
						bodyLink = Instantiate(curvePrefab, mousePosition, Quaternion.identity);
						lr = bodyLink.GetComponent<LineRenderer>();
						lr.positionCount = 2;
						lr.SetPosition(0, mousePosition);
						lr.SetPosition(1, mousePosition);
					}	
					// The name uses the child count before reparenting, so the first stroke is
					// "MyCurve 0".
					bodyLink.name = "MyCurve " + cameraLink.transform.childCount;
					bodyLink.transform.parent = cameraLink.transform;
					start = true;
				}
				// Рисование
				else if (mousePosition.x < 6 && mousePosition.x > -6)
				{
					lr = bodyLink.GetComponent<LineRenderer>();
					lr.SetPosition(1, mousePosition);
				}
			}
			if (state == "Рисуем кривую")
			{
				checker = mouseHelper.helper;
				// Начало рисования
				if (!start && mousePosition.x < 6 && mousePosition.x > -6)
				{
					if (checker != null) {
						LineRenderer CheckLr = checker.GetComponent<LineRenderer>();
						float startDistance = Mathf.Sqrt(
							Mathf.Pow(mousePosition.x - CheckLr.GetPosition(0).x, 2) +
							Mathf.Pow(mousePosition.y - CheckLr.GetPosition(0).y, 2)
						);
						float endDistance = Mathf.Sqrt(
							Mathf.Pow(mousePosition.x - CheckLr.GetPosition(CheckLr.positionCount - 1).x, 2) +
							Mathf.Pow(mousePosition.y - CheckLr.GetPosition(CheckLr.positionCount - 1).y, 2)
						);
						Vector3 checkerPosition = (
							startDistance < endDistance 
						? 
							CheckLr.GetPosition(0) 
						: 
							CheckLr.GetPosition(CheckLr.positionCount - 1)
						);
						bodyLink = Instantiate(curvePrefab, checkerPosition, Quaternion.identity);
						lr = bodyLink.GetComponent<LineRenderer>();
						// A curve begins with one point and gains one per held frame, even if the
						// mouse is still; Simplify thins them on release.
						lr.positionCount = 1;
						lr.SetPosition(0, checkerPosition);

						checker = null;
					} else {
						bodyLink = Instantiate(curvePrefab, mousePosition, Quaternion.identity);
						lr = bodyLink.GetComponent<LineRenderer>();
						lr.positionCount = 1;
						lr.SetPosition(0, mousePosition);
					}
					bodyLink.name = "MyCurve " + cameraLink.transform.childCount;
					bodyLink.transform.parent = cameraLink.transform;
					start = true;
				}
				// Рисование
				else if (mousePosition.x < 6 && mousePosition.x > -6)
				{
					lr = bodyLink.GetComponent<LineRenderer>();
					lr.positionCount += 1;
					lr.SetPosition(lr.positionCount - 1, mousePosition);
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			// `start` guards against a release when no stroke was begun, such as a press outside
			// the x range.
			if (state == "Рисуем линию" && start)
			{
				checker = mouseHelper.helper;
				if (checker != null) {
					Vector2 checkerPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					LineRenderer CheckLr = checker.GetComponent<LineRenderer>();
					float startDistance = Mathf.Sqrt(
						Mathf.Pow(checkerPosition.x - CheckLr.GetPosition(0).x, 2) +
						Mathf.Pow(checkerPosition.y - CheckLr.GetPosition(0).y, 2)
					);
					float endDistance = Mathf.Sqrt(
						Mathf.Pow(checkerPosition.x - CheckLr.GetPosition(CheckLr.positionCount - 1).x, 2) +
						Mathf.Pow(checkerPosition.y - CheckLr.GetPosition(CheckLr.positionCount - 1).y, 2)
					);
					Vector3 checkerLr = (
						startDistance < endDistance 
					? 
						CheckLr.GetPosition(0) 
					: 
						CheckLr.GetPosition(CheckLr.positionCount - 1)
					);
					// Skips the snap when the chosen end equals this stroke's own start, so the
					// line never collapses to zero length.
					if (checkerLr != lr.GetPosition(0)) {
						lr.SetPosition(lr.positionCount - 1, checkerLr);
					}
				}

				// Angle of the start-minus-end direction. Adding PI/2 gives a perpendicular of
				// length deltaR, so the collider quad is 0.1 wide. Example: start (0,0), end (2,0)
				// gives angle PI and offset (0,-0.05), corners (0,0.05), (2,0.05), (2,-0.05),
				// (0,-0.05).
				float angle = Mathf.Atan2(
					lr.GetPosition(0).y - lr.GetPosition(1).y,
					lr.GetPosition(0).x - lr.GetPosition(1).x
				);
				PolygonCollider2D collider = bodyLink.AddComponent<PolygonCollider2D>();
				float deltaR = 0.05f; 
				collider.pathCount = 1;
				// The path is built from lr positions, which share a frame with the object's
				// position. Subtracting that position places the quad back on the drawn stroke.
				collider.offset = new Vector2(
					-bodyLink.transform.position.x,
					-bodyLink.transform.position.y
				);
				Vector2 vector1 = new Vector2(
					deltaR * Mathf.Cos(angle + Mathf.PI / 2),
					deltaR * Mathf.Sin(angle + Mathf.PI / 2)
				);
				Vector2 vector2 = new Vector2(
					deltaR * Mathf.Cos(angle + Mathf.PI / 2),
					deltaR * Mathf.Sin(angle + Mathf.PI / 2)
				);
				collider.SetPath(0, new Vector2[] {
					new Vector2(
						lr.GetPosition(0).x - vector1.x,
						lr.GetPosition(0).y - vector1.y
					),
					new Vector2(
						lr.GetPosition(1).x - vector2.x,
						lr.GetPosition(1).y - vector2.y
					),
					new Vector2(
						lr.GetPosition(1).x + vector2.x,
						lr.GetPosition(1).y + vector2.y
					),
					new Vector2(
						lr.GetPosition(0).x + vector1.x,
						lr.GetPosition(0).y + vector2.y
					)
				});
				// The object was instantiated at the stroke's first point, so a zero offset
				// centres this circle on the start. Radius 0.08 reaches past the quad's 0.05
				// half-width.
				CircleCollider2D startCircleCollider = bodyLink.AddComponent<CircleCollider2D>();
				startCircleCollider.radius = 0.08f;
				startCircleCollider.offset = new Vector2(0, 0);
				CircleCollider2D endCircleCollider = bodyLink.AddComponent<CircleCollider2D>();
				endCircleCollider.radius = 0.08f;
				endCircleCollider.offset = (Vector2)lr.GetPosition(1) - (Vector2)bodyLink.transform.position;
				GameObject StartDot = Instantiate(dotPrefab, lr.GetPosition(0), Quaternion.identity);
				GameObject EndDot = Instantiate(dotPrefab, lr.GetPosition(1), Quaternion.identity);
				StartDot.transform.parent = bodyLink.transform;
				EndDot.transform.parent = bodyLink.transform;
				collider.isTrigger = true;
				startCircleCollider.isTrigger = true;
				endCircleCollider.isTrigger = true;
				// Clearing these, including the helper, makes the next press start a fresh stroke
				// with no stale snap target.
				bodyLink = null;
				start = false;
				checker = null;
				mouseHelper.helper = null;
			}
			if (state == "Рисуем кривую" && start)
			{
				// Simplify runs before snapping so the snapped end point is not dropped by the
				// 0.05 tolerance.
				lr.Simplify(0.05f);

				checker = mouseHelper.helper;
				if (checker != null) {
					Vector2 checkerPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					LineRenderer CheckLr = checker.GetComponent<LineRenderer>();
					float startDistance = Mathf.Sqrt(
						Mathf.Pow(checkerPosition.x - CheckLr.GetPosition(0).x, 2) +
						Mathf.Pow(checkerPosition.y - CheckLr.GetPosition(0).y, 2)
					);
					float endDistance = Mathf.Sqrt(
						Mathf.Pow(checkerPosition.x - CheckLr.GetPosition(CheckLr.positionCount - 1).x, 2) +
						Mathf.Pow(checkerPosition.y - CheckLr.GetPosition(CheckLr.positionCount - 1).y, 2)
					);
					Vector3 checkerLr = (
						startDistance < endDistance 
					? 
						CheckLr.GetPosition(0) 
					: 
						CheckLr.GetPosition(CheckLr.positionCount - 1)
					);
					// Unlike the straight case, there is no check against the stroke's own start.
					lr.SetPosition(lr.positionCount - 1, checkerLr);
					checker = null;
				}

				Vector3[] positions = new Vector3[lr.positionCount];
				int size = lr.GetPositions(positions);
				PolygonCollider2D collider = bodyLink.AddComponent<PolygonCollider2D>();
				// One quad path per segment, so n points give n-1 paths. A curve released on its
				// first frame has a single point and gets only the end circles.
				collider.pathCount = size - 1;
				collider.offset = new Vector2(
					-bodyLink.transform.position.x,
					-bodyLink.transform.position.y
				);
				float deltaR = 0.05f; 
				for (int i = 0; i < size - 1; i++)
				{
					float angle = Mathf.Atan2(
						lr.GetPosition(i).y - lr.GetPosition(i + 1).y,
						lr.GetPosition(i).x - lr.GetPosition(i + 1).x
					);
					Vector2 vector1 = new Vector2(
						deltaR * Mathf.Cos(angle + Mathf.PI / 2),
						deltaR * Mathf.Sin(angle + Mathf.PI / 2)
					);
					Vector2 vector2 = new Vector2(
						deltaR * Mathf.Cos(angle + Mathf.PI / 2),
						deltaR * Mathf.Sin(angle + Mathf.PI / 2)
					);
					collider.SetPath(i, new Vector2[] {
						new Vector2(
							positions[i].x - vector1.x,
							positions[i].y - vector1.y
						),
						new Vector2(
							positions[i+1].x - vector2.x,
							positions[i+1].y - vector2.y
						),
						new Vector2(
							positions[i+1].x + vector2.x,
							positions[i+1].y + vector2.y
						),
						new Vector2(
							positions[i].x + vector1.x,
							positions[i].y + vector2.y
						)
					});
				}
				CircleCollider2D startCircleCollider = bodyLink.AddComponent<CircleCollider2D>();
				startCircleCollider.radius = 0.08f;
				startCircleCollider.offset = new Vector2(0, 0);
				CircleCollider2D endCircleCollider = bodyLink.AddComponent<CircleCollider2D>();
				endCircleCollider.radius = 0.08f;
				endCircleCollider.offset = (Vector2)lr.GetPosition(lr.positionCount - 1) - (Vector2)bodyLink.transform.position;
				GameObject StartDot = Instantiate(dotPrefab, lr.GetPosition(0), Quaternion.identity);
				GameObject EndDot = Instantiate(dotPrefab, lr.GetPosition(lr.positionCount - 1), Quaternion.identity);
				StartDot.transform.parent = bodyLink.transform;
				EndDot.transform.parent = bodyLink.transform;
				collider.isTrigger = true;
				startCircleCollider.isTrigger = true;
				endCircleCollider.isTrigger = true;
				bodyLink = null;
				start = false;
				checker = null;
				mouseHelper.helper = null;
			}
		}
	}

	/// <summary>
	/// Children are copied to an array first because destroying while enumerating the transform
	/// would change it. DestroyImmediate drops childCount at once.
	/// </summary>
	public void ClearCamera()
	{
		int i = 0;
		GameObject[] allChildren = new GameObject[cameraLink.transform.childCount];
		foreach (Transform child in cameraLink.transform)
		{
			allChildren[i] = child.gameObject;
			i += 1;
		}
		foreach (GameObject child in allChildren)
		{
			DestroyImmediate(child.gameObject);
		}
	}
	/// <summary>
	/// Indices are child positions, the same as `lines` indices. Destroy is deferred to the end of
	/// the frame, so positions stay valid during the loop, and the child count drops only
	/// afterwards.
	/// </summary>
	public void ClearCamera(List<int> index)
	{
		int i = 0;
		GameObject[] allChildren = new GameObject[cameraLink.transform.childCount];
		foreach (Transform child in cameraLink.transform)
		{
			allChildren[i] = child.gameObject;
			i += 1;
		}
		i = 0;
		foreach (GameObject child in allChildren)
		{
			if (index.Contains(i))
			{
				Destroy(child.gameObject);
			}
			i += 1;
		}
	}
	/// <summary>
	/// Unit-weight shortest paths from each root, relaxing every edge until a full pass changes
	/// nothing, then keeping the minimum over roots. Example: edges 0-1 and 1-2 with a root at
	/// vertex 0 give [0,1,2]. With no roots, every entry stays 10^9.
	/// </summary>
	private List<int> FordBellman(List<List<int>> matrix, List<Vector2> roots)
	{
		List<int> newPaths = new List<int>();
		for (int i = 0; i < matrix.Count; i++)
		{
			// 10^9 marks "unreachable"; adding 1 to it stays well inside int range.
			newPaths.Add((int)Mathf.Pow(10, 9));
		}
		for (int j = 0; j < roots.Count; j++) {
			int N = matrix.Count;
			List<int> d = new List<int>();
			for (int i = 0; i < points.Count; i++)
			{
				d.Add((int)Mathf.Pow(10, 9));
			}
			// Every root is a stroke endpoint, so IndexOf finds it in `points`.
			d[points.IndexOf(roots[j])] = 0;
			bool dIsChanging = true;
			while (dIsChanging)
			{
				dIsChanging = false;
				for (int i = 0; i < N; i++)
				{
					foreach (int k in matrix[i])
					{
						if (d[i] + 1 < d[k])
						{
							dIsChanging = true;
							d[k] = d[i] + 1;
						}
					}
				}
			}
			for (int i = 0; i < N; ++i)
			{
				if (d[i] < newPaths[i])
				{
					newPaths[i] = d[i];
				}
			}
		}
		return newPaths;
	}

	/// <summary>
	/// Rebuilds `lines`, `points` and `roots` from the current children, recomputes `paths` and
	/// logs each vertex's distance.
	/// </summary>
	public void FixLines() {
		lines = new List<Line>();
		foreach (Transform child in cameraLink.transform) {
			LineRenderer CheckLr = child.GetComponent<LineRenderer>();
			lines.Add(new Line(CheckLr.GetPosition(0), CheckLr.GetPosition(CheckLr.positionCount - 1)));
		}
		points = new List<Vector2>();
		roots = new List<Vector2>();
		for (int i = 0; i < lines.Count; i++) 
		{
			if (!points.Contains(lines[i].start))
			{
				points.Add(lines[i].start);
			}
			if (!points.Contains(lines[i].end))
			{
				points.Add(lines[i].end);
			}
			// An endpoint is a root if its y is at most -4.5, or if it belongs to a child tagged
			// "PurpleLine". Tags are read from the child at the same index as the line.
			if (lines[i].start.y <= -4.5f || cameraLink.transform.GetChild(i).tag == "PurpleLine") 
			{
				if (!roots.Contains(lines[i].start))
				{
					roots.Add(lines[i].start);
				}
			}
			if (lines[i].end.y <= -4.5f || cameraLink.transform.GetChild(i).tag == "PurpleLine")
			{
				if (!roots.Contains(lines[i].end))
				{
					roots.Add(lines[i].end);
				}
			}
		}
		FormMatrix();
		Debug.Log("Fix attempt");
		for (int i = 0; i < paths.Count; i++) {
			Debug.Log("paths[" + i + "] = " + paths[i]);
		}
	}

	/// <summary>
	/// Every stroke touching a vertex still at 10^9 is queued once and destroyed. Both ends of a
	/// stroke share a component, so whole unreachable components go.
	/// </summary>
	public void DeleteLines() {
		List<int> indexToRemove = new List<int> ();
		for (int i = 0; i < paths.Count; i++) 
		{
			if (paths[i] == (int)Mathf.Pow(10, 9))
			{
				List<int> children = MyFindChildren(points[i]);
				for (int j = 0; j < children.Count; j++)
					if (!indexToRemove.Contains(children[j])) 
						indexToRemove.Add(children[j]);
			}
		}
		ClearCamera(indexToRemove);
	}

	/// <summary>
	/// Polls every 0.1 s. A child-count change triggers a rebuild of the graph lists, and the next
	/// pass prunes using the rebuilt `paths`.
	/// </summary>
	private IEnumerator FixingCoroutine() 
	{
		int oldChildCount = cameraLink.transform.childCount;
		bool pathsChanged = false;
		List<int> pathsCheck = paths;
		while (true) 
		{
			int newChildCount = cameraLink.transform.childCount;
		
			// Pruning uses `points` and `paths` from the previous rebuild. The deferred destroys
			// change the child count, which triggers another rebuild on a later pass.
			if (pathsChanged) {
				List<int> indexToRemove = new List<int> ();
				for (int i = 0; i < paths.Count; i++) 
				{
					if (paths[i] == (int)Mathf.Pow(10, 9))
					{
						List<int> children = MyFindChildren(points[i]);
						for (int j = 0; j < children.Count; j++)
							if (!indexToRemove.Contains(children[j])) 
								indexToRemove.Add(children[j]);
					}
				}
				if (indexToRemove.Count > 0)
				{
					ClearCamera(indexToRemove);
				}
				pathsChanged = false;
			}

			// Inline copy of the FixLines, FormMatrix and FordBellman steps, so changes to the
			// graph rules must be made in both places.
			if (oldChildCount != newChildCount) {
				lines = new List<Line>();
				foreach (Transform child in cameraLink.transform) {
					LineRenderer CheckLr = child.GetComponent<LineRenderer>();
					lines.Add(new Line(CheckLr.GetPosition(0), CheckLr.GetPosition(CheckLr.positionCount - 1)));
				}
				points = new List<Vector2>();
				roots = new List<Vector2>();
				for (int i = 0; i < lines.Count; i++) 
				{
					if (!points.Contains(lines[i].start))
					{
						points.Add(lines[i].start);
					}
					if (!points.Contains(lines[i].end))
					{
						points.Add(lines[i].end);
					}
					if (lines[i].start.y <= -4.5f || cameraLink.transform.GetChild(i).tag == "PurpleLine") 
					{
						if (!roots.Contains(lines[i].start))
						{
							roots.Add(lines[i].start);
						}
					}
					if (lines[i].end.y <= -4.5f || cameraLink.transform.GetChild(i).tag == "PurpleLine")
					{
						if (!roots.Contains(lines[i].end))
						{
							roots.Add(lines[i].end);
						}
					}
				}
				connections = new List<Vector2>();
				for (int i = 0; i < points.Count; i++) 
				{
					for (int j = 0; j < lines.Count; j++) 
					{
						if (points[i] == lines[j].start) 
						{
							connections.Add(
								new Vector2(
									i, points.IndexOf(lines[j].end)
								)
							); 
						}
						if (points[i] == lines[j].end)
						{
							connections.Add(
								new Vector2(
									i, points.IndexOf(lines[j].start)
								)
							); 
						}
					}
				}
				matrix = new List<List<int>>();
				for (int i = 0; i < points.Count; i++) 
				{
					matrix.Add(new List<int>());
				}
				for (int i = 0; i < connections.Count; i++) 
				{
					matrix[(int)connections[i].x].Add((int)connections[i].y);
					matrix[(int)connections[i].y].Add((int)connections[i].y);
				}

				List<int> newPaths = new List<int>();
				for (int i = 0; i < matrix.Count; i++)
				{
					 newPaths.Add((int)Mathf.Pow(10, 9));
				}
				for (int j = 0; j < roots.Count; j++) {
					int N = matrix.Count;
					List<int> d = new List<int>();
					for (int i = 0; i < points.Count; i++)
					{
						d.Add((int)Mathf.Pow(10, 9));
					}
					d[points.IndexOf(roots[j])] = 0;
					bool dIsChanging = true;
					while (dIsChanging)
					{
						dIsChanging = false;
						for (int i = 0; i < N; i++)
						{
							foreach (int k in matrix[i])
							{
								if (d[i] + 1 < d[k])
								{
									dIsChanging = true;
									d[k] = d[i] + 1;
								}
							}
						}
					}
					for (int i = 0; i < N; ++i)
					{
						if (d[i] < newPaths[i])
						{
							newPaths[i] = d[i];
						}
					}
				}
				paths = newPaths;
				oldChildCount = newChildCount;
				
				if (pathsCheck != paths) {
					pathsChanged = true;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Runs every 0.1 s until GameOver stops it. It shows whose turn it is, counts strokes per
	/// colour tag and ends the game when the current side is out of usable strokes.
	/// </summary>
	private IEnumerator CheckGameStatusCoroutine()
	{
		while (true)
		{
			bool gameEnded = false;
			int amountRed = 0;
			int amountBlue = 0;
			int amountGreen = 0;

			if (state == "Ход красного") {
				turnText.text = state;
				turnText.color = Color.red;
			} else if (state == "Ход синего") {
				turnText.text = state;
				turnText.color = Color.blue;
			}

			// Any exception while counting or ending is swallowed, so the loop keeps polling.
			try 
			{
				for (int i = 0; i < cameraLink.transform.childCount; i++) 
				{
					if (cameraLink.transform.GetChild(i).gameObject.tag == "RedLine") 
					{
						amountRed++;
					}
					else if (cameraLink.transform.GetChild(i).gameObject.tag == "BlueLine") 
					{
						amountBlue++;
					}
					else if (cameraLink.transform.GetChild(i).gameObject.tag == "GreenLine") 
					{
						amountGreen++;
					}
				}
				// Green counts for both sides. Example: state "Ход красного" with 0 red, 0 green
				// and 3 blue sets `redWin` false, so "Игрок 2 победил!" is shown.
				if (state == "Ход красного" && amountRed == 0 && amountGreen == 0)
				{
					gameEnded = true;
				}
				else if (state == "Ход синего" && amountBlue == 0 && amountGreen == 0)
				{
					gameEnded = true;
				}
				if (gameEnded)
				{
					if (state == "Ход красного")
					{
						redWin = false;
					}
					else if (state == "Ход синего")
					{
						redWin = true;
					}
					GameOver();
				}
			}
			catch (System.Exception) {}
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Returns the indices of strokes with either end equal to `point`, using Unity's approximate
	/// Vector2 ==. The indices address camera children directly.
	/// </summary>
	private List<int> MyFindChildren(Vector2 point)
	{
		List<int> children = new List<int> ();
		for (int i = 0; i < lines.Count; i++) {
			if (lines[i].start == point || lines[i].end == point) 
				children.Add (i);	
		}
		return children;
	}

	/// <summary>
	/// Needs `points`, `lines` and `roots` already rebuilt. A stroke from point s to point e adds
	/// (s,e) while scanning s and (e,s) while scanning e, so the x-column adds already give both
	/// directions.
	/// </summary>
	private void FormMatrix()
	{
		connections = new List<Vector2>();
		for (int i = 0; i < points.Count; i++) 
		{
			for (int j = 0; j < lines.Count; j++) 
			{
				if (points[i] == lines[j].start) 
				{
					connections.Add(
						new Vector2(
							i, points.IndexOf(lines[j].end)
						)
					); 
				}
				if (points[i] == lines[j].end)
				{
					connections.Add(
						new Vector2(
							i, points.IndexOf(lines[j].start)
						)
					); 
				}
			}
		}
		matrix = new List<List<int>>();
		for (int i = 0; i < points.Count; i++) 
		{
			matrix.Add(new List<int>());
		}
		for (int i = 0; i < connections.Count; i++) 
		{
			matrix[(int)connections[i].x].Add((int)connections[i].y);
			matrix[(int)connections[i].y].Add((int)connections[i].y);
		}
		paths = FordBellman(matrix, roots);
	}

	/// <summary>
	/// Tags come from an exact match on each stroke's startColor; other colours keep their existing
	/// tag. This reuses the `lr` field, which then no longer refers to the last drawn stroke.
	/// </summary>
	private void SetTags()
	{
		int i = 0;
		GameObject[] allChildren = new GameObject[cameraLink.transform.childCount];
		foreach (Transform child in cameraLink.transform)
		{
			allChildren[i] = child.gameObject;
			i += 1;
		}
		foreach (GameObject child in allChildren)
		{
			lr = child.GetComponent<LineRenderer>();
			if (lr.startColor == Color.red)
			{
				child.tag = "RedLine";
			}
			if (lr.startColor == Color.blue)
			{
				child.tag = "BlueLine";
			}
			if (lr.startColor == new Color(13f / 255, 210f / 255, 68f / 255))
			{
				child.tag = "GreenLine";
			}
			if (lr.startColor == new Color(150f / 255, 0, 192f / 255))
			{
				child.tag = "PurpleLine";
			}
		}
	}

	public void ShowRules()
	{
		rulesPanelController.ReturnPanel();
		// "Ожидание" matches no Update branch, so drawing pauses while the rules are shown.
		state = "Ожидание";
	}

	public void HideRules()
	{
		rulesPanelController.HidePanel();
		state = "Рисуем линию";
	}

	/// <summary>
	/// SetTags must run before roots are built, because the purple tag makes a root. DeleteLines
	/// needs `paths` from FormMatrix, and the coroutines start last on the pruned set.
	/// </summary>
	public void StartGame() 
	{
		SetTags();
		state = "Ход красного";
		panelController.HidePanel();
		samplePanelController.HidePanel();
		rulesPanelController.HidePanel();

		// Centres the text: half the screen size minus half its rect size on each axis.
		turnText.gameObject.GetComponent<RectTransform>().localPosition = 
			new Vector3(
				Screen.width / 2 - turnText.gameObject.GetComponent<RectTransform>().rect.width / 2, 
				Screen.height / 2 - turnText.gameObject.GetComponent<RectTransform>().rect.height / 2, 
				0
			);

		lines = new List<Line>();
		foreach (Transform child in cameraLink.transform) {
			LineRenderer CheckLr = child.GetComponent<LineRenderer>();
			lines.Add(new Line(CheckLr.GetPosition(0), CheckLr.GetPosition(CheckLr.positionCount - 1)));
		}
		points = new List<Vector2>();
		roots = new List<Vector2>();
		for (int i = 0; i < lines.Count; i++) 
		{
			if (!points.Contains(lines[i].start))
			{
				points.Add(lines[i].start);
			}
			if (!points.Contains(lines[i].end))
			{
				points.Add(lines[i].end);
			}
			if (lines[i].start.y <= -4.5f || cameraLink.transform.GetChild(i).tag == "PurpleLine") 
			{
				if (!roots.Contains(lines[i].start))
				{
					roots.Add(lines[i].start);
				}
			}
			if (lines[i].end.y <= -4.5f || cameraLink.transform.GetChild(i).tag == "PurpleLine")
			{
				if (!roots.Contains(lines[i].end))
				{
					roots.Add(lines[i].end);
				}
			}
		}
		FormMatrix();
		DeleteLines();
		checkGameStatusCoroutine = StartCoroutine(CheckGameStatusCoroutine());
		fixingCoroutine = StartCoroutine(FixingCoroutine());
	}

	private void GameOver()
	{
		StopCoroutine(checkGameStatusCoroutine);
		StopCoroutine(fixingCoroutine);
		if (redWin)
		{
			gameOverText.text = "Игрок 1 победил!";
			gameOverText.color = Color.red;
		}
		else
		{
			gameOverText.text = "Игрок 2 победил!";
			gameOverText.color = Color.blue;
		}
		gameOverController.ReturnPanel();
	}
	
	/// <summary>
	/// Both coroutines are started together in StartGame, so one null check covers both. Start then
	/// clears every drawn child and resets the fields.
	/// </summary>
	public  void Restart()
	{
		if (checkGameStatusCoroutine != null)
		{
			StopCoroutine(checkGameStatusCoroutine);
			StopCoroutine(fixingCoroutine);
		}
		Start();
	}

	public void Exit()
	{
		Application.Quit();
	}
}
