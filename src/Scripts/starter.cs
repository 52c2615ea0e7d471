/*
 * Runs an n-body gravity sandbox: it owns the list of body objects and, each frame, sums softened
 * pairwise gravity into each bodycontroller, advances velocities and positions, and merges
 * overlapping bodies. The same Update pans and zooms the camera and, while left Ctrl is held,
 * picks a mass power and lets the mouse drag out a new body. OnGUI offers clear and generate
 * buttons, a readout, a collision toggle and a time-step slider. bodyNumber must equal
 * bodyList.Count, since every loop indexes the list by it.
 */
using UnityEngine;
using System.Collections.Generic;

public class starter : MonoBehaviour {

	public int bodyNumber;
	public GameObject body;
	public double timesince;
	
	/// <summary>
	/// The slider in OnGUI rewrites dt anywhere between 0 and 0.01.
	/// </summary>
	private double G = 1;
	private double dt = 0.01;
	/// <summary>
	/// Added to the distance before cubing so the force stays finite; for a body paired with itself
	/// the offset is zero, so that force is zero too.
	/// </summary>
	private float eps = 0.01f; // "softerning"
	
	private Transform CamTransform;
	private Vector3 dragStart = new Vector3(0, 0, 0);
	private Vector3 velocity = new Vector3(0, 0, 0);
	private LineRenderer Line;
	private bool canline;

	/// <summary>
	/// Power of ten for the mass of bodies placed by mouse, cycled from 1 to 7.
	/// </summary>
	private int m = 1;

	public List<GameObject> bodyList = new List<GameObject>();

	private bool cancolide;
	public bool trails;

	void Awake () {
		CamTransform = transform;
		Line = GetComponent("LineRenderer") as LineRenderer;
		Application.targetFrameRate = 30;
	}

	// Use this for initialization
	void Start () {

	canline = false;
	cancolide = true;
	trails = true;
	Line.material.color = new Color (0, 0, 1, 1);
	}

	// Update is called once per frame
	void Update () {

	if(bodyNumber >= 1) {
	timesince += dt;

	// Velocity and displacement are found for every body before any position changes, so each body
	// sees the others where they were at the start of the step.
	for(int i = 0; i < bodyNumber; i++) {
		bodycontroller bscript = bodyList[i].GetComponent("bodycontroller") as bodycontroller;
		for(int j = 0; j < bodyNumber; j++) {
			bodycontroller bjscript = bodyList[j].GetComponent("bodycontroller") as bodycontroller;
			double dist = Mathf.Sqrt( Mathf.Pow( (float)(bscript.x - bjscript.x), 2 ) + 
				Mathf.Pow( (float)(bscript.y - bjscript.y), 2 ) 
				);
			// Force on i is -G·mi·mj·(ri - rj)/(d + eps)^3: masses 10 and 100 ten units apart
			// along x give a force of about 10 toward j.
			bscript.Fx += (-1) * (G * bscript.mass * bjscript.mass / (Mathf.Pow( (float)(dist + eps), 3)) * (bscript.x - bjscript.x) );
			bscript.Fy += (-1) * (G * bscript.mass * bjscript.mass / (Mathf.Pow( (float)(dist + eps), 3)) * (bscript.y - bjscript.y) );
		}
		double aVx = bscript.Fx / bscript.mass;
		double aVy = bscript.Fy / bscript.mass;	
		// The displacement uses the already updated velocity; the force is cleared because the
		// next frame accumulates from zero.
		bscript.vx += aVx * dt;
		bscript.vy += aVy * dt;
		bscript.chx = bscript.vx * dt;
		bscript.chy = bscript.vy * dt;
		bscript.Fx = 0;
		bscript.Fy = 0;
	}

	for(int k = 0; k < bodyNumber; k++) {
		bodycontroller bscript = bodyList[k].GetComponent("bodycontroller") as bodycontroller;
		bscript.x += bscript.chx;
		bscript.y += bscript.chy;
		bscript.chx = 0;
		bscript.chy = 0;
	}

	if(cancolide) {
		for(int s = 0; s < bodyNumber; s++) {
			bodycontroller bscript = bodyList[s].GetComponent("bodycontroller") as bodycontroller;
			for(int l = 0; l < bodyNumber; l++) {
			if(s != l) {
				bodycontroller bjscript = bodyList[l].GetComponent("bodycontroller") as bodycontroller;
				double dist = Mathf.Sqrt( Mathf.Pow( (float)(bscript.x - bjscript.x), 2 ) + Mathf.Pow( (float)(bscript.y - bjscript.y), 2 ) );
					// Only the heavier body of an overlapping pair absorbs the lighter one, so
					// equal masses never merge. Velocity becomes the mass-weighted average,
					// keeping momentum: masses 3 and 1 with vx 0 and 4 give vx 1.
					if(dist < ( 0.5 * (bscript.size + bjscript.size) ) && ( bscript.mass > bjscript.mass )) {
						bscript.vx = ( bscript.vx * bscript.mass + bjscript.vx * bjscript.mass) / (bscript.mass + bjscript.mass);
						bscript.vy = ( bscript.vy * bscript.mass + bjscript.vy * bjscript.mass) / (bscript.mass + bjscript.mass); 
						bscript.mass += bjscript.mass;
						bscript.RefreshColor();
					    bscript.size = Mathf.Log10( bscript.mass ) + 0.5f;
				 		bscript.transform.localScale = new Vector3(bscript.size, 1, bscript.size);
				 		// Removing entry l together with lowering bodyNumber keeps the count
				 		// matching the list.
				 		Object.Destroy(bodyList[l].gameObject);
				 		bodyList.RemoveAt(l);
				 		bodyNumber--;}}}}}}

	// Right drag pans: the camera moves by the world offset between the grab point and the cursor,
	// both projected at depth 20.
	if(Input.GetMouseButtonDown(1)) {
	dragStart = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, 
	Input.mousePosition.y, 20));
	}
	
	if(Input.GetMouseButton(1)) {
	Vector3 mousepos = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, 
	Input.mousePosition.y, 20));
	CamTransform.position += new Vector3(dragStart.x - mousepos.x, 0, 
	dragStart.z - mousepos.z);
	}
	
	// Zoom steps scale with the view: size 100 and a scroll of 0.1 give 95.
	float zoom = camera.orthographicSize / 2;
	if(!Input.GetKey(KeyCode.LeftControl)) {
	camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * zoom;
	}
	
	// While left Ctrl is held, scroll cycles the mass power 1 to 7 with wraparound, and the left
	// button places bodies.
	if(Input.GetKey(KeyCode.LeftControl)) {
	if(Input.GetAxis("Mouse ScrollWheel") > 0) {
	m = m + 1; 
	}
	if(Input.GetAxis("Mouse ScrollWheel") < 0) {
	m = m - 1; 
	}
	if(m < 1) {
	m = 7;
	}
	if(m > 7) {
	m = 1; 
	}
	
	// Remembers the press point in screen pixels and shows a guide line from it to the cursor.
	if(Input.GetMouseButtonDown(0)) {
	velocity = new Vector3(Input.mousePosition.x, 
	Input.mousePosition.y, 20);
	canline = true;
	}

	if(Input.GetMouseButton(0) && canline ) {
		Line.SetPosition(0, camera.ScreenToWorldPoint(velocity));
		Vector3 rmouse = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
		Input.mousePosition.y, 20));
		Line.SetPosition(1, rmouse);
	}	

	if(Input.GetMouseButtonUp(0)) {
	Vector3 startpos = camera.ScreenToWorldPoint(velocity);
	// The drag in screen pixels becomes the velocity directly: 30 pixels right and 10 up give vx
	// 30, vy 10; world x and z of the press point become the body's x and y.
	velocity = new Vector3(Input.mousePosition.x - velocity.x, 
	Input.mousePosition.y - velocity.y, 0);
	
	GameObject newbody = Instantiate(body, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
	newbody.name = "body" + bodyNumber;
	newbody.GetComponent<bodycontroller>().bodyInit(startpos.x, startpos.z, m, velocity.x, velocity.y);
	bodyList.Add(newbody);

	Line.SetPosition(0, Vector3.zero);
	Line.SetPosition(1, Vector3.zero);
	canline = false;
	bodyNumber++;
	}}}


	/// <summary>
	/// Adds count bodies with random positions, masses and velocities.
	/// </summary>
	void Generate(int count) {
	for(int i = 0; i < count; i++) {
	GameObject newbody = Instantiate(body, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
	newbody.name = "body" + bodyNumber;
	newbody.GetComponent<bodycontroller>().bodyInit();
	bodyList.Add(newbody);
	bodyNumber++;
	}}
	
	void Generate(int radius, int count) {
	// Places bodies along 24 spokes at angles 0, 10, ... 230 radians plus a random phase, each
	// with mass power 3 and speed 40 perpendicular to its radius.
	for(int j = 0; j < 24*10.0; j += 10) {		

		// radius/count is integer division: Generate(100, 40) steps by 2, giving 51 radii from 0
		// to 100 and 1224 bodies.
		for(int i = 0; i <= radius; i += radius/count) {
		GameObject newbody = Instantiate(body, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		newbody.name = "body" + bodyNumber;
		float phase = (Random.value * Mathf.Pow(-10.0f, (Mathf.RoundToInt(Random.value * 10  ) ) ));
		newbody.GetComponent<bodycontroller>().bodyInit(i * Mathf.Cos(j + phase), i * Mathf.Sin(j + phase), 3, 
			40 * Mathf.Sin(j + phase), -40 * Mathf.Cos(j + phase));
		bodyList.Add(newbody);
		bodyNumber++;
	}}}
	
	/// <summary>
	/// Destroys every body and resets the count and the elapsed time.
	/// </summary>
	void Clear() {
	for (int i = 0; i < bodyNumber; i++) {
	Object.Destroy(bodyList[i].gameObject);
	}
	bodyList.Clear();
	bodyNumber = 0; 
	timesince = 0;
	}
	
	void OnGUI () {
	if (GUI.Button(new Rect(Screen.width-105,5,100,20), "Clear")){
	Clear();
	}
	if (GUI.Button(new Rect(Screen.width-105,30,100,20), "Generate")){
	Generate(100);
	}
	if (GUI.Button(new Rect(Screen.width-105,55,100,20), "Generate disc")){
	Generate(100, 40);
	}

	GUI.Box(new Rect(2,2,200,75), "Time since: " + (float)timesince + "\nBody count: " + bodyNumber + "\n" + "pow of init mass: " + m +
	"\ndt:" + (float)dt
	);
	cancolide = GUI.Toggle(new Rect(2,90,200,100), cancolide, "   Collisions on/off");	
	// Setting dt to 0 stops all motion.
	dt = GUI.HorizontalSlider(new Rect(2,80,200,90), (float)dt, 0, 0.01f);
	}
}
